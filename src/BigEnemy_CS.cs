/*
 * Drives a large enemy that drops in from above the screen and then trails an unparented pivot,
 * which zigzags across the upper screen through chained tweens. At random intervals a dive
 * coroutine stops the trailing and drops the body straight down, and Update ends each dive near
 * the bottom and schedules the next. Health scales with difficulty and level, and trigger contacts
 * add to hits, with CheckDeath run after each one. Game-over and boss-spawn events make it fly
 * upward and destroy itself.
 */
using System.Collections;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;
using UnityEngine;

public class BigEnemy_CS : Enemy_1_CS
{
    [SerializeField]
    private float _followVelocity;
    private BossHitParticlesPooling_CS _hitParticlesPooling;
    [SerializeField]
    private ParticleSystem _smokeParticles;

    /// <summary>
    /// World x at 90% of viewport width; the pivot swings between this x and its negation as
    /// direction flips.
    /// </summary>
    private float maxPosX;
    /// <summary>
    /// World y at 10% of viewport height; a dive ends once the enemy falls below it.
    /// </summary>
    private float minPosY;
    /// <summary>
    /// A quarter of maxPosX; each vertical pivot move covers 1 to 2 of these steps.
    /// </summary>
    private float deltaY;

    private int direction = 1;
    /// <summary>
    /// The tweens move this object rather than the enemy, and the enemy lerps after it, which
    /// smooths the path.
    /// </summary>
    private Transform _pivot;
    private bool _followPivot;
    private float _startLife;
    private float yMove;
    private Camera _camera;
    private Powerup_CS[] _powerups;
    private Powerup_CS _bulletUp;

    private float _soundDelay;
    /// <summary>
    /// Starts at MaxValue so the first Update plays the sound at once; Attack resets it the same
    /// way, so each dive also plays it.
    /// </summary>
    private float _soundDelta = float.MaxValue;

    private void Awake()
    {
        _camera = Camera.main;
    }

    protected override void SetBehaviour()
    {
        RandomizePowerups();
        _hitParticlesPooling = gameObject.AddComponent<BossHitParticlesPooling_CS>();
        _hitParticlesPooling.transform.SetParent(transform);

        // Both handlers are removed in OnDestroy, so the singletons do not call into a destroyed
        // enemy.
        GameController_CS.Instance.OnDeath += ExitFromScene;
        InGameLevelController_CS.Instance.OnBossSpawned += ExitFromScene;

        _pivot = new GameObject("BigEnemyPivot").transform;

        // Example with bossEnergy 60 and difficulty 2: (60 + 120) / 6 = 30, times 2 gives 60. At
        // level 12 or below, in Levels mode or in Endless before a first completion, this halves
        // to 30; levels 13 to 24 keep 75%, and higher levels keep the full value.
        _life = (GameController_CS.Instance.Data.bossEnergy + GameController_CS.Instance.Data.bossEnergy * InGameLevelController_CS.Instance.GetDifficulty()) / 6;
        _life = _life * InGameLevelController_CS.Instance.GetDifficulty();
        if (InGameLevelController_CS.Instance.ActualLevel <= 12)
        {
            if (GameController_CS.Instance.IsLevels || (GameController_CS.Instance.IsEndless && GameController_CS.Instance.EndlessCompletedTimes == 0))
            {
                _life = (int)(_life * 0.5f);
            }
        }
        else if (InGameLevelController_CS.Instance.ActualLevel <= 24)
        {
            if (GameController_CS.Instance.IsLevels || (GameController_CS.Instance.IsEndless && GameController_CS.Instance.EndlessCompletedTimes == 0))
            {
                _life = (int)(_life * 0.75f);
            }
        }
        // Bomb and Griffon hits scale to this health at spawn, not to what is left.
        _startLife = _life;

        // ActualLevel is 1-based here, so level 1 reads bosses[0].
        score = GameController_CS.Instance.Data.bosses[InGameLevelController_CS.Instance.ActualLevel - 1].score / 4;

        Vector2 limits = _camera.ViewportToWorldPoint(new Vector2(0.9f, 0.1f));
        minPosY = limits.y;
        maxPosX = limits.x;
        deltaY = maxPosX / 4;
        yMove = deltaY;

        Vector3 pos = _camera.ViewportToWorldPoint(new Vector2(Random.value, 1.2f));
        pos.z = 0;
        transform.position = pos;

        pos = _camera.ViewportToWorldPoint(new Vector2(Random.Range(0.1f, 0.9f), 0.8f));
        pos.z = 0;
        // The pivot is placed on the enemy only when the entry tween ends, so trailing starts from
        // that spot with no jump.
        transform.DOMove(pos, 2).OnComplete(() =>
        {
            _followPivot = true;
            _pivot.transform.position = transform.position;
            MoveHorizontal();
        });
        // Started by name so ExitFromScene can stop it with StopCoroutine("Attack"); the first
        // dive comes 3 to 8 seconds after setup.
        StartCoroutine("Attack", 3 + Random.value * 5);
        _soundDelay = Random.value * 2 + 2f;
    }

