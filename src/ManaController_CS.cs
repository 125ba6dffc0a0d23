/*
 * Mirrors the game controller's mana count in two icon boxes. The first START_MANA units go to the
 * regular box, and anything beyond that goes to the extra box, up to START_MANA plus the unlocked
 * extra mana. _filledManas counts the icons shown filled, which can lag behind Mana while fills
 * animate. Initialize prepares both boxes, and Set must run before FillAMana or EmptyAMana do
 * anything. While the parent panel is closed, a fill resyncs everything from the game state
 * instead of animating.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaController_CS : MonoBehaviour {

    private BasePanel_CS _panel;

    [SerializeField] private RegularManaBox_CS _regularManaBox;
    [SerializeField] private ExtraManaBox_CS _extraManaBox;
    [SerializeField] private Text _nextMana;

    private PopupPanel_CS _buyExtraPopup;

    private int _filledManas;

    private GameController_CS GameController {
        get {
            return GameController_CS.Instance;
        }
    }

    private int Mana {
        get {
            return GameController_CS.Instance.Mana;
        }
    }
    private bool _initialized = false;

    
    private void Awake() {
        _buyExtraPopup = FindObjectOfType<ExtraManaPopup_CS>();
        _panel = GetComponentInParent<BasePanel_CS>();
        GameController.OnNextManaCountdown += UpdateNextManaCountdown;
        GameController.OnManaUpdate += AddMana;
    }

    public void Initialize() {
        _regularManaBox.Initialize();
        _extraManaBox.Initialize();
    }

    public void Set()
    {
        _regularManaBox.SetPotions();
        _extraManaBox.SetUnlocked();
        _extraManaBox.SetFilled();
        _filledManas = Mana;
        UpdateNextManaCountdown();
        _initialized = true;
    }

    public void FillAMana() {
        if (!_initialized)
            return;

        if (!_panel.IsOpen)
        {
            Set();
            return;
        }

        // Fills beyond the unlocked capacity are dropped. For example, if START_MANA were 5 with 2
        // extras unlocked, the seventh fill passes and the eighth is ignored.
        if (_filledManas + 1 > GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana)
            return;

        // With START_MANA 5 and 5 icons filled, the next fill goes to the extra box because 5 is
        // not below 5.
        if (_filledManas < GameController_CS.START_MANA)
            _regularManaBox.FillAMana();        
        else    
            _extraManaBox.FillAMana();

        _filledManas++;
    }

    public void EmptyAMana(ManaIcon_CS.OnManaSet func) {
        if (!_initialized)
            return;

        // The comparison is <= because with exactly START_MANA filled, the last filled icon is
        // regular. With 5 of 5 filled the regular box empties, and with 6 filled the extra box
        // empties.
        if (_filledManas <= GameController_CS.START_MANA)
            _regularManaBox.EmptyAMana(func);
        else
            _extraManaBox.EmptyAMana(func);

        _filledManas--;
    }

    public void OnClick() {
        // The purchase popup opens only while more extra mana slots remain to unlock.
        if (GameController_CS.Instance.UnlockedExtraMana < GameController_CS.MAX_EXTRA_MANA)
        {
            _buyExtraPopup.ShowPanel();
        }
    }

    private void UpdateNextManaCountdown()
    {
        // At full capacity no refill is pending, so placeholder dashes replace the countdown.
        if (GameController.Mana == GameController_CS.START_MANA + GameController.UnlockedExtraMana)
            _nextMana.text = "NEXT\n--:--";
        else
            _nextMana.text = "NEXT\n" + GameController.NextManaCountdown.Minutes.ToString("00") + ":" + GameController.NextManaCountdown.Seconds.ToString("00");
    }

    /// <summary>
    /// n is the number of mana gained, so each unit fills one icon. Zero or a negative n only
    /// refreshes the countdown.
    /// </summary>
    private void AddMana(int n)
    {
        for (int i = 0; i < n; ++i)
        {
            FillAMana();
        }

        UpdateNextManaCountdown();
    }

    private void OnDestroy() 
    {
         GameController.OnNextManaCountdown -= UpdateNextManaCountdown;
         GameController.OnManaUpdate -= AddMana;
    }

}
