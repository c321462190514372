/*
 * Drives a door that the player opens by pressing E while standing in its trigger: locked doors
 * hand off to the lockpick minigame and swap the level timers, unlocked ones open at once.
 * OpenDoor picks the hinge animation from the name of AnalogLockpickScript.instance.currDoor,
 * which OnTriggerStay sets to this object just before, so that field must be set before OpenDoor
 * runs. OpenDoor disables both side colliders and starts CloseDoor, which plays the matching close
 * trigger after five seconds and turns the colliders back on.
 */
using ControlFreak2;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorsScript : MonoBehaviour
{
    /// <summary>
    /// Only the first door to wake registers here; later doors leave it pointing at that first one.
    /// </summary>
    public static DoorsScript instance;

    public DoorType doorType;

    [Space(15)]
    string animatorTriggerName;
    Animator doorAnimator;

    [HideInInspector] [Header("****HINGE DOOR VARIABLES****")]
    public bool canOpen;
    /// <summary>
    /// At most one of these two is true after OpenDoor; CloseDoor reads them to pick the close
    /// trigger and clears the one it used.
    /// </summary>
    bool doorOpenedOutside;
    bool doorOpenedInside;
    public GameObject insideCollider;
    public GameObject outsideCollider;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        doorAnimator = GetComponentInParent<Animator>();
    }

    /// <summary>
    /// Runs on each physics step while the player stays inside, so the button is shown again every
    /// step while the outside collider is tagged Locked.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (outsideCollider.tag == "Locked")
            {
                AnalogLockpickScript.instance.openDoorButton.SetActive(true);
            }

            // Key-up fires once per press, so holding the key does not restart the minigame on
            // every step.
            if (CF2Input.GetKeyUp(KeyCode.E))
            {
                AnalogLockpickScript.instance.lockPickMinigame.SetActive(true);
                AnalogLockpickScript.instance.openDoorButton.SetActive(false);

                // Whether the door is locked comes from the tag on the outside collider, not from
                // this object.
                if (outsideCollider.tag == "Locked")
                {
                    AnalogLockpickScript.instance.targetEffectOpen.SetActive(false);
                    GameplayManager.instance.controlButtons.SetTrigger("Hide Controls");
                    AnalogLockpickScript.instance.lookTouchZone.SetActive(false);
                    AnalogLockpickScript.instance.canControl = true;

                    AnalogLockpickScript.instance.currDoor = this.gameObject;
                    ElementsAndPropsScript.instance.analogDoorLockPickMinigame.SetTrigger("Show Unlock Minigame");
                    TimerScript.instance.levelTimer.SetActive(false);
                    TimerScript.instance.picklockTimer.SetActive(true);
                    // Swaps the level clock for the lockpick clock: the level timer is hidden and
                    // paused while the lockpick timer starts.
                    TimerScript.instance.isTimeStarted = false;
                    TimerScript.instance.isTimeStartedLockPick = true;
                    TimerScript.instance.lockPickTime = true;
                }
                else
                {
                    AnalogLockpickScript.instance.canControl = false;
                    AnalogLockpickScript.instance.currDoor = this.gameObject;
                    OpenDoor();
                }

            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            AnalogLockpickScript.instance.openDoorButton.SetActive(false);
        }
    }

    public void OpenDoor()
    {
        SoundManager.instance.doorOpenned.Play();

        if (doorType == DoorType.HINGE)
        {
            outsideCollider.GetComponent<BoxCollider>().enabled = false;
            insideCollider.GetComponent<BoxCollider>().enabled = false;

            // A hinge door whose object has neither name still loses its colliders, but gets no
            // open animation and both flags stay false, so CloseDoor fires no close trigger.
            if (AnalogLockpickScript.instance.currDoor.name == "Outside Openning Side")
            {
                animatorTriggerName = "Open Hinge Door Outside";
                doorAnimator.SetTrigger(animatorTriggerName);
                doorOpenedOutside = true;
                doorOpenedInside = false;
            }
            else if (AnalogLockpickScript.instance.currDoor.name == "Inside Openning Side")
            {
                animatorTriggerName = "Open Hinge Door Inside";
                doorAnimator.SetTrigger(animatorTriggerName);
                doorOpenedOutside = false;
                doorOpenedInside = true;
            }
        }
        StartCoroutine(CloseDoor());
    }

    IEnumerator CloseDoor()
    {
        yield return new WaitForSeconds(5f);
        if (doorType == DoorType.HINGE)
        {
            if (doorOpenedOutside)
            {
                doorOpenedOutside = false;
                // Opened outside closes with the Inside trigger and the reverse, so each close
                // trigger is named for the direction of travel, not the side that opened.
                animatorTriggerName = "Close Hinge Door Inside";
                doorAnimator.SetTrigger(animatorTriggerName);
            }
            else if (doorOpenedInside)
            {
                doorOpenedInside = false;
                animatorTriggerName = "Close Hinge Door Outside";
                doorAnimator.SetTrigger(animatorTriggerName);
            }
            // The outside collider waits 1.5 more seconds so the close animation can play first.
            yield return new WaitForSeconds(1.5f);
            outsideCollider.GetComponent<BoxCollider>().enabled = true;
        }        
        // Runs for every door type; for a hinge door this comes 6.5 seconds after OpenDoor.
        insideCollider.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// The parameter hides the doorType field; only the value 1 shows the minigame and any other
    /// value does nothing.
    /// </summary>
    public void OpenDoorLock(int doorType)
    {
        if (doorType == 1)
        {
            GameplayManager.instance.analogDoorMinigameAnimator.SetTrigger("Show Unlock Minigame");
        }
    }
}

public enum DoorType
{
    HINGE,
    SLIDE
}
