/*
 * Keeps track of which in-app items are owned, as in-memory flags mirrored to PlayerPrefs keys set
 * to 1. Init reloads them at start, and the Set...Bought methods record new purchases. Bundle 1
 * implies magnet and griffin and bundle 2 implies shield, and Init reapplies both. Bundles 3 and 4
 * grant extra mana slots and chest slots through SetExtraManaBought and SetChestSlotBought, which
 * act only on items not yet owned, return whether they did, and raise their events.
 */
using System;
using UnityEngine;
using ChestSlots;

public class PurchasedManager_CS : MonoBehaviour
{
    public Action<int> OnBuyExtraMana;
	public Action<int> OnChestSlotBought; 
         
    private bool _magnetBought = false;
    private bool _shieldBought = false;
    private bool _griffinBought = false;
    private bool _doubleCoinsBought = false;

    private bool _bundle01Bought = false;
    private bool _bundle02Bought = false;
    private bool _bundle03Bought = false;
    private bool _bundle04Bought = false;

    private int _unlockedExtraMana = 0;
    /// <summary>
    /// One flag per extra mana slot, and _unlockedExtraMana counts the true entries.
    /// </summary>
    private bool[] _extraManaBought = new bool[GameController_CS.MAX_EXTRA_MANA];

    // manage all puchased status for all In App purchases

    public bool IsMagnetBought
    {
        get { return _magnetBought; }
    }

	public bool IsShieldBought
    {
        get { return _shieldBought; }
    }

    public bool IsGriffinBought
    {
        get { return _griffinBought; }
    }

	public bool IsDoubleCoinsBought
    {
        get { return _doubleCoinsBought; }
    }

    public bool IsBundle01Bought
    {
        get { return _bundle01Bought; }
    }

    public bool IsBundle02Bought
    {
        get { return _bundle02Bought; }
    }

	public bool IsBundle03Bought
    {
        get { return _bundle03Bought; }
    }

    public bool IsBundle04Bought
    {
        get { return _bundle04Bought; }
    }

    public int UnlockedExtraMana
    {
        get { return _unlockedExtraMana; }
    }

    public void Init()
    {
        // Unset keys read 0, so only a stored 1 marks ownership.
        if (PlayerPrefs.GetInt(G_CS.MAGNET_BOUGHT) == 1)            _magnetBought = true;
		if (PlayerPrefs.GetInt(G_CS.SHIELD_BOUGHT) == 1)            _shieldBought = true;
		if (PlayerPrefs.GetInt(G_CS.GRIFFIN_BOUGHT) == 1)           _griffinBought = true;
		if (PlayerPrefs.GetInt(G_CS.DOUBLE_BOUGHT) == 1)            _doubleCoinsBought = true;

		if (PlayerPrefs.GetInt(G_CS.BUNDLE01_BOUGHT) == 1)          
        {
            _bundle01Bought = true;

            // Bundle ownership also writes any missing item keys, so the items stay owned on later
            // loads.
            if(!_magnetBought) {    SetMagnetBought();    }
            if(!_griffinBought) {   SetGriffinBought();   }
        }
		
        if (PlayerPrefs.GetInt(G_CS.BUNDLE02_BOUGHT) == 1)          
        {
            _bundle02Bought = true;

            if(!_shieldBought) {    SetShieldBought();    }
        }

        if (PlayerPrefs.GetInt(G_CS.BUNDLE03_BOUGHT) == 1)          _bundle03Bought = true;
        if (PlayerPrefs.GetInt(G_CS.BUNDLE04_BOUGHT) == 1)          _bundle04Bought = true;

        for (int i = 0; i < _extraManaBought.Length; i++)
		{
		    if (PlayerPrefs.GetInt (G_CS.EXTRA_MANA_BOUGHT + "_" + i) == 1) 
			{
				_extraManaBought[i] = true;
				_unlockedExtraMana++;
				} else {_extraManaBought[i] = false;}
		}
    }

    public void SetMagnetBought()
    {
        _magnetBought = true;
        PlayerPrefs.SetInt(G_CS.MAGNET_BOUGHT, 1);
    }

    public void SetShieldBought()
    {
        _shieldBought = true;
        PlayerPrefs.SetInt(G_CS.SHIELD_BOUGHT, 1);
    }

    public void SetGriffinBought()
    {
        _griffinBought = true;
        PlayerPrefs.SetInt(G_CS.GRIFFIN_BOUGHT, 1);
    }

    public void SetDoubleCoinsBought()
    {
        _doubleCoinsBought = true;
        PlayerPrefs.SetInt(G_CS.DOUBLE_BOUGHT, 1);
    }

