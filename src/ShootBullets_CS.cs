/*
 * Fires bullets from this object at a fixed rate while the component is enabled. Awake starts it
 * disabled, and Enable and Disable switch both the component, which stops Update, and the attached
 * camera. The bullet prefab comes from the resource data's bullet waves, picked by the game
 * controller's Bullet index.
 */
using UnityEngine;

public class ShootBullets_CS : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    float shootIntervalCounter = 0f;
    float shootInterval = 0.2f;

    float bulletHight = 0.5f;

    private GameObject[] BulletWaves { get { return G_CS.ResoucesData.bulletWaves; } }
    private int Bullet { get { return GameController_CS.Instance.Bullet; } }

    private void Awake()
    {
        Disable();
    }

    private void Update()
    {
        Shoot();
    }

    public void Enable()
    {
        enabled =  true;
        _camera.enabled = true;
    }

    public void Disable()
    {
        enabled = false;
        _camera.enabled = false;
    }

    public void Shoot()
    {
        shootIntervalCounter += Time.deltaTime;
        // The counter resets to zero rather than subtracting the interval, so leftover time is
        // dropped. A frame reaching 0.23 s fires, and the next shot waits a full 0.2 s more; at
        // most one shot is fired per frame.
        if (shootIntervalCounter >= shootInterval)
        {
            shootIntervalCounter = 0f;
            // Spawns bulletHight units above the object; Bullet must be a valid index into
            // BulletWaves.
            ShotABullet(BulletWaves[Bullet], new Vector2(transform.position.x, transform.position.y + bulletHight));
        }
    }

    private void ShotABullet(GameObject bulletPrefab, Vector2 position)
    {
        GameObject bullet = Instantiate(bulletPrefab, position, transform.rotation);

        bullet.GetComponent<PlayerBullets_CS>().SetVelocity(4.5f);
        bullet.SetActive(true);
    }
}
