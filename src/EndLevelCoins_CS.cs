/*
 * Creates inactive reward coins in advance at the end of a level, then releases them in batches at
 * a given position and moves on to the next level. InstantiateEndLevelCoins must be started first,
 * because EnableCoins waits on its flag before popping coins off the shared stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndLevelCoins_CS : MonoBehaviour
{
    public GameObject coins;

    Stack<GameObject> endLevelCoins = new Stack<GameObject>();

    /// <summary>
    /// Starts true, so an EnableCoins call waits until a spawn routine has finished.
    /// </summary>
    bool isIstantiating = true;

    public void InstantiateEndLevelCoins(GameObject[] coins)
    {
        isIstantiating = true;

        StartCoroutine("InstantiateEndLevelCoinsRoutine", coins);
    }

    public IEnumerator InstantiateEndLevelCoinsRoutine(GameObject[] coins)
    {
        int actualLevel = InGameLevelController_CS.Instance.ActualLevel;
        // Four coins per level, capped at 120. For example, level 10 gives 40 coins, and level 30
        // or higher gives 120.
        int coinsNumber = Mathf.Clamp(4 * actualLevel, 0, 120);

        for (int i = 0; i < coinsNumber; i++)
        {
            GameObject coin = Instantiate(coins[Random.Range(0, coins.Length)]);
            coin.transform.SetParent(transform);
            coin.SetActive(false);
            coin.GetComponent<Coin_CS>().SetDontDestroy(true);                

            endLevelCoins.Push(coin);

            // This pause happens only once, after the 21st coin (i == 20).
            if (i == 20)//suponiendo que 20 puede ser suficiente como para aparecer sin despegarse
                yield return new WaitForSeconds(0.1f);
        }

        isIstantiating = false;

        yield return null;
    }

    public void EnableCoins(Vector3 position)
    {
        StartCoroutine("EnableEndLevelCoinsRoutine", position);
    }

    IEnumerator EnableEndLevelCoinsRoutine(Vector3 position)
    {
        float timestamp = Time.time;

        yield return new WaitWhile(() => isIstantiating);

        WaitForSeconds delay = new WaitForSeconds(0.4f);
        // Coins are released about 15 at a time. Example: 40 coins give 2 subdivisions of 20. The
        // loop releases one batch of 20, and the foreach below releases the other 20. With fewer
        // than 15 coins, the loop is skipped and all coins appear at once.
        int subdivisions = Mathf.FloorToInt(endLevelCoins.Count / 15f);
        int coinsToEnableAtTime = 0;

        if(subdivisions > 0)
        {
            coinsToEnableAtTime = endLevelCoins.Count / subdivisions;
        }

        for (int i = 0; i < subdivisions - 1; i++)
        {
            for (int a = 0; a < coinsToEnableAtTime; a++)
            {
                GameObject coin = endLevelCoins.Pop();
                if (coin != null)
                {
                    coin.transform.position = position;
                    coin.SetActive(true);
                }
            }

            yield return delay;
        }

        foreach (GameObject coin in endLevelCoins)
        {
            if (coin != null)
            {
                coin.transform.position = position;
                coin.SetActive(true);
            }
        }

        // The foreach does not pop, so the stack is cleared explicitly afterwards.
        endLevelCoins.Clear();

        // If waiting for the spawn took more than 2 seconds, the delay before the level change is
        // shortened.
        if ((Time.time - timestamp) > 2.0f)
            yield return new WaitForSeconds(2f);
        else
            yield return new WaitForSeconds(3.5f);

        InGameLevelController_CS.Instance.ChangeLevel();
    }
}
