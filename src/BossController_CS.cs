/*
 * Drives a boss. On Initialize it scales its life by difficulty and level, then subscribes to the
 * level controller's continue and player-death events. BaseInit starts the idle animations, picks
 * two attacks from the shared attack list using the level number as seed, and schedules movement
 * and the first attack. Shoot then chains itself: each attack gets Shoot as its completion
 * callback, so attacks keep alternating at random until play stops. Trigger hits add to _hits, and
 * CheckDeath either scales the energy bar or runs the death sequence once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Gestisce l'IA del boss, il suo movimento e gli attacchi
/// </summary>
public class BossController_CS : MonoBehaviour
{
    /// <summary>
    /// Raised on every trigger contact that is not skipped for a dead player. It can pass 0 when
    /// the collider's layer matches no damage source.
    /// </summary>
    public Action<int> OnHit;

    [SerializeField]
    int _world;
    public Rigidbody2D body;
    /// <summary>
    /// Total life after Initialize's scaling. Damage is stored separately in _hits, so HP and
    /// BossLife derive from both.
    /// </summary>
    public long _life;
    protected long _hits;
    public int score;
    public SpriteRenderer sprite;
    public GameObject explosion;
    public Transform energyBar;
    public EnemyBullet_CS[] enemyBullets;
    protected bool coinsShooted;
    public GameObject[] coins;
    protected BossHitParticlesPooling_CS hitParticlesPooling;


    /// <summary>
    /// Two attack slots, both filled in BaseInit from the shared attack list.
    /// </summary>
    protected BossAttack_CS[] _bossAttack = new BossAttack_CS[2];

    private Vector3 spriteOriginalScale;
    private float velcity = -6;
    private bool _shooting = true;

    protected GameObject bossAir;
    protected Transform bossBulletsContainer;
    protected bool death;
    private int bulletsWaveNum = 1;
    private int bulletType;


    /// <summary>
    /// Boolean di Shooting
    /// </summary>
    public bool IsShooting
    {
        get
        {
            return _shooting;
        }
    }

    protected InGameLevelController_CS inGameLevelController;
    protected EndLevelCoins_CS endLevelCoins;

    /// <summary>
    /// Time of the last griffon-gauge increase from a bullet hit. It limits that increase to one
    /// every 0.2 s.
    /// </summary>
    protected float griffonIncreaseTimestamp;
    protected bool _isInitialized;


    /// <summary>
    /// Ritorna la vita del boss
    /// </summary>
    public long HP
    {
        get
        {
            return _life - _hits;
        }
    }

    /// <summary>
    /// Mondo di appartenenza
    /// </summary>
    public int World
    {
        get
        {
            return _world;
        }
    }

    void Start()
    {
        Initialize();
    }

    public virtual void Initialize()
    {
        // Initialize may be called by other code before Start. The flag keeps the events from
        // being subscribed twice and the boss from being set up twice.
        if (_isInitialized)
            return;
        _isInitialized = true;

        GameObject coinsHolder = GameObject.Find("EndLevelCoins");
        if (coinsHolder == null)
        {
            Debug.LogError("EndLevelCoins non trovato");
        }
        else
        {
            endLevelCoins = coinsHolder.GetComponent<EndLevelCoins_CS>();
        }
        endLevelCoins.InstantiateEndLevelCoins(coins);

        // With difficulty 2 and base life 100: 100 + 100 × 2 = 300, then 300 × 2 = 600.
        _life = _life + _life * InGameLevelController_CS.Instance.GetDifficulty();
        _life = _life * InGameLevelController_CS.Instance.GetDifficulty();

        // Levels up to 12 halve life and levels up to 24 take 75%. This applies only in levels
        // mode or on the first endless run; later endless runs keep full life.
        if (InGameLevelController_CS.Instance.ActualLevel <= 12 &&
            (GameController_CS.Instance.IsLevels ||
            (GameController_CS.Instance.IsEndless && GameController_CS.Instance.EndlessCompletedTimes == 0)))
        {
            _life = (long)(_life * .5f);
        }
        else if (InGameLevelController_CS.Instance.ActualLevel <= 24 &&
        (GameController_CS.Instance.IsLevels ||
        (GameController_CS.Instance.IsEndless && GameController_CS.Instance.EndlessCompletedTimes == 0)))
        {
            _life = (long)(_life * .75f);
        }

        InGameLevelController_CS.Instance.OnContinue += RestartShooting;
        InGameLevelController_CS.Instance.OnPlayerDeath += StopShooting;

        BaseInit(InGameLevelController_CS.Instance.ActualLevel);
    }

    /// <summary>
    /// Funzione per l'inizializzazione del boss.
    /// </summary>
    protected void BaseInit(int randomSeed)
    {
        hitParticlesPooling = gameObject.AddComponent<BossHitParticlesPooling_CS>();

        griffonIncreaseTimestamp = Time.time;
        sprite.transform.DOScale(sprite.transform.localScale.x * 0.95f, UnityEngine.Random.Range(0.6f, 0.8f)).SetLoops(-1, LoopType.Yoyo);
        transform.DOLocalMoveY(2.8f, 2, false).SetDelay(3.5f);
        sprite.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite.sprite;
        bossAir = GameObject.Find("BossAir");
        bossAir.transform.localPosition = new Vector3(0, 3.67f, 0);
        bossAir.GetComponent<BossAir_CS>().StartAir();

        // Seeded with the level number, so a given level always draws the same pair of attacks.
        System.Random rnd = new System.Random(randomSeed);
        BossAttack_CS[] attackList = GameController_CS.Instance.Data.bossAttaks;
        int index = rnd.Next(0, attackList.Length);
        _bossAttack[0] = Instantiate(attackList[index], transform);

        int index2 = rnd.Next(0, attackList.Length);
        // On a clash the index moves forward by an offset from 1 to Length - 2 and wraps. For
        // example, with Length 4, a clash at 2 becomes 3 or 0.
        if (index2 == index)        
            index2 = (index2 + rnd.Next(1, attackList.Length - 1)) % attackList.Length;        
        
        _bossAttack[1] = Instantiate(attackList[index2], transform);

        bossBulletsContainer = new GameObject("BossBulletContainer").transform;
        _bossAttack[0].transform.SetParent(transform);
        _bossAttack[0].transform.localPosition = Vector3.zero;
        _bossAttack[0].Initialize(enemyBullets[0], bossBulletsContainer);
        _bossAttack[1].transform.SetParent(transform);
        _bossAttack[1].transform.localPosition = Vector3.zero;
        _bossAttack[1].Initialize(enemyBullets[1], bossBulletsContainer);

        // Both are delayed so they begin around the 3.5 s delay of the entry tween above.
        Invoke("NewPos", 3);
        Invoke("Shoot", 3.5f);
    }

    /// <summary>
    /// Assegna un controller al boss
    /// </summary>
    /// <param name="controller">le informazioni del controller</param>
    public void SetController(InGameLevelController_CS controller)
    {
        inGameLevelController = controller;
    }

    /// <summary>
    /// sceglie l'attacco del boss.
    /// </summary>
    private void Shoot()
    {
        // Returning here ends the Shoot chain. StartShooting restarts it.
        if (!GameController_CS.Instance.IsPlaying())
        {
            return;
        }
        int index = UnityEngine.Random.value > 0.5f ? 0 : 1;
        // Passing Shoot as the completion callback makes the next attack start when this one
        // finishes.
        _bossAttack[index].Shoot(Shoot);
        SFXManagerFatine_CS.Instance.BossRoar();
    }

    /// <summary>
    /// Sposta casualmente il boss tra le coordinate nello spazio di gioco
    /// </summary>
    void NewPos()
    {

        transform.DOLocalMove(new Vector2(UnityEngine.Random.Range(-2.5f, 2.5f), UnityEngine.Random.Range(3.2f, 2.2f)), UnityEngine.Random.Range(1f, 2f));
        Invoke("NewPos", UnityEngine.Random.Range(0.5f, 1f));
    }

    /// <summary>
    /// Trigger con il player bullets, colpito dalla bomba o dal griffone
    /// </summary>
    /// <param name="other">bullet collider2D</param>
    void OnTriggerEnter2D(Collider2D other)
    {
        // While the player is dead, contacts are ignored entirely: no damage and no OnHit.
        if (Player_CS.Instance != null && !Player_CS.Instance.IsPlayerAlive) return;

        int damage = 0;
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            SFXManagerFatine_CS.Instance.EnemyHit();
            PlayerBullet_CS bullet = other.gameObject.GetComponent<PlayerBullet_CS>();
            // Damage is the bullet damage times the power multiplier, rounded up. For example, 3 ×
            // 1.5 = 4.5 becomes 5.
            damage = Mathf.CeilToInt(bullet.GetDamage() * GameController_CS.Instance.PowerMultiplier);
            // Gauge gain and hit particles are throttled to one every 0.2 s. Damage is still
            // applied for every bullet.
            if (Time.time - griffonIncreaseTimestamp > 0.2f)
            {
                GriffonManager_CS.Instance.IncreaseLevel(GriffonManager_CS.Instance.MaxLevel / 100f);
                griffonIncreaseTimestamp = Time.time;
                GriffonManager_CS.Instance.SpawnParticle(transform.position);
                hitParticlesPooling.ActivateBossHitParticle(other.transform.position + Vector3.up * .15f);
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("BombExplosion"))
        {
            damage = 20;
            SFXManagerFatine_CS.Instance.EnemyHit();
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon"))
        {
            damage = GetGriffinDamage();
            SFXManagerFatine_CS.Instance.EnemyHit();
        }
        if (OnHit != null)
        {
            OnHit(damage);
        }
        _hits += damage;
        CheckDeath();
    }

    protected virtual int GetGriffinDamage()
    {
        // 15% of total life, rounded up. With life 600 each griffon contact deals 90, so seven
        // contacts kill.
        return Mathf.CeilToInt(_life * 0.15f);
    }

    /// <summary>
    /// Controlla se il boss deve morire
    /// </summary>
    protected virtual void CheckDeath()
    {
        // The death flag keeps a second lethal trigger before Destroy takes effect from rewarding
        // and destroying again.
        if (!death)
        {
            if (_hits >= _life)
            {
                death = true;
                if (explosion != null)
                {
                    GameObject explode = Instantiate(explosion, transform.position, explosion.transform.rotation);
                    explode.SetActive(true);
                }
                if (!coinsShooted)
                {
                    endLevelCoins.EnableCoins(transform.position);
                }

                SFXManagerFatine_CS.Instance.BossDeath();

                inGameLevelController.BossDeath(score);
                StopAllCoroutines();
                Destroy(bossBulletsContainer.gameObject);
                Destroy(this.gameObject);
            }
            else
            {
                // Remaining fraction equals 1 - hits / life. For example, 150 hits on 600 life
                // scales the bar to 0.75.
                float perc = 1f - (1 / (float)_life) * _hits;
                energyBar.localScale = new Vector3(perc, energyBar.localScale.y, energyBar.localScale.z);
            }
        }
    }

    /// <summary>
    /// Assegna la vita al boss
    /// </summary>
    /// <param name="life"></param>
    public void SetLife(int life)
    {
        _life = life;
    }

    public void SetScore(int score)
    {
        this.score = score;
    }

    /// <summary>
    /// Il boss inizia a sparare
    /// </summary>
    public void StartShooting()
    {
        _shooting = true;
        Shoot();
    }

    /// <summary>
    /// Il boss smette di sparare
    /// </summary>
    public void StopShooting()
    {
        _shooting = false;
        // Both attacks are stopped, since either one could be running.
        _bossAttack[0].StopShooting();
        _bossAttack[1].StopShooting();

        // Clears bullets already in flight that were reparented to the shared container.
        foreach (Transform t in bossBulletsContainer.transform)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Ritorna un float tra 0 e 1 con il quale è possibile conoscere la vita del boss
    /// </summary>
    /// <returns></returns>
    public float BossLife()
    {
        // Uses the same formula as the energy bar in CheckDeath.
        return 1f - (1 / (float)_life) * _hits;
    }

    private void RestartShooting()
    {
        // Resumes only after StopShooting, one second after the continue, shooting again.
        if (!_shooting)
        {
            Invoke("StartShooting", 1);
        }
    }

    protected virtual void OnDestroy()
    {
        // Only an initialized boss has subscribed, so only it unsubscribes from the level
        // controller's events.
        if (_isInitialized)
        {
            InGameLevelController_CS.Instance.OnPlayerDeath -= StopShooting;
            InGameLevelController_CS.Instance.OnContinue -= RestartShooting;
        }
        if (bossAir != null)
        {
            bossAir.GetComponent<BossAir_CS>().StopAir();
        }
    }
}
