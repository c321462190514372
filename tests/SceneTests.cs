/*
 * Checks scene-level behaviour: managers that persist across scene loads, mission setup from spawn
 * points, pause and Escape handling, blur timing, and the quality, sound and music settings kept
 * in PlayerPrefs. Start(null) is followed by explicit scene loads, while Start with a number
 * enters that mission directly. Run then drives scene loads, key presses, method calls and waits.
 * Assertions read the live scene, PlayerPrefs, Time, the audio sources and the admob banner table.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void BootKeepsOneOfEachManagerAndTheirStateAcrossSceneLoads()
    {
        Start(null);
        var game = GameManager.instance;
        // These values are set before two scene loads and must still be held by the same
        // GameManager object afterwards.
        game.selectedMission = 4;
        game.completeAdCounter = 1;
        Run("scene \"Mission Select\"", "scene Menu");

        Assert.Same(game, GameManager.instance);
        Assert.True(SoundManager.instance && AdsManager.instance);
        foreach (var name in new[] { "GameManager", "SoundManager", "AdsManager" })
        {
            // Engine.Live must hold exactly one object of each manager name after the menu has
            // been reloaded.
            Assert.Single(Engine.Live, g => g.name == name);
        }
        Assert.Equal(4, game.selectedMission);
        Assert.Equal(1, game.completeAdCounter);
        // The copy of AdsManager in the reloaded menu sets no ad SDK up again.
        Assert.Single(Engine.Output, l => l.StartsWith("AdMob initialised"));
        Assert.Single(Engine.Output, l => l.StartsWith("Unity Ads initialised"));
    }

    [Fact]
    public void MissionStartPlacesThePlayerAndSetsTheSceneUp()
    {
        Start(null);
        Assert.True(admob.Admob.Instance().banners.ContainsKey("defaultBanner"));
        Assert.True(SoundManager.instance.menuBGMusic.isPlaying);
        // Entering mission 2 puts the player on Spawn Point 2 with its heading and points the
        // camera rig along world forward. It also swaps menu music for gameplay music, shows only
        // the level2 items, and removes the default banner that was up at the menu.
        Scenes.Mission(2);

        var player = Object("PLAYER").transform;
        var spawn = Object("Spawn Point 2").transform;
        Assert.Equal(spawn.position, player.position);
        Assert.Equal(spawn.forward, player.forward);
        Assert.Equal(Vector3.forward, GameplayManager.instance.cameraControllerRig.transform.forward);
        Assert.True(SoundManager.instance.gamePlayBGMusic.isPlaying);
        Assert.False(SoundManager.instance.menuBGMusic.isPlaying);
        Assert.False(Active("GameplayManager/handTutorial"));
        Assert.True(Active("ItemsEnabler/level2Items"));
        Assert.False(Active("ItemsEnabler/level3Items"));
        Assert.Empty(admob.Admob.Instance().banners);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(15)]
    [InlineData(9)]
    public void SpawnPointTutorialAndCameraFollowTheMission(int mission)
    {
        Start(mission);
        Assert.Equal(Object("Spawn Point " + mission).transform.position, Object("PLAYER").transform.position);
        // The hand tutorial appears only in mission 1.
        Assert.Equal(mission == 1, Active("GameplayManager/handTutorial"));
        // Mission 15 keeps the rig's own heading.
        Assert.Equal(mission == 15, GameplayManager.instance.cameraControllerRig.transform.forward != Vector3.forward);
    }

    [Fact]
    public void RestartResetsTheBlurAndKeepsTheMusic()
    {
        Start(2);
        // Blur size 3 and playing menu music set up state that the restart must reset and keep,
        // respectively.
        GameplayManager.instance.blurMat.SetFloat("_Size", 3);
        SoundManager.instance.menuBGMusic.Play();
        Run("call GameplayManager RestartMission", "wait 0.1");

        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        Assert.Equal(0, GameplayManager.instance.blurMat.GetFloat("_Size"));
        // Gameplay music was still playing, so the menu music is left alone.
        Assert.True(SoundManager.instance.menuBGMusic.isPlaying);
        Assert.True(SoundManager.instance.gamePlayBGMusic.isPlaying);
    }

    [Theory]
    [InlineData("GotoMissionSelect", "Mission Select")]
    [InlineData("GotoMenu", "Menu")]
    [InlineData("RestartMission", "Gameplay")]
    public void NavigationLoadsTheSceneWithTimeRunning(string method, string scene)
    {
        Start(2);
        // Escape pauses first, so each navigation method is checked to leave time scale back at 1
        // in the loaded scene.
        Run("key Escape", "call GameplayManager " + method, "wait 0.1");
        Assert.Equal(scene, Get("Scene", "name"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(SoundManager.instance.gamePlayBGMusic.isPlaying);
    }

    [Fact]
    public void EscapePausesReadingTheSettingsAndResumesStoringThem()
    {
        Start(2);
        // The stored sound level 0.4 shows as both the bar fill and the listener volume once the
        // pause opens. Each pause also shows a bottom-centre banner and adds one to
        // pauseAdCounter.
        PlayerPrefs.SetFloat("Sound Level", 0.4f);
        Run("key Escape");
        Assert.True(Active("GameplayManager/PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.4f, Find<Image>("GameplaySettingsManager/soundLevel").fillAmount);
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal((admob.AdSize.Banner, admob.AdPosition.BOTTOM_CENTER), admob.Admob.Instance().banners["defaultBanner"]);
        Assert.Equal(1, GameManager.instance.pauseAdCounter);

        // SoundVolDown steps 0.4 to 0.3. The resuming Escape stores that value, removes the banner
        // and restores time. The panel stays active for between 0.4 and 0.6 s after resuming.
        Run("call GameplaySettingsManager SoundVolDown", "key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Sound Level"), 3);
        Assert.Empty(admob.Admob.Instance().banners);
        Run("wait 0.4");
        Assert.True(Active("GameplayManager/PausePanel"));
        Run("wait 0.2");
        Assert.False(Active("GameplayManager/PausePanel"));
    }

    [Fact]
    public void EscapeClosesAnOpenSettingsPanelBeforeResuming()
    {
        Start(2);
        Run("key Escape");
        // With the settings panel opened directly, the second Escape only closes it and starts the
        // unblur, while the game stays paused at time scale 0.
        Object("GameplayManager/SettingsOnPause").SetActive(true);
        Run("key Escape");
        Assert.False(Active("GameplayManager/SettingsOnPause"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameplayManager.instance.UnblurNow);
    }

    [Fact]
    public void EscapeDoesNotPauseOverTheFailPanel()
    {
        Start(2);
        // With the fail panel up, Escape opens no pause panel.
        Run("call GameplayManager MissionFailed", "key Escape");
        Assert.False(Active("GameplayManager/PausePanel"));
    }

    [Fact]
    public void BlurRisesAndFallsInUnscaledTime()
    {
        Start(2);
        // The waits run at time scale 0, so the blur moves only on unscaled time. After 1 s it is
        // near 5 and the background catches raycasts. After 2 s of unblur it is between 0.05 and
        // 0.1, with raycasts off.
        Run("key Escape", "call GameplayManager DoBlur", "wait 1");
        var blur = GameplayManager.instance.blurMat;
        Assert.InRange(blur.GetFloat("_Size"), 4.9f, 5f);
        Assert.True(GameplayManager.instance.blurBG.raycastTarget);

        Run("call GameplayManager DoUnblur", "wait 2");
        Assert.InRange(blur.GetFloat("_Size"), 0.05f, 0.1f);
        Assert.False(GameplayManager.instance.blurBG.raycastTarget);
    }

    [Theory]
    [InlineData(0, "lowBtn")]
    [InlineData(1, "mediumBtn")]
    [InlineData(2, "highBtn")]
    [InlineData(7, "lowBtn")]
    public void StoredQualityLevelTurnsOneToggleOn(int level, string on)
    {
        Start(2);
        // Stored levels 0, 1 and 2 map to low, medium and high, and an out-of-range value such as
        // 7 falls back to lowBtn.
        PlayerPrefs.SetInt("Quality Level", level);
        Run("call GameplaySettingsManager GetGraphics");
        var toggles = new[] { "lowBtn", "mediumBtn", "highBtn" };
        // Comparing with a one-element array fails if no toggle or several toggles are on.
        Assert.Equal(new[] { on }, toggles.Where(t => Find<Toggle>("GameplaySettingsManager/" + t).isOn));
    }

    [Fact]
    public void QualitySettingIsTruncatedAppliedAndStored()
    {
        Start(2);
        // 1.9 is truncated to level 1, not rounded to 2, and both the engine quality level and the
        // stored Quality Level take that value.
        Run("call GameplaySettingsManager SetQualitySettings 1.9", "call GameplaySettingsManager GetGraphics");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("Quality Level"));
        Assert.True(Find<Toggle>("GameplaySettingsManager/mediumBtn").isOn);
    }

    [Fact]
    public void SoundAndMusicBarsStartFullThenRestoreAndStep()
    {
        Start(2);
        var sound = SoundManager.instance;
        // Because PlayerPrefs.GetFloat reads 0 for a missing key, these reads of 1 show that
        // starting the mission stored full levels.
        Assert.Equal(1, PlayerPrefs.GetFloat("Sound Level"));
        Assert.Equal(1, PlayerPrefs.GetFloat("Music Level"));

        PlayerPrefs.SetFloat("Sound Level", 0.5f);
        PlayerPrefs.SetFloat("Music Level", 0.3f);
        // The sound level drives AudioListener.volume, while the music level sets both music
        // sources.
        Run("call GameplaySettingsManager GetSoundAndMusic");
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(0.3f, sound.menuBGMusic.volume);
        Assert.Equal(0.3f, sound.gamePlayBGMusic.volume);

        // Each step moves a level by 0.1, here music from 0.3 to 0.2 and sound from 0.5 to 0.6,
        // and SetVolumes stores both. The asserts compare to 3 decimal places.
        Run("call GameplaySettingsManager MusicVolDown", "call GameplaySettingsManager SoundVolUp", "call GameplaySettingsManager SetVolumes");
        Assert.Equal(0.2f, sound.gamePlayBGMusic.volume, 3);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("Music Level"), 3);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Sound Level"), 3);
    }
}
