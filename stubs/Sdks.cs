/*
 * Stand-ins for the ad and analytics SDKs the scripts call: GoogleMobileAds.Api (AdMob),
 * AdBuddiz, Firebase.Analytics and GoogleAnalytics. Each prints one line for what it does. An
 * interstitial loads at once, and the viewer closes it two seconds after it shows. An AdMob
 * interstitial serves one ad: once shown, it fails to load again. AdBuddiz caches the next ad
 * after one hides.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class InterstitialAd
    {
        bool loaded, shown;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Loading finishes inside this call, so OnAdLoaded fires before LoadAd returns; AdMob
        /// loads over the network and raises it later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (shown)
            {
                Console.WriteLine("ad: AdMob interstitial failed to load");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                return;
            }
            loaded = true;
            Console.WriteLine("ad: AdMob interstitial loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            loaded = false;
            shown = true;
            Console.WriteLine("ad: AdMob interstitial shown");
            Player.After(2, () => { Console.WriteLine("ad: AdMob interstitial closed"); OnAdClosed?.Invoke(this, EventArgs.Empty); });
        }

        /// <summary>
        /// Does nothing here; AdMob's Destroy releases the ad.
        /// </summary>
        public void Destroy() { }
    }

    public class BannerView
    {
        AdPosition position;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.position = position; }

        /// <summary>
        /// AdMob shows a banner once its request has loaded; here the call reports it shown at
        /// once.
        /// </summary>
        public void LoadAd(AdRequest request) { Console.WriteLine("ad: AdMob banner shown at " + position); }
        public void Hide() { Console.WriteLine("ad: AdMob banner hidden"); }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventJoinGroup = "join_group";
        public const string ParameterGroupId = "group_id";

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Console.WriteLine("firebase: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}

public class GoogleAnalytics
{
    public static GoogleAnalytics instance = new GoogleAnalytics();

    public void LogScreen(string title) { Console.WriteLine("analytics: screen " + title); }
}

public static class AdBuddizBinding
{
    public enum ABLogLevel { Info }

    public static void SetLogLevel(ABLogLevel level) { }
    public static void SetAndroidPublisherKey(string key) { }
    public static void SetTestModeActive() { }

    public static void CacheAds()
    {
        Console.WriteLine("ad: AdBuddiz interstitial cached");
        AdBuddizManager.didCacheAd?.Invoke();
    }

    public static void ShowAd()
    {
        Console.WriteLine("ad: AdBuddiz interstitial shown");
        AdBuddizManager.didShowAd?.Invoke();
        Player.After(2, () => { Console.WriteLine("ad: AdBuddiz interstitial closed"); AdBuddizManager.didHideAd?.Invoke(); CacheAds(); });
    }
}

public static class AdBuddizManager
{
    public static Action<string> didFailToShowAd;
    public static Action didCacheAd, didShowAd, didClick, didHideAd;
}

public static class AdBuddizRewardedVideoManager
{
    public static Action<string> didFail;
    public static Action didFetch, didComplete, didNotComplete;
}
