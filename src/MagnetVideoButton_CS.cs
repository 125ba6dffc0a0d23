/*
 * Magnet version of the rewarded-video button. It links bought, equipped and remaining-time to
 * magnet state and subscribes to the magnet ad result. After a rewarded ad and a confirmed
 * connection, it starts a cooldown and grants the magnet.
 */
using UnityEngine;

public class MagnetVideoButton_CS : PowerupVideoButton_CS
{
    public override bool IsBought
    {
        get { return InAppManager_CS.Instance.PurchasedManager.IsMagnetBought; }
    }

    public override bool IsEquipped
    {
        get { return Player_CS.Instance.PowerupManager.IsMagnetEquipped; }
    }

    public override int RemainingTime
    {
        get { return Player_CS.Instance.PowerupManager.MagnetRemainingTime; }
    }

    protected override void Start()
    {
        UnityAds_CS.Instance.OnVideoMagnetResult += VideoResult;
        base.Start();
    }

    public override void OnVideoButtonClick()
    {
        if (ServerDate.Connected && UnityAds_CS.Instance.PlayVideoMagnet())
        {
            DisableButton();
            GUI_Manager_CS.Instance.BlockScreen();
        }
    }

    protected override void OnConnection()
    {
        // 300 s cooldown on the label timer, then POWERUP_DURATION of magnet.
        _timer.StartTimer(5*60);
        Player_CS.Instance.PowerupManager.SetVideoMagnetTime(POWERUP_DURATION);
        DisableButton();
    }

    protected override void OnNOConnection()
    {
        
    }

    private void OnDestroy()
    {
        UnityAds_CS.Instance.OnVideoMagnetResult -= VideoResult;

    }

}
