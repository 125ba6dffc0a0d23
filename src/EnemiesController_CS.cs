/*
 * Spawns a randomly chosen wave prefab at this object's position every two seconds while the game
 * controller reports play.
 */
using UnityEngine;

public class EnemiesController_CS : MonoBehaviour
{

    public GameObject[] waves;
    
    float enemiesIntervalCounter;
    float enemiesInterval = 2f;
    // Start is called before the first frame update
    void Start()
    {
        // Starting the counter full makes the first wave spawn on the first playing frame.
        enemiesIntervalCounter = enemiesInterval;
    }

    // Update is called once per frame
    void Update()
    {
        if(GameController_CS.Instance.IsPlaying() == true)
        {
            enemiesIntervalCounter += Time.deltaTime;
            if(enemiesIntervalCounter >= enemiesInterval)
            {
                enemiesIntervalCounter = 0;
                ShootWave();
            }
        }
    }

    private void ShootWave()
    {
        // Integer Random.Range excludes its upper bound, so every wave index can be picked.
        GameObject go = Instantiate(waves[Random.Range(0, waves.Length)], transform.position, transform.rotation);
        go.SetActive(true);
    }
}
