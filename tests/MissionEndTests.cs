/*
 * Checks how missions end. Every fail source ends in the same fail state, and the fail delay runs
 * in scaled time. The player dies on the fourth hit, and the mission-complete trigger pays out
 * once its conditions are met.
 */
using UnityEngine;
using Xunit;

public class MissionEndTests : GameTest
{
    /// <summary>
    /// One digit 0, which checks as a wrong code.
    /// </summary>
    const string WrongCode = "call EnterCodeMinigameScript InputDigit 0";

    /// <summary>
    /// Each row gives the mission, the expected reason and the command lines that cause the
    /// failure. Lock-pick and keypad failures leave the reason empty, and the keypad rows wait 2 s
    /// between codes so each entry clears. 301 s outlasts a level timer that shows 04:58 after 1 s.
    /// </summary>
    [Theory]
    [InlineData(5, "You have been detected by Security Camera", "enter \"Security Camera/CameraDetectionScript\"", "wait 2")]
    [InlineData(3, "You have been spotted, Mission Failed", "key L", "wait 1", "axis Vertical 1", "wait 2.1")]
    [InlineData(2, "You have been detected", "call GameplayManager OnPlayerDetection", "wait 1")]
    [InlineData(1, "", "call AnalogLockpickScript SetTriesRemaining", "call AnalogLockpickScript SetTriesRemaining", "call AnalogLockpickScript SetTriesRemaining", "wait 2")]
    [InlineData(3, "", WrongCode, "call EnterCodeMinigameScript CheckEnteredCode", "wait 2", WrongCode, "call EnterCodeMinigameScript CheckEnteredCode", "wait 2", WrongCode, "call EnterCodeMinigameScript CheckEnteredCode")]
    [InlineData(7, "You have been killed",
        "enter \"Enemy/Hitbox Enemy\" \"HIT AREA PLAYER\"", "enter \"Enemy/Hitbox Enemy\" \"HIT AREA PLAYER\"",
        "enter \"Enemy/Hitbox Enemy\" \"HIT AREA PLAYER\"", "enter \"Enemy/Hitbox Enemy\" \"HIT AREA PLAYER\"", "wait 2")]
    [InlineData(2, "Time is up", "wait 301")]
    public void EachSourceFailsTheMission(int mission, string reason, params string[] commands)
    {
        Start(mission);
        Run(commands);
        Assert.Equal(reason, Get("GameplayManager", "failedReason"));
        Assert.True(Active("GameplayManager/FailPanel"));
        Assert.True(Trigger("GameplayManager/FailPanel", "Show Panel"));
        Assert.Equal(0, Time.timeScale);
        // The fail counter at 1 shows each failure is counted once.
        Assert.Equal(1, GameManager.instance.failAdCounter);
    }

    [Fact]
    public void FailuresWaitTheirDelayInScaledTime()
    {
        Start(2);
        Run("call GameplayManager OnPlayerDetection", "wait 0.9");
        Assert.False(Active("GameplayManager/FailPanel"));
        // Paused time does not count: after 0.95 scaled seconds the panel is still hidden, and by
        // 1.05 it shows.
        Run("key Escape", "wait 1", "key Escape", "wait 0.05");
        Assert.False(Active("GameplayManager/FailPanel"));
        Run("wait 0.1");
        Assert.True(Active("GameplayManager/FailPanel"));
    }

    [Fact]
    public void PlayerDiesOnTheFourthHitOnly()
    {
        Start(2);
        var player = PlayerScript.instance;
        for (int i = 0; i < 3; i++) player.DecreaseHealth();
        // Three hits leave the player alive.
        Run("wait 3");
        Assert.False(Active("GameplayManager/FailPanel"));
        player.DecreaseHealth();
        player.DecreaseHealth();
        // A fifth hit leaves health at 0 and counts no second failure.
        Assert.Equal(0, player.health);
        Run("wait 2");
        Assert.Equal(1, GameManager.instance.failAdCounter);
    }

    [Fact]
    public void MissionCompleteTriggerCompletesTheMission()
    {
        Start(7);
        Run("enter GameplayManager/missionCompleteTrigger");
        Assert.False(Active("GameplayManager/MissionCompletePanel"));

        // Entering before the conditions are checked does nothing; CheckForMissionCompletion moves
        // the trigger to mission 7's complete spot.
        Run("exit GameplayManager/missionCompleteTrigger", "call PLAYER CheckForMissionCompletion", "wait 1");
        Assert.Equal(Object("Mission Complete Spot 7").transform.position, Object("GameplayManager/missionCompleteTrigger").transform.position);
        Run("enter GameplayManager/missionCompleteTrigger");
        Assert.True(Active("GameplayManager/MissionCompletePanel"));
        Assert.True(Trigger("GameplayManager/MissionCompletePanel", "Show Panel"));
        Assert.Equal("04:58", Get("GameplayManager", "timeLeft"));
        Assert.Equal(500, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, GameManager.instance.completeAdCounter);

        Run("call PLAYER MissionCompleteConditions");
        // Each call of MissionCompleteConditions adds another 500 cash.
        Assert.Equal(1000, PlayerPrefs.GetInt("Cash"));
    }
}
