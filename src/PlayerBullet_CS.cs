/*
 * Player projectile that sets its Rigidbody2D velocity once on Start and carries an integer damage
 * that can be scaled. It destroys itself when it touches the Roof, Floor, Enemy or Bomb layers.
 */
using UnityEngine;

public class PlayerBullet_CS : MonoBehaviour
{
    public int damage = 1;
    public float velocity_y = 7.0f;
    public float velocity_x = 0.0f;
    public GameObject explosion;

    public Rigidbody2D body;

    void Start()
    {
        body.velocity = new Vector2(velocity_x, velocity_y);
    }

    public int GetDamage()
    {
        return damage;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if ((other.gameObject.layer == LayerMask.NameToLayer("Roof")) || (other.gameObject.layer == LayerMask.NameToLayer("Floor")))
        {
            Destroy(gameObject);
        }
        else if ((other.gameObject.layer == LayerMask.NameToLayer("Enemy")) || (other.gameObject.layer == LayerMask.NameToLayer("Bomb")))
        {
            Destroy(gameObject);
        }
    }

    public void MultiplyPower(float multiplier)
    {
        // Rounds up, so damage 1 with multiplier 1.5 becomes 2.
        damage = Mathf.CeilToInt(damage * multiplier);
    }
}
