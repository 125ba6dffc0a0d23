/*
 * Makes a companion float forever. It pulses its scale toward 0.9 and shifts it 0.1 units on x and
 * y in yoyo loops. Each tween gets a random duration, so several companions drift out of step with
 * each other.
 */
using UnityEngine;
using DG.Tweening;

public class CompanionsScaleController_CS : MonoBehaviour {

	// Use this for initialization
	void Start () {
       transform.DOScale(0.9f, Random.Range(0.6f, 0.85f)).SetLoops(-1, LoopType.Yoyo);

        if(transform.localPosition.x > 0)
        {
            transform.DOLocalMoveX(transform.localPosition.x + 0.1f, Random.Range(1f, 1.25f)).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            transform.DOLocalMoveX(transform.localPosition.x + 0.1f, Random.Range(1f, 1.25f)).SetLoops(-1, LoopType.Yoyo);
        }

        transform.DOLocalMoveY(transform.localPosition.y + 0.1f, Random.Range(1f, 1.25f)).SetLoops(-1, LoopType.Yoyo);
    }
}
