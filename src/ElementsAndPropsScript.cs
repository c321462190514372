using UnityEngine;

public class ElementsAndPropsScript : MonoBehaviour
{
    public static ElementsAndPropsScript instance;

    public Animator analogDoorLockPickMinigame;

    // Start is called before the first frame update
    void Start()
    {
        // This is set in Start, so an Awake elsewhere still sees null here.
        if (instance == null)
        {
            instance = this;
        }
    }
}
