/*
 * Fills the boss-rush panel from GameController_CS: boss sprite and name, HP text and percentage,
 * rank, defeated overlay and remaining time. Awake links the sibling MainPanel_CS show and close
 * events to this panel's Show and Hide. Start subscribes to activation and deactivation, fills the
 * panel at once if boss rush is already active, and refreshes the remaining time every 20 seconds.
 * SetPanel(bool) refills only the first time or when a new boss is reported. Deactivation sends an
 * open panel back to the map.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BossRushPanel_CS : BasePanel_CS, IPanelWithMana
{
    [SerializeField]
    protected GameObject _manaBox;

    [SerializeField]
    private Image _bossImage;

    [SerializeField]
    protected ManaController_CS _manaController;

    [SerializeField]
    private Text _nextMana;

    [SerializeField]
    private BossRushEnergybar_CS _energyBar;

    [SerializeField]
    private Text _bossName;

    [SerializeField]
    private Text _bossHPPercentage;

    [SerializeField]
    private Text _bossHP;

    [SerializeField]
    private Coccarda_CS _rank;

    [SerializeField]
    protected BossRushRewardsBar_CS _rewardsBar;

    [SerializeField]
    private Text _timeRemaining;

    [SerializeField]
    private Image _defeated;

    /// <summary>
    /// Guards SetPanel(bool) so that repeated activations without a new boss skip the refill;
    /// subclasses clear it to force a refresh.
    /// </summary>
    protected bool _panelInitialized;

    protected MainPanel_CS _lateralPanel;

    GameController_CS GameController { get { return GameController_CS.Instance; } }

    public override bool IsOpen
    {
        // Open state comes from the sibling MainPanel_CS, not from this panel.
        get { return GetComponent<MainPanel_CS>().IsOpen; }
    }

    protected virtual void Awake()
    {
        SetPanel();
        _manaController.Initialize();
    }

    protected virtual void SetPanel()
    {
        _lateralPanel = GetComponent<MainPanel_CS>();
        _lateralPanel.OnShow += Show;
        _lateralPanel.OnClose += Hide;
    }

    private void Start()
    {
        // The SetPanel group binds to the bool overload, which matches the activation event.
        GameController.OnBossRushActivation += SetPanel;
        GameController.OnBossRushDeactivation += OnBossRushDeactivation;

        if (GameController.BossRushActive)
        {
            SetPanel(false);
        }

        // First refresh after 20 seconds, then every 20. The method is looked up by its name
        // string, so renaming it silently stops the refresh.
        InvokeRepeating("UpdateRemainingTime", 20, 20);
    }

    public void SetPanel(bool newBoss)
    {
        // Example: a later activation with newBoss false returns here, while newBoss true always
        // refills.
        if (!newBoss && _panelInitialized) return;
        _panelInitialized = true;

        _bossImage.sprite = GameController.WeekBossSprite;

        _manaController.Set();
        //Energy bar
        _energyBar.SetFill(GameController.BossRushHPLong);
        //Boss name
        _bossName.text = GameController.WeekBoss.name;

        if (GameController.BossDefeated)
        {
            _defeated.enabled = true;
            _bossImage.color = Color.grey;
        }
        else
        {
            _bossImage.color = Color.white;
            _defeated.enabled = false;
        }
        //Boss HP
        _bossHP.text = GameController.BossRushHPLong + "/" + GameController.MaxBossRushHPLong;
        // The float cast avoids integer division. Example: 1234 of 5000 HP gives 24.68.
        float percentage = (float)GameController.BossRushHPLong / GameController.MaxBossRushHPLong * 100.0f;
        // Truncates to two decimals rather than rounding, so 24.689 shows as 24.68, not 24.69.
        percentage = (float)Math.Truncate(percentage * 100.0) / 100;
        _bossHPPercentage.text = "HP: " + percentage.ToString("0.00") + "%";
        //Rank
        _rank.SetRank(GameController.BossRushRank + 1);
        //Time remaining
        UpdateRemainingTime();
    }

    private void UpdateRemainingTime()
    {
        TimeSpan span = GameController.GetRemainingTime();
        // Example: 1 day, 3 hours and 5 minutes shows as "1D 3H 5M". Seconds are dropped.
        _timeRemaining.text = span.Days + "D " + span.Hours + "H " + span.Minutes + "M";
    }

    private void ClosePanel()
    {
        if (IsOpen)
        {
            // Only an open panel switches the view to the map; a closed one stays as it is.
            StartMenuManager_CS.Instance.ShowMap();
        }
    }

    public void SetAutoOpen(bool autoOpen)
    {
        _lateralPanel.SetAutoOpen(autoOpen);
    }

    private void OnBossRushDeactivation()
    {
        ClosePanel();
    }

    protected virtual void OnDestroy()
    {
        GameController.OnBossRushActivation -= SetPanel;
        GameController.OnBossRushDeactivation -= OnBossRushDeactivation;
    }
}
