using UnityEngine;

[ExecuteInEditMode]
public class SetSortingLayer_CS : MonoBehaviour
{

	public int sortOrder = 0;
	public bool refresh = false;
	public string sortingLayerName = "Default";

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

		// One-shot inspector toggle: tick it to push sortOrder and sortingLayerName to the renderer.
		if (refresh)
		{
			refresh = false;
			GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			GetComponent<Renderer>().sortingOrder = sortOrder;
		}
	}
}
