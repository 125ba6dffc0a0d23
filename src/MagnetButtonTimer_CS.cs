/*
 * Label button for the magnet powerup. It shows "EQUIPPED" when the magnet is bought and the name
 * after a countdown. A click opens the parent video button's ad flow only when it is idle and the
 * magnet is not equipped.
 */
using UnityEngine;

public class MagnetButtonTimer_CS : PowerupTimer_CS {

	private void Start () {
        powerup = "MAGNET";

        if (InAppManager_CS.Instance.PurchasedManager.IsMagnetBought)
            SetEquipped();
    }

    public override void StopTimer()
    {
        base.StopTimer();
        _timer.text = powerup;
    }

    public override void OnClick()
    {
        if (!IsCounting && Player_CS.Instance.PowerupManager.IsMagnetEquipped==false)
        {
            GetComponentInParent<PowerupVideoButton_CS>().OnVideoButtonClick();

        }
    }
}
