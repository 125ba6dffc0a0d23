using UnityEngine;

/// <summary>
/// Shows or hides the shop panel by toggling its own GameObject.
/// </summary>
public class Shop_CS : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



  /// <summary>
  /// Function that open the shop
  /// </summary>
  public void openShop(){
    gameObject.SetActive(true);
  }


  /// <summary>
  /// Function that close the shop
  /// </summary>
  public void closeShop(){
    gameObject.SetActive(false);
  }
}
