/*
 * Enables a Facebook mana-request button only while the server date reports a connection and mana
 * is below START_MANA plus unlocked extra mana. The three CheckButton overloads fit different
 * event signatures and all lead to the int version. A click does nothing at full mana or when
 * offline. Without a Facebook login, it shows the map if a start menu exists and asks for login
 * instead of mana; otherwise it requests mana.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookRefillManaButton_CS : MonoBehaviour
{
    Button _button;
    InAppManager_CS InAppManager { get { return InAppManager_CS.Instance; } }
    GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }

    // Use this for initialization
    void Awake()
    {
        _button = GetComponent<Button>();
        _button.interactable = false;

        GameController_CS.Instance.OnManaUpdate += CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana += CheckButton;
        GameController_CS.Instance.serverDate.OnCheckConnection += CheckButton;

        // The events report only later changes, so the initial state is checked here.
        CheckButton(0);
    }

    void CheckButton(bool connected)
    {
        CheckButton(0);
    }

    void CheckButton()
    {
        CheckButton(0);
    }

    void CheckButton(int n)
    {
        // Checked first, so being offline disables the button whatever the mana.
        if (!ServerDate.Connected)
        {
            _button.interactable = false;
            return;
        }
        if (GameController_CS.Instance.Mana < GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana)
        {
            _button.interactable = true;
        }
        else { _button.interactable = false; }
    }

    public void OnButtonClicked()
    {
        if (GameController_CS.Instance.Mana == GameController_CS.START_MANA + GameController_CS.Instance.UnlockedExtraMana)
            return;
        if (ServerDate.Connected)
        {
            if (!FB.IsLoggedIn)
            {
                // The null check lets the login request go out even when no start menu instance
                // exists.
                if (StartMenuManager_CS.Instance != null)
                {
                    StartMenuManager_CS.Instance.ShowMap();
                }
                FacebookController_CS.Instance.LoginRequest();
                // Returns after asking for login, so mana is requested only on a later click.
                return;
            }
            FacebookController_CS.Instance.RequestMana();
        }
    }

    void OnDestroy()
    {
        GameController_CS.Instance.serverDate.OnCheckConnection -= CheckButton;
        GameController_CS.Instance.OnManaUpdate -= CheckButton;
        InAppManager_CS.Instance.PurchasedManager.OnBuyExtraMana -= CheckButton;
    }
}
