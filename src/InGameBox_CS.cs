/*
 * Slides a UI box in and out by tweening its pivot X between 0 and 1 while fading its CanvasGroup,
 * with a short scale bounce when it appears. Awake starts the box hidden. ShowBox cancels any
 * pending HideBoxDelayed call, so a box shown again stays visible.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameBox_CS : MonoBehaviour
{
    public bool IsFullOpen
    {
        get { return _isFullOpen; }
    }

    private const float DURATION = 0.2F;

    private bool _isFullOpen;

    private CanvasGroup _canvasGroup;

    private RectTransform _rectTransform;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.pivot = new Vector2(0, 0.5F);
        _canvasGroup.alpha = 0;
    }

    public void ShowBox()
    {
        if (IsInvoking("HideBox"))
        {
            CancelInvoke("HideBox");
        }

        transform.localScale = Vector3.one;

        _canvasGroup.DOFade(1, DURATION);

        // IsFullOpen becomes true only after this tween completes, while HideBox clears it at
        // once.
        _rectTransform.DOPivotX(1, DURATION).OnComplete(() => _isFullOpen = true);

        // Four yoyo loops of 0.1 s grow the box to 1.2 and back twice, taking 0.4 s in total.
        transform.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.InQuad).SetLoops(4, LoopType.Yoyo);
    }

    public void HideBoxDelayed(float delay)
    {
        Invoke("HideBox", delay);
    }

    private void HideBox()
    {
        _canvasGroup.DOFade(0, DURATION);

        _rectTransform.DOPivotX(0, DURATION);

        transform.DOScale(Vector3.one, DURATION);

        _isFullOpen = false;
    }
}
