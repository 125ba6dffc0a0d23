using UnityEngine;

public class EndFog_CS : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // The audio stops when the "SFX" setting is 1.
        if(PlayerPrefs.GetInt("SFX") == 1)
            GetComponent<AudioSource>().Stop();
	}
}
