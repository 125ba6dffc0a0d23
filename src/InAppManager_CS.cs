/*
 * Awake keeps a single persistent instance, prepares PurchasedManager_CS and registers each
 * product with its type before starting Unity IAP. Until OnInitialized stores the controller and
 * extensions, GetPrice returns an empty string, BuyProductID reports a failure and
 * RestorePurchases does nothing. ProcessPurchase finds a product's effect by comparing its id with
 * each known id in turn and completes the purchase at once. Results reach the store screen through
 * PurchaseEnd, which looks for a StoreManager_CS in the current scene.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP. It is the one place a purchase lands: the matching bought
/// flag of PurchasedManager_CS is set, coin packs add their coins, the refill fills mana, the store
/// hears the result, and any paid purchase removes the ads. Product ids are the app identifier
/// followed by the product's name.
/// </summary>
public class InAppManager_CS : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// With an app identifier A, the name in_app_magnet gives the id "A.in_app_magnet".
    /// </summary>
    private static string Product(string name) { return Application.identifier + "." + name; }

    public static string kProductID_Magnet { get { return Product("in_app_magnet"); } }
    public static string kProductID_Shield { get { return Product("in_app_shield"); } }
    public static string kProductID_Griffin { get { return Product("in_app_griffin"); } }
    public static string kProductID_DoubleCoins { get { return Product("in_app_double_coins"); } }
    public static string kProductID_RefillMana { get { return Product("in_app_refill_mana"); } }
    /// <summary>
    /// These getters build a fresh array on every read; a product's position in the array is the
    /// tier passed on, to SetExtraManaBought or coinsForIndex.
    /// </summary>
    public static string[] kProductID_ExtraMana { get { return new[] { Product("in_app_extra_mana_0"), Product("in_app_extra_mana_1"), Product("in_app_extra_mana_2") }; } }
    public static string[] kProductID_Coins { get { return new[] { Product("in_app_coins_0"), Product("in_app_coins_1"), Product("in_app_coins_2") }; } }
    private static string[] kProductID_Bundles { get { return new[] { Product("in_app_bundle01"), Product("in_app_bundle02"), Product("in_app_bundle03"), Product("in_app_bundle04") }; } }
    /// <summary>
    /// A prefix only: slot i's id is this followed by i, so slot 7 is "A.in_app_chest_slot_7".
    /// </summary>
    private static string kProductID_ChestSlot { get { return Product("in_app_chest_slot_"); } }
    /// <summary>
    /// Slot products 0 to 11 are registered.
    /// </summary>
    private const int CHEST_SLOTS = 12;

    /// <summary>
    /// Coins given by each coin pack, by the store item's index.
    /// </summary>
    private static readonly int[] COINS_PACKS = { 100000, 1000000, 10000000 };

    public Action OnStoreInitialized;

    private IStoreController _controller;
    private IExtensionProvider _extensions;
    private PurchasedManager_CS _purchasedManager;

    private static InAppManager_CS instance;
    public static InAppManager_CS Instance { get { return instance; } }

    public PurchasedManager_CS PurchasedManager { get { return _purchasedManager; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
        {
            Destroy(gameObject);
            return;
        }

        _purchasedManager = GetComponent<PurchasedManager_CS>();
        // ProcessPurchase writes through this manager, so it is set up before the store is
        // started.
        _purchasedManager.Init();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductID_Magnet, ProductType.NonConsumable);
        builder.AddProduct(kProductID_Shield, ProductType.NonConsumable);
        builder.AddProduct(kProductID_Griffin, ProductType.NonConsumable);
        builder.AddProduct(kProductID_DoubleCoins, ProductType.NonConsumable);
        // Only the refill and the coin packs are consumable and can be bought again; every other
        // product is registered as non-consumable.
        builder.AddProduct(kProductID_RefillMana, ProductType.Consumable);
        foreach (string id in kProductID_ExtraMana)
            builder.AddProduct(id, ProductType.NonConsumable);
        foreach (string id in kProductID_Coins)
            builder.AddProduct(id, ProductType.Consumable);
        foreach (string id in kProductID_Bundles)
            builder.AddProduct(id, ProductType.NonConsumable);
        for (int i = 0; i < CHEST_SLOTS; i++)
            builder.AddProduct(kProductID_ChestSlot + i, ProductType.NonConsumable);
        // Initialization runs asynchronously; the store answers by calling OnInitialized on this
        // listener.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The localized price, or "" until the store has answered.
    /// </summary>
    public string GetPrice(string id)
    {
        if (_controller == null)
            return string.Empty;
        // WithID gives null for an id the store does not know, which also yields an empty price.
        Product product = _controller.products.WithID(id);
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public int coinsForIndex(int idx)
    {
        // idx must be 0 to 2; any other value throws IndexOutOfRangeException.
        return COINS_PACKS[idx];
    }

    public void BuyProductID(string id)
    {
        if (_controller == null)
        {
            Debug.Log("BuyProductID: the store is not initialized");
            // The store screen hears a failure at once, the same way as for a failed purchase.
            PurchaseEnd(false);
            return;
        }
        Product product = _controller.products.WithID(id);
        // A product the store knows but cannot sell now fails the same way as an unknown id.
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("BuyProductID: " + id + " is not a product of the store");
            PurchaseEnd(false);
            return;
        }
        // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
        _controller.InitiatePurchase(product);
    }

    public void RestorePurchases()
    {
        if (_extensions == null)
            return;
        // Transactions restored by Apple come back through ProcessPurchase like new purchases.
        _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("RestorePurchases: " + result));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        _extensions = extensions;
        if (OnStoreInitialized != null)
            OnStoreInitialized();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        // The first matching id wins; the chest slot prefix is checked before the arrays, and the
        // slot number is parsed from the rest of the id, so "A.in_app_chest_slot_7" sets slot 7.
        if (id == kProductID_Magnet)
            _purchasedManager.SetMagnetBought();
        else if (id == kProductID_Shield)
            _purchasedManager.SetShieldBought();
        else if (id == kProductID_Griffin)
            _purchasedManager.SetGriffinBought();
        else if (id == kProductID_DoubleCoins)
            _purchasedManager.SetDoubleCoinsBought();
        else if (id == kProductID_RefillMana)
            GameController_CS.Instance.SetMana(GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana);
        else if (id == kProductID_Bundles[0])
            _purchasedManager.SetBundle01Bought();
        else if (id == kProductID_Bundles[1])
            _purchasedManager.SetBundle02Bought();
        else if (id == kProductID_Bundles[2])
            _purchasedManager.SetBundle03Bought();
        else if (id == kProductID_Bundles[3])
            _purchasedManager.SetBundle04Bought();
        else if (id.StartsWith(kProductID_ChestSlot))
            _purchasedManager.SetChestSlotBought(int.Parse(id.Substring(kProductID_ChestSlot.Length)));
        else if (Array.IndexOf(kProductID_ExtraMana, id) >= 0)
            _purchasedManager.SetExtraManaBought(Array.IndexOf(kProductID_ExtraMana, id));
        else if (Array.IndexOf(kProductID_Coins, id) >= 0)
            GameController_CS.Instance.SetCoins(coinsForIndex(Array.IndexOf(kProductID_Coins, id)));
        else
        {
            // An id that matches no product is still completed, but it neither removes the ads nor
            // tells the store screen.
            Debug.Log("ProcessPurchase: unknown product " + id);
            return PurchaseProcessingResult.Complete;
        }

        // A player who paid once sees no more ads.
        PlayerPrefs.SetInt(G_CS.BLOCK_ADS, 1);
        PurchaseEnd(true);
        // Complete tells Unity IAP the purchase is handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
        PurchaseEnd(false);
    }

    private void PurchaseEnd(bool result)
    {
        // The store is searched for each time, since this object outlives scenes; if no store
        // screen is open, the result goes nowhere.
        StoreManager_CS store = FindObjectOfType<StoreManager_CS>();
        if (store != null)
            store.PurchaseEnd(result);
    }
}
