/*
 * Mirrors the boss-rush state onto the sibling FooterButton_CS: enabled while active, disabled on
 * deactivation.
 */
using UnityEngine;

public class BossRushFooterButton_CS : MonoBehaviour {

    FooterButton_CS _button;

    // Use this for initialization
    void Awake () {
        GameController_CS.Instance.OnBossRushActivation += EnableButton;
        GameController_CS.Instance.OnBossRushDeactivation += DisableButton;
        _button = GetComponent<FooterButton_CS>();

        // The events report only later changes, so the current state is applied once here.
        if (GameController_CS.Instance.BossRushActive)
            EnableButton(true);
        else
            DisableButton();
    }

    /// <summary>
    /// The bool is ignored; it only exists to match the activation event's signature.
    /// </summary>
    void EnableButton(bool n)
    {
        _button.EnableButton();
    }

    void DisableButton()
    {
        _button.DisableButton();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnBossRushActivation -= EnableButton;
        GameController_CS.Instance.OnBossRushDeactivation -= DisableButton;
    }
}
