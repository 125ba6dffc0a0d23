/*
 * Picks the next scene from the game controller's mode flags and loads it after a short delay. The
 * checks run in a fixed order, map, boss rush, endless, then the normal game, so the first flag
 * that is true wins.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading_CS : MonoBehaviour {

    private void Awake()
    {
        // Invoke runs on scaled time, so the time scale must be 1 before Start schedules the load,
        // or a paused game left at 0 would never leave this screen.
        Time.timeScale = 1;
    }

    // Use this for initialization
    void Start () {
        Time.timeScale = 1;
        if(GameController_CS.Instance.IsMap)
            Invoke("LoadingMap", 0.5f);
        else if(GameController_CS.Instance.IsBossRush)
            Invoke("LoadingBossRush", 0.5f);
        else if (GameController_CS.Instance.IsEndless)
            Invoke("LoadEndless", 0.5f);
        else
            Invoke("LoadingScene", 0.5f);
    }
	
    void LoadingScene()
    {
        SceneManager.LoadScene("Game");
    }

    void LoadingBossRush()
    {
        SceneManager.LoadScene("BossRush");
    }

    void LoadingMap()
    {
        SceneManager.LoadScene("Map");
    }

    void LoadEndless()
    {
        SceneManager.LoadScene("Endless");
    }

}
