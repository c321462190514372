/*
 * Runs a mission scene: places the player at the spawn point for the selected mission, switches to
 * gameplay music, handles the pause, settings, complete and fail panels, and eases a blur material
 * in and out. Pausing, completing and failing set Time.timeScale to 0 and the return paths set it
 * back to 1, so the blur uses unscaled time to keep animating while paused. CheckForEnemiesKilled
 * counts kills in certain missions and unlocks the next objective at a set count, and each
 * scene-loading method resets the time scale before loading.
 */
using System.Collections;
using System.Collections.Generic;
using com.ootii.Cameras;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameplayManager : MonoBehaviour
{
    public static GameplayManager instance;

    public Animator analogDoorMinigameAnimator;
    public Animator MissionCompletePanel;
    public Animator PausePanel;
    public Animator FailPanel;
    public Animator PauseSettingsPanel;
    public Animator controlButtons;
    public GameObject missionCompleteTrigger;
    public GameObject keyUnlockTrigger;
    public GameObject missionComplete;
    public Text timeLeft;
    public Text failedReason;
    public Transform playerCharacter;
    public Transform[] playerSpawnPoints;
    public Transform[] missionCompleteSpots;
    public CameraController cameraControllerRig;
    
    public GameObject cardPickupPoint;
    public GameObject cardPickupPointLvl6;
    public GameObject enterDoorCodeTrigger;
    public GameObject coverSpotEffect;

    bool gamePaused;
    public GameObject handTutorial;
    
    public GameObject mission5LevelFailTrigger;
    public GameObject normalDoorToNextAreaTrigger;
    public GameObject enterCodeForMission8;

    /// <summary>
    /// Starts at 0 with each loaded scene and is raised only by CheckForEnemiesKilled.
    /// </summary>
    int enemiesKilled;
    
    public GameObject level7HackDoorTrigger;
    public GameObject level19FinishTrigger;
    public GameObject level10FinishTrigger;
    public GameObject level11FinishTrigger;
    public GameObject mission10EntranceGate;
    public GameObject mission10OpenGateTrigger;
    public GameObject level12CameraHackTrigger;
    public GameObject mission12KeyDoorTrigger;
    public GameObject endingBlackScreen;
    public Animator mission10FirstDoorAnimator;
    public GameObject enterCodeForMission10FirstDoor;
    public GameObject mission12cameraArea;
    public GameObject mission12FinalDoor;

    public GameObject level13KeySpots;

    #region Blur screen effects
    public bool blurNow;
    public bool UnblurNow;
    public float speedToUnBlur;
    public float speedToBlur;
    /// <summary>
    /// Current blur size written to the material's _Size property; it moves toward 0 or 5.
    /// </summary>
    public float lerpBlur;
    public Image blurBG;
    public Material blurMat;
    #endregion

    public GameObject SettingsOnPause;

    private void Start()
    {
        if(instance == null)
        {
            instance = this;
        }

        // Starts each scene with no blur.
        blurMat.SetFloat("_Size", 0);

        // selectedMission indexes the spawn array directly, so it needs at least selectedMission +
        // 1 points; mission 3 uses element 3.
        playerCharacter.position = playerSpawnPoints[GameManager.instance.selectedMission].position;
        playerCharacter.rotation = playerSpawnPoints[GameManager.instance.selectedMission].rotation;

        // Mission 2 also matches the non-15 check below, so it sets the same camera yaw and pitch
        // twice.
        if(GameManager.instance.selectedMission == 2)
        {
            cameraControllerRig.SetTargetYawPitch(0, 0, -1, true);         
        }

        // Switches music only when gameplay music is not already playing, so restarting a mission
        // does not restart the track.
        if(SoundManager.instance.gamePlayBGMusic.isPlaying == false)
        {
            SoundManager.instance.menuBGMusic.Stop();
            SoundManager.instance.gamePlayBGMusic.Play();
        }

        if(GameManager.instance.selectedMission != 1)
        {
            handTutorial.SetActive(false);
        }

        if(GameManager.instance.selectedMission != 15)
        {
            cameraControllerRig.SetTargetYawPitch(0, 0, -1, true);
        }

    }

    private void Update()
    {
        // Escape first closes the settings panel if it is open; otherwise it toggles pause, but
        // never while the complete or fail panel is showing.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(SettingsOnPause.activeInHierarchy == true)
            {
                SettingsOnPause.SetActive(false);
                DoUnblur();
            }
            else if (gamePaused == false && MissionCompletePanel.gameObject.activeSelf == false && FailPanel.gameObject.activeSelf == false)
            {
                MissionPaused();
            }
            else if (gamePaused == true && MissionCompletePanel.gameObject.activeSelf == false && FailPanel.gameObject.activeSelf == false)
            {
                MissionUnpaused();
            }
        }

        #region Blur effects

        if (UnblurNow == true && blurNow == false && lerpBlur > 0.1f)
        {
            // Unscaled time keeps this moving while timeScale is 0; the 0.1 floor stops the
            // updates, leaving _Size just under 0.1 rather than 0.
            lerpBlur = Mathf.Lerp(lerpBlur, 0f, speedToUnBlur * Time.unscaledDeltaTime);
            blurMat.SetFloat("_Size", lerpBlur);
        }
        if (UnblurNow == false && blurNow == true && lerpBlur < 5)
        {
            // Lerp covers a fraction of the remaining gap each frame: from 0 with speedToBlur 2
            // and a 0.016 second frame, 0 + (5 − 0) × 0.032 = 0.16.
            lerpBlur = Mathf.Lerp(lerpBlur, 5, speedToBlur * Time.unscaledDeltaTime);
            blurMat.SetFloat("_Size", lerpBlur);
        }

        #endregion
    }

    /// <summary>
    /// Only missions 7, 10, 11, 12, 13 and 14 count kills; the equality check fires the unlock
    /// once, at the 2nd kill in 7, 10, 11 and 14 and at the 3rd in 12 and 13.
    /// </summary>
    public void CheckForEnemiesKilled()
    {
        if(GameManager.instance.selectedMission == 7)
        {
            enemiesKilled++;
            if(enemiesKilled == 2)
            {
                level7HackDoorTrigger.SetActive(true);
                ObjectivesScript.instance.SetObjectiveText("<color=orange>Hack</color> the security <color=orange>Camera</color> to get out of this area.");
            }
        }
        if (GameManager.instance.selectedMission == 14)
        {
            enemiesKilled++;

            if (enemiesKilled == 2)
            {
                level19FinishTrigger.SetActive(true);
                ObjectivesScript.instance.SetObjectiveText("<color=orange>Escape</color> this area.");
            }            
        }
        if (GameManager.instance.selectedMission == 10)
        {
            enemiesKilled++;
            if (enemiesKilled == 2)
            {
                level10FinishTrigger.SetActive(true);
                ObjectivesScript.instance.SetObjectiveText("<color=orange>Escape</color> this area.");
            }
        }
        if (GameManager.instance.selectedMission == 11)
        {
            enemiesKilled++;
            if (enemiesKilled == 2)
            {
                level11FinishTrigger.SetActive(true);
                ObjectivesScript.instance.SetObjectiveText("<color=orange>Escape</color> this area.");
            }
        }
        if (GameManager.instance.selectedMission == 12)
        {
            enemiesKilled++;
            if(enemiesKilled == 3)
            {
                level12CameraHackTrigger.SetActive(true);
                ObjectivesScript.instance.SetObjectiveText("<color=orange>Deactivate</color> Camera from control room");
            }
        }

        if (GameManager.instance.selectedMission == 13)
        {
            enemiesKilled++;
            if(enemiesKilled == 3)
            {
                level13KeySpots.SetActive(true);
                ObjectivesScript.instance.SetObjectiveText("<color=orange>Find</color> a key to get out of this place");
            }
        }
    }

    public void ReasonOfFailure(string reason)
    {
        failedReason.text = reason;
    }    

    public void MissionComplete()
    {
        MissionCompletePanel.gameObject.SetActive(true);
        MissionCompletePanel.SetTrigger("Show Panel");
        TimerScript.instance.GetTimeLeft();

        // GetInt returns 0 when no Cash key exists, so the first completion stores 500.
        int cash = PlayerPrefs.GetInt("Cash");
        cash += 500;
        PlayerPrefs.SetInt("Cash", cash);

        // Freezing time here also holds any WaitForSeconds coroutine until timeScale returns to 1.
        Time.timeScale = 0;
        GameplayAds.instance.CompleteAds();
    }

    public void OnPlayerDetection()
    {
        ReasonOfFailure("You have been detected");
        StartCoroutine(Detected());
    }

    IEnumerator Detected()
    {        
        // Scaled time, so pausing during this second delays the fail panel.
        yield return new WaitForSeconds(1f);
        MissionFailed();
    }

    public void MissionFailed()
    {
        FailPanel.gameObject.SetActive(true);
        FailPanel.SetTrigger("Show Panel");
        Time.timeScale = 0;
        GameplayAds.instance.FailAds();
    }

    public void MissionPaused()
    {
        gamePaused = true;
        Time.timeScale = 0;
        PausePanel.gameObject.SetActive(true);
        PausePanel.SetTrigger("Show Panel");
        GameplaySettingsManager.instance.GetSoundAndMusic();
        GameplaySettingsManager.instance.GetGraphics();
        GameplayAds.instance.PauseAds();
    }

    public void DoBlur()
    {
        blurNow = true;
        UnblurNow = false;
        blurBG.raycastTarget = true;
    }

    public void DoUnblur()
    {
        blurNow = false;
        UnblurNow = true;
        blurBG.raycastTarget = false;
    }

    public void MissionUnpaused()
    {
        gamePaused = false;
        // timeScale is restored before DisableItem starts, since its WaitForSeconds cannot finish
        // at 0.
        Time.timeScale = 1;
        PausePanel.SetTrigger("Hide Panel");
        StartCoroutine(DisableItem(PausePanel.gameObject, 0.5f));
        GameplaySettingsManager.instance.SetVolumes();
        admob.Admob.Instance().removeBanner("defaultBanner");
    }

    /// <summary>
    /// Deactivates the object after the delay in scaled seconds, so it stalls while timeScale is 0.
    /// </summary>
    public IEnumerator DisableItem(GameObject itemToDisable, float timeAfterWhichToDisableItem)
    {
        yield return new WaitForSeconds(timeAfterWhichToDisableItem);
        itemToDisable.SetActive(false);
    }

    public void GotoMissionSelect()
    {
        // timeScale carries over across scene loads, so each load sets it back to 1 first.
        Time.timeScale = 1;
        SceneManager.LoadScene("Mission Select");
    }

    public void GotoMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Menu");
    }

    public void RestartMission()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
