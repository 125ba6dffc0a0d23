/*
 * On Start, grows this object linearly from 0.3 to full scale on x and y over 0.2 seconds.
 */
using DG.Tweening;

using UnityEngine;

public class BulletsManager_CS : MonoBehaviour {
    public float timeForScale = .2f;

    void Start() {
        transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.Linear);
    }

    void Update() {
    }
}
