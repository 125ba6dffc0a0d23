/*
 * Drops a bomb at a random speed and counts bullet hits with a short cooldown, exploding once the
 * hits reach life. Touching the floor removes the bomb with no explosion. Touching the griffon
 * marks the bomb safe first, so the spawned explosion is told MakeSafe. A hit that doesn't destroy
 * the bomb plays a hit sound and flashes the sprite red for 0.1 seconds.
 */
using System;

using UnityEngine;

public class Bomb_CS : MonoBehaviour {
    private Rigidbody2D body;
    public GameObject explosion;
    private int hits = 0;
    public int life = 10;
    /// <summary>
    /// Random.Range(-1, -2) yields a y velocity between -1 and -2, so the bomb always falls at 1 to
    /// 2 units per second.
    /// </summary>
    private float velocityMin = -1;
    private float velocityMax = -2;
    float HITS_DELTA = 0.05f;
    float _lastHit = float.MinValue;
    private SpriteRenderer sprite;
    bool _isSafe;

    void Start() {
        body = GetComponent<Rigidbody2D>();
        sprite = GetComponentInChildren<SpriteRenderer>();
        StartMove();
    }

    public void SetSafe() {
        _isSafe = true;
    }

    private void StartMove() {
        body.velocity = new Vector2(0, UnityEngine.Random.Range(velocityMin, velocityMax));
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Floor")) {
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Bullet")) {
            // A hit within 0.05 seconds of the last counted one is ignored, so bullets touching in
            // the same few frames count once. With the default life of 10, the tenth counted hit
            // explodes the bomb.
            if ((Time.time - _lastHit) > HITS_DELTA) {
                _lastHit = Time.time;
                hits = hits + 1;
                if (hits >= life) {
                    Explode();
                }
                else {
                    SFXManagerFatine_CS.Instance.EnemyHit();
                    sprite.color = Color.red;
                    // Cancelling the pending restore restarts the 0.1-second red flash from the
                    // latest hit.
                    if (IsInvoking("RestoreColor")) {
                        CancelInvoke("RestoreColor");
                    }
                    Invoke("RestoreColor", 0.1f);
                }
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon")) {
            SetSafe();
            Explode();
        }
    }

    public void Explode() {
        if (explosion != null) {
            GameObject cloneExplosion = Instantiate(explosion, transform.position, explosion.transform.rotation);
            if (_isSafe) {
                cloneExplosion.GetComponent<BombExplosion_CS>().MakeSafe();
            }
            cloneExplosion.SetActive(true);
            SFXManagerFatine_CS.Instance.Bomb();
        }
        // The bomb is destroyed even when no explosion prefab is set.
        Destroy(gameObject);
    }

    private void RestoreColor() {
        sprite.color = Color.white;
    }
}
