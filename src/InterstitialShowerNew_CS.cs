/*
 * Shows an interstitial ad once when the object starts, but only if it is not the launcher's first
 * getFirst call, the launcher counter is at least 40 seconds, and ads are not blocked. Showing an
 * ad resets the counter.
 */
using UnityEngine;

public class InterstitialShowerNew_CS : MonoBehaviour
{

    private bool started = false;

    void Start()
    {
        if (started == false)
        {
            // The first call consumes the launcher's flag and resets the counter, so no
            // interstitial appears on that first check.
            if (InterstitialBannerLauncher_CS.Instance.getFirst() == false)
            {
                if (InterstitialBannerLauncher_CS.Instance.getCounter() >= 40)
                {
                    if (PlayerPrefs.GetInt("blockAds") == 0)
                    {
                        InterstitialBannerLauncher_CS.Instance.resetCounter();

                        GoogleAds_CS.Instance.ShowInterstitial();
                    }
                }
            }

            started = true;
        }
    }
}