    /// <summary>
    /// A quarter of this level's boss score, indexed by ActualLevel - 1 as in SetBehaviour.
    /// </summary>
    public override int GetScore()
    {
        return GameController_CS.Instance.Data.bosses[InGameLevelController_CS.Instance.ActualLevel - 1].score / 4;
    }

    /// <summary>
    /// Adds frame time until the random delay passes, then plays the sound and picks the next delay
    /// of 3 to 5 seconds (the first is 2 to 4).
    /// </summary>
    private void PlaySFXEffects()
    {
        _soundDelta += Time.deltaTime;
        if (_soundDelta > _soundDelay)
        {
            _soundDelta = 0;
            _soundDelay = Random.value * 2 + 3f;
            SFXManagerFatine_CS.Instance.MiniBoss();
        }
    }


    void RandomizePowerups()
    {
        // One slot fewer than the list, so every slot is filled only when the list holds exactly
        // one BulletUp entry, which goes to _bulletUp.
        _powerups = new Powerup_CS[GameController_CS.Instance.Data.powerups.Length - 1];
        var index = 0;
        foreach (var p in GameController_CS.Instance.Data.powerups)
        {
            if (p.type != PowerupTypes.BulletUp)
            {
                _powerups[index] = p;
                index += 1;
            }
            else
            {
                _bulletUp = p;
            }
        }
        var rnd = new System.Random();
        rnd.Shuffle(_powerups);
    }

    void MoveHorizontal()
    {
        // Sends the pivot to the current side's x in 2 to 3 seconds, then chains MoveVertical; the
        // two call each other with no end until the pivot's tweens are killed.
        _pivot.DOMoveX(maxPosX * direction, 2 + Random.value * 1).OnComplete(MoveVertical);
    }

    void MoveVertical()
    {
        // The step is subtracted, so below mid-screen a negative step moves up and above 80%
        // height a positive one moves down; between them the last sign carries on. With deltaY 1,
        // y changes by 1 to 2 units.
        if (_pivot.position.y < _camera.ViewportToWorldPoint(new Vector3(0, 0.5f, 0)).y)
            yMove = -deltaY;
        else if (_pivot.position.y > _camera.ViewportToWorldPoint(new Vector3(0, 0.8f, 0)).y)
            yMove = deltaY;

        _pivot.transform.DOMoveY(_pivot.transform.position.y - (yMove + yMove * Random.value), 0.5f).OnComplete(() =>
        {
            direction *= -1;
            MoveHorizontal();
        });
    }


    /// <summary>
    /// Smoke shows for 0.7 seconds as a warning before trailing stops and the body falls at 6 units
    /// per second.
    /// </summary>
    private IEnumerator Attack(float delay)
    {
        yield return new WaitForSeconds(delay);
        _smokeParticles.Play();

        yield return new WaitForSeconds(0.7f);
        _soundDelta = float.MaxValue;
        _followPivot = false;
        body.velocity = Vector2.down * 6;
        yield break;
    }


