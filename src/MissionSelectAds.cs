/*
 * Shows a bottom-right banner and offers a 500-cash rewarded video. The reward updates the cash
 * text, and when no ad is available the no-ads animation plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectAds : MonoBehaviour
{
    public Text cash;
    public Animator adsNotAvailable;

    void Start ()
    {
        AdsManager.instance.ShowBannerAd(AdsPositions.BottomRight, AdsType.Banner);
    }

    public void ViewAd()
    {
        AdsManager.instance.ShowRewardedVideoAd(500, cash, adsNotAvailable, "Show No Ads", null, null);
    }
}
