/*
 * In-game variant that opens as a popup scaled up from zero with DOTween, and tracks open state
 * itself instead of through MainPanel_CS. Awake skips the base wiring: it only initializes mana
 * and shrinks the content on 18:9 screens. When the open tween completes, it shows an
 * interstitial, clears _panelInitialized so that SetPanel(false) refreshes on every opening, then
 * runs the base Show.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossRushPanel_InGame_CS : BossRushPanel_CS
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private RectTransform _content;

    CanvasGroup _canvasGroup;

    public override bool IsOpen
    {
        get
        {
            return _isOpen;
        }
    }

    protected override void Awake()
    {
        _manaController.Initialize();

        if(GUI_Manager_CS.Instance.Is_18_9)
            _content.localScale *= .85f;

        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
    }

    /// <summary>
    /// Left empty, so no MainPanel_CS events are hooked.
    /// </summary>
    protected override void SetPanel()
    {
    }
    
    public override void Show()
    {
        _canvasGroup.ActivateCanvas();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, .2f).OnComplete(Set);
    }

    private void Set()
    {
        GoogleAds_CS.Instance.ShowInterstitial();
        // Cleared so that the guard in SetPanel(bool) does not skip the refill.
        _panelInitialized = false;
        SetPanel(false);
        base.Show();
    }

    public override void Hide()
    {
        // The canvas is deactivated only after the shrink finishes, while base.Hide runs
        // immediately.
        transform.DOScale(Vector3.zero, .2f).OnComplete(() => _canvasGroup.DeactivateCanvas());
        base.Hide();
    }

    public void ToMap()
    {
        GameController_CS.Instance.LoadMap();
    }
}
