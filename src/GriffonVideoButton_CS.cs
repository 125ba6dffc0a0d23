/*
 * Griffin version of the rewarded-video button. It links the base queries to griffin purchase,
 * equip and remaining-time state and listens to the griffin ad result. A click plays the ad only
 * if the server date is connected and the ad call returns true.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GriffonVideoButton_CS : PowerupVideoButton_CS
{

    public override bool IsBought
    {
        get { return InAppManager_CS.Instance.PurchasedManager.IsGriffinBought; }
    }

    public override bool IsEquipped
    {
        get { return Player_CS.Instance.PowerupManager.IsGriffinEquipped; }
    }

    public override int RemainingTime
    {
        get { return Player_CS.Instance.PowerupManager.GriffinRemainingTime; }
    }

    protected override void Start()
    {
        UnityAds_CS.Instance.OnVideoGriffonResult += VideoResult;
        base.Start();
    }

    public override void OnVideoButtonClick()
    {
        if (ServerDate.Connected && UnityAds_CS.Instance.PlayVideoGriffon())
        {
            DisableButton();
            GUI_Manager_CS.Instance.BlockScreen();
        }
    }

    protected override void OnConnection()
    {
        // 5 * 60 = 300 s of cooldown, shown as 05:00. The griffin is granted POWERUP_DURATION.
        _timer.StartTimer(5 * 60);
        Player_CS.Instance.PowerupManager.SetVideoGriffinTime(POWERUP_DURATION);
        DisableButton();
    }

    protected override void OnNOConnection()
    {
        Debug.Log("OnNoConnection griffin");
    }

    private void OnDestroy()
    {
        UnityAds_CS.Instance.OnVideoGriffonResult -= VideoResult;

    }

}
