/*
 * Shows the extra-mana slots above START_MANA: unlocked slots are opaque and locked ones
 * semi-transparent. _filledExtraManas counts filled slots; FillAMana raises it up to the unlocked
 * count and EmptyAMana lowers it. SetFilled syncs the slots to the current mana, and a purchase
 * makes the bought slot opaque.
 */
using UnityEngine;

public class ExtraManaBox_CS : MonoBehaviour
{
    [SerializeField]
    private ManaIcon_CS[] _manaIcons;

    private int _filledExtraManas;

    public int ActiveExtraManas
    {
        get
        {
            return _filledExtraManas;
        }
    }

    void Awake()
    {
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana += UnlockMana; 
    }

    public void Initialize()
    {
        for (int i = 0; i < _manaIcons.Length; i++)
        {
            _manaIcons[i].Initialize();
        }
    }

    public void SetUnlocked()
    {
        int i = 0;
        // i carries into the second loop, splitting the slots at the unlocked count. Example: 2
        // unlocked of 3 makes slots 0 and 1 opaque and slot 2 semi-transparent.
        for (; i < GameController_CS.Instance.UnlockedExtraMana; i++)
        {
            _manaIcons[i].DoOpaque();
        }
        for (; i < _manaIcons.Length; i++)
        {
            _manaIcons[i].DoSemiTransparent();
        }

    }

    public void SetFilled()
    {
        _filledExtraManas = 0;
        // Example: Mana at START_MANA + 2 fills the first two icons at once and sets the count to
        // 2. Mana at or below START_MANA fills none.
        for (int i = 0; i < GameController_CS.Instance.Mana - GameController_CS.START_MANA; i++)
        {
            _manaIcons[i].SetFillFast();
            _filledExtraManas++;
        }
    }

    private void UnlockMana(int index)
    {
        // The purchase event's value is used directly as the slot index.
        _manaIcons[index].DoOpaque();
    }

    public void FillAMana()
    {
        // The count is one more than the index of the last filled icon, so the next icon is at the
        // count after the increment, minus one.
        if (_filledExtraManas + 1 <= GameController_CS.Instance.UnlockedExtraMana)
        {
            _filledExtraManas++;
            _manaIcons[_filledExtraManas-1].SetFill(null);
        }
    }

    public void EmptyAMana(ManaIcon_CS.OnManaSet func)
    {
        // With no filled slots, nothing happens and func is not passed anywhere.
        if (_filledExtraManas > 0)
        {
            _filledExtraManas--;
            _manaIcons[_filledExtraManas].SetEmpty(func);
        }
    }

    private void OnDestroy()
    {
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana -= UnlockMana;
    }
}
