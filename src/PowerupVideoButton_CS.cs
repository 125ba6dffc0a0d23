/*
 * Base for a rewarded-video powerup button paired with a child PowerupTimer_CS. Start disables it
 * if the powerup is bought. Otherwise Start resumes any remaining cooldown and then polls
 * CheckVideo every second. After an ad, VideoResult either asks the server date for a connection
 * check, whose callbacks are the subclass's OnConnection and OnNOConnection, or re-enables the
 * button. The sprite is the equipped one while bought or counting, and the default one otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PowerupVideoButton_CS : MonoBehaviour
{
    public const int POWERUP_DURATION = 5;

    [SerializeField]
    private Sprite _equippedSprite;

    protected PowerupTimer_CS _timer;
    private Color _defaultDisabledColor;
    private Sprite _defaultSprite;
    private Button _button;

    public abstract bool IsBought { get; }

    public abstract bool IsEquipped { get; }

    public abstract int RemainingTime { get; }

    #region Methods

    public abstract void OnVideoButtonClick();

    protected abstract void OnConnection();

    protected abstract void OnNOConnection();

    #endregion

    protected GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }



    private void Awake()
    {
        _button = GetComponent<Button>();
        _timer = GetComponentInChildren<PowerupTimer_CS>();
        _defaultSprite = _button.image.sprite;
        _defaultDisabledColor = _button.colors.disabledColor;
        // Non-interactable until Start or the first CheckVideo decides otherwise.
        _button.interactable = false;
    }

    protected virtual void Start()
    {
        if (IsBought)
        {
            DisableButton();
            // The return also skips the polling, so a bought button stays disabled.
            return;
        }
        if (RemainingTime > 0)
        {
            _timer.StartTimer(RemainingTime);
            DisableButton();
        }
        if (!ServerDate.Connected)
        {
            DisableButton();
        }

        InvokeRepeating("CheckVideo", 0, 1);
    }

    private void CheckVideo()
    {
        // While equipped or counting, polling leaves the button alone. The timer's StopTimer
        // re-enables it later.
        if (IsEquipped || _timer.IsCounting)
            return;

        // Enabled only when an ad is ready and the server is connected.
        if (!UnityAds_CS.Instance.isReady() || IsEquipped || !ServerDate.Connected)
        {
            DisableButton();
        }
        else
        {
            EnableButton();
        }
    }

    protected void VideoResult(bool result)
    {
        if (result)
        {
            GameController_CS.Instance.serverDate.CheckConnection(OnConnection, OnNOConnection);
            DisableButton();
        }
        else
        {
            // A failed or skipped ad re-enables the button. Either way the screen block set by the
            // click is lifted.
            EnableButton();
        }

        GUI_Manager_CS.Instance.UnblockScreen();
    }

    public void EnableButton()
    {
        // Ignored while bought, counting or offline, so callers such as StopTimer need no checks
        // of their own.
        if (IsBought || _timer.IsCounting || !ServerDate.Connected)
            return;

        _button.interactable = true;
        var colors = _button.colors;
        colors.disabledColor = Color.white;
        _button.colors = colors;
        _button.image.overrideSprite = _defaultSprite;
    }

    public void DisableButton()
    {
        var colors = _button.colors;

        _button.interactable = false;

        // Bought or counting shows the equipped sprite with a white disabled tint instead of the
        // greyed default.
        if (IsBought ||_timer.IsCounting)
        {
            colors.disabledColor = Color.white;
            _button.image.overrideSprite = _equippedSprite;
        }
        else
        {
            colors.disabledColor = _defaultDisabledColor;
            _button.image.overrideSprite = _defaultSprite;
        }

        _button.colors = colors;
    }
}
