/*
 * Runs one boss attack pattern. A stream of randomly tilted bullets comes from the boss centre
 * while two volleys leave the two side spawn points 2.2 s apart. Each side volley holds bullets
 * frozen at the spawn point and releases them in two timed groups. Sequence starts ShootFromCenter
 * by name so it can stop it by name about 6.4 s later (2 × 2.2 + 2). Sequence then calls the
 * completion callback. StopShooting cancels every pending coroutine and removes bullets that are
 * still parked on the spawn points.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Attacco del boss che consiste in una sequenza di proiettili rotanti statici, ed altri seguiti a più bassa velocità
/// </summary>
public class BossAttack3_CS : BossAttack_CS {

    /// <summary>
    /// Punto di fuoco sinistro del boss
    /// </summary>
    [SerializeField] private Transform _spawnPoint2;

    /// <summary>
    /// Punto di fuoco destro del boss
    /// </summary>
    [SerializeField] private Transform _spawnPoint3;

    public override void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer) {
        base.Initialize(bossBullet, bulletsContainer);
    }

    protected override IEnumerator Sequence(OnAttackComplete func) {
        _attackRunning = true;

        // Started by string so the StopCoroutine("ShootFromCenter") call below can find and stop
        // this same coroutine.
        StartCoroutine("ShootFromCenter");
        for (int i = 0; i < 2; i++) {
            ShootFromSpawnPoint(_spawnPoint2);
            ShootFromSpawnPoint(_spawnPoint3);
            yield return new WaitForSeconds(2.2f);
        }

        _attackRunning = false;
        // The flag is cleared before this wait, so the attack counts as finished while the centre
        // stream keeps firing for 2 more seconds.
        yield return new WaitForSeconds(2f);
        StopCoroutine("ShootFromCenter");        

        if (func != null) {
            func();
        }        
    }

    /// <summary>
    /// Spara 6 proiettili, 3 rotanti statici, e 3 seguiti
    /// </summary>
    /// <param name="spawnPoint"></param>
    private void ShootFromSpawnPoint(Transform spawnPoint) {
        // k picks the release group: group 0 fires at once and group 1 after k * 2 = 2 seconds.
        // Each group places three bullets at local x -0.2, 0, 0.2, tilted -3, 0, 3 degrees.
        for (int k = 0; k < 2; k++) {
            for (int i = 0; i < 3; i++) {
                EnemyBullet_CS bullet = Instantiate(_bulletPrefab, spawnPoint);
                // Bullets stay inactive and stopped while parented to the spawn point. Until Shoot
                // releases them they are invisible and follow the boss.
                bullet.gameObject.SetActive(false);
                bullet.Stop();
                bullet.transform.SetParent(spawnPoint);
                bullet.transform.localPosition = new Vector3(0.2f * (i - 1), 0);
                bullet.transform.Rotate(0, 0, 3 * (i - 1));
                StartCoroutine(Shoot(bullet, 3.8f, k * 2));

            }
        }
    }

    private IEnumerator ShootFromCenter() {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        // Fires 100 bullets 0.1 s apart. After bullets 0, 10, …, 90 there is an extra 0.7 s pause,
        // so the full run lasts about 17 s. Sequence stops it well before that.
        for (int i = 0; i < 100; i++) {
            EnemyBullet_CS bullet = Instantiate(_bulletPrefab, transform);
            bullet.transform.localPosition = Vector3.zero;
            // Random tilt in the range -2.5 to +2.5 degrees around the boss's up direction.
            bullet.transform.Rotate(new Vector3(0, 0, Random.value * 5 - 2.5f));
            // Reparented to the shared container at once, so bullets already fired do not move
            // with the boss.
            bullet.transform.SetParent(_bulletsContainer);
            bullet.Stop();
            bullet.gameObject.SetActive(true);

            StartCoroutine(Shoot(bullet, 4.5f, 0));
            
            if (i % 10 == 0) {
                yield return new WaitForSeconds(0.7f);
            }
            yield return delay;
        }
    }

    private IEnumerator Shoot(EnemyBullet_CS bullet, float velocity, float delay) {
        yield return new WaitForSeconds(delay);        
        // Moving the bullet to the container before activating it detaches it from the spawn
        // point. Afterwards StopShooting's spawn-point sweep no longer reaches it.
        bullet.transform.SetParent(_bulletsContainer);
        bullet.gameObject.SetActive(true);
        bullet.Shoot(bullet.transform.up, velocity, true);
    }

    public override void StopShooting() {
        // This also cancels the pending Shoot coroutines. Any bullets they would have released are
        // still children of the spawn points and are destroyed below.
        StopAllCoroutines();
        foreach (Transform t in _spawnPoint2.transform) {
            Destroy(t.gameObject); 
        }
        foreach (Transform t in _spawnPoint3.transform) {
            Destroy(t.gameObject);
        }
        _attackRunning = false;
    }
}
