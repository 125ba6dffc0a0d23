/*
 * Drives the player hero during a match. It follows touch or mouse input, fires the hero's bullet
 * waves and the companions' bullets on a timer, reacts to trigger contacts with hazards, coins and
 * power-ups, and plays the level-exit and death sequences. A single instance is kept in a static
 * field and exposed through Instance. Awake captures the start position and scale that Reset,
 * RestorePlayerOnPosition and the scale tweens return to. It also subscribes to hero and companion
 * change events that rebuild the spawned models, and OnDestroy removes those subscriptions. The
 * magnet, shield and double-bullet power-ups are switched through the Activate methods, which
 * raise the matching Action events for listeners.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Player_CS : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, and later copies destroy their GameObject.
    /// </summary>
    private static Player_CS _instance;
    /// <summary>
    /// Screen-space pixel height below which touches do not move the hero.
    /// </summary>
    private const float NO_INPUT_HEIGHT = 70.0f;

    public Action OnShieldActivation;
    public Action OnShieldDeactivation;
    /// <summary>
    /// Carries magnetDuration for a picked-up magnet, or 0 when the magnet comes from the
    /// PowerupManager's equipment.
    /// </summary>
    public Action<float> OnMagnetActivation;
    public Action OnMagnetDeactivation;
    /// <summary>
    /// Carries doubleBulletsDuration each time double bullets switch on.
    /// </summary>
    public Action<float> OnDoubleBulletsActivation;
    public Action OnDoubleBulletsDeactivation;

    public Camera gameCamera;
    public GameObject playerExplosion;

    /// <summary>
    /// Parents for the spawned companion models; the two fields below hold those instances so
    /// SetCompanions can destroy them before spawning again.
    /// </summary>
    [SerializeField] private Transform _companion_1_SpawnPoint;
    [SerializeField] private Transform _companion_2_SpawnPoint;
    private Transform _leftCompanion;
    private Transform _rightCompanion;

    public InGameMessageManager_CS inGameMessageMenager;

    public GriffonInvokeButton_CS griffonButton;

    [SerializeField] protected Image _deathEffect;

    /// <summary>
    /// Accumulates frame time in Shoot and is reset to zero each time a volley fires.
    /// </summary>
    private float shootIntervalCounter = 0.0f;

    private float noInputHeight;
    public GameObject magnetEffect;
    public Shield_CS shield;

    public SpriteRenderer magnetFieldEffect;
    public SpriteRenderer maghetFieldEffect_2;

    /// <summary>
    /// Index into BulletWaves. Bullet pickups increment it without a bound, so Shoot clamps it
    /// before use.
    /// </summary>
    private int bulletType = 0;

    /// <summary>
    /// When true, each volley fires two waves 0.27 units left and right of the hero instead of one
    /// centered wave.
    /// </summary>
    private bool doubleBulletsActive = false;
    private float prevPosX;

    protected Vector3 _startFairyPosition;
    protected Vector3 _startHeroScale;
    public GameObject panelStart;

    /// <summary>
    /// True while the magnet is on. For a picked-up magnet, magnetTimer counts up to magnetDuration
    /// in Update and then switches it off.
    /// </summary>
    private bool _inGameMagnet;
    private float magnetTimer;
    private float difficulty;

    private GameObject _currentHeroPrefab;
    private int fairy_level;

    private int actualLevel;
    public GameObject endFog;
    protected bool levelEnd;
    private RectTransform griffonButtonRectTransform;
    /// <summary>
    /// Whether the current touch lies inside the griffon button rectangle; only updated while the
    /// button is visible.
    /// </summary>
    private bool isOnInvokeGriffinButton;
    /// <summary>
    /// While true, touches do not move the hero. It is set by a touch that begins on the griffon
    /// button, and cleared 0.2 s later by UnlockFatine or by a touch that begins elsewhere.
    /// </summary>
    private bool blockFatine;

    /// <summary>
    /// When true, the next playing frame of Update copies GameController.Bullet into bulletType;
    /// Reset(true) sets it again.
    /// </summary>
    protected bool firstStart = true;
    protected PowerupManager_CS _powerupManager;
    protected Transform _heroSpriteTransform;

    /// <summary>
    /// Seconds between volleys. At a steady 60 fps the counter first reaches it on the seventh
    /// frame, because the leftover time is dropped on reset.
    /// </summary>
    private float shootInterval = 0.11f;
    /// <summary>
    /// Vertical offset above the hero at which its bullet waves spawn.
    /// </summary>
    private float bulletHight = 0.5f;
    private float doubleBulletsDuration = 5.0f;
    private float magnetDuration = 10.0f;

    /// <summary>
    /// Checked at the top of Shoot; StartShooting and Reset set it.
    /// </summary>
    private bool _shooting = true;

    protected Camera _camera;

    protected bool _isPlayerAlive = true;

    public static Player_CS Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Single-bullet prefabs used by companions, indexed by half their upgrade level.
    /// </summary>
    private PlayerBullet_CS[] Bullets
    {
        get
        {
            return G_CS.ResoucesData.bullets;
        }
    }

    /// <summary>
    /// Hero wave prefabs indexed by bulletType. The last entry is the cap used when bulletType runs
    /// past the end.
    /// </summary>
    private GameObject[] BulletWaves
    {
        get
        {
            return G_CS.ResoucesData.bulletWaves;
        }
    }

    private GameController_CS GameController
    {
        get
        {
            return GameController_CS.Instance;
        }
    }

    public bool IsPlayerAlive
    {
        get
        {
            return _isPlayerAlive;
        }
    }

    public bool IsMagnetActive
    {
        get
        {
            return _inGameMagnet;
        }
    }

    public bool IsShieldActive
    {
        get
        {
           return shield.IsActive;
        }
    }

    /// <summary>
    /// Companion data from the companions manager; null when no companion is set on that side,
    /// which Shoot checks before firing.
    /// </summary>
    private Companion_CS LeftCompanion
    {
        get
        {
            return GameController.companionsManager.LeftCompanion;
        }
    }

     private Companion_CS RightCompanion
    {
        get
        {
            return GameController.companionsManager.RightCompanion;
        }
    }

    public PowerupManager_CS PowerupManager
    {
        get
        {
            return _powerupManager;
        }
    }

    /// <summary>
    /// Registers the singleton, initializes the power-up manager, captures the start position and
    /// scale, and subscribes to hero and companion changes.
    /// </summary>
    private void Awake()
    {

        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Keeps only the first instance as the singleton.
            Destroy(this.gameObject);
        }

        if (GUI_Manager_CS.Instance.Is_18_9)
        {
            // On Is_18_9 layouts the hero starts 0.2 units lower; the start position is captured
            // after this shift, so restores keep it.
            transform.localPosition -= Vector3.up * 0.2f;
        }

        _camera = Camera.main;
        _powerupManager = GetComponent<PowerupManager_CS>();
        _powerupManager.Initialize();

        _startFairyPosition = transform.position;
        _startHeroScale = transform.localScale;

        // Unsubscribed in OnDestroy.
        GameController_CS.Instance.heroManager.OnSetHero += OnSetHero;
        GameController_CS.Instance.companionsManager.OnSetCompanion += OnSetCompanion;
    }

    /// <summary>
    /// Applies equipped power-ups, starts pulse tweens on the two magnet field sprites and spawns
    /// the hero and companion models. It also caches the griffon button rect used by the hit tests
    /// in Update.
    /// </summary>
    protected virtual void Start()
    {
        _powerupManager.SetPowerUpOnStart(this);

        GameController_CS.Instance.SetCoinsAfterBuy();

        GoogleAnalytics.Instance.LogScreen("MatchStart");

        // SetLoops(-1, Yoyo) scales the sprite back and forth indefinitely between its current
        // scale and the target.
        magnetFieldEffect.transform.DOScale(0.085f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        maghetFieldEffect_2.transform.DOScale(0.088f, 0.6f).SetLoops(-1, LoopType.Yoyo);

        SetHero();
        SetCompanions();

        griffonButtonRectTransform = griffonButton.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Destroys any previously spawned companion models, then instantiates the prefab of each
    /// companion the manager currently reports under its spawn point. A side with no companion gets
    /// no new model.
    /// </summary>
    public void SetCompanions()
    {
        if (_leftCompanion != null)
        {
            Destroy(_leftCompanion.gameObject);
        }

        if (_rightCompanion != null)
        {
            Destroy(_rightCompanion.gameObject);
        }

        if (GameController.companionsManager.LeftCompanion != null)
        {
            _leftCompanion = Instantiate(GameController.companionsManager.LeftCompanion.Prefab, _companion_1_SpawnPoint).transform;
        }

        if (GameController.companionsManager.RightCompanion != null)
        {
            _rightCompanion = Instantiate(GameController.companionsManager.RightCompanion.Prefab, _companion_2_SpawnPoint).transform;
        }
    }

    /// <summary>
    /// Replaces the hero model with a new instance of the current hero's prefab, parented to this
    /// transform at its local origin. It caches the transform of the first child SpriteRenderer,
    /// which Update, Reset and RestorePlayerOnPosition rotate for tilt.
    /// </summary>
    public int SetHero()
    {
        if (_currentHeroPrefab != null)
        {
            Destroy(_currentHeroPrefab.gameObject);
        }

        _currentHeroPrefab = Instantiate(GameController_CS.Instance.heroManager.CurrentHero.playerPrefab, transform);
        _currentHeroPrefab.transform.localPosition = Vector3.zero;
        _heroSpriteTransform = _currentHeroPrefab.GetComponentInChildren<SpriteRenderer>().transform;

        return fairy_level;
    }

    /// <summary>
    /// Turns on the effects for power-ups the manager marks as equipped: the magnet visual and the
    /// shield.
    /// </summary>
    public void SetPlay()
    {
        if (Instance.PowerupManager.IsMagnetEquipped)
        {
            magnetEffect.SetActive(true);
        }

        if (Instance.PowerupManager.IsShieldEquipped)
        {
            shield.ActivateShield();
        }
    }

    public void StartShooting(bool shoot)
    {
        _shooting = shoot;
    }

    /// <summary>
    /// On each unpaused frame while playing and before level end, it fires, moves the hero from
    /// touch or mouse, times out a picked-up magnet and, on the first such frame, loads the bullet
    /// level. Otherwise the sprite tilt eases back to upright at 100 degrees per second.
    /// </summary>
    void Update()
    {
        if (GameController_CS.Instance.IsPaused)
        {
            return;
        }

        if (GameController_CS.Instance.IsPlaying() && !levelEnd)
        {
            Shoot();

            //PLAER INPUT --->
            if (Input.touchCount > 0)
            {
                // Only the first touch is read. Touches in the bottom NO_INPUT_HEIGHT pixels or in
                // the top 15% of the screen are ignored.
                if (Input.GetTouch(0).position.y > NO_INPUT_HEIGHT)
                {
                    if (Input.GetTouch(0).position.y < Screen.height * 0.85f)
                    {
                        //If not dragging the invoke button
                        if (griffonButton.IsVisible)
                        {
                            if (RectTransformUtility.RectangleContainsScreenPoint(griffonButtonRectTransform, Input.GetTouch(0).position, _camera))
                            {
                                isOnInvokeGriffinButton = true;
                            }
                            else
                            {
                                isOnInvokeGriffinButton = false;
                            }

                            // A touch that begins on the button blocks movement for 0.2 s.
                            // Cancelling before invoking again restarts that window instead of
                            // stacking calls.
                            if (Input.GetTouch(0).phase == TouchPhase.Began && isOnInvokeGriffinButton)
                            {
                                blockFatine = true;
                                if (IsInvoking("UnlockFatine"))
                                {
                                    CancelInvoke("UnlockFatine");
                                }
                                Invoke("UnlockFatine", 0.2f);
                            }
                            else if (Input.GetTouch(0).phase == TouchPhase.Began && !isOnInvokeGriffinButton)
                            {
                                blockFatine = false;
                            }
                        }

                        if (!blockFatine)
                        {
                            // The 0.5 offset places the hero above the finger.
                            var touchPos = gameCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                            if (Input.GetTouch(0).phase == TouchPhase.Began)
                            {
                                // On touch down the hero jumps straight to the finger and its
                                // rotation is reset.
                                transform.position = new Vector3(touchPos.x, touchPos.y + 0.5f, transform.position.z);
                                transform.rotation = Quaternion.identity;
                            }
                            else
                            {
                                // While dragging, the lerp factor deltaTime*30 moves the hero half
                                // the remaining distance per frame at 60 fps. The sprite turns, at
                                // most 100 degrees per second, toward 100 degrees per unit of
                                // horizontal gap, so a finger 0.3 units to the right targets -30
                                // degrees.
                                transform.position = Vector3.Lerp(transform.position, new Vector3(touchPos.x, touchPos.y + 0.5f, transform.position.z), Time.deltaTime * 30.0f);

                                _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.Euler(0.0f, 0.0f, (transform.position.x - touchPos.x) * 100.0f), 100.0f * Time.deltaTime);
                            }
                        }
                    }
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // Same lerp as for touch. Here the tilt is set directly at 50 degrees per unit of
                // gap, measured with _camera, and the button test passes no camera.
                if (Input.mousePosition.y < Screen.height * 0.85f)
                {
                    if (!griffonButton.IsVisible || !RectTransformUtility.RectangleContainsScreenPoint(griffonButtonRectTransform, Input.mousePosition))
                    {

                        var gameMousePos = gameCamera.ScreenToWorldPoint(Input.mousePosition);
                        transform.position = Vector3.Lerp(transform.position, new Vector3(gameMousePos.x, gameMousePos.y + 0.5f, transform.position.z), Time.deltaTime * 30.0f);
                        this._heroSpriteTransform.transform.rotation = Quaternion.Euler(0.0f, 0.0f, (transform.position.x - _camera.ScreenToWorldPoint(Input.mousePosition).x) * 50.0f);
                    }
                }
            }
            else
            {
                _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.identity, Time.deltaTime * 100.0f);
            }
            //PLAER INPUT <---

            //WHEN HERO IS USING MAGNET TO THE END
            if (!Instance.PowerupManager.IsMagnetEquipped && _inGameMagnet)
            {
                magnetTimer += Time.deltaTime;
                if (magnetTimer >= magnetDuration)
                {
                    _inGameMagnet = false;
                    magnetTimer = 0.0f;
                    ActivateMagnetShield(false);
                }
            }

            if (firstStart)
            {
                firstStart = false;
                bulletType = GameController.Bullet;
            }
        }
        else
        {
            _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.identity, Time.deltaTime * 100.0f);
        }
    }

    private void UnlockFatine()
    {
        blockFatine = false;
    }

    /// <summary>
    /// Starts the level exit. levelEnd stops input and shooting in Update, the fog rises, and the
    /// hero glides to a point 20% up the screen center, after which MovePlayerIntoTheFog takes
    /// over. Meanwhile the scale runs to 0.85x, 1.25x and 0.9x of the start scale over 0.7, 1.3 and
    /// 1.5 s.
    /// </summary>
    public void StartChangeLevel()
    {
        levelEnd = true;

        endFog.SetActive(true);

        endFog.transform.DOLocalMoveY(4, 3).SetEase(Ease.Linear);
        // Viewport point (0.5, 0.2) at depth 10 is horizontally centered and 20% up the view.
        transform.DOLocalMove(_camera.ViewportToWorldPoint(new Vector3(0.5f, 0.2f, 10)), 2).SetEase(Ease.Linear).OnComplete(MovePlayerIntoTheFog);

        transform.DOScale(_startHeroScale * 0.85f, 0.7f).OnComplete(() =>
        {
            transform.DOScale(_startHeroScale * 1.25f, 1.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                transform.DOScale(_startHeroScale * 0.9f, 1.5f).SetEase(Ease.Linear);
            });
        }).SetEase(Ease.Linear);
    }

    protected virtual void MovePlayerIntoTheFog()
    {
        // Accelerating move to local y 6, then the level ends through OpenPanelEndVicory.
        transform.DOLocalMoveY(6, 2).SetEase(Ease.InCirc).OnComplete(OpenPanelEndVicory);
    }

    /// <summary>
    /// FlyHigh and FlyNormal tween between 1.3x and 1x the start scale over 0.7 s.
    /// </summary>
    public void FlyHigh()
    {
        transform.DOScale(_startHeroScale * 1.3f, 0.7f);
    }

    public void FlyNormal()
    {
        transform.DOScale(_startHeroScale, 0.7f);
    }

    private void OpenPanelEndVicory()
    {
        InGameLevelController_CS.Instance.EndLevel();
    }


    /// <summary>
    /// True once bulletType reaches the last wave index; with 5 waves, that is index 4 or more.
    /// </summary>
    public bool IsBulletsMax()
    {
        if (bulletType >= BulletWaves.Length - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called every playing frame from Update. It fires one volley per shootInterval: the hero's
    /// wave, or two with double bullets, plus each present companion's bullets.
    /// </summary>
    public void Shoot()
    {
        if (!_shooting)
        {
            return;
        }

        shootIntervalCounter += Time.deltaTime;

        if (shootIntervalCounter >= shootInterval)
        {
            shootIntervalCounter = 0.0f;

            // Clamped because bullet pickups increment bulletType without a limit.
            if (bulletType >= BulletWaves.Length)
            {
                bulletType = BulletWaves.Length - 1;
            }

            if (!doubleBulletsActive)
            {
                ShotABullet(
                    BulletWaves[bulletType],
                    new Vector2(transform.position.x, transform.position.y + bulletHight)
                );
            }
            else
            {
                ShotABullet(
                    BulletWaves[bulletType],
                    new Vector2(transform.position.x - 0.27f, transform.position.y + bulletHight)
                );

                ShotABullet(
                    BulletWaves[bulletType],
                    new Vector2(transform.position.x + 0.27f, transform.position.y + bulletHight)
                );
            }

            if (LeftCompanion != null)
            {
                // Odd upgrade levels fire two bullets 0.12 units apart and even levels one
                // centered bullet. The prefab index is half the level, truncated and clamped to
                // the last bullet, so level 3 gives index 1 with two bullets and level 4 gives
                // index 2 with one.
                var level = LeftCompanion.upgradeLevel;

                var leftCompanionPosition = new Vector2(_leftCompanion.position.x, _leftCompanion.position.y + 0.5f);

                float mod2 = level % 2.0f;
                int bulletIndex = (int)(level * 0.5f);

                if (bulletIndex > Bullets.Length - 1)
                {
                    bulletIndex = Bullets.Length - 1;
                }

                if (mod2 != 0.0f)
                {
                    ShotADragonBullet(
                        Bullets[bulletIndex],
                        new Vector2(leftCompanionPosition.x - 0.12f, leftCompanionPosition.y),
                        LeftCompanion.Power
                    );

                    ShotADragonBullet(
                        Bullets[bulletIndex],
                        new Vector2(leftCompanionPosition.x + 0.12f, leftCompanionPosition.y),
                        LeftCompanion.Power
                    );
                }
                else
                {
                    ShotADragonBullet(
                        Bullets[bulletIndex],
                        leftCompanionPosition,
                        LeftCompanion.Power
                    );
                }
            }

            // Same rules as for the left companion, fired from the right companion's model.
            if (RightCompanion != null)
            {
                var level = RightCompanion.upgradeLevel;

                var rightCompanionPosition = new Vector2(_rightCompanion.position.x, _rightCompanion.position.y + 0.5f);

                float mod2 = level % 2.0f;
                int bulletIndex = (int)(level * 0.5f);

                if (bulletIndex > Bullets.Length - 1)
                {
                    bulletIndex = Bullets.Length - 1;
                }

                if (mod2 != 0.0f)
                {
                    ShotADragonBullet(
                        Bullets[bulletIndex],
                        new Vector2(rightCompanionPosition.x - 0.12f, rightCompanionPosition.y),
                        RightCompanion.Power
                    );

                    ShotADragonBullet(
                        Bullets[bulletIndex],
                        new Vector2(rightCompanionPosition.x + 0.12f, rightCompanionPosition.y),
                        RightCompanion.Power
                    );
                }
                else
                {
                    ShotADragonBullet(
                        Bullets[bulletIndex],
                        rightCompanionPosition,
                        RightCompanion.Power
                    );
                }
            }
        }
    }

    /// <summary>
    /// Spawns a wave with the hero's rotation and activates the copy explicitly.
    /// </summary>
    private void ShotABullet(GameObject bulletPrefab, Vector2 position)
    {
        var newBullet = Instantiate(bulletPrefab, position, transform.rotation);
        newBullet.gameObject.SetActive(true);
    }

    /// <summary>
    /// Companion bullets are shrunk to 0.6 scale. Damage is set on the spawned copy, scaled by
    /// companion power and the global dragon multiplier and rounded up, so base 1 with power 1.2
    /// and multiplier 1 gives 2.
    /// </summary>
    private void ShotADragonBullet(PlayerBullet_CS bulletPrefab, Vector2 position, float multiplier)
    {
        var newBullet = Instantiate(bulletPrefab, position, transform.rotation);
        newBullet.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
        newBullet.damage = Mathf.CeilToInt(newBullet.damage * multiplier * GameController.DragonsMultiplier);
        newBullet.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows or hides the magnet visual, sets the flag that the timer in Update watches and
    /// notifies listeners.
    /// </summary>
    public void ActivateMagnetShield(bool state)
    {
        magnetEffect.SetActive(state);
        _inGameMagnet = state;

        if (state)
        {
            if (OnMagnetActivation != null)
            {
                if (PowerupManager.IsMagnetEquipped)
                {
                    OnMagnetActivation(0.0f);
                }
                else
                {
                    OnMagnetActivation(magnetDuration);
                }
            }
        }
        else
        {
            if(OnMagnetDeactivation != null)
            {
                OnMagnetDeactivation();
            }
        }
    }

    /// <summary>
    /// Forwards to the Shield component and raises the matching event.
    /// </summary>
    public void ActivateShield(bool state)
    {
        if (state)
        {
            shield.ActivateShield();
            if (OnShieldActivation != null)
            {
                OnShieldActivation();
            }
        }
        else
        {
            shield.DeactivateShield();
            if (OnShieldDeactivation != null)
            {
                OnShieldDeactivation();
            }
        }
    }

    /// <summary>
    /// Only sets the flag and notifies. The switch-off after doubleBulletsDuration is scheduled by
    /// the pickup handler through DoubleBulletsOff.
    /// </summary>
    public void ActivateDoubleBullets(bool state)
    {
        doubleBulletsActive = state;

        if (state)
        {
            if (OnDoubleBulletsActivation != null)
            {
                OnDoubleBulletsActivation(doubleBulletsDuration);
            }
        }
        else
        {
            if (OnDoubleBulletsDeactivation != null)
            {
                OnDoubleBulletsDeactivation();
            }
        }
    }

	/// <summary>
	/// Dispatches on the other collider's layer. Enemies, enemy bullets, unsafe bomb explosions,
	/// bombs and meteors call Death, which an active shield blocks, while coins and power-ups are
	/// collected.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
    {
		if (IsPlayerAlive)
        {
			// A separate if rather than else-if, so the chain below is still checked afterwards.
			if ((other.gameObject.layer == LayerMask.NameToLayer("Enemy")) || (other.gameObject.layer == LayerMask.NameToLayer("EnemyBullet")))
            {
				Death();
			}

			if (other.gameObject.layer == LayerMask.NameToLayer("BombExplosion"))
			{
                var bomb = other.GetComponent<BombExplosion_CS>();
                if (!bomb.IsSafe)
                {
				    Death();
                }
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Bomb"))
            {    
				// Touching a bomb detonates it even when the shield then blocks Death.
				var bomb = other.GetComponent<Bomb_CS>();
				bomb.Explode();
				Death();
			}
            else if (other.gameObject.layer == LayerMask.NameToLayer("Meteor"))
			{
				Death();
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("Coin"))
			{
				var coin = other.GetComponent<Coin_CS>();

                int addingMultipled;
                // Coin value is scaled by CoinsMultiplier, doubled when the DoubleBought pref is
                // nonzero, and rounded up; value 3 with multiplier 1.5 gives 5, or 9 when doubled.
                if (PlayerPrefs.GetInt("DoubleBought") == 0)
                {
                    addingMultipled = Mathf.CeilToInt(coin.value * GameController_CS.Instance.CoinsMultiplier);
                }
                else
                {
                    addingMultipled = Mathf.CeilToInt(coin.value * GameController_CS.Instance.CoinsMultiplier * 2.0f);
                }


				InGameLevelController_CS.Instance.AddMatchCoins(addingMultipled);

				SFXManagerFatine_CS.Instance.Coin();
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupDoubleBullets"))
			{
				ActivateDoubleBullets(true);
				// A second pickup while the timer runs does not extend it, so double bullets end
				// doubleBulletsDuration after the first pickup.
				if (!IsInvoking("DoubleBulletsOff"))
                {
				    Invoke("DoubleBulletsOff", doubleBulletsDuration);
                }
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupBullet"))
			{
				bulletType++;
				SFXManagerFatine_CS.Instance.PowerUp();
				// Shown one-based, so index 2 reads LEVEL 3.
				inGameMessageMenager.ShowMessage("BULLETS", "LEVEL " + (bulletType+1));
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupMagnet"))
			{
				SFXManagerFatine_CS.Instance.Magnet();
				ActivateMagnetShield(true);
				// Resetting the timer makes a repeat pickup last a full magnetDuration again.
				magnetTimer = 0.0f;

				inGameMessageMenager.ShowMessage("Magnet", "EQUIPPED");
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupShield"))
			{
				SFXManagerFatine_CS.Instance.Magnet();
				ActivateShield(true);

				inGameMessageMenager.ShowMessage("Shield", "EQUIPPED");
			}
		}
	}

	private void DoubleBulletsOff()
    {
        ActivateDoubleBullets(false);
    }

	/// <summary>
	/// Does nothing while the shield is active or once the hero is dead. Otherwise it shakes the
	/// camera, spawns the explosion, flashes the death overlay and hands over to the level
	/// controller, then deactivates the hero.
	/// </summary>
	protected virtual void Death()
	{
		if (_isPlayerAlive && !IsShieldActive)
		{
			_isPlayerAlive = false;

			_camera.DOShakePosition(0.15f, 1.0f, 100, 120.0f);

			var explosionObj = Instantiate(playerExplosion, transform.position, playerExplosion.transform.rotation);
			explosionObj.SetActive(true);

			_deathEffect.DOKill();
			_deathEffect.enabled = true;
			// Fades to 0.4 alpha and back once. SetUpdate(true) runs the tween on unscaled time,
			// so it completes even at a time scale of zero.
			_deathEffect.DOFade(0.4f, 0.3f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).OnComplete(()=> {
				_deathEffect.enabled = false;
			});

            SFXManagerFatine_CS.Instance.Death();

            // Deactivating the object afterwards also stops its Update.
            InGameLevelController_CS.Instance.PlayerDeathCheckContinue();
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the hero back at the captured start position, clears the overlay alpha and the tilt,
	/// and reactivates the object.
	/// </summary>
	public void RestorePlayerOnPosition()
    {
        _deathEffect.color = new Color(1, 1, 1, 0);
		transform.position = _startFairyPosition;
		_heroSpriteTransform.transform.rotation = Quaternion.identity;

		gameObject.SetActive(true);
	}

    /// <summary>
    /// Clears level-end and death state, re-enables shooting, returns the hero to the start
    /// position and reapplies equipped power-ups. With resetBullets true the next playing frame
    /// reloads bulletType from GameController; otherwise the current bullet level is kept.
    /// </summary>
    public void Reset(bool resetBullets)
    {
        firstStart = resetBullets;
        levelEnd = false;

        _deathEffect.color = new Color(1, 1, 1, 0);
        _shooting = true;

        _isPlayerAlive = true;
		transform.position = _startFairyPosition;
        gameObject.SetActive(true);

		_heroSpriteTransform.transform.rotation = Quaternion.identity;

        PowerupManager.SetPowerUpOnStart(this);
    }

    public void AddScore(int scoreToAdd)
    {
        InGameLevelController_CS.Instance.AddScore(scoreToAdd);
    }

    public void SetBulletIndex(int index)
    {
        bulletType = index;
    }

    public int GetBulletType()
    {
        return bulletType;
    }

    /// <summary>
    /// Sums the six bullet damages of the current wave, scales the sum by the global power
    /// multiplier and rounds up; a total of 7 with multiplier 1.2 gives 9.
    /// </summary>
    public int GetBulletWaveDamageMultipled()
    {
        // Clamped as in Shoot, since pickups can push bulletType past the array.
        var wave = BulletWaves[Mathf.Min(bulletType, BulletWaves.Length - 1)].GetComponent<PlayerBullets_CS>();
        var bulletDamageFinal = wave.bullet_1_damage + wave.bullet_2_damage + wave.bullet_3_damage + wave.bullet_4_damage + wave.bullet_5_damage + wave.bullet_6_damage;
        return Mathf.CeilToInt(bulletDamageFinal * GameController_CS.Instance.PowerMultiplier);
    }

    /// <summary>
    /// Rebuilds the hero model when the hero manager reports a change.
    /// </summary>
    private void OnSetHero(Hero_CS hero)
    {
        SetHero();
    }

    /// <summary>
    /// Rebuilds the companion models when the companions manager reports a change.
    /// </summary>
    private void OnSetCompanion()
    {
        SetCompanions();
    }

    public void SetInitialSize()
    {
        // Tweens back to the start scale over 2 s, as after FlyHigh or the level-exit scaling.
        transform.DOScale(_startHeroScale, 2.0f);
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.heroManager.OnSetHero -= OnSetHero;
        GameController_CS.Instance.companionsManager.OnSetCompanion -= OnSetCompanion;
    }
}
