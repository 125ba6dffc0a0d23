using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, and counter and size are not read.
/// </summary>
public class GetScreenshots_CS : MonoBehaviour {

	private int counter;
	private int size = 10;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
