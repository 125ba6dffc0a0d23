/*
 * Counts block requests so that the panel's Image catches raycasts until every Block has a
 * matching Unblock. ForceUnblock clears the count and the block at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockRaycastPanel_CS : MonoBehaviour {
    [SerializeField] Image panel;
    int _calls = 0;

    public void Block() {
        panel.raycastTarget = true;
        _calls++;
    }

    public void Unblock() {
        _calls--;
        if (_calls <= 0) {
            _calls = 0;
            panel.raycastTarget = false;
        }
    }

    public void ForceUnblock() {
        _calls = 0;
        panel.raycastTarget = false;
    }
}
