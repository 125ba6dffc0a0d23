using UnityEngine;

/// <summary>
/// Component with no behaviour.
/// </summary>
public class BulletsScaler_CS : MonoBehaviour {
    public BulletsScaler_CS() {
    }

    void Start() {
    }

    void Update() {
    }
}
