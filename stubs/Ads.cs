// Stand-ins for the ad services (admob, UnityEngine.Advertisements, Heyzap, StartApp): not the SDKs
// and no network. They keep the state their callers read and print a line for each set-up, banner
// or ad shown. Offline, no network has an ad: loads and fetches leave it not ready and a Heyzap fetch
// tells its listener "fetch_failed". Only a test's own call (Give...) gives a network an ad; a
// shown ad is used up.
using System;
using System.Collections.Generic;
using StandIn;

namespace admob
{
    public enum AdSize
    {
        Banner,
        MediumRectangle,
        SmartBanner
    }

    public enum AdPosition
    {
        TOP_LEFT, TOP_CENTER, TOP_RIGHT,
        MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT,
        BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT
    }

    public class Admob
    {
        static Admob admob = new Admob();

        bool interstitialReady, rewardedVideoReady;

        /// <summary>The banners on screen by name.</summary>
        public readonly Dictionary<string, (AdSize size, AdPosition position)> banners = new Dictionary<string, (AdSize, AdPosition)>();

        public static Admob Instance() => admob;
        internal static void Reset() => admob = new Admob();

        public void initAdmob(string bannerID, string interstitialID) =>
            Engine.Print("AdMob initialised: banner " + bannerID + ", interstitial " + interstitialID);

        public void loadInterstitial() { }
        public void loadRewardedVideo(string rewardedVideoID) { }
        public bool isInterstitialReady() => interstitialReady;
        public bool isRewardedVideoReady() => rewardedVideoReady;

        public void showInterstitial()
        {
            if (!interstitialReady) return;
            interstitialReady = false;
            Engine.Print("AdMob interstitial shown");
        }

        public void showRewardedVideo()
        {
            if (!rewardedVideoReady) return;
            rewardedVideoReady = false;
            Engine.Print("AdMob rewarded video shown");
        }

        public void showBannerRelative(AdSize size, AdPosition position, int marginY, string instanceName)
        {
            banners[instanceName] = (size, position);
            Engine.Print("AdMob banner " + instanceName + ": " + size + " at " + position);
        }

        public void removeBanner(string instanceName)
        {
            if (banners.Remove(instanceName)) Engine.Print("AdMob banner " + instanceName + " removed");
        }

        /// <summary>Test only: an interstitial loads.</summary>
        public void GiveInterstitial() => interstitialReady = true;

        /// <summary>Test only: a rewarded video loads.</summary>
        public void GiveRewardedVideo() => rewardedVideoReady = true;
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        const string DefaultPlacement = "video";
        static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

        internal static void Reset() => ready.Clear();

        public static void Initialize(string id) => Engine.Print("Unity Ads initialised: game " + id);

        public static bool IsReady() => IsReady(DefaultPlacement);
        public static bool IsReady(string placementId) => ready.ContainsKey(placementId);
        public static void Show() => Show(DefaultPlacement, null);

        public static void Show(string placementId, ShowOptions options)
        {
            var result = ShowResult.Failed;
            if (ready.Remove(placementId, out result)) Engine.Print("Unity Ads " + placementId + " shown: " + result);
            options?.resultCallback?.Invoke(result);
        }

        /// <summary>Test only: an ad for the placement (null: the default one) that ends with this result.</summary>
        public static void GiveAd(string placementId, ShowResult result) => ready[placementId ?? DefaultPlacement] = result;
    }
}

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string id, int options) => Engine.Print("Heyzap started: publisher " + id);

        internal static void Reset()
        {
            HZInterstitialAd.available = false;
            HZIncentivizedAd.available = false;
            HZIncentivizedAd.listener = null;
        }
    }

    public static class HZInterstitialAd
    {
        internal static bool available;

        public static void Fetch() { }
        public static bool IsAvailable() => available;

        public static void Show()
        {
            if (!available) return;
            available = false;
            Engine.Print("Heyzap interstitial shown");
        }

        /// <summary>Test only: an interstitial is fetched.</summary>
        public static void GiveAd() => available = true;
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        internal static bool available;
        internal static AdDisplayListener listener;

        public static bool IsAvailable() => available;
        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static void Fetch() => listener?.Invoke(available ? "available" : "fetch_failed", "");

        public static void Show()
        {
            if (!available) return;
            available = false;
            Engine.Print("Heyzap incentivized ad shown");
            listener?.Invoke("incentivized_result_complete", "");
        }

        /// <summary>Test only: an incentivized ad is fetched.</summary>
        public static void GiveAd() => available = true;
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        static bool given, loaded;

        internal static void Reset() => given = loaded = false;

        public static void loadAd() => loaded = given;

        public static void showAd()
        {
            if (!loaded) return;
            given = loaded = false;
            Engine.Print("StartApp ad shown");
        }

        /// <summary>Test only: the next load gets an ad.</summary>
        public static void GiveAd() => given = true;
    }
}
