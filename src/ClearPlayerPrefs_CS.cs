using UnityEngine;

public class ClearPlayerPrefs_CS : MonoBehaviour {


	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.S))
		{
			// Clears every PlayerPrefs key, including the chest and slot save data.
			PlayerPrefs.DeleteAll();
			Debug.Log("Delete");
		}
	}
}
