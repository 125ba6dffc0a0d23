/*
 * Shows the game controller's power, coins, dragons and griffin multipliers in four UI Text
 * labels, refreshed each time the controller raises OnPlay. The handler is added in Start and
 * removed in OnDestroy, so a destroyed panel is not called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipliersDEBUG_CS : MonoBehaviour
{

    [SerializeField]
    private Text _power;
    [SerializeField]
    private Text _coins;
    [SerializeField]
    private Text _dragons;
    [SerializeField]
    private Text _griffin;

    // Use this for initialization
    void Start()
    {
        GameController_CS.Instance.OnPlay += OnPlay;
    }

    private void Set()
    {
        _power.text = GameController_CS.Instance.PowerMultiplier.ToString();
        _coins.text = GameController_CS.Instance.CoinsMultiplier.ToString();
        _dragons.text = GameController_CS.Instance.DragonsMultiplier.ToString();
        _griffin.text = GameController_CS.Instance.GriffinMultiplier.ToString();
    }

    void OnPlay()
    {
        Set();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnPlay -= OnPlay;
    }
}
