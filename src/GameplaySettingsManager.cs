/*
 * Keeps the settings screen's three quality toggles and two volume fill bars in step with
 * PlayerPrefs, AudioListener.volume and the two background music sources on SoundManager. Start
 * reads the saved quality index and volumes into the UI and audio. The volume buttons then change
 * live audio in steps of 0.1 and copy the result into the fill bars. Only SetVolumes writes the
 * bars back to PlayerPrefs, so a volume change persists only once it runs. SetQualitySettings
 * applies and saves the index that GetGraphics maps to a toggle.
 */
using UnityEngine.UI;
using UnityEngine;

public class GameplaySettingsManager : MonoBehaviour
{
    /// <summary>
    /// Only the first manager to run Start claims this reference; a later one keeps working but is
    /// not reachable through it.
    /// </summary>
    public static GameplaySettingsManager instance;
    public Text recommendedSettingsText;
    public Image soundLevel;
    public Image musicLevel;
    public Toggle lowBtn, mediumBtn, highBtn;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        GetGraphics();
        GetSoundAndMusic();
    }

    public void GetGraphics()
    {
        // GetInt returns 0 for a missing key, so a first run selects the low toggle; a saved value
        // other than 0, 1 or 2 leaves all three toggles as they are.
        if (PlayerPrefs.GetInt("Quality Level") == 0)
        {
            lowBtn.isOn = true;
            mediumBtn.isOn = false;
            highBtn.isOn = false;
        }
        else if (PlayerPrefs.GetInt("Quality Level") == 1)
        {
            mediumBtn.isOn = true;
            lowBtn.isOn = false;
            highBtn.isOn = false;
        }
        else if (PlayerPrefs.GetInt("Quality Level") == 2)
        {
            highBtn.isOn = true;
            lowBtn.isOn = false;
            mediumBtn.isOn = false;
        }
    }
    public void GetSoundAndMusic()
    {
        // Only the "Sound Level" key is checked. If it is absent, this is treated as a first run:
        // both bars are set full at 1 and both keys are written, so the else branch is taken from
        // then on.
        if (!PlayerPrefs.HasKey("Sound Level"))
        {
            soundLevel.fillAmount = 1;
            musicLevel.fillAmount = 1;

            SoundManager.instance.menuBGMusic.volume = soundLevel.fillAmount;
            SoundManager.instance.gamePlayBGMusic.volume = musicLevel.fillAmount;
            PlayerPrefs.SetFloat("Sound Level", soundLevel.fillAmount);
            PlayerPrefs.SetFloat("Music Level", soundLevel.fillAmount);
        }
        else
        {
            // In this branch the sound bar drives the global AudioListener volume, and the music
            // bar drives both music sources.
            soundLevel.fillAmount = PlayerPrefs.GetFloat("Sound Level");
            musicLevel.fillAmount = PlayerPrefs.GetFloat("Music Level");
            AudioListener.volume = soundLevel.fillAmount;
            SoundManager.instance.menuBGMusic.volume = musicLevel.fillAmount;
            SoundManager.instance.gamePlayBGMusic.volume = musicLevel.fillAmount;
        }
    }
    /// <summary>
    /// Persists whatever the fill bars show. The step methods keep the bars equal to the live
    /// volumes, so this saves the current audio levels.
    /// </summary>
    public void SetVolumes()
    {
        PlayerPrefs.SetFloat("Sound Level", soundLevel.fillAmount);
        PlayerPrefs.SetFloat("Music Level", musicLevel.fillAmount);
    }
    /// <summary>
    /// Example: a listener volume of 0.95 plus 0.1 gives 1.05, which Clamp01 brings down to 1.
    /// </summary>
    public void SoundVolUp()
    {
        // The step stays within the listener's 0..1 range, and the fill amount copies the result.
        if (AudioListener.volume <= 1)
        {
            AudioListener.volume = Mathf.Clamp01(AudioListener.volume + 0.1f);
            soundLevel.fillAmount = AudioListener.volume;
        }
    }
    public void SoundVolDown()
    {
        // Example: 0.05 minus 0.1 gives -0.05, which Clamp01 raises to 0, so repeated presses hold
        // the listener and the bar at 0.
        if (AudioListener.volume >= 0)
        {
            AudioListener.volume = Mathf.Clamp01(AudioListener.volume - 0.1f);
            soundLevel.fillAmount = AudioListener.volume;
        }
    }
    public void MusicVolUp()
    {
        // The guard reads only the menu source, and the gameplay source gets the same step. The
        // bar mirrors the menu source's volume after the change, for example 0.5 becoming 0.6.
        if (SoundManager.instance.menuBGMusic.volume <= 1)
        {
            SoundManager.instance.menuBGMusic.volume += 0.1f;
            SoundManager.instance.gamePlayBGMusic.volume += 0.1f;
            musicLevel.fillAmount = SoundManager.instance.menuBGMusic.volume;
        }
    }
    public void MusicVolDown()
    {
        // Same as MusicVolUp with the step reversed: both sources drop by 0.1, and the bar follows
        // the menu source.
        if (SoundManager.instance.menuBGMusic.volume >= 0)
        {
            SoundManager.instance.menuBGMusic.volume -= 0.1f;
            SoundManager.instance.gamePlayBGMusic.volume -= 0.1f;
            musicLevel.fillAmount = SoundManager.instance.menuBGMusic.volume;
        }
    }

    /// <summary>
    /// The float parameter is truncated by the int cast, so 1.7 selects and saves level 1. The
    /// saved integer is what GetGraphics reads on the next Start.
    /// </summary>
    public void SetQualitySettings(float qualityIndex)
    {
        Debug.Log("X");
        QualitySettings.SetQualityLevel((int)qualityIndex);
        PlayerPrefs.SetInt("Quality Level", (int)qualityIndex);
    }
}
