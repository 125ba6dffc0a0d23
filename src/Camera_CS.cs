/*
 * Sets the main orthographic camera size from aspect: above 0.6 to 3.54, 18:9 screens to 5.4.
 */
using UnityEngine;

public class Camera_CS : MonoBehaviour {

	void Start () {
		if (Camera.main.aspect > 0.6f) {
			Camera.main.orthographicSize = 3.54f; 
		} else if (GUI_Manager_CS.Instance.Is_18_9) {
			Camera.main.orthographicSize = 5.4f; 
		} 
	}
}
