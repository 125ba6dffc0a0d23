/*
 * Shows a timed pop-up that pauses the game, picks at random between an animated panel and one of
 * several static images, and reveals its button after a delay. Awake hides the canvas group and
 * starts the coroutine; the coroutine freezes time and calls Show, which scales the content in
 * with unscaled tweens. Close undoes this by killing the tweens and coroutine, shrinking the
 * content, hiding the canvas when that finishes, and setting the time scale back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LandflixPopup_CS : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _staticImage;
    [SerializeField] private GameObject _animation;
    [SerializeField] private Sprite[] _images;
    [SerializeField] private Image _playNox;
    [SerializeField] private Transform _content;

    private CanvasGroup _canvasGroup;

    private int intoMap = 0;

    // Use this for initialization
    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.DeactivateCanvas();
        // The coroutine is the only thing that opens the pop-up, so it appears on its own about
        // half a second after the object wakes.
        StartCoroutine(ShowCoroutine());
    }

    private void Start()
    {
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene s, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
    }

    private IEnumerator ShowCoroutine()
    {
        // Realtime waits keep counting while timeScale is 0, which the next line sets; a scaled
        // WaitForSeconds would stall the later two-second wait forever.
        yield return new WaitForSecondsRealtime(0.5f);

        Time.timeScale = 0;
        _button.gameObject.SetActive(false);
        // Random.value is in [0,1], so each branch is taken about half the time.
        if (Random.value > 0.5)
        {
            _animation.gameObject.SetActive(true);
            _staticImage.gameObject.SetActive(false);
        }
        else
        {
            _animation.SetActive(false);
            _staticImage.gameObject.SetActive(true);
            // Random.Range with ints excludes the upper bound, so only indices 0, 1 and 2 of
            // _images are ever chosen.
            _staticImage.overrideSprite = _images[Random.Range(0, 3)];
        }

        Show();

        // The button stays hidden for two real seconds after the pop-up appears; Close stops this
        // coroutine, so closing earlier leaves the button hidden.
        yield return new WaitForSecondsRealtime(2f);
        _button.gameObject.SetActive(true);
    }

    public void OnButtonClick()
    {
        // About 60% of clicks open the first link and the remaining 40% open the second.
        if (Random.value < 0.6)
        {
            Application.OpenURL(
                "https://crowdfunding.example/projects/studio/game?ref=promo");
        }
        else
        {
            Application.OpenURL("https://games.example/game");
        }
    }

    void Show()
    {
        _playNox.transform.DOScale(Vector3.one * 1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        _content.localScale = Vector3.zero;
        _canvasGroup.ActivateCanvas();
        _content.DOKill();
        // SetUpdate(true) lets the scale tweens run while timeScale is 0.
        _content.DOScale(Vector3.one, 0.6f).SetUpdate(true);
    }

    public void Close()
    {
        _playNox.transform.DOKill();
        // Stopping the coroutine here keeps a pending reveal from turning the button back on after
        // the pop-up has been dismissed.
        StopAllCoroutines();
        _content.DOKill();
        _content.DOScale(Vector3.zero, 0.4f).SetUpdate(true).OnComplete(() => { _canvasGroup.DeactivateCanvas(); });
        // Time resumes at once, while the shrink tween is still playing.
        Time.timeScale = 1;
    }

    void OnDestroy()
    {
    }
}
