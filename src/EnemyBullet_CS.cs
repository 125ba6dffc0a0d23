using UnityEngine;

/// <summary>
/// Bullet dei nemici. quando spara si muove.
/// </summary>
public class EnemyBullet_CS : MonoBehaviour
{

    /// <summary>
    /// Rigid body del bullet
    /// </summary>
    private Rigidbody2D body;

    /// <summary>
    /// Direzione di X
    /// </summary>
    public float velocity_x;

    /// <summary>
    /// Direzione di Y
    /// </summary>
    public float velocity_y = -3;

    /// <summary>
    /// Boolean di stop che se positiva blocca il movimento del bullet
    /// </summary>
    private bool _stop;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start()
    {
        // A bullet stopped before its first frame keeps a zero velocity until Shoot.
        if(!_stop)
            body.velocity = new Vector2(velocity_x, velocity_y);
        // Turned off so Update does not turn it; Shoot or Stop turn it back on.
        enabled = false;
    }

    /// <summary>
    /// Imposta la direzione del bullet
    /// </summary>
    /// <param name="direction">direzione del proiettile in Vector3</param>
    /// <param name="velocity">velocita di movimento</param>
    /// <param name="rotate">boolean per determinare se il proiettile debba ruotare o meno</param>
    public void Shoot(Vector3 direction, float velocity, bool rotate)
    {
        GetComponent<Collider2D>().enabled = true;
        transform.up = direction;
        // Rotating (0, -v) by the new rotation gives velocity along -direction.
        body.velocity = transform.rotation * new Vector3(0, -velocity, 0);
        if(rotate)
            this.enabled = true;
        // Gone after 5 s even if it never hits a border.
        Destroy(gameObject, 5);
    }

    private void Update()
    {
        // Points the bullet along its motion, easing about ten times per second.
        transform.up = Vector3.Lerp(transform.up, -body.velocity, Time.deltaTime * 10);
    }

    /// <summary>
    /// Ferma il bullet e ne azzera la velocità portandola a zero
    /// </summary>
    public void Stop()
    {
        // Stop re-enables Update; with zero velocity the bullet keeps turning toward up.
        enabled = true;
        // No collider while held, so a waiting bullet does not hit the player.
        GetComponent<Collider2D>().enabled = false;
        _stop = true;
        if (body != null)
        {
            body.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// trigger sull'interazione col roof, con il player, o col floor.
    /// </summary>
    /// <param name="other">collider</param>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Roof"))
        {
            Destroy(gameObject);

        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon"))
        {
            Destroy(gameObject);
        }
    }
}
