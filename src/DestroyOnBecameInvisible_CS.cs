/*
 * When the renderer is no longer seen by any camera, destroys the parent object, an assigned
 * object, or this object itself, in that order of priority.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class DestroyOnBecameInvisible_CS : MonoBehaviour
{

    [SerializeField] bool _destroyParent;
    [SerializeField] GameObject _objectToDestroy;

    void OnBecameInvisible()
    {
        if(_destroyParent)
        {
            // _destroyParent takes priority even when _objectToDestroy is set.
            Destroy(transform.parent.gameObject);
        }
        else if(_objectToDestroy != null)
        {
            Destroy(_objectToDestroy);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
