/*
 * Spawns up to six configurable bullets as children of this object when play starts, then removes
 * the object once none are left. Each slot pairs a bullet object with a damage override, a
 * horizontal speed and a local offset, and an empty slot is skipped. The class also runs in edit
 * mode, so there Start does nothing. Update instead keeps total equal to the summed damage of the
 * filled slots for the inspector, using the same sum as GetBulletPower.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class PlayerBullets_CS : MonoBehaviour {

	[Header("BULLET 1 ****************************************************")]
	public PlayerBullet_CS bullet_1;
	public int bullet_1_damage;
	public float bullet_1_velocity_x;
	public Vector2 bullet_1_Pos;

	[Header("BULLET 2 ****************************************************")]
	public PlayerBullet_CS bullet_2;
	public int bullet_2_damage;
	public float bullet_2_velocity_x;
	public Vector2 bullet_2_Pos;

	[Header("BULLET 3 ****************************************************")]
	public PlayerBullet_CS bullet_3;
	public int bullet_3_damage;
	public float bullet_3_velocity_x;
	public Vector2 bullet_3_Pos;

	[Header("BULLET 4 ****************************************************")]
	public PlayerBullet_CS bullet_4;
	public int bullet_4_damage;
	public float bullet_4_velocity_x;
	public Vector2 bullet_4_Pos;

	[Header("BULLET 5 ****************************************************")]
	public PlayerBullet_CS bullet_5;
	public int bullet_5_damage;
	public float bullet_5_velocity_x;
	public Vector2 bullet_5_Pos;

	[Header("BULLET 6 ****************************************************")]
	public PlayerBullet_CS bullet_6;
	public int bullet_6_damage;
	public float bullet_6_velocity_x;
	public Vector2 bullet_6_Pos;

	[Header("TOTAL ****************************************************")]
	public int total;

	// Use this for initialization
	void Start () 
	{
		// With ExecuteInEditMode, Start also runs when the scene opens in the editor, and
		// returning here keeps clones out of the edited scene.
		if (!Application.isPlaying) 
		{
			return;
		}
		
		if (bullet_1 != null) 
		{
			// Parenting the clone to this transform makes localPosition an offset from this
			// object, and Update's child count depends on it.
			PlayerBullet_CS bullet_1_Clone = Instantiate(bullet_1, transform);
			bullet_1_Clone.transform.localPosition = bullet_1_Pos;

			// A damage of 0 or less keeps the damage the clone already has. velocity_x below is
			// always written, so a value of 0 is set as is.
			if (bullet_1_damage > 0)
				bullet_1_Clone.damage = bullet_1_damage;

			bullet_1_Clone.velocity_x = bullet_1_velocity_x;
			bullet_1_Clone.MultiplyPower(1.1f);
		}

		if (bullet_2 != null) 
		{
			PlayerBullet_CS bullet_2_Clone = Instantiate(bullet_2, transform);
			bullet_2_Clone.transform.localPosition = bullet_2_Pos;

			if (bullet_2_damage > 0)
				bullet_2_Clone.damage = bullet_2_damage;

			bullet_2_Clone.velocity_x = bullet_2_velocity_x;
			bullet_2_Clone.MultiplyPower(1.1f);
		}

		if (bullet_3 != null) 
		{
			PlayerBullet_CS bullet_3_Clone = Instantiate(bullet_3, transform);
			bullet_3_Clone.transform.localPosition = bullet_3_Pos;

			if (bullet_3_damage > 0)
				bullet_3_Clone.damage = bullet_3_damage;

			bullet_3_Clone.velocity_x = bullet_3_velocity_x;
			bullet_3_Clone.MultiplyPower(1.1f);
		}

		if (bullet_4 != null) 
		{
			PlayerBullet_CS bullet_4_Clone = Instantiate(bullet_4, transform);
			bullet_4_Clone.transform.localPosition = bullet_4_Pos;

			if (bullet_4_damage > 0)
				bullet_4_Clone.damage = bullet_4_damage;

			bullet_4_Clone.velocity_x = bullet_4_velocity_x;
			bullet_4_Clone.MultiplyPower(1.1f);
		}

		if (bullet_5 != null) 
		{
			PlayerBullet_CS bullet_5_Clone = Instantiate(bullet_5, transform);
			bullet_5_Clone.transform.localPosition = bullet_5_Pos;

			if (bullet_5_damage > 0)
				bullet_5_Clone.damage = bullet_5_damage;

			bullet_5_Clone.velocity_x = bullet_5_velocity_x;
			bullet_5_Clone.MultiplyPower(1.1f);
		}

		if (bullet_6 != null) 
		{
			PlayerBullet_CS bullet_6_Clone = Instantiate(bullet_6, transform);
			bullet_6_Clone.transform.localPosition = bullet_6_Pos;

			if (bullet_6_damage > 0)
				bullet_6_Clone.damage = bullet_6_damage;

			bullet_6_Clone.velocity_x = bullet_6_velocity_x;
			bullet_6_Clone.MultiplyPower(1.1f);
		}
	}

	/// <summary>
	/// Writes velocity_y on the assigned bullet objects themselves, not on the clones Start made,
	/// and skips empty slots.
	/// </summary>
	public void SetVelocity(float velocity)
	{
		if (bullet_1 != null)
		{
			bullet_1.velocity_y = velocity;
		}

		if (bullet_2 != null)
		{
			bullet_2.velocity_y = velocity;
		}

		if (bullet_3 != null)
		{
			bullet_3.velocity_y = velocity;
		}

		if (bullet_4 != null)
		{
			bullet_4.velocity_y = velocity;
		}

		if (bullet_5 != null)
		{
			bullet_5.velocity_y = velocity;
		}

		if (bullet_6 != null)
		{
			bullet_6.velocity_y = velocity;
		}
	}

	/// <summary>
	/// Adds the configured damage of each filled slot, ignoring Start's greater-than-zero rule and
	/// MultiplyPower. With bullet_1_damage 10, bullet_2_damage 0, and bullet_3 empty but
	/// bullet_3_damage 5, the result is 10.
	/// </summary>
	public int GetBulletPower()
	{
		return (bullet_1 != null ? bullet_1_damage : 0) + 
				(bullet_2 != null ? bullet_2_damage : 0) + 
				(bullet_3 != null ? bullet_3_damage : 0) + 
				(bullet_4 != null ? bullet_4_damage : 0) + 
				(bullet_5 != null ? bullet_5_damage : 0) + 
				(bullet_6 != null ? bullet_6_damage : 0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!Application.isPlaying)
		{
			total = (bullet_1 != null ? bullet_1_damage : 0) + (bullet_2 != null ? bullet_2_damage : 0) + (bullet_3 != null ? bullet_3_damage : 0) + (bullet_4 != null ? bullet_4_damage : 0) + (bullet_5 != null ? bullet_5_damage : 0) + (bullet_6 != null ? bullet_6_damage : 0);
			return;
		}
		
		// The children are the bullets spawned in Start, so zero children means all of them are
		// gone. With no slot filled this is already true on the first frame, and the object
		// removes itself at once.
		if (gameObject.transform.childCount == 0)
		{
			Destroy(gameObject);
		}		
    }
}
