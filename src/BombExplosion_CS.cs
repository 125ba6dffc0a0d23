/*
 * Grows from 0.01 to 0.8 scale while fading its child sprite over half a second, then kills its
 * transform tweens and destroys itself; MakeSafe only sets the flag read through IsSafe.
 */
using UnityEngine;
using DG.Tweening;

public class BombExplosion_CS : MonoBehaviour
{
    public bool IsSafe
    {
        get { return _isSafe; }
    }

    private SpriteRenderer sprite;
    private bool _isSafe;

    private float targetScale = 0.8f;
    private float duration = 0.5f;
    private void Start()
    {
        Invoke("Autodestroy", duration);
        transform.localScale = new Vector3(0.01f, 0.01f, 1);
        transform.DOScale(new Vector3(targetScale, targetScale, 1), duration);
        sprite = GetComponentInChildren<SpriteRenderer>();
        sprite.DOFade(0, duration);
    }

    private void Autodestroy()
    {
        transform.DOKill();
        Destroy(gameObject);
    }

    public void MakeSafe()
    {
        _isSafe = true;
    }
}
