/*
 * Shows the two chosen companions as level labels and preview images, and fades itself in and out
 * above the start panel. Awake subscribes one redraw handler to the companions manager's set and
 * upgrade events and also calls it once, so the slots are filled before any event arrives.
 * OnDestroy removes the same handlers. ClosePanel does not hide the panel itself: it asks the
 * parent start controller, which restores the home view and then calls Close. Fades run on
 * unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CompanionSelectionPanel_CS : PopupPanel_CS {

    [SerializeField]
    private Text _leftLevel;
    [SerializeField]
    private Text _rightLevel;
    [SerializeField]
    private Image _leftPreview;
    [SerializeField]
    private Image _rightPreview;
    [SerializeField]
    private Sprite _defaultImage;
    [SerializeField]
    private Color _greyColor;

    /// <summary>
    /// Found with GetComponentInParent in Awake, and ClosePanel calls through it, so the panel must
    /// sit under a PanelStartController_CS.
    /// </summary>
    private PanelStartController_CS _panelStart;

    public bool IsOpen
    {
        get { return _isOpen; }
    }

    public bool IsMoving { get { return false; } }

    public bool IsAutoOpen { get { return false; } }

    private CompanionsManager_CS CompanionManager { get { return GameController_CS.Instance.companionsManager; } }

    protected override void Awake()
    {
        _panelStart = GetComponentInParent<PanelStartController_CS>();

        SetResize(false);
        base.Awake();

        CompanionManager.OnSetCompanion += OnSetCompanion;
        CompanionManager.OnCompanionUpgrade += OnSetCompanion;
        // Initial draw, because the handlers above only run on later set or upgrade events.
        OnSetCompanion();
    }

    private void OnSetCompanion()
    {
        if (CompanionManager.LeftCompanion != null)
        {
            // The stored level is zero-based: upgradeLevel 0 shows "LV 1" and 2 shows "LV 3".
            _leftLevel.text = "LV " + (CompanionManager.LeftCompanion.upgradeLevel + 1);
            _leftPreview.overrideSprite = CompanionManager.LeftCompanion.PreviewImage;
            _leftPreview.color = Color.white;

        }
        else
        {
            // An empty slot shows no level text and the default sprite tinted grey. The set branch
            // restores a white tint, because the colour multiplies the sprite.
            _leftLevel.text = string.Empty;
            _leftPreview.overrideSprite = _defaultImage;
            _leftPreview.color = _greyColor;
        }

        if (CompanionManager.RightCompanion != null)
        {
            _rightLevel.text = "LV " + (CompanionManager.RightCompanion.upgradeLevel + 1);
            _rightPreview.overrideSprite = CompanionManager.RightCompanion.PreviewImage;
            _rightPreview.color = Color.white;
        }
        else
        {
            _rightLevel.text = string.Empty;
            _rightPreview.overrideSprite = _defaultImage;
            _rightPreview.color = _greyColor;
        }
    }

    public override void ShowPanel()
    {
        if (!IsOpen)
        {
            // The canvas becomes interactable when the fade starts, but IsOpen turns true only
            // when the 0.4 s fade completes.
            _canvasGroup.interactable = true;
            _isMoving = true;

            _canvasGroup.DOFade(1f, .4f).SetUpdate(true).OnComplete(() =>
            {
                _isOpen = true;
                _isMoving = false;
                _canvasGroup.ActivateCanvas();
            });
        }
    }

    public override void ClosePanel()
    {
        // While an upgrade menu is open the close request is ignored, so the selector stays in
        // place underneath it.
        if (!GUI_Manager_CS.Instance.IsAUpgradeMenuOpened)
            _panelStart.CloseCompanionSelector();
    }

    public void Close()
    {
        if (IsOpen)
        {
            _canvasGroup.interactable = false;
            // The panel counts as closed at once, before the 0.2 s fade. The canvas is deactivated
            // only when the fade completes.
            _isOpen = false;
            _isMoving = true;
            Debug.Log("PanelCLose");

            _canvasGroup.DOFade(0f, .2f).SetUpdate(true).OnComplete(() =>
            {
                _canvasGroup.DeactivateCanvas();
                _isMoving = false;
            });
        }
    }

   

    private void OnDestroy()
    {
        // Undoes the two subscriptions made in Awake, so the manager stops calling into a
        // destroyed panel.
        CompanionManager.OnSetCompanion -= OnSetCompanion;
        CompanionManager.OnCompanionUpgrade -= OnSetCompanion;

    }
}
