/*
 * In-game variant of the endless panel that opens and closes by scaling itself instead of going
 * through a MainPanel_CS, and tracks its open state in its own _isOpen. Opening finishes by
 * showing an interstitial ad. Playing spends mana and loads endless mode without unblocking the
 * screen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EndlessPanel_InGame_CS : EndlessPanel_CS
{
    CanvasGroup _canvasGroup;
    [SerializeField] EndlessLevelController_CS _endlessLevelController;
    [SerializeField] Transform _content;

    public override bool IsOpen
    {
        get { return _isOpen; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (GUI_Manager_CS.Instance.Is_18_9)
        {
            // When Is_18_9 is set, the content is shrunk to 85 percent.
            _content.localScale *= 0.85f;
        }
    }

    protected override void SetScorePanel_PC_Mobile()
    {
        // The score panel is found among the children, and nothing is destroyed.
        _scorePanel = GetComponentInChildren<ScorePanel_CS>();
    }

    public override void Show()
    {
        if (_isOpen) return;
        _scorePanel.SetScore();
        _manaController.Set();
        _canvasGroup.ActivateCanvas();
        transform.localScale = Vector3.zero;
        // _isOpen becomes true only when the scale-in finishes, so Show can run again during those
        // 0.2 s; a running scale-in or scale-out is killed first, so only this one finishes.
        transform.DOKill();
        transform.DOScale(Vector3.one, 0.2f).OnComplete(Set);
        if (OnShow != null) OnShow();
    }

    void Set()
    {
        GoogleAds_CS.Instance.ShowInterstitial();
        _isOpen = true;
    }

    public override void Hide()
    {
        Debug.Log("Is open " + _isOpen);
        if (!_isOpen) return;
        // The closed state is set at once; the canvas is deactivated only after the 0.2 s
        // scale-out.
        _isOpen = false;
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            _canvasGroup.DeactivateCanvas();
        });
        if (OnHide != null) OnHide();
    }

    protected override void SetPanel()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void OnPlayButtonClick()
    {
        GUI_Manager_CS.Instance.BlockScreen();
        _manaController.EmptyAMana(() =>
        {
            GameController_CS.Instance.LoadEndless();
        });
    }
}
