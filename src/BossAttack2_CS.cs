/*
 * Shoots bursts from three serialized spawn points in turn, re-aiming two of them at the player
 * before each burst, and repeats this cycle twice with 1.7 seconds between bursts. Each burst
 * queues six bullets, and the callback runs 2 seconds after the last burst.
 */
using System.Collections;
using UnityEngine;

public class BossAttack2_CS : BossAttack_CS
{
    [SerializeField]
    private Transform _spawnPoint1;
    [SerializeField]
    private Transform _spawnPoint2;
    [SerializeField]
    private Transform _spawnPoint3;

    public override void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer)
    {
        base.Initialize(bossBullet, bulletsContainer);
    }

    protected override IEnumerator Sequence(OnAttackComplete func)
    {
        _attackRunning = true;
        var delay = new WaitForSeconds(1.7f);
        for (int i = 0; i < 2; i++)
        {
            var direction = _player.position - _spawnPoint2.position;
            // The angle Atan2(dx, -dy) turns the point's up axis to the negated offset toward the
            // player, and bullets fire along their own up axis.
            _spawnPoint2.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg);
            ShootFromSpawnPoint(_spawnPoint2);

            yield return delay;

            direction = _player.position - _spawnPoint3.position;
            _spawnPoint3.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg);
            ShootFromSpawnPoint(_spawnPoint3);

            yield return delay;

            // The middle point is never re-aimed and fires along its current rotation.
            ShootFromSpawnPoint(_spawnPoint1);

            yield return delay;
        }
        _attackRunning = false;
        yield return new WaitForSeconds(2f);
        if (func != null)
        {
            func();
        }
    }

    void ShootFromSpawnPoint(Transform spawnPoint)
    {
        // Two volleys of three bullets, fired at 0 and 1 seconds, with x offsets of -0.2, 0 and
        // 0.2 and tilts of -17, 0 and 17 degrees.
        for (int i = 0; i < 2; i++)
        {
            for (var j = 0; j < 3; j++)
            {
                var bullet = Instantiate(_bulletPrefab, spawnPoint);
                bullet.Stop();
                bullet.gameObject.SetActive(false);
                bullet.transform.localPosition = new Vector3(0.2f * (j - 1), 0, 0);
                bullet.transform.localRotation = Quaternion.Euler(0, 0, 17 * (j - 1));
                StartCoroutine(Shoot(bullet, i));
            }
        }
    }

    IEnumerator Shoot(EnemyBullet_CS bullet, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Reparenting keeps world rotation, so the tilt and the spawn point's aim carry into the
        // shot direction.
        bullet.transform.SetParent(_bulletsContainer);
        bullet.gameObject.SetActive(true);
        bullet.Shoot(bullet.transform.up, 4, true);
    }

    public override void StopShooting()
    {
        StopAllCoroutines();

        // Only bullets still waiting under the spawn points are destroyed; released ones sit in
        // the shared container.
        foreach (Transform t in _spawnPoint1.transform)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in _spawnPoint2.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in _spawnPoint3.transform)
        {
            Destroy(t.gameObject);
        }

        _attackRunning = false;
    }
}
