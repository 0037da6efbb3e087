/*
 * Loads and shows AdMob interstitials and a bottom smart banner from a single persistent instance.
 * Awake keeps the first copy, picks the ad unit ids, and builds one shared AdRequest plus the
 * interstitial with its three handlers. RequestInterstitial starts a load unless one is already
 * loaded or in flight. With show-now set, the loaded handler displays the ad, and the failed or
 * closed handler sets FirstAdsScript.isCompleteView. After each close the interstitial is replaced
 * and a new load begins, so one stays ready for ShowInterstitial.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdModController : MonoBehaviour {
    public static AdModController instance;

    private InterstitialAd interstitial;
    private BannerView bannerViewBot, bannerViewMid;
    private AdRequest request;

    private bool isShowNow = false;
    /// <summary>
    /// True between LoadAd and the loaded or failed callback, which blocks a second load at the
    /// same time.
    /// </summary>
    private bool isLoading = false;

    string idBanner = "YOUR_ADMOB_BANNER_ID";
    string idInterstitial = "YOUR_ADMOB_INTERSTITIAL_ID";

    // Use this for initialization
    void Awake () {
        if(instance) {
            DestroyImmediate(this.gameObject);
        } else {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
            isLoading = false;
            _Init();
        }
    }

    void _Init() {
        // Range(0, 1000) yields 0 to 999, and each remainder from 0 to 99 occurs ten times.
        // Remainders 0 to 3 therefore pick the other ids in 40 of 1000 cases, or 4 percent.
        if (UnityEngine.Random.Range(0, 1000) % 100 < 4) {
            idBanner = "ALT_ADMOB_BANNER_ID";
            idInterstitial = "ALT_ADMOB_INTERSTITIAL_ID";
        }
        if (request == null) {
            request = new AdRequest.Builder().Build();
        }
        if (interstitial == null) {
            interstitial = new InterstitialAd(idInterstitial);
            interstitial.OnAdLoaded += interstitial_AdLoaded;
            interstitial.OnAdFailedToLoad += interstitial_AdFailedToLoad;
            interstitial.OnAdClosed += interstitial_AdClosed;
        }
    }

    public void RequestInterstitial(bool isShowNow = false) {
        this.isShowNow = isShowNow;
        // isShowNow is stored even when the method returns early, so a load already in flight
        // still follows the latest request.
        if(interstitial.IsLoaded() || isLoading) return;
        isLoading = true;
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial() {
        if(interstitial != null) {
            if (interstitial.IsLoaded()) {
                interstitial.Show();
            } else {
                // The ad is not loaded yet, so a load starts without auto show and this call
                // displays nothing.
                RequestInterstitial(false);
            }
        }
    }


    public void RequestBanner() {
        // The banner view is created once and reused, and each call loads a fresh ad into it.
        if(bannerViewBot == null) {
            bannerViewBot = new BannerView(idBanner, AdSize.SmartBanner, AdPosition.Bottom);
        }
        if (request == null) {
            request = new AdRequest.Builder().Build();
        }
        bannerViewBot.LoadAd(request);
    }

    public void HideBanner() {
        if(bannerViewBot != null) {
            bannerViewBot.Hide();
        }
    }

    //Event
    void interstitial_AdClosed(object sender, EventArgs e) {
        if(isShowNow) {
            isShowNow = false;
            FirstAdsScript.isCompleteView = true;
        }
        // An InterstitialAd shows one ad: the next one needs a new object.
        interstitial.Destroy();
        interstitial = new InterstitialAd(idInterstitial);
        interstitial.OnAdLoaded += interstitial_AdLoaded;
        interstitial.OnAdFailedToLoad += interstitial_AdFailedToLoad;
        interstitial.OnAdClosed += interstitial_AdClosed;
        RequestInterstitial(false);
    }

    void interstitial_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
        isLoading = false;
        if(isShowNow) {
            FirstAdsScript.isCompleteView = true;
        }
    }

    void interstitial_AdLoaded(object sender, EventArgs e) {
        isLoading = false;
        if(isShowNow) {
            interstitial.Show();
        }
    }
}
