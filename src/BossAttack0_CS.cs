/*
 * Fires two rounds of bullet waves from just below the boss. Each round picks one of three
 * patterns, fires 4 to 7 waves 0.15 seconds apart, then waits 2 seconds, and the callback runs 0.5
 * seconds after the rounds end.
 */
using System.Collections;
using DG.Tweening;
using Random = UnityEngine.Random;
using UnityEngine;

public class BossAttack0_CS : BossAttack_CS
{
    int _bulletsWaveNum;

    public override void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer)
    {
        _bullets = new EnemyBullet_CS[36];
        base.Initialize(bossBullet, bulletsContainer);
    }

    protected override IEnumerator Sequence(OnAttackComplete func)
    {
        _attackRunning = true;
        for (int i = 0; i < 2; i++)
        {
            // Integer Range excludes its top, giving patterns 1 to 3 and 4 to 7 waves. Waves read
            // this shared field when invoked; the last one fires at 6 × 0.15 = 0.9 s, inside the
            // 2-second wait, so each round keeps one pattern.
            _bulletsWaveNum = Random.Range(1,4);
            var bulletsNum = Random.Range(4, 8);
            for (var j = 0; j < bulletsNum; j++)
            {
                Invoke("ShotABulletWave", j * 0.15f);
            }
            yield return new WaitForSeconds(2f);
        }
        _attackRunning = false;
        yield return new WaitForSeconds(0.5f);
        if (func != null)
        {
            func();
        }
    }


    /// <summary>
    /// Pattern 1 is one bullet 0.85 below the boss, and 2 is a pair 0.25 to either side. Pattern 3
    /// is a centre bullet 0.85 below with two more 0.35 out and 0.55 below.
    /// </summary>
    void ShotABulletWave()
    {
        Vector3 pos;
        float sqYMove = 0.85f;
        float alignYMove = 0.55f;
        var alignXMove = 0.25f;
        var sqXMove = 0.35f;
        switch (_bulletsWaveNum)
        {
            case 1:
                pos = new Vector3(transform.position.x, transform.position.y - sqYMove, transform.position.z);
                ShotABullet(pos);
                break;
            case 2:
                pos = new Vector3(transform.position.x + alignXMove, transform.position.y - sqYMove, transform.position.z);
                ShotABullet(pos);

                pos = new Vector3(transform.position.x - alignXMove, transform.position.y - sqYMove, transform.position.z);
                ShotABullet(pos);
                break;
            case 3:
                pos = new Vector3(transform.position.x + sqXMove, transform.position.y - alignYMove, transform.position.z);
                ShotABullet(pos);

                pos = new Vector3(transform.position.x, transform.position.y - sqYMove, transform.position.z);
                ShotABullet(pos);

                pos = new Vector3(transform.position.x - sqXMove, transform.position.y - alignYMove, transform.position.z);
                ShotABullet(pos);
                break;
            default:
                pos = new Vector3(transform.position.x, transform.position.y - sqYMove, transform.position.z);
                ShotABullet(pos);
                break;
        }
    }

    void ShotABullet(Vector3 pos)
    {
        GameObject go = Instantiate(_bulletPrefab.gameObject, pos, Quaternion.identity);
        go.transform.SetParent(_bulletsContainer);
        // Each bullet is a fresh copy placed under the shared container, with a sound played per
        // shot.
        go.SetActive(true);
        SFXManagerFatine_CS.Instance.EnemyHit();
    }


    public override void StopShooting()
    {
        // Stopping the coroutine means the callback never fires, and CancelInvoke drops waves
        // already queued.
        base.StopAllCoroutines();
        CancelInvoke("ShotABulletWave");
        _attackRunning = false;
    }
}
