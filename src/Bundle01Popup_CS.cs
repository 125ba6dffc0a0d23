/*
 * Runs an auto-opening purchase popup for a bundle. On start, unless the bundle is already bought,
 * it counts starts in PlayerPrefs and decides whether this start shows the offer. It then polls
 * every 2 seconds for the store price and opens the panel once a price is known. A pending flag in
 * PlayerPrefs keeps the offer due on later starts until the panel actually opens. Bought spawns a
 * particle effect and closes the panel a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle01Popup_CS : PopupPanel_CS {
    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
    const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";
    const string bundle01ID = "it.prinetia.everwings.in_app_bundle01";
    public int showFrequency;
    public GameObject particleEffect;
    public int buyType;

    private int starts;
    public Text priceText;

    private bool canShow;
    bool _isBought;

    protected override void Awake() {
        _isAutoOpen = true;
        base.Awake();
    }

    private void Start() {
        if (!InAppManager_CS.Instance.PurchasedManager.IsBundle01Bought) {
            starts = PlayerPrefs.GetInt(BUNDLE_POPUP_STARTS);
            if (PlayerPrefs.GetInt(BUNDLE_POPUP_MUST_SHOW) == 1) {
                // If the last due showing never opened, the counter resets to 0 so that this start
                // shows it.
                starts = 0;
            }
            // With showFrequency 3, stored counts of 0, 3 and 6 show the offer; 1, 2, 4 and 5
            // don't.
            if (starts <= 0 || starts % showFrequency == 0) {
                canShow = true;
                PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW, 1);
            }
            else {
                canShow = false;
            }
            starts++;
            PlayerPrefs.SetInt(BUNDLE_POPUP_STARTS, starts);
            InvokeRepeating("SetItem", 1f, 2f);
        }
        else if (PlayerPrefs.HasKey(BUNDLE_POPUP_MUST_SHOW)) {
            // Once the bundle is bought, the pending flag is removed.
            PlayerPrefs.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
        }
    }

    public void SetItem() {
        if (_isBought || !canShow) return;

        string price = InAppManager_CS.Instance.GetPrice(bundle01ID);

        // An empty price means the store has returned none yet. The placeholder is shown and
        // polling continues.
        if (price == string.Empty) {
            priceText.text = "???";
        }
        else {
            priceText.text = price;
            if (canShow) {
                ShowPanel(null);
            }
        }
    }

    public override void ShowPanel(OnOpenPanel func) {
        base.ShowPanel(() => {
            // Once the panel opens, canShow goes false and the pending flag is set to 0. Later
            // polls then stop, and the next start waits for the frequency to come round.
            canShow = false;
            PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW, 0);
        });
    }

    public override void ClosePanel(OnClosePanel func) {
        canShow = false;
        base.ClosePanel(func);
    }

    public void OnButtonClick() {
        InAppManager_CS.Instance.BuyProductID(bundle01ID);
    }

    public void Bought() {
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        // The panel closes after one second, once the effect has spawned at the price text.
        Invoke("ClosePanel", 1f);
    }
}
