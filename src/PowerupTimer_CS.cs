/*
 * Base for the label button under each powerup video button. StartTimer counts a cooldown down
 * once per second and writes mm:ss. When the count ends, it re-enables itself and the parent video
 * button. Server connection checks update the idle label to "EQUIPPED", the powerup name or "NO
 * CONN". Subclasses set the name and handle clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PowerupTimer_CS : MonoBehaviour
{
    private PowerupVideoButton_CS _videoButton;
    protected Button _timerButton;
    protected Text _timer;
    protected string powerup;

    /// <summary>
    /// -1 means idle. IsCounting is true for 0 and above.
    /// </summary>
    private int _totalSeconds = -1;

    public abstract void OnClick();

    private GetServerDate_CS ServerDate { get { return GameController_CS.instance.serverDate; } }

    public bool IsCounting
    {
        get { return _totalSeconds >= 0; }
    }

    private void Awake()
    {
        _timerButton = GetComponent<Button>();
        _timer = GetComponentInChildren<Text>();
        _videoButton = GetComponentInParent<PowerupVideoButton_CS>();
        ServerDate.OnCheckConnection += OnConnection;

        // When offline at wake, the label is set to its disconnected state at once instead of
        // waiting for a check event.
        if (!ServerDate.Connected)
            OnConnection(false);
    }

    public void StartTimer(int seconds)
    {
        // A call during a countdown is ignored, so a running cooldown is never restarted.
        if (!IsCounting)
        {
            _totalSeconds = seconds;
            InvokeRepeating("CountDown", 0, 1);
        }
    }

    public virtual void StopTimer()
    {
        _timerButton.interactable = true;
        _videoButton.EnableButton();
        CancelInvoke("CountDown");
    }

    private void CountDown()
    {
        // 300 shows "05:00" and 75 shows "01:15". The tick that shows "00:00" drops the count to
        // -1 and stops the timer, so 300 takes 301 ticks.
        _timer.text = (_totalSeconds / 60).ToString("00") + ":" + (_totalSeconds % 60).ToString("00");
        _totalSeconds--;

        if (_totalSeconds < 0)
            StopTimer();
    }

    public void SetEquipped()
    {
        _timer.text = "EQUIPPED";
        _timerButton.interactable = false;
    }

    private void OnConnection(bool connected)
    {
        // A bought powerup always shows "EQUIPPED", and a running countdown keeps its digits.
        if (_videoButton.IsBought)
        {
            _timer.text = "EQUIPPED";
        }
        else if (!IsCounting)
        {
            _timer.text = connected ? powerup : "NO CONN";
        }
    }

    private void OnDestroy()
    {
        ServerDate.OnCheckConnection -= OnConnection;
    }
}
