/*
 * Sizes the bottom banner area and switches between a real ad banner and a placeholder one. From
 * Awake it checks every two seconds: once the block-ads setting is 1, it stops checking, hides the
 * ads, shrinks the area and raises OnBannerHide. Otherwise it shows the placeholder at banner
 * height whenever GoogleAds_CS reports that no banner is on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NoBannerMenuDown_CS : MonoBehaviour
{
    public Action OnBannerHide;

    public int bannerHeight;
    public int noBannerHeight;

    public GameObject defaultBanner;

    public float FooterHeight
    {
        get
        {
            // The same stored flag picks the height here as in bannerCheck, so callers get the
            // size that the check applies.
            if (PlayerPrefs.GetInt("blockAds") == 1)
                return this.noBannerHeight;

            else return this.bannerHeight;
        }
    }

    void Awake()
    {
        this.InvokeRepeating("bannerCheck", 0.0f, 2);
    }

	public void bannerCheck()
    {
        if(PlayerPrefs.GetInt("blockAds") == 1)
        {
            // Blocking is treated as final; the repeat is cancelled, so later changes to the
            // setting are not noticed.
            this.CancelInvoke("bannerCheck");
            defaultBanner.SetActive(false);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, noBannerHeight);
            GoogleAds_CS.Instance.BannerHide();
            GoogleAds_CS.Instance.BlockInterstitial();
            if(OnBannerHide != null)
                this.OnBannerHide();
            return;
        }
        if (!GoogleAds_CS.Instance.bannerShowing())
        {
            defaultBanner.SetActive(true);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, bannerHeight);
            return;
        }
        // When the real banner is showing, only the placeholder is hidden and the height set
        // earlier stays as it is.
        defaultBanner.SetActive(false);
    }

    public void OpenDefaultAd()
    {
        Application.OpenURL("https://store.example/apps/details?id=example.app");
    }

    void OnDestroy()
    {
        this.CancelInvoke("bannerCheck");
    }
}
