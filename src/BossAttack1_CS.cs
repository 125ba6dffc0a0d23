/*
 * Builds 14 bullets around the boss, alternating between two child containers that spin in
 * opposite directions, spreads them into outer and inner rings, then sets them pulsing. The outer
 * ring is released first and the inner ring 1.2 seconds later, each bullet aimed near the player
 * by its own Shoot coroutine. The callback runs 2 seconds after the last release.
 */
using System.Collections;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;
using UnityEngine;

public class BossAttack1_CS : BossAttack_CS
{
    int spreadCompleted;
    
    Transform container1;
    Transform container2;

    public override void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer)
    {
        container1 = new GameObject("Container1").transform;
        container2 = new GameObject("Container2").transform;

        container1.SetParent(transform);
        container2.SetParent(transform);

        container1.localPosition = Vector3.zero;
        container2.localPosition = Vector3.zero;

        _bullets = new EnemyBullet_CS[14];
        base.Initialize(bossBullet, bulletsContainer);
    }

    protected override IEnumerator Sequence(OnAttackComplete func)
    {
        _attackRunning = true;
        // Bullets are created fresh on each run, even ones under container1 and odd ones under
        // container2, and stay inactive until the spread.
        for (int i = 0; i < _bullets.Length; i++)
        {
            if (i % 2 == 0)
            {
                _bullets[i] = Instantiate(_bulletPrefab, container1);
            }
            else
            {
                _bullets[i] = Instantiate(_bulletPrefab, container2);
            }
            _bullets[i].name = "Bullet" + i;
            _bullets[i].Stop();
            _bullets[i].gameObject.SetActive(false);
            _bullets[i].transform.localPosition = Vector3.zero;
        }

        // 180 degrees every 0.5 seconds with incremental loops spins each container nonstop at 360
        // degrees per second, in opposite directions.
        container1.DORotate(new Vector3(0, 0, 180), 0.5f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        container2.DORotate(new Vector3(0, 0, -180), 0.5f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);

        for (int i = 0; i < _bullets.Length; i++)
        {
            var bullet = _bullets[i];

            bullet.gameObject.SetActive(true);
            bullet.transform.localPosition = Vector3.zero;
            // 360f/14 spaces the 14 bullets evenly around a full circle.
            var direction = Quaternion.Euler(0, 0, 360f / _bullets.Length * i) * Vector3.left * (i % 2 == 0 ? 1 : 0.6f);

            // Each bullet starts turned to its ring angle less 90 degrees, then turns a further
            // 90, even bullets one way and odd ones the other.
            if (i % 2 == 0)
            {
                bullet.transform.localRotation = Quaternion.Euler(0, 0, 360f / _bullets.Length * i - 90);
                bullet.transform.DOLocalRotate(new Vector3(0, 0, 90), 1).SetRelative().SetDelay(i * 0.15f);
            }
            else
            {
                bullet.transform.localRotation = Quaternion.Euler(0, 0, 360f / _bullets.Length * i - 90);
                bullet.transform.DOLocalRotate(new Vector3(0, 0, -90), 1).SetRelative().SetDelay(i * 0.15f);

            }

            // Starts are staggered 0.1 seconds apart, so bullet 13 starts at 1.3 seconds and ends
            // at 2.1.
            bullet.transform.DOLocalMove(direction, 0.8f).SetDelay(i * 0.1f).OnComplete(() =>
            {
                spreadCompleted += 1;
            });
        }

        // Waits until every spread tween has finished. spreadCompleted counts completed tweens.
        yield return new WaitUntil(() => spreadCompleted == _bullets.Length);

        for (int i = 0; i < _bullets.Length; i++)
        {
            // Each bullet pulses with no end between its radius and 70% to 90% of it, after a
            // random start delay.
            _bullets[i].transform.DOLocalMove(_bullets[i].transform.localPosition * Random.Range(0.7f, 0.9f), 0.5f).SetDelay(Random.value).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        spreadCompleted = 0;
        container1.DOKill();
        container1.DORotate(Vector3.zero, 1f).SetEase(Ease.Linear);
        for (int i = 0; i < _bullets.Length; i++)
        {
            if (i % 2 == 0)
            {
                var bullet = _bullets[i];
                // Killing the pulse leaves the outward push to 1.7 times the radius as the
                // bullet's only tween.
                bullet.transform.DOKill();
                var tweener = bullet.transform.DOLocalMove(bullet.transform.localPosition * 1.7f, 0.3f).SetEase(Ease.InOutQuad).SetDelay(i * 0.02f);
                // Shoot waits 0.3 seconds plus the same stagger, which matches the push's delay
                // plus length, so each bullet fires as its push ends.
                StartCoroutine(Shoot(tweener, bullet, i * 0.02f));
            }
        }

        yield return new WaitForSeconds(1.2f);
        spreadCompleted = 0;
        container2.DOKill();
        container2.DORotate(Vector3.zero, 1f).SetEase(Ease.Linear);
        for (int i = 0; i < _bullets.Length; i++)
        {
            if (i % 2 == 1)
            {
                var bullet = _bullets[i];
                bullet.transform.DOKill();
                // The inner ring pushes out to 3 times its radius, 0.6 becoming 1.8, just past the
                // outer ring's 1.7.
                var tweener = bullet.transform.DOLocalMove(bullet.transform.localPosition * 3, 0.3f).SetEase(Ease.InQuad).SetDelay(i * 0.02f);
                StartCoroutine(Shoot(tweener, bullet, i * 0.02f));
            }
        }

        // The flag drops before the 2-second wait, so Shoot can start another run before the
        // callback fires.
        _attackRunning = false;
        yield return new WaitForSeconds(2f);
        if (func != null)
        {
            func();
        }
    }
    void Pulse(EnemyBullet_CS bullet, Vector2 direction)
    {
        bullet.transform.DOLocalMove(direction * Random.Range(0.7f, 0.9f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }


    protected IEnumerator Shoot(Tweener tweener, EnemyBullet_CS bullet, float delay)
    {
        yield return new WaitForSeconds(0.3f + delay);
        // Killing the push and waiting for the kill leaves nothing moving the bullet when it
        // leaves its container.
        tweener.Kill();
        yield return tweener.WaitForKill();
        // Aims at the player's x shifted at random by up to 1 unit either way.
        var playerPos = new Vector3(_player.transform.position.x + Random.value * 2 - 1, _player.transform.position.y, 0);
        var direction = (playerPos - bullet.transform.position).normalized;
        // World position is kept on the move to the shared container, so the spinning container no
        // longer carries the bullet.
        bullet.transform.SetParent(_bulletsContainer, true);
        bullet.Shoot(-direction, 5, true);
    }

    public override void StopShooting()
    {
        StopAllCoroutines();

        // Destroys bullets still in the containers, then every stored one, released or not.
        foreach (Transform t in container1.transform)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in container2.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (var bullet in _bullets)
        {
            if (bullet != null)
            {
                Destroy(bullet.gameObject);
            }
        }

        // Spread tweens of destroyed bullets never complete, so their partial count is dropped.
        spreadCompleted = 0;
        _attackRunning = false;
    }
}
