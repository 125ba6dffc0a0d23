/*
 * Drives one shop button. setItem, called by the store manager, stores that manager and shows the
 * price from the in-app manager. It also greys out one-time purchases already owned, or the mana
 * refill when mana is full. The item re-runs setItem on every mana change, and buyClicked hands
 * its id, amount and buyType back to the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class StoreItem_CS : MonoBehaviour {
  StoreManager_CS manager;

  public Text priceText;
  public Text coinsAmount;
  public string id;
  public int amount;
  public int buyType;
  public int idx;

  PurchasedManager_CS PurchaseManager { get{ return InAppManager_CS.Instance.PurchasedManager; } }

  // Use this for initialization
  void Start () {
    GameController_CS.Instance.OnManaUpdate += Set;
  }

  void Set(int n){
    // Mana updates that arrive before the manager has called setItem are ignored.
    if(manager != null){
      setItem(manager);
    }
  }

  /// <summary>
  /// Set the description of the product.
  /// </summary>
  /// <param name="mng">Manager.</param>
  public void setItem(StoreManager_CS mng){
    manager = mng;

    //Set the Price
    var price = InAppManager_CS.Instance.GetPrice(id);

    if(price == string.Empty){
      priceText.text = "???";
    }
    else{
      priceText.text = price;
    }

    if(buyType == 1 && PurchaseManager.IsMagnetBought){ //Magnet buyed
      GetComponent<Button>().interactable = false;
      priceText.text = "BOUGHT";
    }

    if(buyType == 2 && PurchaseManager.IsDoubleCoinsBought){
      GetComponent<Button>().interactable = false;
      priceText.text = "BOUGHT";
    }

    if(buyType == 3 && PurchaseManager.IsGriffinBought){
      GetComponent<Button>().interactable = false;
      priceText.text = "BOUGHT";
    }

    if(buyType == 4 && PurchaseManager.IsShieldBought){
      GetComponent<Button>().interactable = false;
      priceText.text = "BOUGHT";
    }

    // Full means mana at or above START_MANA plus the unlocked extra. The else branch re-enables
    // the button when mana drops, while buyTypes 1 to 4 are never re-enabled here.
    if(buyType == 5 && GameController_CS.Instance.Mana >= GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana){
      GetComponent<Button>().interactable = false;
      priceText.text = "FULL";
    }
    else if (buyType == 5)
    {
        GetComponent<Button>().interactable = true;
    }

    // amount is overwritten on every call with the coin count for idx, and that is what buyClicked
    // sends.
    amount = InAppManager_CS.Instance.coinsForIndex(idx);

    if(coinsAmount != null && buyType == 0){
      coinsAmount.text = string.Format("{0:N0}",InAppManager_CS.Instance.coinsForIndex(idx));
    }
  }

  /// <summary>
  /// Buy the product when the button is clicked
  /// </summary>
  public void buyClicked(){
      // This relies on setItem having run first, since that is where manager is set.
      manager.PurchaseClicked(id, amount, buyType);
  }

  void OnDestroy()
  {
    GameController_CS.Instance.OnManaUpdate -= Set;
  }
}
