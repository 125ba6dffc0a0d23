using UnityEngine;

public class PlayerExplosionotation_CS : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Spins at 70 degrees per second; it stops when timeScale is 0.
        transform.Rotate(0, 0, 70 * Time.deltaTime);
    }
}
