/*
 * Button handler that starts endless mode through GameController_CS.
 */
using UnityEngine;

public class EndlessButton_CS : MonoBehaviour {

    public void OnButtonClick()
    {
        GameController_CS.Instance.LoadEndless();
    }
}
