using UnityEngine;

/// <summary>
/// A wave removes itself once it has no child objects left. This is checked every frame.
/// </summary>
public class WaveController_CS : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.transform.childCount == 0)
            Destroy(gameObject);
    }
}
