/*
 * Offers a second bundle with the same launch counting and pending flag as Bundle03Popup_CS, under
 * the same two PlayerPrefs keys, so both popups share one counter and one flag. Start decides
 * whether this launch may show the popup, SetItem waits for a store price and opens the panel, and
 * opening clears the flag. Unlike Bundle03Popup_CS, it raises no event when it opens.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class Bundle04Popup_CS : PopupPanel_CS {

    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";

    private const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";

    public int showFrequency;
    public GameObject particleEffect;

    public int buyType;
    private int starts;

    public Text priceText;
    bool canShow;

    // Use this for initialization
    protected override void Awake()
    {
        _isAutoOpen = true;
        base.Awake();
    }

    void Start()
    {
        if (!InAppManager_CS.Instance.PurchasedManager.IsBundle04Bought)
        {
            starts = PlayerPrefs.GetInt(BUNDLE_POPUP_STARTS);
            if (PlayerPrefs.GetInt(BUNDLE_POPUP_MUST_SHOW) == 1)
            {
                starts = 0;
            } 
            // Example with showFrequency 4: a first launch (starts 0) shows; a stored 3 gives 3 %
            // 4 = 3, so it skips and saves 4; the next launch gives 4 % 4 = 0 and shows.
            if (starts <= 0 || starts % showFrequency == 0)
            {
                canShow = true;
                PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW, 1);
            }
            else
            {
                canShow = false;
            }
			starts++;
            PlayerPrefs.SetInt(BUNDLE_POPUP_STARTS, starts);

            // First pass after 1 s, then every 2 s until a pass cancels it.
            InvokeRepeating("SetItem", 1f, 2f);
        }else
        {
            // Because the flag key is shared, deleting it here also drops a pending show set by
            // Bundle03Popup_CS.
            if (PlayerPrefs.HasKey(BUNDLE_POPUP_MUST_SHOW))
                PlayerPrefs.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
        }   
    }

    public void SetItem()
    {
        // This early return leaves the repeat running.
        if (InAppManager_CS.Instance.PurchasedManager.IsBundle04Bought || !canShow)
            return;

        string price = InAppManager_CS.Instance.GetPrice("it.prinetia.everwings.in_app_bundle04");
        if (price == string.Empty)
            priceText.text = "???";
        else
        {
            priceText.text = price;
            if(canShow)
                ShowPanel();
        }
        // Reached with or without a price, so an empty price shows "???" and ends the attempts for
        // this launch.
        CancelInvoke("SetItem");
    }

    public override void ShowPanel(OnOpenPanel func = null)
    {
        // The base panel gets only this lambda; the func argument is not passed on.
        base.ShowPanel(() =>
        {
            canShow = false;
            PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW, 0);
        });
    }

    public override void ClosePanel(OnClosePanel func = null)
    {
        // Clearing canShow makes a later SetItem pass return without reopening the panel.
        canShow = false;
        base.ClosePanel(func);
    }


    public void OnButtonClick()
    {
        InAppManager_CS.Instance.BuyProductID("it.prinetia.everwings.in_app_bundle04");
    }

    public void Bought()
    {
        SFXManagerFatine_CS.Instance.PurchaseSound();
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        // Closes one second after the purchase so the particle effect shows over the price.
        Invoke("ClosePanel", 1f);

    }

}
