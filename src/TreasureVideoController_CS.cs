/*
 * A popup offers to shorten a chest's unlock timer, either by watching a rewarded video or by
 * asking Facebook for a key, and it works in two modes. ShowPanel drives chest slots and
 * ShowPanelOldSystem drives a chest map; whichever ran last sets _oldSystem, which every later
 * handler reads. A repeating CheckButton call refreshes the video button, the countdown text, and
 * closes the popup once the timer runs out. A video click goes through UnityAds_CS.PlayAD with
 * CallBackVideo as the result handler, which halves or clears the time and then unblocks the
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ChestSlots;
using UnityEngine.Advertisements;

public class TreasureVideoController_CS : PopupPanel_CS
{
    [SerializeField] private Text _coinsText;
    [SerializeField] private Image _chestImage;
    [SerializeField] private Text _message;
    [SerializeField] private Text _timeRemaining;
    public Button videoButton;
    [SerializeField] private Button _facebookButton;

    private int state;

    private ChestSlot_UI_CS _chestSlotUI;

    private ChestMap_CS _chestMap;

    private bool _oldSystem;

    protected override void Awake()
    {
        base.Awake();

        // Sorting order 500 on the "BlockRaycast" layer draws this popup above canvases with a
        // lower order on that layer.
        Canvas canvas = GetComponent<Canvas>();
        canvas.sortingLayerName = "BlockRaycast";
        canvas.sortingOrder = 500;

        // CheckButton runs immediately and then once a second for this object's lifetime, so the
        // countdown ticks without an Update method.
        InvokeRepeating("CheckButton", 0f, 1f);

        // The Facebook button follows the server connection state; OnDestroy removes this
        // subscription again.
        GameController_CS.Instance.serverDate.OnCheckConnection += OnConnection;
    }

    // New system
    public void ShowPanel(ChestSlot_UI_CS chestSlotUI)
    {
        // This flag decides which branch CheckButton, OnButtonClick, OnFacebookButtonClick and
        // CallBackVideo take.
        _oldSystem = false;

        _chestSlotUI = chestSlotUI;
        _coinsText.text = _chestSlotUI.ChestSlot.chest.amount + " COINS";

        if (_chestSlotUI.ChestSlot.slotType == ChestType.Bronze)
            _chestImage.sprite = G_CS.ResoucesData.BronzeChest;
        else if (_chestSlotUI.ChestSlot.slotType == ChestType.Silver)
            _chestImage.sprite = G_CS.ResoucesData.SilverChest;
        else if (_chestSlotUI.ChestSlot.slotType == ChestType.Gold)
            _chestImage.sprite = G_CS.ResoucesData.GoldChest;

        // The one-minute threshold matches CallBackVideo: above it a video halves the time, and
        // between zero and one minute it opens the chest. At zero or less the message keeps its
        // previous text and the panel still opens.
        if (_chestSlotUI.RemainingTime > TimeSpan.FromMinutes(1))
            _message.text = "WATCH A VIDEO\nTO HALVE THE TIME";
        else if (_chestSlotUI.RemainingTime > TimeSpan.Zero)
            _message.text = "WATCH A VIDEO\n TO OPEN";

        UpdateTimer(_chestSlotUI.RemainingTime);

        ShowPanel();
    }

    /// <summary>
    /// Polls ad readiness every second, and also either updates the countdown or closes the popup
    /// once the active chest has no time left.
    /// </summary>
    void CheckButton()
    {
        if (!UnityAds_CS.Instance.isReady())
            videoButton.interactable = false;
        else
            videoButton.interactable = true;


        if (_oldSystem)
        {
            // The null check keeps this idle until a Show method has supplied a chest.
            if (_chestMap != null && _chestMap.RemainingTime > TimeSpan.Zero)
            {
                UpdateTimer(_chestMap.RemainingTime);
            }
            else if (_chestMap != null)
            {
                _timeRemaining.text = "OPEN";
                _facebookButton.interactable = false;
                ClosePanel();
            }
        }
        else
        {
            if (_chestSlotUI != null && _chestSlotUI.RemainingTime > TimeSpan.Zero)
            {
                UpdateTimer(_chestSlotUI.RemainingTime);
            }
            else if (_chestSlotUI != null)
            {
                _timeRemaining.text = "OPEN";
                _facebookButton.interactable = false;
                ClosePanel();
            }
        }

    }

    /// <summary>
    /// Formats a time span as unpadded total hours, then minutes and seconds; for example 1 day 2 h
    /// 3 min 4 s gives TotalHours 26.05 and shows "26:03:04".
    /// </summary>
    void UpdateTimer(TimeSpan remainingTime)
    {
        _timeRemaining.text = ((int)remainingTime.TotalHours) + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
    }

    public void OnButtonClick()
    {
        if (_oldSystem)
        {
            // The screen is blocked only when the ad actually started; CallBackVideo unblocks it.
            if (UnityAds_CS.Instance.PlayAD(CallBackVideo, "VideoSkip_old"))
            {
                GUI_Manager_CS.Instance.BlockScreen();
            }
        }
        else
        {
            // Any slot state other than Full closes the popup without playing an ad.
            if (_chestSlotUI.ChestSlot.state != ChestSlotState.Full)
            {
                ClosePanel();
                return;
            }

            // The analytics tag includes the enum name of the slot type, for example
            // "VideoSkip_Gold".
            if (_chestSlotUI.ChestSlot.state == ChestSlotState.Full && UnityAds_CS.Instance.PlayAD(CallBackVideo, "VideoSkip_" + _chestSlotUI.ChestSlot.slotType))
            {
                GUI_Manager_CS.Instance.BlockScreen();
            }
        }

    }

    public void OnFacebookButtonClick()
    {
        // While the server reports no connection, a tap does nothing.
        if (GameController_CS.Instance.serverDate.Connected)
        {
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                FacebookController_CS.Instance.LoginRequest();
                ClosePanel();
            }
            else
            {
                if (_oldSystem)
                {
                    // Map mode clears the timer locally before the key request, whatever that
                    // request returns.
                    _chestMap.ClearTime();
                    FacebookController_CS.Instance.RequestKey();
                }
                else
                {
                    // A slot that was already invited shows a notice instead of sending another
                    // request.
                    if (_chestSlotUI.ChestSlot.invited)
                    {
                        FacebookController_CS.Instance.ShowJustInvitedPanel();
                        ClosePanel();
                    }
                    else
                    {
                        FacebookController_CS.Instance.RequestKey(_chestSlotUI.ChestSlot);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the ad result. Any result other than Finished just closes the popup, and the screen
    /// is unblocked in every case.
    /// </summary>
    public void CallBackVideo(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            if (_oldSystem)
            {
                // The remaining time is checked again here because it may have changed while the
                // ad played.
                if (_chestMap.RemainingTime > TimeSpan.FromMinutes(1))
                {
                    _chestMap.HalveTime();
                }
                else
                {
                    _chestMap.ClearTime();
                    ClosePanel();
                }
            }
            else
            {
                if (_chestSlotUI.RemainingTime > TimeSpan.FromMinutes(1))
                {
                    ChestSlot_Manager_CS.Instance.HalveTime(_chestSlotUI.ChestSlot.id);

                    // Calling ShowPanel again refreshes the message and timer with the halved
                    // time.
                    ShowPanel(_chestSlotUI);
                }
                else
                {
                    ChestSlot_Manager_CS.Instance.ClearTime(_chestSlotUI.ChestSlot.id);
                    ClosePanel();
                }
            }
        }
        else
        {
            ClosePanel();
        }

        GUI_Manager_CS.Instance.UnblockScreen();
    }

    public override void ClosePanel()
    {
        // Passes null to the base close method.
        base.ClosePanel(null);
    }

    /// <summary>
    /// Map-mode counterpart of ShowPanel; unlike ShowPanel, it closes at once and returns when no
    /// time remains.
    /// </summary>
    public void ShowPanelOldSystem(ChestMap_CS chestMap)
    {
        _oldSystem = true;

        _chestMap = chestMap;
        _coinsText.text = chestMap.Level.chest.amount + " COINS";

        if (chestMap.Level.chest.type == ChestType.Bronze)
            _chestImage.sprite = G_CS.ResoucesData.BronzeChest;
        else if (chestMap.Level.chest.type == ChestType.Silver)
            _chestImage.sprite = G_CS.ResoucesData.SilverChest;
        else if (chestMap.Level.chest.type == ChestType.Gold)
            _chestImage.sprite = G_CS.ResoucesData.GoldChest;

        if (chestMap.RemainingTime > TimeSpan.FromMinutes(1))
            _message.text = "WATCH A VIDEO\nTO HALVE THE TIME";
        else if (chestMap.RemainingTime > TimeSpan.Zero)
            _message.text = "WATCH A VIDEO\n TO OPEN";
        else
        {
            ClosePanel();
            return;
        }

        UpdateTimer(chestMap.RemainingTime);

        ShowPanel();
    }

    void OnConnection(bool connected)
    {
        if (connected)
        {
            _facebookButton.interactable = true;
        }
        else
        {
            _facebookButton.interactable = false;
        }
    }

    void OnDestroy()
    {
        GameController_CS.Instance.serverDate.OnCheckConnection -= OnConnection;
    }
}
