/*
 * Shows a popup once, gated by a flag on the GUI manager. Awake hides the canvas, shrinks the
 * content to 0.8 on 18:9 screens, and starts the show sequence only if the flag was unset. The
 * sequence waits 1.5 s, pauses the game, pops the content in and reveals the button 2 s later.
 * Close stops the sequence, shrinks the content and resumes time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PumpItUpPopup_CS : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Transform _content;
    public Transform content;
    private CanvasGroup _canvasGroup;

    int intoMap;

    Vector3 _scale = Vector3.one;
    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();

        _canvasGroup.DeactivateCanvas();

        if (GUI_Manager_CS.Instance.Is_18_9)
        {
            _scale = _scale * 0.8f;
			_content.localScale = _scale;
        }

        if (!GUI_Manager_CS.Instance.intertitialShowed)
        {
            GUI_Manager_CS.Instance.intertitialShowed = true;
            StartCoroutine(ShowCoroutine());
        }
    }

    IEnumerator ShowCoroutine()
    {
        GUI_Manager_CS.Instance.showingStartPopup = true;

        // Real-time waits and tweens with SetUpdate(true) keep working while timeScale is 0.
        yield return new WaitForSecondsRealtime(1.5f);

		Time.timeScale = 0;

		_button.gameObject.SetActive(false);
        
        Show();
        yield return new WaitForSecondsRealtime(2);

		_button.gameObject.SetActive(true);
    }

    public void OnButtonClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=it.norbero.gamedev");
    }

    private void Show()
    {
		_content.localScale = Vector3.zero;

		_canvasGroup.ActivateCanvas();

        _content.DOKill();
		_content.DOScale(_scale, 0.3f).SetUpdate(true);
    }

    public void Close()
    {
		// Stopping the sequence here keeps a pending wait from pausing the game again after the
		// popup closes.
		StopAllCoroutines();
		_content.DOKill();

        _content.DOScale(Vector3.zero, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            _canvasGroup.DeactivateCanvas();
            GUI_Manager_CS.Instance.showingStartPopup = false;
        });
        // Time resumes at once, before the shrink tween completes.
        Time.timeScale = 1;
    }
}
