using UnityEngine;

public class AutodestroyAfterTime_CS : MonoBehaviour
{
    public float time;

    // Use this for initialization
    private void Start()
    {
        // The string must match the method name. A time of 0 still waits for the next Invoke
        // check.
        Invoke("Autodestroy", time);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void Autodestroy()
    {
        Destroy(gameObject);
    }
}
