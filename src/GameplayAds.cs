/*
 * Removes any leftover AdMob banner when the scene starts. The pause, fail and complete handlers
 * each show a bottom banner and count one interstitial chance for their condition in the shared
 * AdsManager.
 */
using UnityEngine;

public class GameplayAds : MonoBehaviour
{

    public static GameplayAds instance;

    void Start()
    {
        #region Singleton
        if (instance == null)
        {
            instance = this;
        }
        #endregion

        // The banner stays hidden during play until one of the handlers below shows it again.
        admob.Admob.Instance().removeBanner("defaultBanner");
    }


    public void PauseAds()
    {
        AdsManager.instance.ShowBannerAd(AdsPositions.BottomCenter, AdsType.Banner);
        AdsManager.instance.ShowVideoAds(AdsCondition.LevelPaused);
    }

    public void FailAds()
    {
        AdsManager.instance.ShowBannerAd(AdsPositions.BottomCenter, AdsType.Banner);
        AdsManager.instance.ShowVideoAds(AdsCondition.LevelFail);
    }

    public void CompleteAds()
    {
        AdsManager.instance.ShowBannerAd(AdsPositions.BottomCenter, AdsType.Banner);
        AdsManager.instance.ShowVideoAds(AdsCondition.LevelComplete);
    }
}
