/*
 * Label button for the shield powerup. It shows "EQUIPPED" when the shield is bought and the name
 * after a countdown. A click starts the parent video button's ad flow only when idle and the
 * shield is not equipped.
 */
using UnityEngine;

public class ShieldButtonTimer_CS : PowerupTimer_CS {

    private void Start()
    {
        powerup = "SHIELD";

        if (InAppManager_CS.Instance.PurchasedManager.IsShieldBought)
            SetEquipped();
    }

    public override void StopTimer()
    {
        base.StopTimer();
        _timer.text = powerup;
    }

    public override void OnClick()
    {
        if (!IsCounting && !Player_CS.Instance.PowerupManager.IsShieldEquipped)
        {
            GetComponentInParent<PowerupVideoButton_CS>().OnVideoButtonClick();
        }
    }
}
