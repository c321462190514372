/*
 * Five columns scroll independently. Update starts a column's step coroutine whenever its
 * canControl flag is false and its deactivated flag is not set. The coroutine waits, rotates the
 * column's five texts by one row and clears the flag, so Update starts the next step. The player's
 * buttons call StopHackColumn, which toggles the deactivated flag and compares the middle text
 * with the column's code string. Each match adds one to locksRemaining, and on the fifth match
 * HideHackMinigame runs the mission-specific effects. Start must generate the codes before the
 * first comparison, since the rows and code strings both come from GenerateCodes.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;

/// <summary>
/// Hacking minigame. Five columns of five numbers scroll one row every half second; stopping a
/// column while its middle row shows that column's code marks it "Hacked". Once all five are
/// hacked, the panel closes and the mission's reward is applied.
/// </summary>
public class HackDoorScript : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so ShowHackMinigame and HideHackMinigame need Start to have run first.
    /// </summary>
    Animator ownAnimator;
    /// <summary>
    /// Only the first script to run Start claims this reference.
    /// </summary>
    public static HackDoorScript instance;
    /// <summary>
    /// Index i shows column i+1's code, so the array needs at least five entries.
    /// </summary>
    public Text[] correctCodesTextFields;
    [Header("Column 1")]
    public int c1r1;
    public int c1r2;
    public int c1r3;
    public int c1r4;
    public int c1r5;

    [Header("Column 2")]
    public int c2r1;
    public int c2r2;
    public int c2r3;
    public int c2r4;
    public int c2r5;

    [Header("Column 3")]
    public int c3r1;
    public int c3r2;
    public int c3r3;
    public int c3r4;
    public int c3r5;

    [Header("Column 4")]
    public int c4r1;
    public int c4r2;
    public int c4r3;
    public int c4r4;
    public int c4r5;

    [Header("Column 5")]
    public int c5r1;
    public int c5r2;
    public int c5r3;
    public int c5r4;
    public int c5r5;

    [Space]
    [Header("**********TEXT FIELDS**********")]
    [Header("Column 1 Text")]
    public Text c1r1T;
    public Text c1r2T;
    public Text c1r3T;
    public Text c1r4T;
    public Text c1r5T;

    [Header("Column 2 Text")]
    public Text c2r1T;
    public Text c2r2T;
    public Text c2r3T;
    public Text c2r4T;
    public Text c2r5T;

    [Header("Column 3 Text")]
    public Text c3r1T;
    public Text c3r2T;
    public Text c3r3T;
    public Text c3r4T;
    public Text c3r5T;

    [Header("Column 4 Text")]
    public Text c4r1T;
    public Text c4r2T;
    public Text c4r3T;
    public Text c4r4T;
    public Text c4r5T;

    [Header("Column 5 Text")]
    public Text c5r1T;
    public Text c5r2T;
    public Text c5r3T;
    public Text c5r4T;
    public Text c5r5T;

    /// <summary>
    /// Set while a column is paused or hacked. Update starts no new step for a column while this is
    /// true.
    /// </summary>
    bool columnOneDeactivated;
    bool columnTwoDeactivated;
    bool columnThreeDeactivated;
    bool columnFourDeactivated;
    bool columnFiveDeactivated;

    /// <summary>
    /// True while a step coroutine for the column is pending. Clearing it lets Update start the
    /// next step on the following frame.
    /// </summary>
    bool canControlColumn1;
    bool canControlColumn2;
    bool canControlColumn3;
    bool canControlColumn4;
    bool canControlColumn5;

    /// <summary>
    /// Index is column number minus 1. Child 0 of each button holds the Text whose label ("Stop",
    /// "Start" or "Hacked") records the column's state.
    /// </summary>
    public Button[] hackButtons;

    /// <summary>
    /// Holds the running step coroutine so that StopHackColumn can cancel it.
    /// </summary>
    IEnumerator coColumn1;
    IEnumerator coColumn2;
    IEnumerator coColumn3;
    IEnumerator coColumn4;
    IEnumerator coColumn5;

    /// <summary>
    /// The codes are kept as strings because the check compares them with Text.text rather than
    /// parsing numbers.
    /// </summary>
    public string[] CorrectCodesStrings = new string[5];
    public int[] correctCodes = new int[5];

    /// <summary>
    /// Despite its name, this counts hacked columns upward from 0; reaching 5 ends the minigame.
    /// </summary>
    [SerializeField]
    int locksRemaining;

    /// <summary>
    /// Set by HideHackMinigame for missions 4, 5 and 10.
    /// </summary>
    public bool lockHacked;

    [Header("Level 5 Camera")]
    public GameObject cctvCamera;
    public GameObject detectionTrigger;

    [Header("Level 7 Camera")]
    public GameObject cctvCameraLvl7;
    public GameObject detectionTriggerLvl7;
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        ownAnimator = GetComponent<Animator>();
        // If a column's code equals the previous column's, it is drawn once more. The redraw's
        // result is not checked again.
        for (int i = 0; i < 5; i++)
        {
            int code = GenerateCodes(i);
            if(i>0 && code == correctCodes[i - 1])
            {
                GenerateCodes(i);
            }
        }
    }

    void Update()
    {
        if (!columnOneDeactivated)
        {
            if (!canControlColumn1)
            {
                canControlColumn1 = true;
                coColumn1 = SwitchCharacterColumnOne();
                StartCoroutine(coColumn1);
            }
        }

        if (!columnTwoDeactivated)
        {
            if (!canControlColumn2)
            {
                coColumn2 = SwitchCharacterColumnTwo();
                canControlColumn2 = true;
                StartCoroutine(coColumn2);
            }
        }

        if (!columnThreeDeactivated)
        {
            if (!canControlColumn3)
            {
                coColumn3 = SwitchCharacterColumnThree();
                canControlColumn3 = true;
                StartCoroutine(coColumn3);
            }
        }

        if (!columnFourDeactivated)
        {
            if (!canControlColumn4)
            {
                coColumn4 = SwitchCharacterColumnFour();
                canControlColumn4 = true;
                StartCoroutine(coColumn4);
            }
        }

        if (!columnFiveDeactivated)
        {
            if (!canControlColumn5)
            {
                coColumn5 = SwitchCharacterColumnFive();
                canControlColumn5 = true;
                StartCoroutine(coColumn5);
            }
        }


        // Compares the button's label text each frame, so the "Hacked" label written in
        // StopHackColumn is what this test matches.
        if (hackButtons[0].transform.GetChild(0).GetComponent<Text>().text == "Hacked")
        {
            coColumn1 = SwitchCharacterColumnOne();
            StopCoroutine(coColumn1);
        }
        if (hackButtons[1].transform.GetChild(0).GetComponent<Text>().text == "Hacked")
        {
            coColumn2 = SwitchCharacterColumnTwo();
            StopCoroutine(coColumn2);
        }
        if (hackButtons[2].transform.GetChild(0).GetComponent<Text>().text == "Hacked")
        {
            coColumn3 = SwitchCharacterColumnThree();
            StopCoroutine(coColumn3);
        }
        if (hackButtons[3].transform.GetChild(0).GetComponent<Text>().text == "Hacked")
        {
            coColumn4 = SwitchCharacterColumnFour();
            StopCoroutine(coColumn4);
        }
        if (hackButtons[4].transform.GetChild(0).GetComponent<Text>().text == "Hacked")
        {
            coColumn5 = SwitchCharacterColumnFive();
            StopCoroutine(coColumn5);
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so codes run from 111 to 332. The
    /// column is filled as code-2, code-1, code, code+1, code+2 from top to bottom; for a code of
    /// 200 that is 198, 199, 200, 201, 202, with 200 in the middle row. Calling this again
    /// overwrites the column's texts and the code string.
    /// </summary>
    public int GenerateCodes(int index)
    {
        correctCodes[index] = Random.Range(111, 333);
        CorrectCodesStrings[index] = correctCodes[index].ToString();
        correctCodesTextFields[index].text = CorrectCodesStrings[index];
        // An index outside 0 to 4 has already thrown on the arrays above, so no case is missing
        // here for valid input.
        switch (index)
        {
            case 0:
                c1r1 = correctCodes[index] - 2;
                c1r2 = correctCodes[index] - 1;
                c1r5 = correctCodes[index] + 2;
                c1r4 = correctCodes[index] + 1;

                c1r1T.text = c1r1.ToString();
                c1r2T.text = c1r2.ToString();
                c1r3T.text = correctCodes[index].ToString();
                c1r4T.text = c1r4.ToString();
                c1r5T.text = c1r5.ToString();
                break;
            case 1:
                c2r1 = correctCodes[index] - 2;
                c2r2 = correctCodes[index] - 1;
                c2r4 = correctCodes[index] + 1;
                c2r5 = correctCodes[index] + 2;

                c2r1T.text = c2r1.ToString();
                c2r2T.text = c2r2.ToString();
                c2r3T.text = correctCodes[index].ToString();
                c2r4T.text = c2r4.ToString();
                c2r5T.text = c2r5.ToString();
                break;
            case 2:
                c3r1 = correctCodes[index] - 2;
                c3r2 = correctCodes[index] - 1;
                c3r4 = correctCodes[index] + 1;
                c3r5 = correctCodes[index] + 2;

                c3r1T.text = c3r1.ToString();
                c3r2T.text = c3r2.ToString();
                c3r3T.text = correctCodes[index].ToString();
                c3r4T.text = c3r4.ToString();
                c3r5T.text = c3r5.ToString();
                break;
            case 3:
                c4r1 = correctCodes[index] - 2;
                c4r2 = correctCodes[index] - 1;
                c4r4 = correctCodes[index] + 1;
                c4r5 = correctCodes[index] + 2;

                c4r1T.text = c4r1.ToString();
                c4r2T.text = c4r2.ToString();
                c4r3T.text = correctCodes[index].ToString();
                c4r4T.text = c4r4.ToString();
                c4r5T.text = c4r5.ToString();
                break;
            case 4:
                c5r1 = correctCodes[index] - 2;
                c5r2 = correctCodes[index] - 1;
                c5r4 = correctCodes[index] + 1;
                c5r5 = correctCodes[index] + 2;

                c5r1T.text = c5r1.ToString();
                c5r2T.text = c5r2.ToString();
                c5r3T.text = correctCodes[index].ToString();
                c5r4T.text = c5r4.ToString();
                c5r5T.text = c5r5.ToString();
                break;
        }
        return correctCodes[index];
    }

    /// <summary>
    /// One step moves every text up a row and wraps the top text to the bottom. From 198 to 202 the
    /// column becomes 199, 200, 201, 202, 198, so the middle shows 201. The code returns to the
    /// middle after five steps, about 2.5 seconds plus a frame per step.
    /// </summary>
    IEnumerator SwitchCharacterColumnOne()
    {
        yield return new WaitForSeconds(0.5f);

        string firstText = c1r1T.text;
        c1r1T.text = c1r2T.text;
        c1r2T.text = c1r3T.text;
        c1r3T.text = c1r4T.text;
        c1r4T.text = c1r5T.text;
        c1r5T.text = firstText;

        // Cleared only after the rotation; Update then starts the next step on its next frame.
        canControlColumn1 = false;
    }

    IEnumerator SwitchCharacterColumnTwo()
    {
        yield return new WaitForSeconds(0.5f);

        string firstText = c2r1T.text;
        c2r1T.text = c2r2T.text;
        c2r2T.text = c2r3T.text;
        c2r3T.text = c2r4T.text;
        c2r4T.text = c2r5T.text;
        c2r5T.text = firstText;
        canControlColumn2 = false;
    }

    IEnumerator SwitchCharacterColumnThree()
    {
        yield return new WaitForSeconds(0.5f);

        string firstText = c3r1T.text;
        c3r1T.text = c3r2T.text;
        c3r2T.text = c3r3T.text;
        c3r3T.text = c3r4T.text;
        c3r4T.text = c3r5T.text;
        c3r5T.text = firstText;
        canControlColumn3 = false;
    }

    IEnumerator SwitchCharacterColumnFour()
    {
        yield return new WaitForSeconds(0.5f);

        string firstText = c4r1T.text;
        c4r1T.text = c4r2T.text;
        c4r2T.text = c4r3T.text;
        c4r3T.text = c4r4T.text;
        c4r4T.text = c4r5T.text;
        c4r5T.text = firstText;
        canControlColumn4 = false;
    }

    IEnumerator SwitchCharacterColumnFive()
    {
        yield return new WaitForSeconds(0.5f);

        string firstText = c5r1T.text;
        c5r1T.text = c5r2T.text;
        c5r2T.text = c5r3T.text;
        c5r3T.text = c5r4T.text;
        c5r4T.text = c5r5T.text;
        c5r5T.text = firstText;
        canControlColumn5 = false;
    }

    /// <summary>
    /// The buttons pass the column number 1 to 5, not an array index. Any other value does nothing.
    /// </summary>
    public void StopHackColumn(int columnIndex)
    {
        if (columnIndex == 1)
        {
            // Toggled before the check. On a first press this pauses the column, and on a press
            // after a wrong stop it lets Update restart the column.
            columnOneDeactivated = !columnOneDeactivated;
            // Only the text in the middle row counts, so the column must be stopped while its code
            // sits in row 3.
            if (c1r3T.text == CorrectCodesStrings[0])
            {
                // Cancels any pending step, so the matching value stays in the middle row.
                StopCoroutine(coColumn1);
                // Disabling the button stops a second press from counting the same column again.
                hackButtons[0].interactable = false;
                hackButtons[0].transform.GetChild(0).GetComponent<Text>().text = "Hacked";
                SoundManager.instance.correntCode.Play();
                canControlColumn1 = false;
                hackButtons[0].transform.GetChild(0).GetComponent<Text>().color = Color.green;
                hackButtons[0].GetComponent<Image>().color = Color.green;
                // This count is per column, so five matches are needed, one for each column.
                locksRemaining++;
                if(locksRemaining == 5){
                    Debug.Log("UNLOCKED");
                    // HideHackMinigame is started as a coroutine because it waits before hiding
                    // the panel.
                    StartCoroutine(HideHackMinigame());
                }
            }
            else
            {
                // A wrong stop halts the column, its pending step included, and relabels the button
                // "Start"; pressing again resumes it under the "Stop" label.
                if (columnOneDeactivated)
                {
                    StopCoroutine(coColumn1);
                    canControlColumn1 = false;
                    hackButtons[0].transform.GetChild(0).GetComponent<Text>().text = "Start";
                    SoundManager.instance.incorrectCode.Play();

                }
                else
                {
                    hackButtons[0].transform.GetChild(0).GetComponent<Text>().text = "Stop";
                }
            }

        }

        // Same flow as column 1, using array index 1.
        if (columnIndex == 2)
        {
            columnTwoDeactivated = !columnTwoDeactivated;
            if (c2r3T.text == CorrectCodesStrings[1])
            {
                StopCoroutine(coColumn2);
                hackButtons[1].interactable = false;
                hackButtons[1].transform.GetChild(0).GetComponent<Text>().text = "Hacked";
                SoundManager.instance.correntCode.Play();
                canControlColumn2 = false;
                hackButtons[1].transform.GetChild(0).GetComponent<Text>().color = Color.green;
                hackButtons[1].GetComponent<Image>().color = Color.green;
                locksRemaining++;
                if(locksRemaining == 5){
                    Debug.Log("UNLOCKED");
                    StartCoroutine(HideHackMinigame());
                }
            }
            else
            {
                if (columnTwoDeactivated)
                {
                    StopCoroutine(coColumn2);
                    canControlColumn2 = false;
                    hackButtons[1].transform.GetChild(0).GetComponent<Text>().text = "Start";
                    SoundManager.instance.incorrectCode.Play();

                }
                else
                {
                    hackButtons[1].transform.GetChild(0).GetComponent<Text>().text = "Stop";
                }
            }
        }

        // Same flow as column 1, using array index 2.
        if (columnIndex == 3)
        {
            columnThreeDeactivated = !columnThreeDeactivated;
            if (c3r3T.text == CorrectCodesStrings[2])
            {
                StopCoroutine(coColumn3);
                hackButtons[2].interactable = false;
                hackButtons[2].transform.GetChild(0).GetComponent<Text>().text = "Hacked";
                SoundManager.instance.correntCode.Play();
                canControlColumn3 = false;
                hackButtons[2].transform.GetChild(0).GetComponent<Text>().color = Color.green;
                hackButtons[2].GetComponent<Image>().color = Color.green;
                locksRemaining++;
                if(locksRemaining == 5){
                    Debug.Log("UNLOCKED");
                    StartCoroutine(HideHackMinigame());
                }
            }
            else
            {
                if (columnThreeDeactivated)
                {
                    StopCoroutine(coColumn3);
                    canControlColumn3 = false;
                    hackButtons[2].transform.GetChild(0).GetComponent<Text>().text = "Start";
                    SoundManager.instance.incorrectCode.Play();

                }
                else
                {
                    hackButtons[2].transform.GetChild(0).GetComponent<Text>().text = "Stop";
                }
            }
        }

        // Same flow as column 1, using array index 3.
        if (columnIndex == 4)
        {
            columnFourDeactivated = !columnFourDeactivated;
            if (c4r3T.text == CorrectCodesStrings[3])
            {
                StopCoroutine(coColumn4);
                hackButtons[3].interactable = false;
                hackButtons[3].transform.GetChild(0).GetComponent<Text>().text = "Hacked";
                SoundManager.instance.correntCode.Play();
                canControlColumn4 = false;
                hackButtons[3].transform.GetChild(0).GetComponent<Text>().color = Color.green;
                hackButtons[3].GetComponent<Image>().color = Color.green;
                locksRemaining++;
                if(locksRemaining == 5){
                    Debug.Log("UNLOCKED");
                    StartCoroutine(HideHackMinigame());
                }
            }
            else
            {
                if (columnFourDeactivated)
                {
                    StopCoroutine(coColumn4);
                    canControlColumn4 = false;
                    hackButtons[3].transform.GetChild(0).GetComponent<Text>().text = "Start";
                    SoundManager.instance.incorrectCode.Play();

                }
                else
                {
                    hackButtons[3].transform.GetChild(0).GetComponent<Text>().text = "Stop";
                }
            }
        }

        // Same flow as column 1, using array index 4.
        if (columnIndex == 5)
        {
            columnFiveDeactivated = !columnFiveDeactivated;
            if (c5r3T.text == CorrectCodesStrings[4])
            {
                StopCoroutine(coColumn5);
                hackButtons[4].interactable = false;
                hackButtons[4].transform.GetChild(0).GetComponent<Text>().text = "Hacked";
                SoundManager.instance.correntCode.Play();
                canControlColumn5 = false;
                hackButtons[4].transform.GetChild(0).GetComponent<Text>().color = Color.green;
                hackButtons[4].GetComponent<Image>().color = Color.green;
                locksRemaining++;
                if(locksRemaining == 5){
                    Debug.Log("UNLOCKED");
                    StartCoroutine(HideHackMinigame());
                }
            }
            else
            {
                if (columnFiveDeactivated)
                {
                    StopCoroutine(coColumn5);
                    canControlColumn5 = false;
                    hackButtons[4].transform.GetChild(0).GetComponent<Text>().text = "Start";
                    SoundManager.instance.incorrectCode.Play();

                }
                else
                {
                    hackButtons[4].transform.GetChild(0).GetComponent<Text>().text = "Stop";
                }
            }
        }
    }

    /// <summary>
    /// Only fires the animator trigger; the codes and column state are left as they were.
    /// </summary>
    public void ShowHackMinigame()
    {
        ownAnimator.SetTrigger("Show Unlock Minigame");
    }

    public IEnumerator HideHackMinigame()
    {
        // Waits 2 seconds after the fifth match before the hide trigger and the mission effects.
        yield return new WaitForSeconds(2f);
        ownAnimator.SetTrigger("Hide Unlock Minigame");
        // The reward depends on GameManager's selected mission; any other mission only hides the
        // panel.
        if (GameManager.instance.selectedMission == 4)
        {
            // Mission 4 marks the lock hacked and asks PlayerControl to check whether the mission
            // is now complete.
            ObjectivesScript.instance.SetObjectiveText("<color=orange>Get out</color> of the next <color=orange>Door</color>.");
            lockHacked = true;
            PlayerControl.instance.CheckForMissionCompletion();
        }
        else if (GameManager.instance.selectedMission == 5)
        {
            // Mission 5 enables the key trigger and turns off the camera's animator and its
            // detection trigger.
            ObjectivesScript.instance.SetObjectiveText("<color=orange>Security Cameras</color> are offline.");
            lockHacked = true;
            GameplayManager.instance.keyUnlockTrigger.SetActive(true);
            cctvCamera.GetComponent<Animator>().enabled = false;
            detectionTrigger.SetActive(false);
        }else if (GameManager.instance.selectedMission == 7)
        {
            // Mission 7 does the same with its own camera objects and then checks mission
            // completion; it does not set lockHacked.
            ObjectivesScript.instance.SetObjectiveText("<color=orange>Security Cameras</color> are offline.");
            GameplayManager.instance.keyUnlockTrigger.SetActive(true);
            cctvCameraLvl7.GetComponent<Animator>().enabled = false;
            detectionTriggerLvl7.SetActive(false);
            PlayerControl.instance.CheckForMissionCompletion();
        }else if (GameManager.instance.selectedMission == 10)
        {
            // Mission 10 opens its first door through the animator trigger held by
            // GameplayManager.
            ObjectivesScript.instance.SetObjectiveText("<color=orange>Door unlocked</color>");
            lockHacked = true;
            GameplayManager.instance.mission10FirstDoorAnimator.SetTrigger("Open Door");
        }else if (GameManager.instance.selectedMission == 12)
        {
            // Mission 12 enables the key door trigger and disables the camera area.
            ObjectivesScript.instance.SetObjectiveText("<color=orange>Camera offline</color>");
            GameplayManager.instance.mission12KeyDoorTrigger.SetActive(true);
            GameplayManager.instance.mission12cameraArea.SetActive(false);
        }
    }
}
