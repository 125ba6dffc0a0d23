/*
 * Drives a full-screen overlay that shows either a spinning "CONNECTING..." state or a timed "NO
 * CONNECTION" message. Init must run first: it caches the CanvasGroup and starts the overlay
 * hidden with raycasts off. Show and Hide kill the tweens on the arrows, text and group before
 * starting new ones, so looping animations never stack. The tweens use SetUpdate(true), so they
 * keep running while Time.timeScale is zero. ShowNoConnection waits in real time, then hides the
 * overlay and calls the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConnectingScreen_CS : MonoBehaviour {

    public delegate void OnHide();

    [SerializeField]
    private Text _connectingText = null;
    [SerializeField]
    private Image _arrows = null;

    private BossRushPanel_CS _bossRushPanel;
    private CanvasGroup _canvasGroup;
    private bool _isOpen = false;

    public bool IsOpen { get { return _isOpen; } }

	public void Init() {
        _canvasGroup = GetComponent<CanvasGroup>();
        _bossRushPanel = GetComponentInParent<BossRushPanel_CS>();
        _canvasGroup.alpha = 0.0f;
        _canvasGroup.blocksRaycasts = false;
    }

    public void Show() {

        // Stops a pending ShowNoConnection routine, so it cannot later hide this overlay or fire
        // its callback.
        StopAllCoroutines();

        _connectingText.text = "CONNECTING...";
        _arrows.gameObject.SetActive(true);

        _arrows.transform.DOKill();
        _arrows.transform.localRotation = Quaternion.identity;
        // Incremental loops add another -180° every 0.5 s, which gives a steady spin of one turn
        // per second.
        _arrows.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -180.0f), 0.5f).SetLoops(-1, LoopType.Incremental).SetUpdate(true);

        _connectingText.DOKill();
        _connectingText.color = Color.white;
        _connectingText.DOFade(0.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);

        // A fade-out still running from Hide is killed, so it cannot hide this show.
        _canvasGroup.DOKill();
        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.alpha = 1.0f;        
        _isOpen = true;
    }

    public void Hide() {
        _canvasGroup.blocksRaycasts = false;
        _isOpen = false;

        _arrows.transform.DOKill();
        _connectingText.DOKill();
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(0.0f, 0.2f).SetUpdate(true).OnComplete(() => {
            _canvasGroup.DeactivateCanvas();
        });
    }

    public void ShowNoConnection(float forTime, OnHide func) {
        StartCoroutine(ShowNoConnectionRoutine(forTime, func));
    }

    private IEnumerator ShowNoConnectionRoutine(float forTime, OnHide func) {
        _canvasGroup.blocksRaycasts = true;

        _connectingText.DOKill();
        _connectingText.color = Color.white;
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1.0f, 0.2f).SetUpdate(true);

        _connectingText.text = "NO CONNECTION";
        _arrows.gameObject.SetActive(false);

        // Real-time waiting lets the message end even while the game is paused with timeScale
        // zero.
        yield return new WaitForSecondsRealtime(forTime);
    
        Hide();
        if(func != null) {
            func();
        }
        
    }
}
