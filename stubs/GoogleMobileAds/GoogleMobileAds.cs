// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api). Not the SDK: a banner and an
// interstitial that load on the next frame and log when they show. src/GoogleMobileAds/** stay in
// src and are not declared here.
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
    public class AdFailedToLoadEventArgs : EventArgs { }
    public class CustomNativeEventArgs : EventArgs { }
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }
    public enum AdPosition { Bottom }

    public static class MobileAds
    {
        public static void Initialize(string appId) { Debug.Log("Mobile Ads initialized"); }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { Deferred.Call(() => OnAdLoaded?.Invoke(this, EventArgs.Empty)); }
        public void Show() { Debug.Log("Banner shows"); }
        public void Hide() { Debug.Log("Banner hidden"); }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        /// <summary>Interstitials shown since the engine's reset, for a test to read.</summary>
        public static int ShownCount { get; private set; }
        static InterstitialAd() { Engine.ResetHooks += () => ShownCount = 0; }
        private bool _loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { Deferred.Call(() => { _loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }); }
        public bool IsLoaded() { return _loaded; }
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            ShownCount++;
            Debug.Log("Interstitial shows");
            Deferred.Call(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
        public void Destroy() { }
    }
}
