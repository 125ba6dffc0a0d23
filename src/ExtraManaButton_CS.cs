/*
 * Buys the next extra-mana unlock by using UnlockedExtraMana as the index into
 * kProductID_ExtraMana, then closes the enclosing popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraManaButton_CS : MonoBehaviour
{
    InAppManager_CS InAppManager { get { return InAppManager_CS.Instance; } }
    // Use this for initialization
    void Awake()
    {
    }

    public void OnButtonClick()
    {
        // At the maximum nothing is bought, and the popup stays open.
        if (InAppManager.PurchasedManager.UnlockedExtraMana == GameController_CS.MAX_EXTRA_MANA)
            return;
        InAppManager.BuyProductID(InAppManager_CS.kProductID_ExtraMana[InAppManager.PurchasedManager.UnlockedExtraMana]);
        GetComponentInParent<PopupPanel_CS>().ClosePanel();
    }
}
