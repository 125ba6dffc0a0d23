/*
 * Fades in a canvas group and, while the component is enabled, scrolls two raw images' UV rects
 * together; it then stops itself. The enabled flag gates Update, so Show switches it on and Stop
 * switches it off before fading out.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class BossAlert_CS : MonoBehaviour {
    CanvasGroup canvasGroup;
    [SerializeField] RawImage _leftImage;
    [SerializeField] RawImage _rightImage;
    float _delta;

    void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        enabled = false;
    }

    public void Show() {
        _delta = 0;
        enabled = true;
        // DOKill drops any fade still running, so a Show that follows a Stop does not compete with
        // the fade-out.
        canvasGroup.DOKill();
        canvasGroup.DOFade(1, 1);
    }

    public void Stop() {
        enabled = false;
        canvasGroup.DOKill();
        canvasGroup.DOFade(0, 0.5f);
    }

    /// <summary>
    /// Each Show gets its 3 seconds before the automatic Stop.
    /// </summary>
    void Update() {
        _delta += Time.deltaTime;
        Rect uv = _leftImage.uvRect;
        // Only the left rect is read; both images get the same rect, moved up by 1/8 UV per
        // second.
        uv.y += Time.deltaTime / 8;
        _leftImage.uvRect = uv;
        _rightImage.uvRect = uv;
        if (_delta > 3) {
            Stop();
        }
    }
}
