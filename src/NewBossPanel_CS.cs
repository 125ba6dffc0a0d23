/*
 * Pops up the new weekly boss's name and sprite inside the boss rush panel. A boss rush activation
 * with a new boss sets _needShow and tries to show the popup at once. If the boss rush panel is
 * closed, the request waits until the panel's OnShow event calls Show. Closing clears the pending
 * flag, so each new boss is shown at most once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NewBossPanel_CS : PopupPanel_CS {

    private bool _needShow;

    [SerializeField] private Text _bossName;
    [SerializeField] private Image _bossImage;

    private BossRushPanel_CS _bossRushPanel;

    protected override void Awake()
    {
        _bossRushPanel = GetComponentInParent<BossRushPanel_CS>();

        GameController_CS.Instance.OnBossRushActivation += ShowOnNewBoss;
        _bossRushPanel.OnShow += Show;

        base.Awake();
    }

    public void ShowOnNewBoss(bool newBoss) {

        if (newBoss) {
            _needShow = true;
            Show();
        }
    }

    public void Show()
    {
        // Show requires both an open boss rush panel and a pending request, so OnShow calls with
        // nothing pending do nothing.
        if (_bossRushPanel.IsOpen && _needShow)
        {
            // The flag is cleared before showing, so a later OnShow does not show the popup again.
            _needShow = false;

            _bossName.text = GameController_CS.Instance.WeekBoss.name;
            _bossImage.sprite = GameController_CS.Instance.WeekBossSprite;
            ShowPanel();
        }
    }

    public override void ClosePanel()
    {
        _needShow = false;
        base.ClosePanel();
    }

    private void OnDestroy() 
    {
        GameController_CS.Instance.OnBossRushActivation -= ShowOnNewBoss;
        _bossRushPanel.OnShow -= Show;
    }
}
