/*
 * Destroys the restore button at start, and forwards Restore calls to the in-app manager's
 * purchase restore.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InAppRestore_CS : MonoBehaviour
{
    public GameObject buttonRestore;

    // Use this for initialization
    void Start()
    {
       
        Destroy(buttonRestore);
    }

    public void Restore()
    {
        InAppManager_CS.Instance.RestorePurchases();
    }
}
