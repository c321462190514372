/*
 * Each frame, Update runs up to two countdowns through CountDown, which subtracts the frame's
 * scaled delta, clamps at zero and rewrites that countdown's text. When a countdown reaches zero,
 * its started flag is cleared before TimeUp, so the failure is reported once. Other scripts start
 * a countdown by setting both of its flags, and GetTimeLeft copies the level time onto
 * GameplayManager's text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level and pick-lock countdowns, in scaled time, each shown as mm:ss. A countdown that
/// reaches zero stops and fails the mission.
/// </summary>
public class TimerScript : MonoBehaviour
{
    public static TimerScript instance;

    public GameObject levelTimer;
    public GameObject picklockTimer;
    public Text levelTimerText;
    public Text picklockTimerText;

    public bool isTimeStarted;
    public bool gameTime;
    public float levelTimeLeft;

    public bool isTimeStartedLockPick;
    public bool lockPickTime;
    public float pickLockTimeLeft;

    void Start()
    {
        // A later TimerScript leaves the first one as instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        if (isTimeStarted && gameTime)
        {
            levelTimeLeft = CountDown(levelTimeLeft, levelTimerText);
            // The exact comparison holds because CountDown clamps to exactly zero.
            if (levelTimeLeft == 0)
            {
                isTimeStarted = false;
                TimeUp();
            }
        }

        if (isTimeStartedLockPick && lockPickTime)
        {
            pickLockTimeLeft = CountDown(pickLockTimeLeft, picklockTimerText);
            if (pickLockTimeLeft == 0)
            {
                isTimeStartedLockPick = false;
                TimeUp();
            }
        }
    }

    float CountDown(float timeLeft, Text timerText)
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            timeLeft = 0;
        }
        timerText.text = FormatTime(timeLeft);
        return timeLeft;
    }

    void TimeUp()
    {
        GameplayManager.instance.ReasonOfFailure("Time is up");
        GameplayManager.instance.MissionFailed();
    }

    /// <summary>
    /// Shows the level time left on the mission complete panel.
    /// </summary>
    public void GetTimeLeft()
    {
        GameplayManager.instance.timeLeft.text = FormatTime(levelTimeLeft);
    }

    string FormatTime(float time)
    {
        // The cast truncates, so 125.7 gives 125 seconds: 125 / 60 = 2 and 125 % 60 = 5, shown as
        // 02:05.
        int seconds = (int)time;
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
