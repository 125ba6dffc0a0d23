using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// AdMob banner and interstitial. Nothing shows once ads are blocked ("blockAds" 1, set by a
/// purchase), and no interstitial once BlockInterstitial was called.
/// </summary>
public class GoogleAds_CS : MonoBehaviour
{
    [SerializeField]
    private string _appId = "";
    [SerializeField]
    private string _bannerUnitId = "";
    [SerializeField]
    private string _interstitialUnitId = "";

    private BannerView _banner;
    private bool _bannerLoaded;
    private bool _bannerShowing;
    private InterstitialAd _interstitial;
    private bool _interstitialBlocked;

    private static GoogleAds_CS instance;
    public static GoogleAds_CS Instance { get { return instance; } }

    private bool AdsBlocked { get { return PlayerPrefs.GetInt(G_CS.BLOCK_ADS) == 1; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
        {
            Destroy(gameObject);
            return;
        }
        MobileAds.Initialize(_appId);
        RequestInterstitial();
    }

    /// <summary>
    /// Shows the banner once it has loaded; the first call starts loading it and returns false.
    /// </summary>
    public bool ShowBanner()
    {
        if (AdsBlocked)
            return false;
        if (_banner == null)
        {
            _banner = new BannerView(_bannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            _banner.OnAdLoaded += (sender, args) => _bannerLoaded = true;
            _banner.OnAdFailedToLoad += (sender, args) => { _banner.Destroy(); _banner = null; };
            _banner.LoadAd(new AdRequest.Builder().Build());
            return false;
        }
        if (!_bannerLoaded)
            return false;
        _banner.Show();
        _bannerShowing = true;
        return true;
    }

    public void BannerHide()
    {
        if (_banner != null)
            _banner.Hide();
        _bannerShowing = false;
    }

    public bool bannerShowing()
    {
        return _bannerShowing;
    }

    public void ShowInterstitial()
    {
        if (AdsBlocked || _interstitialBlocked)
            return;
        if (_interstitial.IsLoaded())
            _interstitial.Show();
        else
            RequestInterstitial();
    }

    public void BlockInterstitial()
    {
        _interstitialBlocked = true;
    }

    private void RequestInterstitial()
    {
        if (_interstitial != null)
            _interstitial.Destroy();
        _interstitial = new InterstitialAd(_interstitialUnitId);
        // A closed interstitial is replaced by a new one, so the next is ready in time.
        _interstitial.OnAdClosed += (sender, args) => RequestInterstitial();
        _interstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
