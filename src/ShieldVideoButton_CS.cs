/*
 * Shield version of the rewarded-video button. It links bought, equipped and remaining-time to
 * shield state and listens to the shield ad result. After a rewarded ad and a confirmed
 * connection, it starts a cooldown and grants the shield.
 */
using UnityEngine;

public class ShieldVideoButton_CS : PowerupVideoButton_CS {

    public override bool IsBought
    {
        get { return InAppManager_CS.Instance.PurchasedManager.IsShieldBought; }
    }

    public override bool IsEquipped
    {
        get { return Player_CS.Instance.PowerupManager.IsShieldEquipped; }
    }

    public override int RemainingTime
    {
        get { return Player_CS.Instance.PowerupManager.ShieldRemainingTime; }
    }

    protected override void Start()
    {
        UnityAds_CS.Instance.OnVideoShieldResult += VideoResult;
        base.Start();
    }

    public override void OnVideoButtonClick()
    {
        if(ServerDate.Connected && UnityAds_CS.Instance.PlayVideoShield())
        {
            DisableButton();
            GUI_Manager_CS.Instance.BlockScreen();
        }
    }

    protected override void OnConnection()
    {
        // 300 s cooldown on the label timer, then POWERUP_DURATION of shield.
        _timer.StartTimer(5 * 60);
        Player_CS.Instance.PowerupManager.SetVideoShieldTime(POWERUP_DURATION);
        DisableButton();
    }

    protected override void OnNOConnection()
    {
        
    }

    private void OnDestroy()
    {
        UnityAds_CS.Instance.OnVideoShieldResult -= VideoResult;

    }
}
