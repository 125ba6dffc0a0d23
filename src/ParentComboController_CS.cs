using UnityEngine;

/// <summary>
/// Triggers a combo on the parent level controller once all its children are gone.
/// </summary>
public class ParentComboController_CS : MonoBehaviour
{
    private InGameLevelController_CS _enemyController;

    // Use this for initialization
    void Start()
    {
        _enemyController = GetComponentInParent<InGameLevelController_CS>();
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.childCount == 0)
        {
            _enemyController.Combo();
            // Disabling first prevents a second Combo call before Destroy takes effect.
            enabled = false;
            Destroy(gameObject);
        }
    }


}
