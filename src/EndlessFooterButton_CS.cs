/*
 * Enables the footer button only while the server date connection is up. Awake applies the current
 * state and subscribes to OnCheckConnection, whose results then switch the button on or off;
 * OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessFooterButton_CS : MonoBehaviour
{

    FooterButton_CS _button;

    private void Awake()
    {
        GameController_CS.Instance.serverDate.OnCheckConnection += OnConnection;
        _button = GetComponent<FooterButton_CS>();
        if (GameController_CS.Instance.serverDate.Connected)
        {
            _button.EnableButton();
        }
        else
        {
            _button.DisableButton();
        }
    }

    private void EnableButton()
    {
        _button.EnableButton();
    }

    private void DisableButton()
    {
        _button.DisableButton();
    }

    private void OnConnection(bool connected)
    {
        if (connected)
        {
            EnableButton();
        }
        else
        {
            DisableButton();
        }
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.serverDate.OnCheckConnection -= OnConnection;
    }
}
