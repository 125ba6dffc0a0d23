/*
 * Bursts coin-like item prefabs out of this object when it starts, splitting a particle budget
 * evenly across the configured prefab types. Each copy is placed at the origin, given a random
 * spin, a random upward impulse and strong gravity, and set to fade, then moved under a shared
 * container found by name.
 */
using UnityEngine;

public class MoneyParticles_CS : MonoBehaviour {

    public ItemParticle_CS[] items;
    /// <summary>
    /// The budget is split with integer division, so 25 over 3 item types gives 8 each (24 in
    /// total), and more than 25 types gives none.
    /// </summary>
    public int maxMParticles = 25;
    private float force_x_min = -250;
    private float force_x_max = 250;
    private float force_y_min = 1000;
    private float force_y_max = 1400;
    private float force_rot_min = -10;
    private float force_rot_max = 10;

    private float fade_start = 1.5f;
    private float fade_lenght_min = 2f;
    private float fade_lenght_max = 2.5f;

	// Use this for initialization
	void Start () {
        Shot();
    }
	
    void Shot()
    {
        // The early return also keeps the division below from running on a length of zero.
        if (items.Length == 0)
        {
            return;
        }
        GameObject itemsContainer = GameObject.Find("MonyeParticlesContainer");
        int particlesPerItem = maxMParticles / items.Length;
        
        for (int t = 0; t < items.Length; t++)
        {
            for (int i = 0; i < particlesPerItem; i++)
            {
                // Spawning as a child places the copy at the emitter, so AddRelativeForce pushes
                // along the emitter's orientation.
                ItemParticle_CS item = Instantiate(items[t], transform);
                item.transform.localPosition = new Vector3(0, 0, 0);
                item.transform.localRotation = Quaternion.identity;

                item.gameObject.SetActive(true);

                // The fade starts after 1.5 seconds and lasts a random 2 to 2.5 seconds.
                item.SetFade(fade_start, Random.Range(fade_lenght_min, fade_lenght_max));

                item.GetComponent<Rigidbody2D>().AddTorque(Random.Range(force_rot_min, force_rot_max), ForceMode2D.Impulse);
                item.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(Random.Range(force_x_min, force_x_max), Random.Range(force_y_min, force_y_max)), ForceMode2D.Impulse);
                item.GetComponent<Rigidbody2D>().gravityScale = 100.0f;
                item.transform.SetSiblingIndex(100);
                item.transform.localScale = new Vector3(0.35f, 0.35f, 1);
                // Setting Transform.parent keeps the world position, so the particle stays where
                // it spawned while leaving the emitter's hierarchy.
                item.transform.parent = itemsContainer.transform; 

            }
        }
    }
	
}
