using UnityEngine;

/// <summary>
/// Debug tool that asks FacebookController_CS to log out.
/// </summary>
public class Debug_FB_Logout_CS : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void Logout()
    {
        FacebookController_CS.Instance.Logout();
    }
}