    public void SetBundle01Bought()
    {
        _bundle01Bought = true;
        PlayerPrefs.SetInt(G_CS.BUNDLE01_BOUGHT, 1);

        if(!_griffinBought) {   SetGriffinBought();   }
        if(!_magnetBought) {    SetMagnetBought();    }
    }

    public void SetBundle02Bought()
    {
        _bundle02Bought = true;
        PlayerPrefs.SetInt(G_CS.BUNDLE02_BOUGHT, 1);

        if(!_shieldBought) {    SetShieldBought();    }
    }

    public void SetBundle03Bought()
    {
        _bundle03Bought = true;
        PlayerPrefs.SetInt(G_CS.BUNDLE03_BOUGHT, 1);

        // Fixed grants of mana indices 0 to 2 and six chest slots. Ones already owned are skipped
        // by the setters, which return false.
        SetExtraManaBought(0);
        SetExtraManaBought(1);
        SetExtraManaBought(2);

        SetChestSlotBought(3);
        SetChestSlotBought(6);
        SetChestSlotBought(7);
        SetChestSlotBought(9);
        SetChestSlotBought(10);
        SetChestSlotBought(11);

        // Adds 100000 coins.
        GameController_CS.Instance.SetCoins(100000);

        // Calls Bought on the bundle's popup if one exists in the scene.
        var popup = FindObjectOfType<Bundle03Popup_CS>();
        if(popup != null)
        {
            popup.Bought();
        }
    }

    public void SetBundle04Bought()
    {
        _bundle04Bought = true;
        PlayerPrefs.SetInt(G_CS.BUNDLE04_BOUGHT, 1);

        // Grants the first two mana slots not yet owned, in index order. With 0 and 2 owned, 1 and
        // 3 are granted, and with fewer free, only those left.
        int granted = 0;

        for(int i = 0; i < _extraManaBought.Length; i++)
        {
            if(SetExtraManaBought(i))
            {
                granted++;
                if(granted == 2) break;
            }
        }

        // Then grants the first locked chest slot of each type. A result of -1 means no slot of
        // that type is locked, and nothing is granted.
        int chestSlot = ChestSlot_Manager_CS.Instance.GetFirstLockedSlotOfType(ChestType.Bronze);
        if(chestSlot != -1)
        {
            SetChestSlotBought(chestSlot);
        }

        chestSlot = ChestSlot_Manager_CS.Instance.GetFirstLockedSlotOfType(ChestType.Silver);
        if(chestSlot != -1)
        {
            SetChestSlotBought(chestSlot);
        }

        chestSlot = ChestSlot_Manager_CS.Instance.GetFirstLockedSlotOfType(ChestType.Gold);
        if(chestSlot != -1)
        {
            SetChestSlotBought(chestSlot);
        }

        var popup = FindObjectOfType<Bundle04Popup_CS>();
        if(popup != null)
        {
            popup.Bought();
        }
    }

    /// <summary>
    /// Only a new grant counts: it raises the count, persists the key and fires OnBuyExtraMana with
    /// the index. It then resets mana to START_MANA plus the controller's UnlockedExtraMana. An
    /// already owned index returns false with no effect.
    /// </summary>
    public bool SetExtraManaBought(int index)
    {
        if (_extraManaBought[index] == false)
        {
            _extraManaBought[index] = true;
            _unlockedExtraMana++;
            PlayerPrefs.SetInt(G_CS.EXTRA_MANA_BOUGHT+ "_" + index, 1);
			if (OnBuyExtraMana != null) OnBuyExtraMana(index);
            GameController_CS.Instance.SetMana(GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana); 
            
            return true;
        }
        else return false;
    }

	public bool SetChestSlotBought(int slot)
	{
		// Uses a per-slot key, where unset reads 0. The sound and OnChestSlotBought happen only
		// when the slot was not yet owned.
		if (PlayerPrefs.GetInt ("it.prinetia.everwings.in_app_chest_slot_" + slot) == 0)
		{
		    PlayerPrefs.SetInt("it.prinetia.everwings.in_app_chest_slot_" + slot, 1);
            SFXManagerFatine_CS.Instance.PowerUp();

            if (OnChestSlotBought != null) OnChestSlotBought(slot);

            return true;
	    } 

	    return false;
	}

    public bool IsSlotBought(int slot)
    {
        // Owned only if the stored value is exactly 1.
        if (PlayerPrefs.GetInt("it.prinetia.everwings.in_app_chest_slot_" + slot) == 1) return true;
        
        return false;
    }

}