    private void Update()
    {
        if (_followPivot)
            transform.position = Vector3.Lerp(transform.position, _pivot.transform.position, Time.deltaTime * _followVelocity);
        else
        {
            if (transform.position.y < minPosY)
            {
                body.velocity = Vector2.zero;
                _followPivot = true;
                _smokeParticles.Stop();
                // Each landing schedules the next dive in 3 to 8 seconds, so dives repeat.
                StartCoroutine("Attack", 3 + Random.value * 5);
            }
        }
        PlaySFXEffects();
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            SFXManagerFatine_CS.Instance.EnemyHit();
            var bullet = other.gameObject.GetComponent<PlayerBullet_CS>();
            _hitParticlesPooling.ActivateBossHitParticle(transform.position);
            // Damage is scaled and rounded up: damage 1 with multiplier 1.5 adds 2.
            hits += Mathf.CeilToInt(bullet.GetDamage() * GameController_CS.Instance.PowerMultiplier);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("BombExplosion"))
        {
            SFXManagerFatine_CS.Instance.EnemyHit();

            // With 60 starting health, a bomb adds 6 and a Griffon hit adds 9 (15%).
            hits += (int)(_startLife * 0.1f);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            // Hitting the floor ends the combo on the controller above and removes both the parent
            // object and this one.
            GetComponentInParent<InGameLevelController_CS>().StopCombo();
            Destroy(transform.parent.gameObject);
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            SFXManagerFatine_CS.Instance.EnemyHit();
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon"))
        {
            SFXManagerFatine_CS.Instance.EnemyHit();
            hits += (int)(_startLife * 0.15f);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Shield"))
        {
            SFXManagerFatine_CS.Instance.EnemyHit();
        }
        CheckDeath();
    }

    protected override void SpawnPowerUp()
    {
        // The flag is set only after a player is found, so a call with no player leaves the drop
        // for a later call.
        if (!powerupShooted)
        {
            var player = Player_CS.Instance;
            if (player == null)
                return;
            powerupShooted = true;

            // The bullet upgrade drops on its own, besides the loop's pick, whenever bullets are
            // below their maximum.
            if (!GameController_CS.instance.IsBulletsMax())
            {
                var bulletUp = Instantiate(_bulletUp, transform.position, Quaternion.identity);
                bulletUp.gameObject.SetActive(true);
            }

            // Spawns the first powerup in shuffled order that applies: Magnet is skipped once
            // bought, Shield while the player's shield is on, and a double shot is always taken,
            // so at most one drops here.
            foreach (var prefab in _powerups)
            {
                if (prefab.type == PowerupTypes.Magnet)
                {
                    if (InAppManager_CS.Instance.PurchasedManager.IsMagnetBought)
                    {
                        continue;
                    }
                    var powerup = Instantiate(prefab, transform.position, Quaternion.identity);
                    powerup.gameObject.SetActive(true);
                    break;
                }
                else if (prefab.type == PowerupTypes.BulletUp)
                {
                    if (GameController_CS.Instance.IsBulletsMax())
                    {
                        continue;
                    }
                    var powerup = Instantiate(prefab, transform.position, Quaternion.identity);
                    powerup.gameObject.SetActive(true);
                    break;
                }
                else if (prefab.type == PowerupTypes.BulletDouble)
                {
                    var powerup = Instantiate(prefab, transform.position, Quaternion.identity);
                    powerup.gameObject.SetActive(true);
                    break;
                }
                else if (prefab.type == PowerupTypes.Shield)
                {
                    if (player.IsShieldActive)
                    {
                        continue;
                    }
                    var powerup = Instantiate(prefab, transform.position, Quaternion.identity);
                    powerup.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops all motion and flies off the top of the screen. Disabling the component stops Update,
    /// and stopping the waiting dive leaves no more pivot following or dives.
    /// </summary>
    void ExitFromScene()
    {
        StopCoroutine("Attack");
        body.velocity = Vector2.zero;
        _smokeParticles.Stop();
        _followPivot = false;
        // The zigzag tweens are killed first so their callbacks stop chaining on the pivot before
        // it is destroyed.
        _pivot.DOKill();
        Destroy(_pivot.gameObject);
        enabled = false;
        // The tween runs even though the component is disabled and heads to viewport x 0 at height
        // 1.2, above the screen.
        transform.DOMove(_camera.ViewportToWorldPoint(new Vector3(0, 1.2f, 0)), 3).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnDeath -= ExitFromScene;
        InGameLevelController_CS.Instance.OnBossSpawned -= ExitFromScene;
    }
}
