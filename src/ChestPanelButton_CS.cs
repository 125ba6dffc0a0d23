/*
 * Animates the chest panel's button. Pulse starts a looping bounce, scale and rotating glow once
 * the button has settled back at its resting height, and StopPulsing kills those loops and eases
 * it back. DoTransparent and DoOpaque fade the button's CanvasGroup and switch its input off or
 * on. Pulse and StopPulsing call Init lazily, which caches the parent panel, the RectTransform and
 * the resting Y position. Pulse is gated by _pulsing and by the panel's open state, so repeated
 * calls do not stack loops.
 */
using UnityEngine;
using UnityEngine.UI;
using ChestSlots;
using DG.Tweening;

public class ChestPanelButton_CS : MonoBehaviour {

    [SerializeField] private Image _glow;

    private bool _initialized;
    private float _startYPosition;
    private RectTransform _rt;

    private ChestPanel_CS _panel;

    public void Init()
    {
        _panel = GetComponentInParent<ChestPanel_CS>();
        _rt = (RectTransform)transform;
        _startYPosition = _rt.anchoredPosition.y;
        _initialized = true;
    }

    private bool _pulsing;

    public void Pulse()
    {
        if (!_initialized)
            Init();

        // _pulsing is cleared only by StopPulsing, so after one Pulse every later call returns
        // here until StopPulsing runs.
        if (_panel.IsOpen || _pulsing)
            return;

        _pulsing = true;

        _glow.color = new Color(1, 1, 1, 0);
        _glow.enabled = true;

        transform.DOKill();
        _glow.transform.DOKill();

        _glow.DOFade(0.4f, 0.2f);

        transform.DOScale(Vector3.one, 0.3f);
        // The loops start only after the button reaches its resting Y, so the relative -8 yoyo
        // swings between that height and 8 units below it.
        _rt.DOAnchorPosY(_startYPosition, 0.3f).OnComplete(() => {
            // Each 2 s loop adds another relative 60 degrees, and the incremental loop type makes
            // this a continuous linear spin.
            _glow.transform.DORotate(new Vector3(0, 0, 60f), 2f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
            _glow.transform.DOScale(Vector3.one * 0.85f, .5f).SetLoops(-1, LoopType.Yoyo);
            transform.DOScale(Vector3.one * 1.2f, .3f).SetLoops(-1, LoopType.Yoyo);
            _rt.DOAnchorPosY(-8f, .8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad).SetRelative();
        }
        );

        
    }

    public void StopPulsing()
    {
        if (!_initialized)
            Init();

        _pulsing = false;
        transform.DOKill();
        transform.DOScale(Vector3.one, 0.3f);
        _rt.DOAnchorPosY(_startYPosition, .3f);

        _glow.transform.DOKill();
        _glow.transform.DOScale(Vector3.one, 0.3f).OnComplete(() => {
            _glow.enabled = false;
            _glow.color = new Color(1, 1, 1, 0);
            });
    }

    public void DoTransparent()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.DOKill();

        cg.interactable = false;
        cg.blocksRaycasts = false;

        cg.DOFade(0, 0.3f);
    }

    public void DoOpaque()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.interactable = true;
        cg.blocksRaycasts = true;

        cg.DOKill();

        // Input comes back at once, but the fade-in waits 0.3 s before it starts.
        cg.DOFade(1, 0.3f).SetDelay(.3f);
    }

}
