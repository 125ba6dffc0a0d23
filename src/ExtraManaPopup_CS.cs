/*
 * Popup that shows the price of the first extra-mana product. The price is set in Awake and set
 * again when the store reports initialization, so a value read before then is replaced.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraManaPopup_CS : PopupPanel_CS
{
    [SerializeField]
    private Text _price;

    protected override void Awake()
    {
        base.Awake();
        _price.text = InAppManager_CS.Instance.GetPrice(InAppManager_CS.kProductID_ExtraMana[0]);
        InAppManager_CS.Instance.OnStoreInitialized += SetPrice;
    }

    void SetPrice()
    {
        _price.text = InAppManager_CS.Instance.GetPrice(InAppManager_CS.kProductID_ExtraMana[0]);
    }

    void OnDestroy()
    {
        InAppManager_CS.Instance.OnStoreInitialized -= SetPrice;
    }
}
