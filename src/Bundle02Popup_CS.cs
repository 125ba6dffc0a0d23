/*
 * Runs an auto-opening purchase popup for a second bundle, with the same start counting and
 * pending-flag logic as the first. Its PlayerPrefs key strings equal the first popup's, so both
 * popups read and write one shared start counter and one pending flag. Unlike the first popup, it
 * asks for the price at most once per start. Bought spawns a particle effect and closes the panel
 * a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle02Popup_CS : PopupPanel_CS {
    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
    const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";
    const string bundle02ID = "it.prinetia.everwings.in_app_bundle02";
    public int showFrequency;
    public GameObject particleEffect;
    public int buyType;

    private int starts;
    public Text priceText;

    private bool canShow;

    protected override void Awake() {
        _isAutoOpen = true;
        base.Awake();
    }

    private void Start() {
        if (!InAppManager_CS.Instance.PurchasedManager.IsBundle02Bought) {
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
            PlayerPrefs.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
        }
    }

    public void SetItem() {
        // The purchase state is checked on every poll, and the poll keeps returning early while
        // canShow is false.
        if (InAppManager_CS.Instance.PurchasedManager.IsBundle02Bought || !canShow) return;

        string price = InAppManager_CS.Instance.GetPrice(bundle02ID);

        if (price == string.Empty) {
            priceText.text = "???";
        }
        else {
            priceText.text = price;
            if (canShow) {
                ShowPanel(null);
            }
        }

        // Once a call gets past the guard, polling stops whether or not a price came back. With an
        // empty price the panel stays closed for this start, and the pending flag stays 1.
        CancelInvoke("SetItem");
    }

    public override void ShowPanel(OnOpenPanel func) {
        base.ShowPanel(() => {
            // Once the panel opens, canShow goes false and the pending flag is set to 0.
            canShow = false;
            PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW, 0);
        });
    }

    public override void ClosePanel(OnClosePanel func) {
        canShow = false;
        base.ClosePanel(func);
    }

    public void OnButtonClick() {
        InAppManager_CS.Instance.BuyProductID(bundle02ID);
    }

    public void Bought() {
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        Invoke("ClosePanel", 1f);
    }
}
