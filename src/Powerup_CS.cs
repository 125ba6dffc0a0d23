/*
 * A falling pickup of a given type that gets a random upward launch on start. When a player
 * exists, its sideways part points toward the parent's origin: negative local x moves right,
 * otherwise left. Without a player it can go either way. Touching the Floor layer removes it, and
 * touching Player spawns the effect, plays a sound and removes it.
 */
using UnityEngine;

public class Powerup_CS : MonoBehaviour {

	public PowerupTypes type;
	public Rigidbody2D body;
	public GameObject explosion;
	float startVspeed = 1.5f;
	float velcity = 4f;
	public int value = 1;
	
	void Start () {

		player = Player_CS.Instance;

		if(player != null)
		{
			if(transform.localPosition.x < 0)
			{
				body.velocity = new Vector2(Random.Range(0,startVspeed), Random.Range(1f,2f));
			}
			else
			{
				body.velocity = new Vector2(Random.Range(-startVspeed,0), Random.Range(1f,2f));
			}
		}
		else
		{	
			body.velocity = new Vector2(Random.Range(-startVspeed, startVspeed), Random.Range(1f,2f));
		}
	}
	
	private Player_CS player;
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
		{
			Destroy(gameObject);
		}
		else
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			GameObject effect = Instantiate(explosion, transform.position, explosion.transform.rotation);
			effect.SetActive(true);
			SFXManagerFatine_CS.Instance.PowerUp();
			Destroy(gameObject);
		}
	}
}
