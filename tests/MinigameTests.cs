/*
 * Plays the mission minigames through host commands: the lock pick behind the first door and its
 * timer, door opening and closing, the column hack, the code keypad and the laser switch. It also
 * checks the level timer in scaled time. Tests read the scripts' singletons for fields the
 * commands cannot show, and the Column helper reads a hack column's five texts by reflection.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MinigameTests : GameTest
{
    /// <summary>
    /// Enters the outside side trigger of the first door, which is locked.
    /// </summary>
    const string LockedDoor = "enter \"Door/Outside Openning Side\"";

    [Fact]
    public void LockedDoorStartsTheLockPickAndItsTimer()
    {
        Start(1);
        Run(LockedDoor, "wait 0.1");
        Assert.True(Active("AnalogLockpickScript/openDoorButton"));
        // E starts the lock pick: it hides the controls, ties the pick to this door and swaps the
        // level timer for the pick timer.
        Run("key E");
        Assert.True(Active("AnalogLockpickScript/lockPickMinigame"));
        Assert.False(Active("AnalogLockpickScript/openDoorButton"));
        Assert.False(Active("AnalogLockpickScript/targetEffectOpen"));
        Assert.True(Trigger("GameplayManager/controlButtons", "Hide Controls"));
        Assert.True(Trigger("ElementsAndPropsScript/analogDoorLockPickMinigame", "Show Unlock Minigame"));
        Assert.Same(Object("Door/Outside Openning Side"), AnalogLockpickScript.instance.currDoor);
        Assert.False(Active("TimerScript/levelTimer"));
        Assert.True(Active("TimerScript/picklockTimer"));

        // Leaving the door's side hides the button again.
        Run("exit \"Door/Outside Openning Side\"", "wait 0.1");
        Assert.False(Active("AnalogLockpickScript/openDoorButton"));
    }

    [Fact]
    public void UnlockedDoorOpensThenClosesFiveSecondsLater()
    {
        // The last door lock-picked swings the other way; this one opens by its own side.
        Start(1);
        Run(LockedDoor, "key E", "exit \"Door/Outside Openning Side\"");
        Run("enter \"Door 2/Inside Openning Side\"", "wait 0.1");
        // This door gets no lock-pick button, yet E opens it from the inside side.
        Assert.False(Active("AnalogLockpickScript/openDoorButton"));
        Run("key E");
        Assert.True(Trigger("Door 2", "Open Hinge Door Inside"));
        Assert.True(SoundManager.instance.doorOpenned.isPlaying);
        var outside = Find<BoxCollider>("Door 2/Outside Collider");
        var inside = Find<BoxCollider>("Door 2/Inside Collider");
        // Both colliders stay off while the door swings.
        Assert.False(outside.enabled || inside.enabled);

        // Five seconds later the door closes toward the outside, with its outside collider still
        // off; both colliders are back within 1.5 s more.
        Run("wait 5");
        Assert.True(Trigger("Door 2", "Close Hinge Door Outside"));
        Assert.False(outside.enabled);
        Run("wait 1.5");
        Assert.True(outside.enabled && inside.enabled);
    }

    [Fact]
    public void OpenDoorLockShowsTheMinigameOnlyForTypeOne()
    {
        Start(2);
        Run("call \"Door/Outside Openning Side\" OpenDoorLock 0");
        Assert.False(Trigger("GameplayManager/analogDoorMinigameAnimator", "Show Unlock Minigame"));
        Run("call \"Door/Outside Openning Side\" OpenDoorLock 1");
        Assert.True(Trigger("GameplayManager/analogDoorMinigameAnimator", "Show Unlock Minigame"));
    }

    [Fact]
    public void FivePinsPickTheLockAndOpenTheDoor()
    {
        Start(1);
        var pick = AnalogLockpickScript.instance;
        // A tap away from any door shows the tutorial hand.
        Run("tap");
        Assert.True(Active("AnalogLockpickScript/tutorialHand"));

        Run(LockedDoor, "key E", "tap");
        Assert.False(Active("AnalogLockpickScript/tutorialHand"));
        Assert.True(SoundManager.instance.picklockClick.isPlaying);
        // A tap while picking hides the hand, clicks, halts the sideways motion and lifts the
        // pick.
        Assert.False(pick.leftRightLockpickMovementAnimator.enabled);
        Assert.True(pick.updownLockpickMovementAnimator.GetBool("PickUp"));

        // pinsPicked is set so MoveDownPick acts on that count: at 4 the pick drops and resumes
        // moving sideways, without completing the mission.
        Run("set AnalogLockpickScript pinsPicked 4", "call AnalogLockpickScript MoveDownPick", "wait 0.7");
        Assert.True(pick.updownLockpickMovementAnimator.GetBool("PickDown"));
        Assert.True(pick.leftRightLockpickMovementAnimator.enabled);
        Assert.False(Active("GameplayManager/missionCompleteTrigger"));

        // At 5 the sideways tween restarts once, the mission-complete trigger shows and the pick
        // timer stops.
        Run("set AnalogLockpickScript pinsPicked 5", "call AnalogLockpickScript MoveDownPick", "wait 0.7");
        Assert.Equal(1, pick.leftRightLockpickMovementAnimator.GetComponent<DOTweenAnimation>().restarts);
        Assert.True(Active("GameplayManager/missionCompleteTrigger"));
        Assert.False(TimerScript.instance.isTimeStartedLockPick);

        // Seven seconds later the door has opened outward and its collider is tagged Unlocked. The
        // player's ForwardBackward is 1 and the level timer is back.
        Run("wait 7");
        Assert.True(Trigger("Door", "Open Hinge Door Outside"));
        Assert.Equal("Unlocked", Object("Door/Outside Collider").tag);
        Assert.Equal(1, Find<Animator>("PLAYER").GetFloat("ForwardBackward"));
        Assert.True(Active("TimerScript/levelTimer"));
        Assert.False(Active("TimerScript/picklockTimer"));
        Assert.Equal("Get out of your <color=orange>prison</color>", Get("ObjectivesScript", "objectiveText"));
    }

    [Fact]
    public void LockPickTriesCountDownToZeroAndNoFurther()
    {
        Start(1);
        var pick = AnalogLockpickScript.instance;
        Run("call AnalogLockpickScript SetTriesRemaining");
        Assert.Equal("02", pick.triesRemainingText.text);
        // One call shows 02; three more take the count to 0 and no lower, stop the pick, and 2 s
        // later fail the mission once.
        Run("call AnalogLockpickScript SetTriesRemaining", "call AnalogLockpickScript SetTriesRemaining", "call AnalogLockpickScript SetTriesRemaining", "wait 0.1");
        Assert.Equal(0, pick.triesRemaining);
        Assert.Equal("00", pick.triesRemainingText.text);
        Assert.False(pick.leftRightLockpickMovementAnimator.enabled);
        Run("wait 2");
        Assert.Equal(1, GameManager.instance.failAdCounter);
    }

    /// <summary>
    /// Reads the public Text fields c{c}r1T to c{c}r5T and joins their texts top to bottom with
    /// spaces; column 2 reads c2r1T through c2r5T.
    /// </summary>
    static string Column(HackDoorScript hack, int c) =>
        string.Join(" ", Enumerable.Range(1, 5).Select(r => ((Text)typeof(HackDoorScript).GetField("c" + c + "r" + r + "T").GetValue(hack)).text));

    [Fact]
    public void StoppingEachColumnOnItsCodeHacksTheDoor()
    {
        Start(4);
        var hack = HackDoorScript.instance;
        for (int c = 1; c <= 5; c++)
        {
            int code = hack.correctCodes[c - 1];
            // Before any wait each column lists its code with two numbers either side, so the code
            // sits in the middle row: a code of 7 reads "5 6 7 8 9".
            Assert.Equal(string.Join(" ", Enumerable.Range(-2, 5).Select(d => code + d)), Column(hack, c));
            Assert.Equal(code.ToString(), hack.correctCodesTextFields[c - 1].text);
            // Stopping at that moment is correct, so the button reads Hacked and locks.
            Run("call HackDoorScript StopHackColumn " + c);
            Assert.Equal("Hacked", Get("HackDoorScript/Hack Button " + c + "/Text", "text"));
            Assert.False(hack.hackButtons[c - 1].interactable);
        }
        Assert.True(Printed("UNLOCKED"));
        // After the fifth column the minigame hides 2 s later and the mission-complete trigger
        // shows.
        Run("wait 2");
        Assert.True(Trigger("HackDoorScript", "Hide Unlock Minigame"));
        Assert.True(hack.lockHacked);
        Assert.Equal("<color=orange>Get out</color> of the next <color=orange>Door</color>.", Get("ObjectivesScript", "objectiveText"));
        Assert.True(Active("GameplayManager/missionCompleteTrigger"));
    }

    [Fact]
    public void WrongStopHaltsTheColumnUntilStartedAgain()
    {
        Start(4);
        var hack = HackDoorScript.instance;
        var before = Column(hack, 2);
        Run("wait 0.5");
        var scrolled = Column(hack, 2);
        // Half a second scrolls the column one row, the top number wrapping to the bottom: "5 6 7
        // 8 9" becomes "6 7 8 9 5".
        Assert.Equal(string.Join(" ", before.Split(' ').Skip(1).Append(before.Split(' ')[0])), scrolled);

        // The code is now off the middle row, so this stop is wrong: the button offers Start, the
        // error sound plays and the column holds still.
        Run("call HackDoorScript StopHackColumn 2", "wait 1.5");
        Assert.Equal("Start", Get("HackDoorScript/Hack Button 2/Text", "text"));
        Assert.True(SoundManager.instance.incorrectCode.isPlaying);
        Assert.Equal(scrolled, Column(hack, 2));

        // A second press restarts the column and it scrolls on.
        Run("call HackDoorScript StopHackColumn 2", "wait 0.6");
        Assert.Equal("Stop", Get("HackDoorScript/Hack Button 2/Text", "text"));
        Assert.NotEqual(scrolled, Column(hack, 2));
    }

    [Theory]
    [InlineData(5, "GameplayManager/keyUnlockTrigger", "Security Camera")]
    [InlineData(7, "GameplayManager/keyUnlockTrigger", "cctvCameraLvl7")]
    [InlineData(12, "GameplayManager/mission12KeyDoorTrigger", null)]
    public void HackResultFollowsTheMission(int mission, string opened, string camera)
    {
        Start(mission);
        // The same hide has a different outcome per mission. Of these rows, only mission 5 marks
        // the lock hacked, only mission 12 closes its camera area and only mission 7 shows the
        // mission-complete trigger.
        Run("call HackDoorScript HideHackMinigame", "wait 2");
        Assert.True(Active(opened));
        if (camera != null) Assert.False(Find<Animator>(camera).enabled);
        Assert.Equal(mission == 5, HackDoorScript.instance.lockHacked);
        Assert.Equal(mission != 12, Active("GameplayManager/mission12cameraArea"));
        Assert.Equal(mission == 7, Active("GameplayManager/missionCompleteTrigger"));
    }

    [Fact]
    public void MissionTenHackOpensTheFirstDoor()
    {
        Start(10);
        Run("call HackDoorScript HideHackMinigame", "wait 2");
        Assert.True(Trigger("GameplayManager/mission10FirstDoorAnimator", "Open Door"));
    }

    void Type(int code)
    {
        // Sends each decimal digit in order, so 4821 goes in as 4, 8, 2, 1, then checks the entry.
        foreach (var digit in code.ToString()) Run("call EnterCodeMinigameScript InputDigit " + digit);
        Run("call EnterCodeMinigameScript CheckEnteredCode");
    }

    [Fact]
    public void CorrectCodeCompletesTheMission()
    {
        Start(3);
        var keypad = EnterCodeMinigameScript.instance;
        // The cards in hand show the generated codes in order, one of which is correct.
        Assert.Equal(keypad.randomGeneratedCodes.Select(c => c.ToString()), keypad.codesInHand.Select(t => t.text));
        Assert.Contains(keypad.correctCode, keypad.randomGeneratedCodes);
        Type(keypad.correctCode);
        Assert.True(Printed("Correct"));
        Assert.True(Trigger("EnterCodeMinigameScript/screenEffectsAnimator", "To Green"));
        // On a correct code the keypad hides after 4 s, and the complete panel follows 3 s later
        // with the 500 reward.
        Run("wait 4");
        Assert.True(Trigger("EnterCodeMinigameScript", "Hide Unlock Minigame"));
        Assert.Equal("<color=orange>Door Unlocked</color>", Get("ObjectivesScript", "objectiveText"));
        Assert.False(Active("GameplayManager/MissionCompletePanel"));
        Run("wait 3");
        Assert.True(Active("GameplayManager/MissionCompletePanel"));
        Assert.Equal(500, PlayerPrefs.GetInt("Cash"));
    }

    [Theory]
    [InlineData(11)]
    [InlineData(15)]
    public void CorrectCodeOpensTheMissionsDoor(int mission)
    {
        Start(mission);
        Type(EnterCodeMinigameScript.instance.correctCode);
        Run("wait 7");
        // Mission 11 hides its code door and mission 15 opens its gate; neither completes the
        // mission.
        Assert.Equal(mission == 11, !Active("Code Door"));
        Assert.Equal(mission == 15, Trigger("mission10EntranceGate", "Open Door"));
        Assert.False(Active("GameplayManager/MissionCompletePanel"));
    }

    [Fact]
    public void WrongCodeMarksItAndClearsTheInput()
    {
        Start(3);
        var keypad = EnterCodeMinigameScript.instance;
        int wrong = keypad.randomGeneratedCodes.First(c => c != keypad.correctCode);
        Type(wrong);
        // The wrong code's card, found by its index among the generated codes, turns red, and the
        // tries text drops to 2.
        Assert.Equal(Color.red, keypad.codesInHand[keypad.randomGeneratedCodes.ToList().IndexOf(wrong)].color);
        Assert.Equal("Tries Remaining: 2", keypad.triesRemainingText.text);
        Assert.True(Trigger("EnterCodeMinigameScript/screenEffectsAnimator", "To Red"));
        Run("wait 2");
        Assert.Equal("", keypad.codeInputText.text);

        // After the 2 s reset clears the entry, a fifth digit is dropped: the entry holds four at
        // most.
        Run("call EnterCodeMinigameScript InputDigit 1", "call EnterCodeMinigameScript InputDigit 2", "call EnterCodeMinigameScript InputDigit 3",
            "call EnterCodeMinigameScript InputDigit 4", "call EnterCodeMinigameScript InputDigit 5");
        Assert.Equal("1234", keypad.codeInputText.text);
    }

    [Fact]
    public void LaserSwitchCutsTheLasers()
    {
        Start(9);
        Run("call DeactivateLaserSwitch DeactivateLasers");
        Assert.False(Active("DeactivateLaserSwitch/Laser 1"));
        Assert.False(Active("DeactivateLaserSwitch/Laser 2"));
    }

    [Fact]
    public void LevelTimerCountsScaledTimeAndPickLockTimeRunsOut()
    {
        Start(1);
        Run("wait 1");
        Assert.Equal("04:58", Get("TimerScript", "levelTimerText"));
        // Escape pauses and resumes; 5 s waited while paused do not move the level timer.
        Run("key Escape", "wait 5", "key Escape", "wait 0.1");
        Assert.Equal("04:58", Get("TimerScript", "levelTimerText"));

        // While the pick runs the level timer stays at 04:58. The pick timer reads 00:00 at 29.9 s
        // without a fail, and the fail comes within 0.2 s more.
        Run(LockedDoor, "key E", "wait 29.9");
        Assert.Equal("00:00", Get("TimerScript", "picklockTimerText"));
        Assert.False(Active("GameplayManager/FailPanel"));
        Assert.Equal("04:58", Get("TimerScript", "levelTimerText"));
        Run("wait 0.2");
        Assert.Equal("Time is up", Get("GameplayManager", "failedReason"));
        Assert.True(Active("GameplayManager/FailPanel"));
    }
}
