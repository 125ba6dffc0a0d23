/*
 * Logs "Swap" in any frame where the Rewired player presses the SwapMapRight button.
 */
using Rewired;
using UnityEngine;

public class StartMenuControl_PC_CS : MonoBehaviour
{
    private Player _playerRewired;

    private void Awake()
    {
        Destroy(this);
    }

    private void Update()
    {
        if (_playerRewired.GetButtonDown("SwapMapRight")) Debug.Log("Swap");
    }
}
