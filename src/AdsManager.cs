/*
 * Keeps one ad manager alive across scene loads and starts the Unity Ads, AdMob and Heyzap SDKs
 * once, then handles ad requests from the scene scripts. Banners go through AdMob under one named
 * slot. Interstitials play on every second trigger of each condition, trying the networks in a
 * fixed fallback order. Rewarded videos add cash to the PlayerPrefs "Cash" key. Each rewarded call
 * stores its amount, UI, animator and sounds in fields first, because the reward can arrive later
 * through a Unity Ads result callback or a Heyzap listener, and AddCash reads those fields at that
 * moment.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using admob;

public class AdsManager : MonoBehaviour
{


    /// <summary>
    /// Set by the first Awake to run; later copies are destroyed, so other scripts reach the
    /// surviving manager through this field.
    /// </summary>
    public static AdsManager instance;


    /// <summary>
    /// The network IDs below are set in the Inspector and read in Awake when the SDKs are
    /// initialised.
    /// </summary>
    [Header("Game IDs")]
    public string unityID;
    public string admobBannerID;
    public string admobInterID;
    public string heyzapId;

    public string vungleAppID;
    public string vunglePlacementID;

    /// <summary>
    /// Set true the first time any Heyzap listener sees "available" and never reset, so later
    /// "available" states do not call Show again on this instance.
    /// </summary>
    private bool heyzaponce;

    /// <summary>
    /// The animator and trigger name stay in fields so Heyzap listeners that run after the request
    /// returns can still play the no-ads animation.
    /// </summary>
    private Animator adsNotAvailableAnimator;
    private string animatorTriggerName;

    /// <summary>
    /// Replaced only when a non-null Text is passed, so it keeps the last one given and AddCash may
    /// update a label from an earlier screen.
    /// </summary>
    private Text cashUI;

    /// <summary>
    /// Both sounds are replaced only when non-null, so a call passing null keeps the sounds from an
    /// earlier call (null until one is given).
    /// </summary>
    private AudioSource cashAddedSuccessfullySound;
    private AudioSource failedToAddCash;
    /// <summary>
    /// Overwritten by every rewarded request, so a reward that arrives late credits the amount of
    /// the most recent request.
    /// </summary>
    private int cashToAdd;

    /// <summary>
    /// Stays false until the first ShowAds coroutine finishes its wait, and then splits the
    /// banner-only first run from later runs.
    /// </summary>
    private bool firstRunDone;

    private void Awake()
    {
        #region Singleton
        // A duplicate manager from a reloaded scene is destroyed and returns here, before the SDK
        // calls below, so the SDKs are initialised only by the first instance.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }
        #endregion

        // The AdMob interstitial starts loading here so isInterstitialReady can already be true by
        // the first ShowVideoAds call.
        Admob.Instance().initAdmob(admobBannerID, admobInterID);

        Admob.Instance().loadInterstitial();
        Admob.Instance().loadRewardedVideo("ca-app-pub-0000000000000000/0000000000");
        #region Unity Ads
        Advertisement.Initialize(unityID);
        #endregion   
        #region Heyzap Ads
        // Heyzap is started and an interstitial fetched so it can serve as the last fallback in
        // ShowVideoAds.
        Heyzap.HeyzapAds.Start(heyzapId, 0);
        Heyzap.HZInterstitialAd.Fetch();
        #endregion
        #region Vungle
        Dictionary<string, bool> placements = new Dictionary<string, bool>()
        {
                {vunglePlacementID , false }
        };
        string[] ids = new string[placements.Keys.Count];
        placements.Keys.CopyTo(ids, 0);
        #endregion
    }

    #region ShowBannerAd
    public void ShowBannerAd(AdsPositions adsPosition, AdsType adsType)
    {
        // Removing "defaultBanner" first makes each call replace the previous banner instead of
        // adding a second one. If the type or position matches no branch, the call leaves no
        // banner on screen.
        Admob.Instance().removeBanner("defaultBanner");

        #region Banner
        // All three blocks use the same slot name and an offset of 0 and differ only in AdSize.
        // Each of the nine AdsPositions maps to the AdPosition with the matching name.
        if (adsType == AdsType.Banner)
        {
            if (adsPosition == AdsPositions.TopLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.TOP_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.TopCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.TOP_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.TopRight)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.TOP_RIGHT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.MIDDLE_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.MIDDLE_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleRight)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.MIDDLE_RIGHT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.BOTTOM_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomRight)
            {
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.BOTTOM_RIGHT, 0, "defaultBanner");
            }
        }
        #endregion

        #region MediumRectangle
        else if (adsType == AdsType.MediumRectangle)
        {
            if (adsPosition == AdsPositions.TopLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.TOP_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.TopCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.TOP_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.TopRight)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.TOP_RIGHT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.MIDDLE_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.MIDDLE_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleRight)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.MIDDLE_RIGHT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.BOTTOM_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomRight)
            {
                Admob.Instance().showBannerRelative(AdSize.MediumRectangle, AdPosition.BOTTOM_RIGHT, 0, "defaultBanner");
            }
        }
        #endregion

        #region SmartBanner
        else if (adsType == AdsType.SmartBanner)
        {
            if (adsPosition == AdsPositions.TopLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.TOP_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.TopCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.TOP_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.TopRight)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.TOP_RIGHT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.MIDDLE_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.MIDDLE_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.MiddleRight)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.MIDDLE_RIGHT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomLeft)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.BOTTOM_LEFT, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomCenter)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
            }
            else if (adsPosition == AdsPositions.BottomRight)
            {
                Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.BOTTOM_RIGHT, 0, "defaultBanner");
            }
        }
        #endregion

    }
    #endregion


    #region ShowVideoAds
    /// <summary>
    /// Each condition counts in its own GameManager counter, so an ad is attempted on every second
    /// call for that condition. For example, complete then complete attempts one, while complete
    /// then fail attempts none.
    /// </summary>
    public void ShowVideoAds(AdsCondition adCondition)
    {
        if (adCondition == AdsCondition.LevelComplete)
        {
            GameManager.instance.completeAdCounter++;

            // The counter resets before any network is checked, so when nothing is ready this turn
            // is lost and two more calls are needed.
            if (GameManager.instance.completeAdCounter == 2)
            {
                GameManager.instance.completeAdCounter = 0;

                // Networks are tried in order: the Unity Ads default placement, then the AdMob
                // interstitial, then the Heyzap interstitial.
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
                else if (Admob.Instance().isInterstitialReady())
                {
                    Admob.Instance().showInterstitial();
                    // Loading right after showing starts the next AdMob interstitial for a later
                    // turn.
                    Admob.Instance().loadInterstitial();
                }
                else if (Heyzap.HZInterstitialAd.IsAvailable())
                {
                    Heyzap.HZInterstitialAd.Show();
                }
            }
        }
        else if (adCondition == AdsCondition.LevelFail)
        {
            GameManager.instance.failAdCounter++;

            if (GameManager.instance.failAdCounter == 2)
            {
                GameManager.instance.failAdCounter = 0;

                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
                else if (Admob.Instance().isInterstitialReady())
                {
                    Admob.Instance().showInterstitial();
                    Admob.Instance().loadInterstitial();
                }
                else if (Heyzap.HZInterstitialAd.IsAvailable())
                {
                    Heyzap.HZInterstitialAd.Show();
                }
            }
        }
        else if (adCondition == AdsCondition.LevelPaused)
        {
            GameManager.instance.pauseAdCounter++;

            if (GameManager.instance.pauseAdCounter == 2)
            {
                GameManager.instance.pauseAdCounter = 0;

                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
                else if (Admob.Instance().isInterstitialReady())
                {
                    Admob.Instance().showInterstitial();
                    Admob.Instance().loadInterstitial();
                }
                else if (Heyzap.HZInterstitialAd.IsAvailable())
                {
                    Heyzap.HZInterstitialAd.Show();
                }
            }
        }
    }
    #endregion


    #region ShowRewardVideoAds

    /// <summary>
    /// Version for screens that show cash. It tries the Unity Ads "rewardedVideo" zone, then the
    /// AdMob rewarded video, then the Heyzap incentivized ad, and otherwise plays the no-ads
    /// animation and the failure sound.
    /// </summary>
    public void ShowRewardedVideoAd(
        int p_cashToAdd,
        Text p_cashUI,
        Animator p_adsNotAvailableAnimator,
        string p_animatorTriggerName,
        AudioSource p_cashAddedSuccessFullySoundClip,
        AudioSource p_failedToAddCashSoundClip)
    {
        // Stored unconditionally and used without null checks in the no-ad branch and the Heyzap
        // fetch_failed state, so callers must pass a real animator and trigger name.
        adsNotAvailableAnimator = p_adsNotAvailableAnimator;
        animatorTriggerName = p_animatorTriggerName;

        #region Audio
        if (p_cashAddedSuccessFullySoundClip != null)
        {
            cashAddedSuccessfullySound = p_cashAddedSuccessFullySoundClip;
        }

        if (p_failedToAddCashSoundClip != null)
        {
            failedToAddCash = p_failedToAddCashSoundClip;
        }
        #endregion

        cashToAdd = p_cashToAdd;

        if (p_cashUI != null)
        {
            cashUI = p_cashUI;
        }

        string zone = "rewardedVideo";

        var options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;

        // Unity Ads grants cash only in AdCallbackHandler, and only when the result is Finished.
        // Skipped grants nothing.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
        else if (Admob.Instance().isRewardedVideoReady())
        {
            // On the AdMob path, cash and the success sound are granted right after the show call,
            // not from any completion result.
            Admob.Instance().showRewardedVideo();

            AddCash();

            if (cashAddedSuccessfullySound != null)
            {
                cashAddedSuccessfullySound.Play();
            }
        }
        else if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            // The listener is registered before the Fetch at the end of the method, so states from
            // that fetch reach it; it shows the ad and later grants the reward.
            Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string state, string tag)
            {

                // Show is called only while heyzaponce is false, so only the first "available"
                // state ever seen on this instance leads to a Heyzap show.
                if (state.Equals("available") && heyzaponce == false)
                {
                    Heyzap.HZIncentivizedAd.Show();
                    heyzaponce = true;
                }
                if (state.Equals("fetch_failed"))
                {
                    adsNotAvailableAnimator.SetTrigger(animatorTriggerName);
                    // This version plays SoundManager.instance.error on a failed fetch, not
                    // failedToAddCash.
                    SoundManager.instance.error.Play();
                }
                // Among the states handled, only this completion state credits cash.
                if (state.Equals("incentivized_result_complete"))
                {
                    AddCash();

                    if (cashAddedSuccessfullySound != null)
                    {
                        cashAddedSuccessfullySound.Play();
                    }
                }
            };
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
        }
        else
        {
            // No network is ready, so the player sees the no-ads animation and no cash is added.
            adsNotAvailableAnimator.SetTrigger(animatorTriggerName);

            if (failedToAddCash != null)
            {
                failedToAddCash.Play();
            }
        }

        // Fetch runs on every path, even after Unity Ads or AdMob showed an ad, so a Heyzap
        // incentivized ad keeps loading for the next request.
        Heyzap.HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Same network order as the six-argument version, but it sets no Text. AddCash still updates
    /// the cashUI kept from an earlier call, if any.
    /// </summary>
    public void ShowRewardedVideoAd(
        int p_cashToAdd,
        Animator p_adsNotAvailableAnimator,
        string p_animatorTriggerName,
        AudioSource p_cashAddedSuccessFullySoundClip,
        AudioSource p_failedToAddCashSoundClip)
    {
        adsNotAvailableAnimator = p_adsNotAvailableAnimator;
        animatorTriggerName = p_animatorTriggerName;

        #region Audio
        if (p_cashAddedSuccessFullySoundClip != null)
        {
            cashAddedSuccessfullySound = p_cashAddedSuccessFullySoundClip;
        }

        if (p_failedToAddCashSoundClip != null)
        {
            failedToAddCash = p_failedToAddCashSoundClip;
        }
        #endregion

        cashToAdd = p_cashToAdd;

        string zone = "rewardedVideo";

        var options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;

        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
        else if (Admob.Instance().isRewardedVideoReady())
        {
            Admob.Instance().showRewardedVideo();

            AddCash();

            if (cashAddedSuccessfullySound != null)
            {
                cashAddedSuccessfullySound.Play();
            }
        }
        else if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string state, string tag)
            {

                if (state.Equals("available") && heyzaponce == false)
                {
                    Heyzap.HZIncentivizedAd.Show();
                    heyzaponce = true;
                }
                if (state.Equals("fetch_failed"))
                {
                    // Unlike the six-argument version, a failed fetch plays failedToAddCash here.
                    adsNotAvailableAnimator.SetTrigger(animatorTriggerName);

                    if (failedToAddCash != null)
                    {
                        failedToAddCash.Play();
                    }
                }
                if (state.Equals("incentivized_result_complete"))
                {
                    AddCash();

                    if (cashAddedSuccessfullySound != null)
                    {
                        cashAddedSuccessfullySound.Play();
                    }
                }
            };
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
        }
        else
        {
            adsNotAvailableAnimator.SetTrigger(animatorTriggerName);

            if (failedToAddCash != null)
            {
                failedToAddCash.Play();
            }
        }

        Heyzap.HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Sound-only version that tries Heyzap first, then Unity Ads, then AdMob. It never reads the
    /// animator fields, so no animation plays when nothing is available.
    /// </summary>
    public void ShowRewardedVideoAd(
        int p_cashToAdd,
        AudioSource p_cashAddedSuccessFullySoundClip,
        AudioSource p_failedToAddCashSoundClip)
    {
        #region Audio
        if (p_cashAddedSuccessFullySoundClip != null)
        {
            cashAddedSuccessfullySound = p_cashAddedSuccessFullySoundClip;
        }

        if (p_failedToAddCashSoundClip != null)
        {
            failedToAddCash = p_failedToAddCashSoundClip;
        }
        #endregion

        cashToAdd = p_cashToAdd;

        string zone  = "rewardedVideo";
        var options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;

        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string state, string tag)
            {

                if (state.Equals("available") && heyzaponce == false)
                {
                    Heyzap.HZIncentivizedAd.Show();
                    heyzaponce = true;
                }
                if (state.Equals("fetch_failed"))
                {
                    if (failedToAddCash != null)
                    {
                        failedToAddCash.Play();
                    }
                }
                if (state.Equals("incentivized_result_complete"))
                {
                    AddCash();

                    if (cashAddedSuccessfullySound != null)
                    {
                        cashAddedSuccessfullySound.Play();
                    }
                }
            };
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
        }
        else if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone , options);
        }
        else if (Admob.Instance().isRewardedVideoReady())
        {
            Admob.Instance().showRewardedVideo();

            AddCash();

            if (cashAddedSuccessfullySound != null)
            {
                cashAddedSuccessfullySound.Play();
            }
        }
        else
        {
            if (failedToAddCash != null)
            {
                failedToAddCash.Play();
            }
        }

        Heyzap.HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Called by Unity Ads through ShowOptions.resultCallback. Only Finished credits cash, Skipped
    /// does nothing, and Failed plays only the failure sound.
    /// </summary>
    private void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AddCash();

                if (cashAddedSuccessfullySound != null)
                {
                    cashAddedSuccessfullySound.Play();
                }
                break;

            case ShowResult.Skipped:
                break;

            case ShowResult.Failed:

                if (failedToAddCash != null)
                {
                    failedToAddCash.Play();
                }
                break;
        }
    }

    /// <summary>
    /// Reads "Cash" (0 when the key is missing), adds cashToAdd and writes the sum back. For
    /// example, 1200 + 500 stores 1700 and shows "1700", and 45 shows "0045". PadLeft never
    /// shortens, so 12345 shows in full.
    /// </summary>
    private void AddCash()
    {
        int cash = PlayerPrefs.GetInt("Cash");

        cash += cashToAdd;

        PlayerPrefs.SetInt("Cash", cash);

        if (cashUI != null)
        {
            cashUI.text = cash.ToString().PadLeft(4, '0');
        }
    }
    #endregion


    #region LoadingAds

    /// <summary>
    /// Only starts loading; it shows nothing. Showing happens in ShowVideoAds or ShowAds.
    /// </summary>
    public void LoadInterstitialAd()
    {
        Admob.Instance().loadInterstitial();
    }


    /// <summary>
    /// Starts the ShowAds coroutine on this persistent object, so the wait and the show continue
    /// after the calling scene unloads.
    /// </summary>
    public void FirstTimeAdLoading(float timeToWaitBeforeShowingAd,
                                  AdsPositions adPosition,
                                  AdsType adType)
    {
        StartCoroutine( ShowAds( adPosition, adType, timeToWaitBeforeShowingAd));
    }

    /// <summary>
    /// Starts an interstitial loading, waits waitForAd seconds so it has time to become ready, then
    /// shows the banner, plus an interstitial on runs after the first.
    /// </summary>
    IEnumerator ShowAds(AdsPositions adPosition,
                                  AdsType adType,float waitForAd)
    {
        Admob.Instance().loadInterstitial();
        yield return new WaitForSeconds(waitForAd);

        // firstRunDone is set only after the wait, so two coroutines started within one wait
        // period both take the banner-only branch.
        if (firstRunDone == true)
        {
            ShowBannerAd(adPosition, adType);

            if (Admob.Instance().isInterstitialReady())
            {
                Admob.Instance().showInterstitial();
                Admob.Instance().loadInterstitial();
            }
            else
            {
                // If the AdMob interstitial is not ready, a StartApp ad is loaded and shown at
                // once.
                StartApp.StartAppWrapper.loadAd();
                StartApp.StartAppWrapper.showAd();
            }
        }
        else
        {
            firstRunDone = true;
            ShowBannerAd(adPosition, adType);
        }
    }
    #endregion

}

/// <summary>
/// The nine banner anchors accepted by ShowBannerAd.
/// </summary>
public enum AdsPositions
{
    TopLeft,
    TopCenter,
    TopRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    BottomLeft,
    BottomCenter,
    BottomRight
}

/// <summary>
/// Selects the AdMob AdSize that ShowBannerAd uses.
/// </summary>
public enum AdsType
{
    Banner,
    MediumRectangle,
    SmartBanner
}

/// <summary>
/// Each value selects its own GameManager counter in ShowVideoAds.
/// </summary>
public enum AdsCondition
{
    LevelComplete,
    LevelFail,
    LevelPaused
}
