/*
 * Drives the player's stance, melee combo and stealth kill from ControlFreak2 input, and keeps the
 * Animator, capsule collider, camera anchor and touch-button sprites in agreement. Update polls
 * keys every frame: C and LeftShift toggle stance, X starts the approach on the assigned enemy,
 * and P feeds CheckForCombo. CheckForCombo and CheckForNextS share hitNum and canHit to step the
 * HitCount Animator parameter through the punch states. AssassninateEnemy disables the enemy and
 * fires matching kill triggers. After the delays in StartAssassination, it hands off to
 * CheckForMissionCompletion, which arms the next objective for the current mission number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;
using UnityEngine.UI;
using DG.Tweening;
public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Start assigns this only while it is still null, so the first PlayerControl to start keeps it
    /// and later ones never replace it.
    /// </summary>
    public static PlayerControl instance;
    public GameObject crouchStandBtn;
    public GameObject walkRunBtn;
    /// <summary>
    /// The crouch/stand button shows what the next C press will do: standBtnSprite while crouching
    /// and crouchBtnSprite while standing. The walk/run sprites follow the same pattern with
    /// isRunning.
    /// </summary>
    public Sprite standBtnSprite;
    public Sprite crouchBtnSprite;
    public Sprite walkBtnSprite;
    public Sprite runBtnSprite;

    public GameObject whistleBtn;

    public bool isCrouching;
    public bool isRunning;
    /// <summary>
    /// Counts the attack presses accepted in the current chain. CheckForNextS resets it to 0 when a
    /// chain ends after Punch 1, Punch 2 or Kick.
    /// </summary>
    public int hitNum;

    /// <summary>
    /// Gates whether a P press counts. CheckForNextS clears it first and sets it again only in a
    /// branch that matches the current state.
    /// </summary>
    public bool canHit;

    /// <summary>
    /// The target's Animator. Its GameObject must also carry EnemyAIScript and a CapsuleCollider,
    /// which AssassninateEnemy and StartAssassination read through it.
    /// </summary>
    public Animator enemy;

    public bool moveToAssassinatePoint;
    public Button assassinateBtn;

    public GameObject movementStick;
    public GameObject coverBtn;

    public GameObject unlockCodeDoorBtn;

    public GameObject level3CharacterCrossFail;
    public GameObject level3DoorCrossFail;

    /// <summary>
    /// Picks which of the two mission 3 steps CheckForMissionCompletion takes.
    /// </summary>
    public bool cardPickedUp;


    public GameObject controlBtns;

    public GameObject pickUpBtn;
    public GameObject openDoorBtn;

    /// <summary>
    /// Cached in Start, so the stance toggles in Update rely on Start having run first.
    /// </summary>
    CapsuleCollider col;


    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }

        col = GetComponent<CapsuleCollider>();
    }


    private void Update()
    {
        if (CF2Input.GetKeyUp(KeyCode.C))
        {


            // The flag flips first, and both ifs below test the new value, so exactly one of them
            // runs per press.
            isCrouching = !isCrouching;
            GetComponent<Animator>().SetBool("isCrouching", isCrouching);
            GetComponent<Animator>().SetBool("isRunning", false);

            // Crouching lowers the camera anchor to 1.5 and shrinks the capsule to 1.32 high,
            // centred at 0.6; standing restores 2, 1.9 and 0.94. These pairs must stay in step
            // with the run toggle below and with HitboxScript.
            if (isCrouching)
            {
                GameplayManager.instance.cameraControllerRig.AnchorOffset = new Vector3(GameplayManager.instance.cameraControllerRig.AnchorOffset.x, 1.5f, GameplayManager.instance.cameraControllerRig.AnchorOffset.z);


                crouchStandBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite = standBtnSprite;
                col.center = new Vector3(col.center.x, 0.6f, col.center.z);
                col.height = 1.32f;
            }

            if (!isCrouching)
            {
                GameplayManager.instance.cameraControllerRig.AnchorOffset = new Vector3(GameplayManager.instance.cameraControllerRig.AnchorOffset.x, 2f, GameplayManager.instance.cameraControllerRig.AnchorOffset.z);
                crouchStandBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite = crouchBtnSprite;



                col.center = new Vector3(col.center.x, 0.94f, col.center.z);
                col.height = 1.9f;
            }
        }

        // Any run toggle, on or off, forces a standing pose, in the Animator and in isCrouching.
        if (CF2Input.GetKeyUp(KeyCode.LeftShift))
        {
            isRunning = !isRunning;
            isCrouching = false;
            GetComponent<Animator>().SetBool("isRunning", isRunning);
            GetComponent<Animator>().SetBool("isCrouching", false);
            col.center = new Vector3(col.center.x, 0.94f, col.center.z);
            col.height = 1.9f;
            GameplayManager.instance.cameraControllerRig.AnchorOffset = new Vector3(GameplayManager.instance.cameraControllerRig.AnchorOffset.x, 2f, GameplayManager.instance.cameraControllerRig.AnchorOffset.z);


            crouchStandBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite = crouchBtnSprite;
            if (isRunning)
            {
                walkRunBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite = walkBtnSprite;

            }

            if (!isRunning)
            {
                walkRunBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite = runBtnSprite;
            }
        }


        // While this flag is set, the player keeps facing the enemy and retriggers the walk every
        // frame, until AssassninateEnemy clears it. The enemy must be assigned before X is pressed.
        if(moveToAssassinatePoint)
        {
            transform.LookAt(enemy.transform.position);
            GetComponent<Animator>().SetTrigger("Walk Forward");
        }

       
       if (CF2Input.GetKeyUp(KeyCode.X))
        {
            moveToAssassinatePoint = true;

        }

        // P only counts a press here; the Animator reacts once CheckForCombo sets HitCount.
        if (CF2Input.GetKeyUp(KeyCode.P))
        {
            CheckForCombo();
        }
    }

    public void AssassninateEnemy()
    {
        moveToAssassinatePoint = false;

        // The agent and the three hit objects are switched off only when all three objects are
        // assigned. Otherwise the enemy keeps them, while the triggers and the collider change
        // below still happen.
        if(enemy.GetComponent<EnemyAIScript>().bodyHitArea!=null && enemy.GetComponent<EnemyAIScript>().hitBox1 != null && enemy.GetComponent<EnemyAIScript>().hitBox2 != null)
        {
            enemy.GetComponent<EnemyAIScript>().agent.enabled = false;
            enemy.GetComponent<EnemyAIScript>().bodyHitArea.SetActive(false);
            enemy.GetComponent<EnemyAIScript>().hitBox1.SetActive(false);
            enemy.GetComponent<EnemyAIScript>().hitBox2.SetActive(false);
        }

        // chipkuKill picks the kill pair. Kill here goes with Assassinate on the enemy in
        // StartAssassination, and Kill Strangle goes with Assassinate Strangle, so both checks
        // must agree.
        if (enemy.GetComponent<EnemyAIScript>().chipkuKill)
        {
            GetComponent<Animator>().SetTrigger("Kill");
        }
        else
        {
            GetComponent<Animator>().SetTrigger("Kill Strangle");
        }
        // The enemy's capsule collider is turned off on either branch.
        enemy.GetComponent<CapsuleCollider>().enabled = false;

        StartCoroutine(StartAssassination());

        // This runs at once, before the coroutine's delays have passed.
        if(GameManager.instance.selectedMission==3)
        {
            level3CharacterCrossFail.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the next objective by selectedMission. Missions not listed here, and mission 4
    /// before lockHacked, do nothing. missionCompleteSpots is indexed by the mission number itself,
    /// so mission 7 needs at least eight entries.
    /// </summary>
    public void CheckForMissionCompletion()
    {
        if (GameManager.instance.selectedMission == 2)
        {
            GameplayManager.instance.missionCompleteTrigger.SetActive(true);
            GameplayManager.instance.missionCompleteTrigger.transform.position = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].position;
            GameplayManager.instance.missionCompleteTrigger.transform.rotation = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].rotation;
        }
        else if (GameManager.instance.selectedMission == 3 && !cardPickedUp)
        {
            GameplayManager.instance.cardPickupPoint.SetActive(true);
            ObjectivesScript.instance.SetObjectiveText("Pick up the <color=orange>Code</color> from the\n<color=orange>Desk</color> in the office");
        }
        else if(GameManager.instance.selectedMission==3 && cardPickedUp)
        {
            // With the card, mission 3 activates the door-code trigger and only moves
            // missionCompleteTrigger to spot 3, without activating it.
            GameplayManager.instance.enterDoorCodeTrigger.SetActive(true);
            GameplayManager.instance.missionCompleteTrigger.transform.position = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].position;
            GameplayManager.instance.missionCompleteTrigger.transform.rotation = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].rotation;
        }
        else if (GameManager.instance.selectedMission == 4 && HackDoorScript.instance.lockHacked)
        {
            GameplayManager.instance.missionCompleteTrigger.SetActive(true);
            GameplayManager.instance.missionCompleteTrigger.transform.position = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].position;
            GameplayManager.instance.missionCompleteTrigger.transform.rotation = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].rotation;
        }
        else if(GameManager.instance.selectedMission==6)
        {
            // Mission 6 also shows the movement stick again.
            movementStick.SetActive(true);
            GameplayManager.instance.cardPickupPointLvl6.SetActive(true);
            ObjectivesScript.instance.SetObjectiveText("Pick up the <color=orange>Codes</color> from the table");
        }
        else if (GameManager.instance.selectedMission == 7)
        {
            GameplayManager.instance.missionCompleteTrigger.SetActive(true);
            GameplayManager.instance.missionCompleteTrigger.transform.position = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].position;
            GameplayManager.instance.missionCompleteTrigger.transform.rotation = GameplayManager.instance.missionCompleteSpots[GameManager.instance.selectedMission].rotation;
        }
    }

    public void CheckForCombo()
    {
        if(canHit)
        {
            // Example: with canHit true, hitNum goes from 0 to 1, so HitCount is set to 1. Further
            // presses raise hitNum to 2 or more without touching the Animator, and CheckForNextS
            // reads that count.
            hitNum++;
        }

        if(hitNum==1)
        {
            GetComponent<Animator>().SetInteger("HitCount", 1);
        }
    }

    public void CheckForNextS(string fromWhere)
    {
        GetComponent<Animator>().SetBool("isCrouching", false);
        GetComponent<Animator>().SetBool("isRunning", false);
        
       
        // Combo handling runs only on a GameObject named exactly PLAYER. Any other object only
        // gets its stance bools cleared.
        if (name == "PLAYER")
        {
            canHit = false;

            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Punch 1") && hitNum == 1)
            {
                GetComponent<Animator>().SetInteger("HitCount", 0);
                canHit = true;
                hitNum = 0;

            }
            else if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Punch 1") && hitNum >= 2)
            {
                // hitNum stays at 2 or more so the Punch 2 check can continue. For example, hitNum
                // 3 at the end of Punch 1 gives HitCount 2, and then at the end of Punch 2 gives
                // HitCount 3.
                GetComponent<Animator>().SetInteger("HitCount", 2);
                canHit = true;
            }
            else if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Punch 2") && hitNum == 2)
            {
                GetComponent<Animator>().SetInteger("HitCount", 0);
                canHit = true;
                hitNum = 0;
            }
            else if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Punch 2") && hitNum >=3)
            {
                GetComponent<Animator>().SetInteger("HitCount", 3);
                canHit = true;
            }

            else if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Kick"))
            {
                GetComponent<Animator>().SetInteger("HitCount", 0);
                hitNum = 0;
                canHit = true;
            }
        }
    }

    
    IEnumerator StartAssassination()
    {
        // The enemy's sound and trigger wait half a second; the player's kill trigger has already
        // fired in AssassninateEnemy.
        yield return new WaitForSeconds(.5f);

        SoundManager.instance.assassinateSound.Play();

        if(enemy.GetComponent<EnemyAIScript>().chipkuKill)
        {
            enemy.SetTrigger("Assassinate");

        }
        else
        {
            enemy.SetTrigger("Assassinate Strangle");

        }

        // Objectives advance five seconds later. Each call to AssassninateEnemy starts its own
        // coroutine, and so its own CheckForMissionCompletion.
        yield return new WaitForSeconds(5);

        CheckForMissionCompletion();
    }
}
