using UnityEngine;

public class AutoDestroy_CS : MonoBehaviour
{
    public float destroyTime;

    // Use this for initialization
    private void Start()
    {
        // Invoked by method name, so renaming the method silently stops the destroy.
        Invoke("DestroyGameObject", destroyTime);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void DestroyGameObject()
    {
        Destroy(gameObject);
    }
}
