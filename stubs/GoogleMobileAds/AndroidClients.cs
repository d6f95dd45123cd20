// Stand-in for the Google Mobile Ads plug-in's Android clients, an ad service that is not rebuilt:
// loading tells the listener the ad loaded; showing displays nothing and tells it the ad closed.
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android
{
    internal class AndroidInterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        private readonly IAdListener listener;
        private string adUnitId;
        private bool loaded;

        public AndroidInterstitialClient(IAdListener listener)
        {
            this.listener = listener;
        }

        public void CreateInterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public bool IsLoaded() { return loaded; }
        public void DestroyInterstitial() { loaded = false; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            listener.FireAdLoaded();
        }

        public void ShowInterstitial()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("AdMob: interstitial " + adUnitId + " shown");
                listener.FireAdClosed();
            }
        }
    }

    internal class AndroidBannerClient : IGoogleMobileAdsBannerClient
    {
        public AndroidBannerClient(IAdListener listener)
        {
        }
    }
}
