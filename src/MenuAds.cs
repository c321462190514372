/*
 * Shows a bottom-right banner on the menu. ViewAd asks for a 500-cash rewarded video that updates
 * the cash label and plays the no-ads animation when none is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuAds : MonoBehaviour
{

    public Animator adsNotAvailable;

    public Text currentCashAvail;

    private bool heyzaponce;

    void Start()
    {
        AdsManager.instance.ShowBannerAd(AdsPositions.BottomRight, AdsType.Banner);
    }

    public void ViewAd()
    {
        AdsManager.instance.ShowRewardedVideoAd(500, currentCashAvail , adsNotAvailable, "Show No Ads", null, null);
    }
}
