/*
 * The boss rush fight button: a click spends one mana and then loads the boss rush, or goes back
 * to the map once the boss is beaten or the week has ended. Its look and whether it can be pressed
 * follow two GameController_CS events, a beaten boss and a finished week, and the reward bar,
 * which turns it off while filling and checks it again when full. CheckButtonState(int) decides
 * the texts and interactable state from BossDefeated, the finished-week flag and the mana count.
 * Awake hooks all four handlers and OnDestroy unhooks them, so they last exactly as long as the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FightButton_InGame_CS : FightButton_CS
{

    [SerializeField] private BossRushRewardsBar_CS _rewardBar;
    [SerializeField] private Coccarda_CS _coccarda;

    private bool _bossRushWeekFinished;


    protected override void Awake()
    {
        base.Awake();
        GameController_CS.Instance.OnBossRushDefeated += CheckButtonState;
        GameController_CS.Instance.OnBossRushWeekFinished += OnBossWeekFinished;

        _rewardBar.OnFill += SetNotInteractable;
        _rewardBar.OnFillComplete += CheckButtonState;
    }

    private void Start()
    {
        CheckButtonState();

        // Whatever the check found, the button starts off; a full reward bar, the coccarda showing
        // or a later state check can turn it on again.
        SetNotInteractable();
    }

    public override void OnClick()
    {
        // A finished week comes before a beaten boss here, so "New Boss" always leads back to the
        // map.
        if (_bossRushWeekFinished)
        {
            GameController_CS.Instance.LoadMap();
            return;
        }

        if (GameController_CS.Instance.BossDefeated)
        {
            // The coccarda handler hooked by CheckButtonState is removed before leaving, so it
            // does not fire for a button that is going away.
            _coccarda.OnCoccardaShowed -= SetInteractable;
            GameController_CS.Instance.LoadMap();
            return;
        }

        // Turned off first so the mana cannot be spent twice; LoadBossRush is passed to EmptyAMana
        // as the next step after the mana is spent.
        SetNotInteractable();
        _manaController.EmptyAMana(GameController_CS.Instance.LoadBossRush);
    }

    private void CheckButtonState()
    {
        CheckButtonState(0);
    }

    protected override void CheckButtonState(int n)
    {
        // A negative n leaves the texts and the button as they are.
        if (n < 0)
            return;

        _completedText.gameObject.SetActive(false);
        _fightText.SetActive(false);

        // Beaten boss: "Completed" shows, the boss rush panel is flagged to show, and the button
        // only turns on once the coccarda has shown.
        if (GameController_CS.Instance.BossDefeated)
        {
            _coccarda.OnCoccardaShowed += SetInteractable;

            _completedText.gameObject.SetActive(true);
            GameController_CS.Instance.NeedShowBossRushPanel = true;
            _completedText.text = "Completed";
            return;
        }

        if (_bossRushWeekFinished)
        {
            _completedText.gameObject.SetActive(true);
            _button.interactable = true;
            _completedText.text = "New Boss";
        }
        else
        {
            _fightText.SetActive(true);

            // Fighting needs at least one mana; with zero the button stays off.
            if (GameController_CS.Instance.Mana > 0)
                _button.interactable = true;
            else
                _button.interactable = false;
        }
    }

    private void OnBossWeekFinished(bool state)
    {
        // The bool argument is not read: any call marks the week finished for the rest of this
        // button's life.
        _bossRushWeekFinished = true;
        CheckButtonState();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameController_CS.Instance.OnBossRushDefeated -= CheckButtonState;
        GameController_CS.Instance.OnBossRushWeekFinished -= OnBossWeekFinished;
        _rewardBar.OnFillComplete -= CheckButtonState;
        _rewardBar.OnFill -= SetNotInteractable;
    }

}
