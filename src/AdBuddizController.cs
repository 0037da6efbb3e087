/*
 * Wraps the AdBuddiz interstitial plugin in one persistent scene object. The first instance
 * survives scene loads and takes the static slot, and later copies destroy themselves.
 * RequestInterstitial caches an ad, and when asked to show now, the cache callback displays it. A
 * failure, click or close then sets FirstAdsScript.isCompleteView so the waiting screen can
 * continue. Plugin callbacks are attached while the object is enabled and removed when it is
 * disabled.
 */
using UnityEngine;

public class AdBuddizController : MonoBehaviour {
    public static AdBuddizController instance;

    /// <summary>
    /// Set on each request. While true, the plugin callbacks drive the show and report completion;
    /// otherwise they do nothing.
    /// </summary>
    bool isShowNow = false;

    // Use this for initialization
    void Awake () {
        if(instance) {
            DestroyImmediate(this.gameObject);
        } else {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
    }
    public void RequestInterstitial(bool isShowNow = false) {
        // Stored before caching starts so that the cache callback sees the caller's choice.
        this.isShowNow = isShowNow;
        AdBuddizBinding.CacheAds();
    }
    void Start () {
        AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.Info);
        AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
        AdBuddizBinding.SetTestModeActive();
    }

    void OnEnable () {
        AdBuddizManager.didFailToShowAd += DidFailToShowAd;
        AdBuddizManager.didCacheAd += DidCacheAd;
        AdBuddizManager.didShowAd += DidShowAd;
        AdBuddizManager.didClick += DidClick;
        AdBuddizManager.didHideAd += DidHideAd;
        // The rewarded video handlers are attached, but their bodies are empty.
        AdBuddizRewardedVideoManager.didFetch += DidFetch;
        AdBuddizRewardedVideoManager.didFail += DidFail;
        AdBuddizRewardedVideoManager.didComplete += DidComplete;
        AdBuddizRewardedVideoManager.didNotComplete += DidNotComplete;
    }

    void OnDisable() {
        AdBuddizManager.didFailToShowAd -= DidFailToShowAd;
        AdBuddizManager.didCacheAd -= DidCacheAd;
        AdBuddizManager.didShowAd -= DidShowAd;
        AdBuddizManager.didClick -= DidClick;
        AdBuddizManager.didHideAd -= DidHideAd;
        AdBuddizRewardedVideoManager.didFetch -= DidFetch;
        AdBuddizRewardedVideoManager.didFail -= DidFail;
        AdBuddizRewardedVideoManager.didComplete -= DidComplete;
        AdBuddizRewardedVideoManager.didNotComplete -= DidNotComplete;
    }

    private void DidFailToShowAd(string adBuddizError) {
        if(isShowNow) {
            FirstAdsScript.isCompleteView = true;
        }
    }

    private void DidCacheAd() {
        if(isShowNow) {
            AdBuddizBinding.ShowAd();
        }
    }

    private void DidShowAd() {
    }
    
    
    private void DidClick() {
        if(isShowNow) {
            FirstAdsScript.isCompleteView = true;
        }
    }

    private void DidHideAd() {
        if(isShowNow) {
            // Cleared so that a later close of an ad not requested with show-now does not report
            // completion again.
            isShowNow = false;
            FirstAdsScript.isCompleteView = true;
        }
    }

    private void DidFetch() {
    }

    private void DidFail(string adBuddizError) {
    }

    private void DidComplete() {
    }

    private void DidNotComplete() {
    }
    internal void ShowInterstitial() {
        AdBuddizBinding.ShowAd();
    }
}
