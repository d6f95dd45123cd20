// Stand-in for the Google Mobile Ads (AdMob) plug-in's interstitial API: InterstitialAd hands each
// call to the client that src/GoogleMobileAds/GoogleMobileAdsClientFactory.cs makes for it and
// raises its events when the client's listener hears them. An ad service: not rebuilt.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd : IAdListener
    {
        private readonly IGoogleMobileAdsInterstitialClient client;

        /// <summary>
        /// This stub has only the loaded and closed events, and its client raises them at once
        /// during LoadAd and Show; the plug-in also raises events such as a failed load or the ad
        /// opening.
        /// </summary>
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsInterstitialClient(this);
            client.CreateInterstitialAd(adUnitId);
        }

        public void LoadAd(AdRequest request) { client.LoadAd(request); }
        public bool IsLoaded() { return client.IsLoaded(); }
        public void Show() { client.ShowInterstitial(); }
        public void Destroy() { client.DestroyInterstitial(); }

        void IAdListener.FireAdLoaded()
        {
            if (AdLoaded != null)
            {
                AdLoaded(this, EventArgs.Empty);
            }
        }

        void IAdListener.FireAdClosed()
        {
            if (AdClosed != null)
            {
                AdClosed(this, EventArgs.Empty);
            }
        }
    }
}

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    public interface IAdListener
    {
        void FireAdLoaded();
        void FireAdClosed();
    }

    public interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);
        void LoadAd(AdRequest request);
        bool IsLoaded();
        void ShowInterstitial();
        void DestroyInterstitial();
    }

    public interface IGoogleMobileAdsBannerClient
    {
    }
}
