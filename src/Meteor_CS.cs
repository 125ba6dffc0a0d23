/*
 * Runs a falling meteor: it spawns a warning as its child, pulses its sprite during a two-second
 * delay, then drops straight down at a random speed. Touching the floor removes it quietly, while
 * touching the griffon layer, or an outside call to Explode, spawns an explosion with a sound.
 */
using UnityEngine;
using DG.Tweening;

public class Meteor_CS : MonoBehaviour
{
    public const float TIME_TO_START = 2f;

    public Rigidbody2D body;
    public SpriteRenderer sprite;
    
    private float speed = 0;
    
    public GameObject explosion;
    private float velocityMin = -5.0f;
    private float velocityMax = -9.0f;
	// Use this for initialization
    private void Start()
    {
        // The warning is parented to the meteor, so it moves with it and is destroyed with it,
        // which also frees the warning's materials.
        GameObject warning = Instantiate(Resources.Load<GameObject>("MeteorWarning"), transform);
        warning.transform.localScale = Vector3.one;
        warning.transform.localPosition = Vector3.zero;  

        sprite.transform.DOScale(sprite.transform.localScale * 1.2f, 0.25f).SetLoops(-1, LoopType.Yoyo);

        // The two bounds are negative, so the value lies between -9 and -5 and becomes a downward
        // y-velocity.
        this.speed = Random.Range(velocityMin, velocityMax);
        // Two seconds matches the warning's fade time, so the meteor starts moving just as the
        // warning becomes fully visible.
        Invoke("StartMove", TIME_TO_START);
    }

    void StartMove()
    {
        // The pulse runs on the sprite's transform; killing it there stops it before the scale is
        // set to the fixed falling size.
        sprite.transform.DOKill();
        sprite.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        body.velocity = new Vector2(0, speed);
    }

    public float GetVelocity()
    {
        return this.speed;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon"))
        {
            Explode();
        }
    }

    public void Explode()
    {
        if (explosion != null)
        {
            GameObject meteorExpl = Instantiate(explosion, transform.position, explosion.transform.rotation);
            BombExplosion_CS bombScript = meteorExpl.GetComponent<BombExplosion_CS>();
            // MakeSafe is called before the explosion is activated, so its component is configured
            // before its own Awake or OnEnable logic runs.
            bombScript.MakeSafe();
            meteorExpl.SetActive(true);
            SFXManagerFatine_CS.Instance.Bomb();
        }

        Destroy(gameObject);
    }
}
