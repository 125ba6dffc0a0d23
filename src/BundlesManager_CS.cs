/*
 * At scene start keeps one of two bundle popups and destroys the other. The choice depends on
 * whether the main bundle has been seen and on what the player already owns. Seeing it is recorded
 * through Bundle03Popup_CS.OnBundleShow.
 */
using UnityEngine;

public class BundlesManager_CS : MonoBehaviour {

    [SerializeField]
    private Bundle03Popup_CS _bundle3;

    [SerializeField]
    private Bundle04Popup_CS _bundle4;

    void Awake()
    {
        // Until bundle 03 has opened once, or is owned, only bundle 03 is kept. Afterwards one popup
        // survives.
        if (PlayerPrefs.GetInt("MainBundleSeen") == 1 || InAppManager_CS.Instance.PurchasedManager.IsBundle03Bought)
        {
            // Fifty-fifty pick; each branch prefers a different popup, but if the other bundle is
            // owned it keeps that other popup instead.
            if (Random.value > 0.5f)
            {
                if (InAppManager_CS.Instance.PurchasedManager.IsBundle03Bought)
                    Destroy(_bundle3.gameObject);
                else
                    Destroy(_bundle4.gameObject);
            }
            else
            {
                if (InAppManager_CS.Instance.PurchasedManager.IsBundle04Bought)
                    Destroy(_bundle4.gameObject);
                else
                    Destroy(_bundle3.gameObject);
            }
        }
        else
        {
            // Subscribed in Awake, before the popup's Start can open it, so its first opening sets
            // MainBundleSeen.
            _bundle3.OnBundleShow += OnBundleShow;
            Destroy(_bundle4.gameObject);
        }
           
    }

    void OnBundleShow()
    {
        PlayerPrefs.SetInt("MainBundleSeen", 1);
    }
}
