/*
 * Runs a keypad puzzle: four candidate codes are shown, one chosen at random is correct, and the
 * player types up to four digits and submits. A correct entry hides the panel and then, by
 * mission, fires the current trigger's success event, completes the mission, or opens the mission
 * 15 gate. A wrong one marks the matching shown code red, costs a retry and clears the input after
 * two seconds, and running out of retries fails the mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnterCodeMinigameScript : MonoBehaviour
{
    public static EnterCodeMinigameScript instance;

    public Text codeInputText;
    /// <summary>
    /// Counts the digits typed so far, up to four, rather than holding a fixed limit.
    /// </summary>
    public int maxDigits;
    public int correctCode;
    public int userEnteredCode;    
    public Animator screenEffectsAnimator;
    Animator ownAnimator;

    public Text triesRemainingText;
    public int totalRetries;
    public bool openTheDoorBool;

    /// <summary>
    /// Must be set before a correct entry when openTheDoorBool is true, since the success path
    /// calls into it and then clears it.
    /// </summary>
    public GameObject currentEnterCodeTrigger;

    public Text[] codesInHand = new Text[4];
    public int[] randomGeneratedCodes = new int[4];

    // Start is called before the first frame update
    void Start()
    {
        // Runs before instance is set and needs codesInHand filled with four Text elements and
        // triesRemainingText assigned.
        GenerateCodes();
        ownAnimator = GetComponent<Animator>();
        if(instance == null)
        {
            instance = this;
        }
        if(GameManager.instance.selectedMission == 11 || GameManager.instance.selectedMission == 12 || GameManager.instance.selectedMission == 13)
        {
            openTheDoorBool = true;
        }
    }

    public void InputDigit(int digit)
    {
        if(maxDigits < 4)
        {
            SoundManager.instance.padBeep.Play();
            maxDigits++;
            codeInputText.text += digit.ToString();
        }        
    }

    public void CheckEnteredCode()
    {
        // An empty entry reads as 0, which no code is, so it counts as wrong.
        int.TryParse(codeInputText.text, out userEnteredCode);

        if (userEnteredCode == correctCode)
        {
            Debug.Log("Correct");
            SoundManager.instance.correntCode.Play();
            StartCoroutine(CheckForCorrectIncorrect(true));
            screenEffectsAnimator.SetTrigger("To Green");            
        }
        else
        {
            Debug.Log("Incorrect");
            SoundManager.instance.incorrectCode.Play();
            for(int i = 0; i < randomGeneratedCodes.Length; i++)
            {
                // Compares the typed text, so only an entry identical to a shown code turns that
                // code red.
                if(codeInputText.text == codesInHand[i].text)
                {
                    codesInHand[i].color = Color.red;
                }
            }
            StartCoroutine(CheckForCorrectIncorrect(false));
            screenEffectsAnimator.SetTrigger("To Red");
            totalRetries--;
            triesRemainingText.text = "Tries Remaining: " + totalRetries.ToString();

            // Example with totalRetries 3: the third wrong entry brings it to 0 and fails the
            // mission; only exactly 0 is checked.
            if(totalRetries == 0)
            {
                GameplayManager.instance.MissionFailed();
            }
        }        
    }

    IEnumerator CheckForCorrectIncorrect(bool correctOrIncorrect)
    {
        yield return new WaitForSeconds(2f);
        if(correctOrIncorrect)
        {
            ownAnimator.SetTrigger("Hide Unlock Minigame");

            yield return new WaitForSeconds(2f);
            ObjectivesScript.instance.SetObjectiveText("<color=orange>Door Unlocked</color>");

            if (openTheDoorBool)
            {
                currentEnterCodeTrigger.GetComponent<EnterCodeMinigameTriggerScript>().OnCodeEntered();
                currentEnterCodeTrigger = null;
            }
            else if(GameManager.instance.selectedMission != 15)
            {
                StartCoroutine(ShowMissionCompleteForMission3());
            }
            else
            {
                GameplayManager.instance.mission10EntranceGate.GetComponent<Animator>().SetTrigger("Open Door");
            }
        }
        else
        {
            // Until this runs two seconds later, a full entry blocks further digits because
            // maxDigits stays at 4.
            codeInputText.text = string.Empty;
            maxDigits = 0;
        }
    }

    IEnumerator ShowMissionCompleteForMission3()
    {
        yield return new WaitForSeconds(3f);
        PlayerScript.instance.MissionCompleteConditions();
    }

    void GenerateCodes()
    {
        // Integer Random.Range excludes the maximum, so the codes come from 1234 to 3210, 3211 to
        // 4321, 4322 to 5432 and 5432 to 6543.
        randomGeneratedCodes[0] = Random.Range(1234, 3211);
        randomGeneratedCodes[1] = Random.Range(3211, 4322);
        randomGeneratedCodes[2] = Random.Range(4322, 5433);
        randomGeneratedCodes[3] = Random.Range(5432, 6544);

        // Picks index 0 to 3, so the answer is always one of the shown codes.
        correctCode = randomGeneratedCodes[Random.Range(0, 4)];
        Debug.Log(correctCode);

        for(int i = 0; i < randomGeneratedCodes.Length; i++)
        {
            codesInHand[i].text = randomGeneratedCodes[i].ToString();
        }
        triesRemainingText.text = "Tries Remaining: " + totalRetries.ToString();
    }

    public void ShowEnterCodeMinigame()
    {
        ownAnimator.SetTrigger("Show Unlock Minigame");
    }
}
