/*
 * Erases every saved PlayerPrefs value, then reloads the scene named "Loading".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearAll_CS : MonoBehaviour {

    public void Delete()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Loading");



    }
}
