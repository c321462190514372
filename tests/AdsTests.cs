using admob;
using Heyzap;
using StandIn;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// Re-reads the singleton on every use, so each test reaches the manager of the game it just
    /// started.
    /// </summary>
    static AdsManager Ads => AdsManager.instance;

    [Theory]
    [InlineData(AdsPositions.TopLeft, AdsType.MediumRectangle, AdSize.MediumRectangle, AdPosition.TOP_LEFT)]
    [InlineData(AdsPositions.MiddleRight, AdsType.SmartBanner, AdSize.SmartBanner, AdPosition.MIDDLE_RIGHT)]
    [InlineData(AdsPositions.BottomLeft, AdsType.Banner, AdSize.Banner, AdPosition.BOTTOM_LEFT)]
    public void BannerShowsAtItsPositionAndSizeReplacingTheLastOne(AdsPositions position, AdsType type, AdSize size, AdPosition shown)
    {
        Start(null);
        Ads.ShowBannerAd(position, type);
        // Assert.Single requires exactly one banner entry afterwards, so a new banner has to
        // replace the previous one; its value is compared as a (size, position) pair.
        Assert.Equal((size, shown), Assert.Single(Admob.Instance().banners).Value);
    }

    [Fact]
    public void EveryOtherCallOfAConditionShowsAnInterstitial()
    {
        Start(null);
        Admob.Instance().GiveInterstitial();
        Ads.ShowVideoAds(AdsCondition.LevelComplete);
        Ads.ShowVideoAds(AdsCondition.LevelFail);
        Ads.ShowVideoAds(AdsCondition.LevelPaused);
        // Each condition keeps its own count, so the first call of three different conditions
        // shows nothing.
        Assert.DoesNotContain("AdMob interstitial shown", Engine.Output);
        Ads.ShowVideoAds(AdsCondition.LevelPaused);
        Assert.True(Printed("AdMob interstitial shown"));
        // The second pause call shows the ad and resets the pause count to 0, while the fail count
        // stays at its single call.
        Assert.Equal(0, GameManager.instance.pauseAdCounter);
        Assert.Equal(1, GameManager.instance.failAdCounter);
    }

    [Fact]
    public void InterstitialTurnTriesUnityThenAdmobThenHeyzap()
    {
        Start(null);
        Advertisement.GiveAd(null, ShowResult.Finished);
        Admob.Instance().GiveInterstitial();
        HZInterstitialAd.GiveAd();
        // Six fail calls give three interstitial turns, on calls 2, 4 and 6, with one ad ready in
        // each network.
        for (int i = 0; i < 6; i++) Ads.ShowVideoAds(AdsCondition.LevelFail);
        // The second filter drops AdMob banner lines, which also contain " shown".
        Assert.Equal(new[] { "Unity Ads video shown: Finished", "AdMob interstitial shown", "Heyzap interstitial shown" },
            Engine.Output.FindAll(l => l.Contains(" shown")).FindAll(l => !l.StartsWith("AdMob banner")));
    }

    [Fact]
    public void FirstAdLoadingShowsABannerThenInterstitialsAfterTheWait()
    {
        Start(null);
        // The first argument is the wait: at 0.9 s the default banner is still bottom-right, and
        // by 1.1 s it has moved to the requested top-centre.
        Run("call AdsManager FirstTimeAdLoading 1 TopCenter Banner", "wait 0.9");
        Assert.Equal(AdPosition.BOTTOM_RIGHT, Admob.Instance().banners["defaultBanner"].position);
        Run("wait 0.2");
        Assert.Equal(AdPosition.TOP_CENTER, Admob.Instance().banners["defaultBanner"].position);

        // Later calls show an interstitial once the wait ends: a ready StartApp ad, and on the
        // next call an AdMob interstitial given alone.
        StartApp.StartAppWrapper.GiveAd();
        Run("call AdsManager FirstTimeAdLoading 1 TopCenter Banner", "wait 1.1");
        Assert.True(Printed("StartApp ad shown"));
        Admob.Instance().GiveInterstitial();
        Run("call AdsManager FirstTimeAdLoading 1 TopCenter Banner", "wait 1.1");
        Assert.True(Printed("AdMob interstitial shown"));
    }

    [Fact]
    public void LoadingScreenShowsItsBanner()
    {
        Start(null);
        Run("scene Loading");
        Assert.Equal(AdPosition.BOTTOM_LEFT, Admob.Instance().banners["defaultBanner"].position);
    }

    [Theory]
    [InlineData("unity", ShowResult.Finished, 500)]
    [InlineData("unity", ShowResult.Skipped, 0)]
    [InlineData("admob", ShowResult.Finished, 500)]
    [InlineData("heyzap", ShowResult.Finished, 500)]
    public void RewardedVideoGrantsCashFromAReadyNetwork(string network, ShowResult result, int cash)
    {
        Start(null);
        if (network == "unity") Advertisement.GiveAd("rewardedVideo", result);
        if (network == "admob") Admob.Instance().GiveRewardedVideo();
        if (network == "heyzap") HZIncentivizedAd.GiveAd();
        Run("call MenuAds ViewAd");
        Assert.Equal(cash, PlayerPrefs.GetInt("Cash"));
        // After a 500 grant the cash label reads "0500"; a skipped ad grants nothing and leaves it
        // empty.
        Assert.Equal(cash == 0 ? "" : "0500", Get("MenuAds", "currentCashAvail"));
        // The no-ads animation stays off in every row because a network was ready, even when the
        // Unity ad was skipped.
        Assert.False(Trigger("MenuAds/adsNotAvailable", "Show No Ads"));
    }

    [Fact]
    public void RewardedVideoWithNoNetworkShowsNoAds()
    {
        Start(null);
        Run("scene \"Mission Select\"", "call MissionSelectAds ViewAd");
        // No network was given an ad, so the scene's own no-ads animation plays and no cash is
        // granted.
        Assert.True(Trigger("MissionSelectAds/adsNotAvailable", "Show No Ads"));
        Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
    }

    [Fact]
    public void HeyzapShowsOnlyOnceASessionAndReportsAFailedFetch()
    {
        Start(null);
        HZIncentivizedAd.GiveAd();
        Run("call MenuAds ViewAd");
        Assert.Equal(500, PlayerPrefs.GetInt("Cash"));
        // The single Heyzap ad is spent, so this view finds none and plays the error sound.
        Run("call MenuAds ViewAd");
        Assert.True(SoundManager.instance.error.isPlaying);

        HZIncentivizedAd.GiveAd();
        // Even with a fresh Heyzap ad, cash stays at 500: Heyzap shows once a session.
        Run("call MenuAds ViewAd");
        Assert.Equal(500, PlayerPrefs.GetInt("Cash"));
    }

    [Fact]
    public void EachRewardedOverloadTriesItsNetworksInOrder()
    {
        Start(null);
        var label = Find<UnityEngine.UI.Text>("MenuAds/currentCashAvail");
        var sound = SoundManager.instance.hitSound;
        // The overload without a cash label: Unity Ads before AdMob.
        Advertisement.GiveAd("rewardedVideo", ShowResult.Finished);
        Admob.Instance().GiveRewardedVideo();
        // The command form passes 100 cash, the no-ads animator, its text, the hit sound and null;
        // the Unity ad wins, AdMob's stays ready, and the label is left empty.
        Run("call AdsManager ShowRewardedVideoAd 100 MenuAds/adsNotAvailable \"No Ads\" SoundManager/hitSound null");
        Assert.True(Printed("Unity Ads rewardedVideo shown: Finished"));
        Assert.True(Admob.Instance().isRewardedVideoReady());
        Assert.True(sound.isPlaying);
        Assert.Equal("", label.text);

        // The cash-label overload: the same order.
        Advertisement.GiveAd("rewardedVideo", ShowResult.Skipped);
        Ads.ShowRewardedVideoAd(100, label, Find<Animator>("MenuAds/adsNotAvailable"), "No Ads", sound, null);
        Assert.True(Printed("Unity Ads rewardedVideo shown: Skipped"));
        Assert.True(Admob.Instance().isRewardedVideoReady());

        // The sounds-only overload: Heyzap before Unity Ads.
        HZIncentivizedAd.GiveAd();
        Advertisement.GiveAd("rewardedVideo", ShowResult.Failed);
        Ads.ShowRewardedVideoAd(200, null, null);
        Assert.True(Printed("Heyzap incentivized ad shown"));
        Assert.True(Advertisement.IsReady("rewardedVideo"));
        // 300 is the 100 from the finished Unity ad, nothing from the skipped one, and 200 from
        // Heyzap.
        Assert.Equal(300, PlayerPrefs.GetInt("Cash"));

        // A failed Unity ad grants nothing.
        Ads.ShowRewardedVideoAd(200, null, null);
        // Heyzap has already shown this session, so this call falls to Unity, whose ad is used up
        // without a grant.
        Assert.False(Advertisement.IsReady("rewardedVideo"));
        Assert.Equal(300, PlayerPrefs.GetInt("Cash"));
    }
}
