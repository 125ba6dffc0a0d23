/*
 * Drives a dropped coin's motion and pickup. Start launches it with a small random upward
 * velocity, and Update then applies gravity by hand each frame, or pulls the coin toward the
 * player while the magnet is active. A trigger contact with the Floor or Player layer ends the
 * coin. It is deactivated when SetDontDestroy(true) was called and destroyed otherwise.
 */
using DG.Tweening;
using UnityEngine;

public class Coin_CS : MonoBehaviour {
    public Rigidbody2D body;
    public GameObject explosion;

    public int value = 1;
    private Player_CS player;
    private bool dontDestroy = false;
    private float startVspeed = 1.5f;
    private float velcity = 8f;
    // Use this for initialization
    void Start () {
        dontDestroy = false;
        player = Player_CS.Instance;

        // While the player is alive, a coin left of its parent's origin gets a rightward push and
        // one on the right a leftward push, so coins fly toward the middle. Otherwise x is random
        // in ±1.5.
        if (player != null && player.IsPlayerAlive)
        {
            if (transform.localPosition.x < 0)
            {
                body.velocity = new Vector2( Random.Range(0f,startVspeed), Random.Range(1f, 2f));

            }
            else
            {
                body.velocity = new Vector2(Random.Range(-startVspeed, 0f), Random.Range(1f, 2f));
            }
        }
        else
        {
            body.velocity = new Vector2(Random.Range(-startVspeed, startVspeed), Random.Range(1f, 2f));
        }

    }
    private void OnMoveVerticalComplete()
    {
        
    }
    // Update is called once per frame
    void Update () {

        // Player_CS.Instance is read again here because the player cached in Start may be null
        // when no player existed then.
        if (Player_CS.Instance != null && Player_CS.Instance.IsMagnetActive && player != null && player.IsPlayerAlive)
        {
            if (player != null)
            {
                transform.DOKill();
                Vector2 distance = transform.position - player.transform.position;
                // Only coins within 2.5 units are pulled. They move straight at the player at a
                // constant 8 units per second, replacing their velocity each frame.
                if (distance.magnitude <= 2.5f)
                {
                    body.velocity = distance.normalized * velcity * -1;
                }
                else
                {
                    // Hand-made gravity: vertical speed drops by 10 units per second each second,
                    // e.g. about 0.17 per frame at 60 fps.
                    body.velocity = new Vector2(body.velocity.x, body.velocity.y - Time.deltaTime * 10);
                }
            }

        }
        else
        {
            body.velocity = new Vector2(body.velocity.x, body.velocity.y - Time.deltaTime * 10);

        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            gameObject.transform.DOKill();
            if (dontDestroy)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
           
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // The pickup effect is spawned from the coin's explosion prefab, keeping the prefab's
            // own rotation.
            GameObject particle = Instantiate(explosion, transform.position, explosion.transform.rotation);
            particle.SetActive(true);
            SFXManagerFatine_CS.Instance.Coin();
            gameObject.transform.DOKill();
            if (dontDestroy)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        
        }
    }

    /// <summary>
    /// With true, a coin that hits the floor or the player is only deactivated, so the object stays
    /// and can be shown again.
    /// </summary>
    public void SetDontDestroy(bool value)
    {
        dontDestroy = value;
    }

}
