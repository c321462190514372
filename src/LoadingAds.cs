/*
 * On scene start, shows a bottom-left banner and starts loading an interstitial.
 */
using UnityEngine;

public class LoadingAds : MonoBehaviour {


	void Start ()
    {
        AdsManager.instance.ShowBannerAd(AdsPositions.BottomLeft, AdsType.Banner);
        AdsManager.instance.LoadInterstitialAd();
    }

}
