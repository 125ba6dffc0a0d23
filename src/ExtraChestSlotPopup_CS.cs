/*
 * Popup that either offers to buy an extra chest slot or reports that no slot is free. ShowPanel
 * activates the card that matches the chest type and builds an ordinal description from the slot
 * id. It also fetches the store price for that slot's product. OnClick buys the product for the
 * stored id and closes. ShowNoSlotsPopup swaps in the no-slots content and leaves the stored id
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using ChestSlots;

public class ExtraChestSlotPopup_CS : PopupPanel_CS {

    [SerializeField]
    private GameObject _bronzeCard;
    [SerializeField]
    private GameObject _silverCard;
    [SerializeField]
    private GameObject _goldCard;
    [SerializeField]
    private GameObject _noSlotsContent;
    [SerializeField]
    private GameObject _buySlotContent;
    [SerializeField]
    private Text _price;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Text _noSlotDescription;

    private int _id;

    public void ShowPanel(ChestType type, int id, bool noSlot) {
        
        _noSlotsContent.SetActive(false);
        _buySlotContent.SetActive(true);
        _id = id;
        
        // All three cards are hidden first, so only the one matching the type stays visible.
        _bronzeCard.SetActive(false);
        _silverCard.SetActive(false);
        _goldCard.SetActive(false);

        switch (type) {
            case ChestType.Bronze:
                _bronzeCard.SetActive(true);
                break;
            case ChestType.Silver:
                _silverCard.SetActive(true);
                break;
            case ChestType.Gold:
                _goldCard.SetActive(true);
                break;
        }

        string ending = "TH";
        // The number is the slot's position in its group of four. For example, id 5 gives n = 2
        // and "2ND", and id 6 gives "3RD".
        int n = (id % 4) + 1;
        if (n == 2)
            ending = "ND";
        else if (n == 3)
            ending = "RD";

        _description.text = "GET THE " + n + ending + "\n" + type.ToString().ToUpper() + " CHEST SLOT\nAND POWERUP\nYOURSELF FASTER!";
        if(noSlot) {
            _description.text = "NO SLOTS AVAILABLE!\n" + _description.text;
        }

        // The product id ends with the slot id. OnClick buys the same id through _id, so the price
        // shown and the purchase refer to the same product.
        _price.text = InAppManager_CS.Instance.GetPrice("it.prinetia.everwings.in_app_chest_slot_" + id);

        base.ShowPanel();
    }

    public void ShowNoSlotsPopup(ChestType type) {
        _noSlotsContent.SetActive(true);
        _buySlotContent.SetActive(false);
        _noSlotDescription.text = "NO " + type.ToString() + " SLOTS\nAVAILABLE!";
        
        base.ShowPanel();
    }

    public void OnClick() {
        InAppManager_CS.Instance.BuyProductID("it.prinetia.everwings.in_app_chest_slot_" + _id);
        ClosePanel();
    }
   
}
