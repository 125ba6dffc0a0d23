/*
 * Base for boss attack patterns: Initialize stores the bullet prefab, bullet container and player
 * transform, and must run before Shoot, because each subclass Sequence uses them. Shoot ignores
 * calls while _attackRunning is set, and each Sequence sets and clears that flag and then calls
 * the callback.
 */
using UnityEngine;
using System.Collections;

public abstract class BossAttack_CS : MonoBehaviour
{
    [SerializeField]
    protected EnemyBullet_CS _bullet;

    public delegate void OnAttackComplete();
    protected Transform _player;

    protected EnemyBullet_CS _bulletPrefab;
    protected Transform _bulletsContainer;

    protected EnemyBullet_CS[] _bullets;
    protected bool _attackRunning;

    public virtual void Initialize(EnemyBullet_CS bossBullet, Transform bulletsContainer)
    {
        _bulletPrefab = bossBullet;
        _bulletsContainer = bulletsContainer;
        _player = Player_CS.Instance.transform;
    }
    
    public void Shoot(OnAttackComplete func)
    {
        if (_attackRunning)
        {
            return;
        }
        StartCoroutine(Sequence(func));
    }

    protected abstract IEnumerator Sequence(OnAttackComplete func);

    public abstract void StopShooting();
}
