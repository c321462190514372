/*
 * Runs the analog lockpick minigame. A tap stops the side-to-side pick animator and plays the
 * upward stroke. MoveDownPick lowers the pick, then either resumes the sideways sweep or, once
 * pinsPicked is 5, opens the door, returns control to the player and switches back to the level
 * timer. Each failed attempt goes through SetTriesRemaining, and when no tries are left the
 * mission fails after two seconds.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ControlFreak2;

public class AnalogLockpickScript : MonoBehaviour
{

    public static AnalogLockpickScript instance;

    public Animator leftRightLockpickMovementAnimator;
    public Animator updownLockpickMovementAnimator;
    public int pinsPicked;
    public bool canControl;
    public GameObject currDoor;
    public GameObject openDoorButton;
    public GameObject targetEffectOpen;
    public GameObject lookTouchZone;
    public GameObject lockPickMinigame;
    public GameObject tutorialHand;
    public int triesRemaining;
    public Text triesRemainingText;

    void Start()
    {

        #region Singleton
        // The first Start to run takes the slot and later ones are not destroyed, so instance
        // always refers to the first minigame.
        if (instance == null)
        {
            instance = this;
        }
        #endregion

    }

    void Update()
    {
        // Both triggers are reset before PickUp is set so no stale trigger from an earlier tap
        // fires twice. Enabling only the up-down animator freezes the sweep where the tap landed.
        if (CF2Input.GetMouseButtonDown(0) && canControl)
        {
            if (tutorialHand.activeSelf == true)
            {
                tutorialHand.SetActive(false);
            }
            SoundManager.instance.picklockClick.Play();
            leftRightLockpickMovementAnimator.enabled = false;
            updownLockpickMovementAnimator.enabled = true;
            updownLockpickMovementAnimator.ResetTrigger("PickDown");
            updownLockpickMovementAnimator.ResetTrigger("PickUp");
            updownLockpickMovementAnimator.SetTrigger("PickUp");
        }

        // Checked every frame, so the sweep stays frozen once tries run out, even if something
        // re-enables the animator.
        if (triesRemaining == 0)
        {
            leftRightLockpickMovementAnimator.enabled = false;
        }
    }

    /// <summary>
    /// Waits 0.1 s before PickDown, then 0.5 s for the stroke to finish before the next step.
    /// </summary>
    public IEnumerator MoveDownPick()
    {
        yield return new WaitForSeconds(0.1f);
        updownLockpickMovementAnimator.SetTrigger("PickDown");
        yield return new WaitForSeconds(0.5f);
        // Below five pins, control goes back to the sideways sweep for the next pin.
        if (pinsPicked != 5)
        {
            updownLockpickMovementAnimator.enabled = false;
            leftRightLockpickMovementAnimator.enabled = true;
        }
        else if (pinsPicked == 5)
        {
            leftRightLockpickMovementAnimator.gameObject.GetComponent<DOTweenAnimation>().DORestartById("Move Out Pick");
            StartCoroutine(HideAnalogMinigame());
            GameplayManager.instance.missionCompleteTrigger.SetActive(true);
            TimerScript.instance.lockPickTime = false;

            TimerScript.instance.isTimeStartedLockPick = false;
        }


    }

    /// <summary>
    /// Blocks input and restores the look zone at once, then waits 5 s, hides the minigame, waits 2
    /// more seconds and opens the door. The level timer is restored 7 s after the last pin.
    /// </summary>
    IEnumerator HideAnalogMinigame()
    {
        canControl = false;
        lookTouchZone.SetActive(true);
        yield return new WaitForSeconds(5f);
        ElementsAndPropsScript.instance.analogDoorLockPickMinigame.SetTrigger("Hide Unlock Minigame");
        yield return new WaitForSeconds(2f);

        // Tagging both colliders "Unlocked" marks the door as picked. The player lookup needs an
        // object named exactly "PLAYER" with an Animator.
        currDoor.GetComponent<DoorsScript>().OpenDoor();
        GameplayManager.instance.controlButtons.SetTrigger("Show Controls");
        GameObject.Find("PLAYER").GetComponent<Animator>().SetFloat("ForwardBackward", 1);
        currDoor.GetComponent<DoorsScript>().outsideCollider.tag = "Unlocked";
        currDoor.GetComponent<DoorsScript>().insideCollider.tag = "Unlocked";
        openDoorButton.SetActive(false);
        TimerScript.instance.levelTimer.SetActive(true);
        TimerScript.instance.picklockTimer.SetActive(false);
        TimerScript.instance.gameTime = true;
        TimerScript.instance.isTimeStarted = true;
        ObjectivesScript.instance.SetObjectiveText("Get out of your <color=orange>prison</color>");

    }

    /// <summary>
    /// Does nothing at 0, so the count never goes negative. For example, 3 shows "02", and at 0 it
    /// shows "00", blocks input and starts the fail panel.
    /// </summary>
    public void SetTriesRemaining()
    {
        if (triesRemaining > 0)
        {
            triesRemaining--;
            if (triesRemaining == 0)
            {
                triesRemainingText.text = triesRemaining.ToString().PadLeft(2, '0');
                canControl = false;
                StartCoroutine(ShowFailPanel());
            }
            else
            {
                triesRemainingText.text = triesRemaining.ToString().PadLeft(2, '0');
            }
        }
    }

    /// <summary>
    /// Disables both animators so the pick stops, then fails the mission after 2 s.
    /// </summary>
    IEnumerator ShowFailPanel()
    {
        updownLockpickMovementAnimator.enabled = false;
        leftRightLockpickMovementAnimator.enabled = false;
        yield return new WaitForSeconds(2f);
        GameplayManager.instance.MissionFailed();
    }
}
