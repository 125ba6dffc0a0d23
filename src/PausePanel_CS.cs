/*
 * Pause popup whose resume runs a 3-second on-screen countdown before unpausing. Return stores an
 * optional callback, blocks the screen and loops a pulse on the label. Update then shows each
 * digit with a beep, then "GO!", and finally unpauses, unblocks the screen, resets the time and
 * calls the callback. ClosePanel starts this with no callback before the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PausePanel_CS : PopupPanel_CS
{
    [SerializeField]
    private AudioClip _beepSound;
    [SerializeField]
    private Text _timer;

    private bool _countDown;
    /// <summary>
    /// Seconds left in the countdown. It is reset to 3 when a countdown ends, so the next resume
    /// starts from 3 again.
    /// </summary>
    private float _resumeTime = 3;

    public delegate void OnEndCountdown();
    private OnEndCountdown _func;
    private Sequence _pulse;

    protected override void Awake()
    {
        _timer.enabled = false;
        base.Awake();
    }

    public void OnReturnClick()
    {
        ClosePanel();
    }

    public override void ClosePanel()
    {
        Return(null);
        base.ClosePanel();
    }

    public void Return(OnEndCountdown func)
    {
        _func = func;
        _timer.text = string.Empty;
        _countDown = true;
        _timer.enabled = true;
        GUI_Manager_CS.Instance.BlockScreen();
        _pulse = DOTween.Sequence();

        // Endless pulse, 1.15 s per loop, using unscaled time because the game is paused; it is
        // killed when the countdown ends.
        _pulse.Append(_timer.transform.DOScale(Vector3.one * 1.3f, .15f)).Append(
        _timer.transform.DOScale(Vector3.one, .15f)).Append(
        _timer.transform.DOScale(Vector3.one, .7f)).SetUpdate(true).SetLoops(-1);
    }

    public void ToMap()
    {
        GameController_CS.Instance.LoadMap();
    }

    private void Update()
    {
        if (!_countDown)
            return;

        _resumeTime -= Time.unscaledDeltaTime;

        // Rounding up gives the shown digit: 2.4 s left shows 3, 0.5 shows 1, -0.5 gives 0
        // ("GO!"), and -1.1 gives -1, which ends the countdown. The whole sequence lasts about 4
        // s.
        int timer = Mathf.CeilToInt(_resumeTime);

        // Comparing against the current text makes each beep play once per digit change, not once
        // per frame.
        if (timer > 0 && _timer.text != timer.ToString())
        {
            _timer.text = timer.ToString();
            SFXManagerFatine_CS.Instance.PlayASFX(_beepSound);
        }
        else if (timer == 0 && _timer.text != "GO!")
        {
            SFXManagerFatine_CS.Instance.PlayASFX(_beepSound);
            _timer.text = "GO!";
        }
        else if (timer < 0)
        {
            // The pulse loops forever, so it must be killed here, along with hiding the label,
            // before unpausing.
            _countDown = false;
            _resumeTime = 3;
            _pulse.Kill();
            _timer.enabled = false;
            GameController_CS.Instance.SetPause(false);
            GUI_Manager_CS.Instance.UnblockScreen();

            if (_func != null)
                _func();
        }
    }
}
