/*
 * Destroys its own GameObject on Awake, so the object never stays in a scene.
 */
using UnityEngine;

public class SteamStart_CS : MonoBehaviour
{
  void Awake(){
    Destroy(gameObject);
  }
}
