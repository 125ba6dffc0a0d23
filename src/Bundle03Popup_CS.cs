/*
 * Shows a bundle purchase popup on some launches only. Start counts launches in PlayerPrefs and
 * decides whether this launch may show the popup. SetItem then waits for a store price and opens
 * the panel. Opening the panel clears a pending flag and raises OnBundleShow. The pending flag,
 * kept in PlayerPrefs, makes a popup that was chosen but never opened come back on the next
 * launch, and closing or buying stops it for the session.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle03Popup_CS : PopupPanel_CS {
    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
    
    /// <summary>
    /// Set to 1 when a launch chooses to show and back to 0 only in the open callback, so a popup
    /// that never opened forces starts to 0 on the next launch.
    /// </summary>
    private const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";


    public System.Action OnBundleShow;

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
    void Start () {
		if(!InAppManager_CS.Instance.PurchasedManager.IsBundle03Bought)
        { 
			starts = PlayerPrefs.GetInt(BUNDLE_POPUP_STARTS);
			if(PlayerPrefs.GetInt(BUNDLE_POPUP_MUST_SHOW)==1)
			{
                starts=0;
            }
			// Example with showFrequency 3: stored 4 gives 4 % 3 = 1, so no show, and 5 is saved;
			// a later 6 gives 0 and shows. showFrequency must not be zero once starts is positive,
			// as % by zero throws.
			if(starts<=0 || starts %showFrequency == 0){
                canShow = true;
                PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW,1);
            }
			else{
                canShow = false;
            }
			starts++;
			PlayerPrefs.SetInt(BUNDLE_POPUP_STARTS,starts);

			// First pass after 1 s, then every 2 s until a pass cancels it.
			InvokeRepeating("SetItem",1.0f,2.0f);

        }else
        {
            if (PlayerPrefs.HasKey(BUNDLE_POPUP_MUST_SHOW))
                PlayerPrefs.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
        }       
	}



	public void SetItem(){
		// This early return leaves the repeat running.
		if(InAppManager_CS.Instance.PurchasedManager.IsBundle03Bought || !canShow)
			return;
		
		string price = InAppManager_CS.Instance.GetPrice("it.prinetia.everwings.in_app_bundle03");
		if(price == string.Empty)
			priceText.text = "???";
		else
		{
			priceText.text = price;

            if(canShow)
            ShowPanel();
		}
		// Reached with or without a price, so an empty price leaves "???" shown and stops trying
		// for this launch.
		CancelInvoke("SetItem");
	}

    public override void ShowPanel(OnOpenPanel func = null)
    {
        base.ShowPanel(() =>
        {
            canShow = false;
            PlayerPrefs.SetInt(BUNDLE_POPUP_MUST_SHOW, 0);
            if (OnBundleShow != null)
                OnBundleShow();
        });
    }

    public override void ClosePanel(OnClosePanel func = null)
    {
        canShow = false;
        base.ClosePanel(func);

    }


    public void OnButtonClick(){
		InAppManager_CS.Instance.BuyProductID("it.prinetia.everwings.in_app_bundle03");
	}

	public void Bought(){
        SFXManagerFatine_CS.Instance.PurchaseSound();
        CancelInvoke("SetItem");
		Instantiate(particleEffect,priceText.transform.position,Quaternion.identity);
		// The one second delay lets the particle effect play over the price before the panel
		// closes.
		Invoke("ClosePanel",1.0f);

	}

}
