/*
 * Declares empty Start and Update callbacks, so attaching it changes nothing at runtime.
 */
using UnityEngine;

public class BulletsScaler_CS : MonoBehaviour {
    void Start() {
    }

    void Update() {
    }
}
