/*
 * Shows the container and spawns each thunder prefab in array order, 0.5 seconds apart. When the
 * "SFX" preference is 1, the container's AudioSource is stopped. StopAir only hides the container.
 */
using UnityEngine;

public class BossAir_CS : MonoBehaviour {

    public GameObject[] thunders;

    public GameObject container;

    int iCounter;
    int _thunderCounter = 0;
    Camera _camera;

    void Awake() {
        _camera = Camera.main;
    }


    public void StartAir() {
        _thunderCounter = 0;
        container.SetActive(true);
        if (PlayerPrefs.GetInt("SFX") == 1) {
            container.GetComponent<AudioSource>().Stop();
        }
        for (iCounter = 0; iCounter < thunders.Length; iCounter++) {
            // Invoke passes no argument, so the shared _thunderCounter, reset above, picks the
            // prefab: call i spawns thunders[i] at i * 0.5 s.
            Invoke("ActivateThunder", iCounter * 0.5f);
        }
    }

    private void ActivateThunder() {
        GameObject thunder = Instantiate(thunders[_thunderCounter]);
        thunder.SetActive(true);
        _thunderCounter++;
    }

    public void StopAir() {
        container.SetActive(false);
    }

}
