/*
 * Closes the enclosing panel when a touch begins outside _panelArea. Each frame it does nothing
 * while the panel is closed or moving, or while a start popup shows. Otherwise it tests only the
 * first touch against the area, using the cached camera. ResetCamera refreshes that camera when
 * the main camera changes.
 */
using UnityEngine;

public class ClosePanelIfOut_CS : MonoBehaviour {

    [SerializeField]
    private RectTransform _panelArea;

    private IPanel_CS _panel;
    private Camera _camera;

	// Use this for initialization
	void Awake () {
        _camera = Camera.main;
        _panel = GetComponentInParent<IPanel_CS>();
	}

    public void ResetCamera() {
        _camera = Camera.main;
    }
	
	// Update is called once per frame
	void Update () {

        if (!_panel.IsOpen || _panel.IsMoving) {
            return;
        }

        if (GUI_Manager_CS.Instance.showingStartPopup) {
            Debug.Log("Showing startup");
            return;
        }

        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                if(!RectTransformUtility.RectangleContainsScreenPoint(_panelArea, Input.GetTouch(0).position, _camera)) {
                    _panel.ClosePanel();
                    SFXManagerFatine_CS.Instance.ButtonClick();
                }
            }
        }
	}
}
