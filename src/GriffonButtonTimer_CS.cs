/*
 * Label button for the griffin powerup. Start names it and shows "EQUIPPED" if the griffin is
 * bought, and StopTimer puts the name back. A click starts the parent video button's ad flow only
 * when no countdown runs and the griffin is not equipped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GriffonButtonTimer_CS : PowerupTimer_CS
{
    private void Start()
    {
        powerup = "GRIFFIN";

        if (InAppManager_CS.Instance.PurchasedManager.IsGriffinBought)
            SetEquipped();
    }

    public override void StopTimer()
    {
        base.StopTimer();
        _timer.text = powerup;
    }

    public override void OnClick()
    {
        if (!IsCounting && Player_CS.Instance.PowerupManager.IsGriffinEquipped == false)
        {
            GetComponentInParent<PowerupVideoButton_CS>().OnVideoButtonClick();
        }
    }
}
