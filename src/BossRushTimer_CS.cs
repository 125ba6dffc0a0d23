/*
 * Shows the boss-rush countdown as two digits and, for each of the last five seconds, pulses it
 * larger and red. A separate time-elapsed text pops in and then pulses without end until it is
 * hidden. Each SetTimer first resets this object's scale and the text colour.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class BossRushTimer_CS : MonoBehaviour {
    [SerializeField] Text _timer;
    [SerializeField] Text _timeElapsed;
    Vector3 _startSize;
    void Awake() {
        _startSize = transform.localScale;
        _timeElapsed.enabled = false;
    }

    public void SetTimer(int seconds) {
        _timer.text = seconds.ToString("00");
        if (transform.localScale != _startSize) {
            transform.localScale = _startSize;
        }
        if (_timer.color != Color.white) {
            _timer.color = Color.white;
        }
        if (seconds <= 5) {
              // Two yoyo loops scale the text to 1.4 times the stored start size and back, 0.08
              // seconds each way, while the colour goes to red and back.
              _timer.transform.DOScale(_startSize * 1.4f, 0.08f).SetLoops(2, LoopType.Yoyo);
              _timer.DOColor(Color.red, 0.08f).SetLoops(2, LoopType.Yoyo);
          }
    }

    public void HideTimer() {
        _timer.DOFade(0, 0.2f);
    }

    public void ShowTimeElapsed() {
        _timeElapsed.enabled = true;
        _timeElapsed.color = Color.white;
        _timeElapsed.transform.localScale = Vector3.zero;
        _timeElapsed.transform.DOScale(Vector3.one, 0.3f).OnComplete(() => {
            // SetUpdate(true) runs the endless pulse on unscaled time, so it keeps going when the
            // time scale is 0.
            _timeElapsed.transform.DOScale(Vector3.one * 1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        });
    }

    public void HideTimeElapsed() {
        // DOKill stops the endless pulse. The text is disabled once its fade finishes.
        _timeElapsed.transform.DOKill();
        _timeElapsed.DOFade(0, 0.2f).OnComplete(() => _timeElapsed.enabled = false);
    }
}
