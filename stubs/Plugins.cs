// Stand-ins for the game's input, camera and tween plug-ins (ControlFreak2, com.ootii.Cameras,
// DG.Tweening): not the plug-ins, only the members the game's scripts call.
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>Hands on to Input, which the host feeds.</summary>
    public static class CF2Input
    {
        public static bool GetKeyUp(KeyCode key) => Input.GetKeyUp(key);
        public static bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
    }

    public class TouchButtonSpriteAnimator : MonoBehaviour
    {
        public SpriteConfig spriteNeutral = new SpriteConfig();
    }

    public class SpriteConfig
    {
        public Sprite sprite;
    }
}

namespace com.ootii.Cameras
{
    public class CameraController : MonoBehaviour
    {
        public Vector3 AnchorOffset;

        /// <summary>Turns the rig to that yaw and pitch.</summary>
        public void SetTargetYawPitch(float yaw, float pitch, float speed, bool autoClear) =>
            transform.rotation = Quaternion.Euler(pitch, yaw, 0);
    }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public int restarts;

        /// <summary>Restarts (counts) this tween when its id matches.</summary>
        public void DORestartById(string tweenId)
        {
            if (tweenId == id) restarts++;
        }
    }
}
