using UnityEngine;

/// <summary>
/// Guarantees that GetComponent&lt;Camera&gt; in Start finds a camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class SpawnPrefabOnClick : MonoBehaviour
{
    public GameObject PrefabToSpawn;
    private Camera MainCam;

    // Use this for initialization
    void Start()
    {
        MainCam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // With no prefab assigned, clicks do nothing and no raycast is made.
        if(PrefabToSpawn == null) { return; }

        if(Input.GetMouseButtonDown(0))
        {
            // The ray starts at this camera and passes through the cursor pixel.
            Ray testRay = MainCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // No distance limit, so the first collider anywhere along the ray counts.
            bool bDidHit = Physics.Raycast(testRay,out hit);

            // Clicks on empty space spawn nothing.
            if(!bDidHit)
            {

                return;
            }

            // Where we spawn, so we're not halfway in the ground
            Vector3 testSpawnLocation = hit.point + Vector3.up;

            // Which way to face the object
            GameObject spawnedPrefab = Instantiate(PrefabToSpawn,testSpawnLocation,Quaternion.LookRotation(-testRay.direction,Vector3.up));            
        }
    }
}
