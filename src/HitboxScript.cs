/*
 * Applies melee hits through trigger contacts. It matches this hitbox's GameObject name against
 * the other collider's name. A player punch or kick on an enemy's hit area plays a hit reaction
 * and lowers enemy health. An enemy hitbox on the player's hit area also resets the player's
 * crouch state before lowering player health. Every hit plays the shared hit sound.
 */
using ControlFreak2;
using UnityEngine;

public class HitboxScript : MonoBehaviour
{

    public Animator characterAnimator;

    private void OnTriggerEnter(Collider other)
    {
        // The names are compared exactly, so a renamed hitbox or hit area registers no hits, and
        // any other pair of names is ignored.
        if (gameObject.name == "Hitbox Player" && other.gameObject.name == "HIT AREA ENEMY")
        {
            // A crossfade time of 0 jumps straight into the hit state. The Animator and the health
            // script are looked up on the hit area's parents.
            other.gameObject.GetComponentInParent<Animator>().CrossFade("Hit Med",0);
            other.gameObject.GetComponentInParent<EnemyAIScript>().DecreaseHealth();
            SoundManager.instance.hitSound.Play();
        }
        else if(gameObject.name == "Hitbox Enemy" && other.gameObject.name == "HIT AREA PLAYER")
        {
            // Before damage is applied, a hit on the player forces it out of crouch in the
            // animator, PlayerControl, the capsule, the camera and the crouch button, as the run
            // toggle does, and resets hitNum and canHit.
            other.gameObject.GetComponentInParent<Animator>().CrossFade("Hit Med",0);
            other.gameObject.GetComponentInParent<Animator>().SetBool("isCrouching", false);
            PlayerControl player = other.gameObject.GetComponentInParent<PlayerControl>();
            player.isCrouching = false;
            CapsuleCollider playerCol = player.GetComponent<CapsuleCollider>();
            // A centre height of 0.94 and a height of 1.9 restore the standing capsule, and the
            // camera anchor goes back to a height of 2.
            playerCol.center = new Vector3(playerCol.center.x, 0.94f, playerCol.center.z);
            playerCol.height = 1.9f;
            GameplayManager.instance.cameraControllerRig.AnchorOffset = new Vector3(GameplayManager.instance.cameraControllerRig.AnchorOffset.x, 2f, GameplayManager.instance.cameraControllerRig.AnchorOffset.z);
            player.crouchStandBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite = player.crouchBtnSprite;
            player.hitNum = 0;
            player.canHit = true;
            // Health is reduced only after the crouch reset, so the player's state is already
            // standing when DecreaseHealth runs.
            other.gameObject.GetComponentInParent<PlayerScript>().DecreaseHealth();
            SoundManager.instance.hitSound.Play();
        }else if (gameObject.name == "Hitbox Player Kick" && other.gameObject.name == "HIT AREA ENEMY")
        {
            // A kick uses the "Hit Kick" state rather than "Hit Med"; the damage and sound are the
            // same as for a punch.
            other.gameObject.GetComponentInParent<Animator>().CrossFade("Hit Kick",0);
            other.gameObject.GetComponentInParent<EnemyAIScript>().DecreaseHealth();
            SoundManager.instance.hitSound.Play();
        }

    }


}
