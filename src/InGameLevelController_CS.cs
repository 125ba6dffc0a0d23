/*
 * Runs one gameplay level. Start computes the enemy spawn height, a random mini-boss time and a
 * difficulty value. While the game plays, Update adds frame time to its timers, which spawn enemy
 * waves, meteors and bombs and, after a fixed time, the boss. Waves, meteors and the big enemy are
 * parented under this object, while bombs, the chest and the boss go under its parent, so clearing
 * this object's children on death or boss defeat removes only the first group. Subclasses set
 * enemy life and score through the virtual hooks. Match coins and score are forwarded to
 * GameController_CS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
/*
 * Base controller for the gameplay functionalities.
 */
public class InGameLevelController_CS : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; any later instance destroys its own game object
    /// instead.
    /// </summary>
    private static InGameLevelController_CS _instance;


    public Action OnBossSpawned;
    public Action OnPlayerDeath;
    public Action OnContinue;
    /// <summary>
    /// Raised by ChangeLevelRoutine with the current level and false, once any flying chest has
    /// landed.
    /// </summary>
    public Action<int, bool> OnChangeLevel;

    /// <summary>
    /// Spawn intervals in seconds. Each matching counter adds Time.deltaTime and, on reaching its
    /// interval, goes back to zero and makes one spawn attempt.
    /// </summary>
    protected float enemiesInterval = 1.25f;
    protected float meteorsInterval = 0.45f;
    protected float bombsInterval = 2.5f;
    private float chestInterval = 3f;
    /// <summary>
    /// Seconds of non-boss play before the boss appears. The mini-boss time (20 to 24 s) is
    /// measured on the same _bossTimer.
    /// </summary>
    protected float _timeToBoss = 46f;

    /// <summary>
    ///  Prefab references
    /// </summary>
    public Camera mainCamera;
    /// <summary>
    /// Receives WaveCleared and StopCombo through Combo and StopCombo.
    /// </summary>
    public ComboManager_CS comboManager;
    public PowerupChest_CS chest;
    [SerializeField]
    protected BossAlert_CS _bossAlert;
    [SerializeField]
    private BigEnemy_CS _bigEnemy;
    [SerializeField]
    private ContinuePanel_CS _continuePanel;
    [SerializeField]
    private PausePanel_CS _pausePanel;


    /// <summary>
    ///  Data
    /// </summary>
    private bool chestSpawned = false;
    protected float enemiesIntervalCounter = 0;
    protected float meteorsIntervalCounter = 0;
    protected float bombsIntervalCounter = 0;
    private float chestIntervalCounter = 0;
    protected bool _bossActive = false;
    protected int actualLevel;
    /// <summary>
    /// Set by ShootBoss. Update reads its life so meteors stop once it is 0.1 or lower.
    /// </summary>
    protected BossController_CS boss;
    protected float _bossTimer = 0f;
    protected float _timeToMiniBoss;
    protected bool _miniBossSpawned;
    /// <summary>
    /// Uses integer division (actualLevel - 1) / 6, so levels 1 to 6 give 0 and levels 7 to 12 give
    /// 1. It picks the bomb prefab and the meteor pair index*2 and index*2+1.
    /// </summary>
    protected int _meteorLevelIndex;
    private bool _isPlaying = false;
    protected bool _isLevelEnd = false;
    protected int _difficulty;
    /// <summary>
    /// Running totals for this match. Coins go to Death and EndLevel, and score goes to EndLevel
    /// and to the best-level record.
    /// </summary>
    private int matchCoins;
    protected int matchScore;
    /// <summary>
    /// World Y just above the top of the main camera's view; every wave container is moved there.
    /// </summary>
    protected float _enemyYposition;
    /// <summary>
    /// Chest spawned after the boss dies. ChangeLevelRoutine waits while it is flying.
    /// </summary>
    private PowerupChest_CS _powerupChest;

    public static InGameLevelController_CS Instance
    {
        get
        {
            // Null until an instance has run Awake.
            return _instance;
        }
    }

    public bool IsBossActive
    {
        get
        {
            // Set true by ShootBoss; this class never sets it back to false.
            return _bossActive;
        }
    }

    // Dati provenienti da GameController, usati nelle sottoclassi per istanziare alcuni nemici
    protected Enemy_1_CS[] Enemies
    {
        get
        {
            // Read from GameController data on every access. ShootWaveLevel indexes it with random
            // values in [startEnemy, endEnemy).
            return GameController_CS.Instance.Data.enemies;
        }
    }
    private Bomb_CS[] Bombs
    {
        get
        {
            return GameController_CS.Instance.Data.bombs;
        }
    }
    private Meteor_CS[] Meteors
    {
        get
        {
            return GameController_CS.Instance.Data.meteors;
        }
    }
    private BossController_CS[] Bosses
    {
        get
        {
            return GameController_CS.Instance.Data.bosses;
        }
    }
    protected Player_CS Player
    {
        get
        {
            return Player_CS.Instance;
        }
    }

    public int ActualLevel
    {
        get
        {
            return actualLevel;
        }
    }

    //------------------------------------------BUILDUP------------------------------------------------
    /// <summary>
    /// Unity Lifecycle Methods
    /// </summary>
    private void Awake()
    {
        // Keeps only the first controller. A duplicate returns before Init, so it never reads the
        // level.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        this.Init();
    }

    //------------------------------------------INIT------------------------------------------------
    /// <summary>
    ///  Initialize the level passing the information needed
    /// </summary>
    protected virtual void Init()
    {
        // Inizializzazioni base
        this.actualLevel = GameController_CS.Instance.GetLevel();
    }

    //------------------------------------------START------------------------------------------------
    /// <summary>
    ///  Compute the things needed and start the level
    /// </summary>
    protected virtual void Start()
    {
        // Ottenimento dati iniziali
        _enemyYposition = Camera.main.ViewportToWorldPoint(new Vector3(0, 1.1f, 0)).y; // posizione iniziale dei nemici
        // The int overload excludes the maximum, so the mini-boss time is a whole number from 20
        // to 24 seconds.
        _timeToMiniBoss = UnityEngine.Random.Range(20, 25);
        // Worked example: level 13 gives 12 / 6 = 2, so the bomb is Bombs[2] and the meteor is
        // Meteors[4] or Meteors[5].
        _meteorLevelIndex = (actualLevel - 1) / 6;


        // Base difficulty is the level scaled by DifficultyIncrease.
        float difficultyNoRestart = (GameController_CS.Instance.GetLevel() * (1 + GameController_CS.Instance.DifficultyIncrease));
        // Restart count read from the chest manager's entry for the current level.
        int restarts = GameController_CS.Instance.chestManager.Levels[GameController_CS.Instance.GetLevel()].restarts;
        // Each restart adds 1.8 times the base. Example: level 3 with increase 0.5 gives 4.5, and
        // 2 restarts give 4.5 + 4.5*2*1.8 = 20.7, which the cast truncates to 20.
        _difficulty = (int)(difficultyNoRestart + ((difficultyNoRestart * restarts) * 1.8f));

    }

	public virtual void Play ()
    {
		// Hands control to the game controller and the player, then turns off LeanTouch input.
		GameController_CS.Instance.SetPlay();
		Player.SetPlay();
        GUI_Manager_CS.Instance.EnableLeanTouch(false);
	}
    
    //------------------------------------------SETTERS------------------------------------------------
	public virtual void ChangeLevel()
	{
		 StartCoroutine(ChangeLevelRoutine());
	}

	IEnumerator ChangeLevelRoutine ()
	{		
      	// If no chest was spawned, _powerupChest is null and the wait ends at once.
      	yield return new WaitWhile(() => _powerupChest != null && _powerupChest.IsFlying);
		
		Player.StartChangeLevel();
		if(OnChangeLevel != null)
			OnChangeLevel(actualLevel, false);
	}

    public int GetDifficulty()
    {
        return _difficulty;
    }

    //------------------------------------------UPDATE------------------------------------------------
    protected virtual void Update ()
	{
		// Il gioco deve continuare ad andare
		if(GameController_CS.Instance.IsPlaying() && !_isLevelEnd) 
		{
			// The boss timer, the mini-boss and waves advance only while no boss is active.
			if(!_bossActive) 
			{
				_bossTimer += Time.deltaTime; // Aumentiamo il contatore per il boss
				if(_bossTimer > _timeToBoss) 
				{
					// The timer resets here; ShootBoss then sets _bossActive, so this branch stops
					// running from the next frame.
					_bossTimer = 0;
					ShootBoss();

					_bossAlert.Show();
					SFXManagerFatine_CS.Instance.BossAlert();
				}
	            // Fires once, because ShootBigEnemy sets _miniBossSpawned. With a mini-boss time
	            // of 22, it appears about 24 s before the boss at 46.
	            if(!_miniBossSpawned && _bossTimer > _timeToMiniBoss)
	            {
	                this.ShootBigEnemy();
	            }

                // Controllo se devo sparare una ondata di nemici
                enemiesIntervalCounter += Time.deltaTime;
                // Resetting to zero instead of subtracting drops any overshoot, so waves can drift
                // slightly later than every 1.25 s.
                if (enemiesIntervalCounter >= enemiesInterval)
                {
                    enemiesIntervalCounter = 0;
                    ShootWave();
                }
			}
			// Meteors keep coming during the boss fight, but only while the player is alive.
			if(Player.IsPlayerAlive)
			{
				meteorsIntervalCounter += Time.deltaTime;
				if(meteorsIntervalCounter >= meteorsInterval)
				{
					meteorsIntervalCounter = 0;
					// During a boss fight, meteors stop once BossLife() is 0.1 or lower. With no
					// boss reference, the else branch always tries.
					if(_bossActive && boss != null)
					{
						if(boss.BossLife() > 0.1f)
							ShootMeteor();
					}
					else
						ShootMeteor();
				}
			}
			// Bombs are suspended for the whole boss fight.
			if(!_bossActive)
			{
                // Controllo se devo spawnare una bomba
                bombsIntervalCounter += Time.deltaTime;
                if (bombsIntervalCounter >= bombsInterval)
                {
                    bombsIntervalCounter = 0;
                    ShootBomb();
                }
            }
		}
	}

	//------------------------------------------SPAWN------------------------------------------------
	protected void ShootBomb ()
	{
        // A 25% chance on each 2.5 s attempt averages one bomb every 10 seconds.
        float bombSpawnChance = 25;

        if (Player != null && UnityEngine.Random.Range(0f, 100f) < bombSpawnChance )
		{
            
            // Parented to this object's parent, so clearing this object's children on death leaves
            // bombs in place.
            Bomb_CS spawnedBomb = Instantiate(Bombs[_meteorLevelIndex], this.transform.parent);
			// Spawns at the player's local x and 0.1 above the top edge of the orthographic camera
			// view (camera y plus orthographicSize).
			spawnedBomb.transform.localPosition = new Vector3(Player.transform.localPosition.x, mainCamera.transform.position.y+mainCamera.orthographicSize+0.1f, spawnedBomb.transform.localPosition.z);
			spawnedBomb.gameObject.SetActive(true);
		}
	}

	protected void ShootMeteor()
	{
        // A 9% chance on each 0.45 s attempt averages one meteor every 5 seconds.
        float meteorSpawnChance = 9;
        if (Player != null && UnityEngine.Random.Range(0f, 100f) < meteorSpawnChance )
		{
            // The int Range excludes its maximum, so this picks index*2 or index*2+1. Level 7
            // (index 1) gives Meteors[2] or Meteors[3].
            Meteor_CS spawnedMeteor = Instantiate(Meteors[UnityEngine.Random.Range(_meteorLevelIndex * 2, (_meteorLevelIndex * 2) + 2)],this.transform);
            // World position at the player's x, 0.1 below the top edge of the view. The meteor is
            // a child of this object, so a death clears it.
            spawnedMeteor.transform.position = new Vector3 (Player.transform.position.x, mainCamera.transform.position.y+mainCamera.orthographicSize-0.1f,spawnedMeteor.transform.position.z);
			spawnedMeteor.gameObject.SetActive(true);
		}
	}

	public void ShootAChest ()
	{
		// Spawns nothing when the chest manager's entry for the current level has parts equal to
		// 4.
		if (GameController_CS.Instance.chestManager.Levels[GameController_CS.Instance.GetLevel()].parts != 4)
            {
			chestSpawned = true;
			// Kept so that ChangeLevelRoutine can wait for it to stop flying.
			_powerupChest = Instantiate(chest, this.transform.parent);
			_powerupChest.gameObject.SetActive(true);
		}
	}

	public void ShootBigEnemy ()
	{
        // Set first so that Update stops calling this method.
        _miniBossSpawned = true;
		BigEnemy_CS bigEnemy = Instantiate(_bigEnemy, this.transform);
		bigEnemy.Init();
		SetMiniBossScore(bigEnemy);
	}

	public void ShootBoss ()
	{
		// Set before spawning so that Update's non-boss timers and bombs stop from now on.
		_bossActive = true;
        // Bosses are indexed from zero, so level 1 uses Bosses[0].
        boss = Instantiate(Bosses[actualLevel-1]); // Istanziamo il boss corretto
		// Placed under the parent so that clearing this object's children on player death does not
		// remove it.
		boss.transform.SetParent(this.transform.parent);
		// Viewport (0.5, 1.22) is centred above the top edge. z = 100 is the distance from the
		// camera, needed for a correct world point.
		boss.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,1.22f,100f)); // è necessario impostare la z  correttamente
		// The controller is set before Initialize, and scoring is set before the boss is
		// activated.
		boss.SetController(this);
		boss.Initialize();
		SetBossScore(boss);
		boss.gameObject.SetActive(true);
        BGMusicFatine_CS.Instance.PlayBoss();
        if (OnBossSpawned != null) OnBossSpawned();
    }

    //------------------------------------------END LEVEL------------------------------------------------
    public void PlayerDeathCheckContinue ()
	{
		// Started by method name.
		StartCoroutine("PlayerDeathCheckContinueRoutine");
	}

	private IEnumerator PlayerDeathCheckContinueRoutine ()
	{
		// Slows the game to 40% speed for the death sequence.
		Time.timeScale = 0.4f;

		// Removes wave containers, meteors and the big enemy. Bombs, the boss and the chest live
		// under the parent and stay.
		foreach (Transform child in this.transform)
		{
			Destroy(child.gameObject);
		}

		if(OnPlayerDeath != null)
			OnPlayerDeath();

		// Real time is used, so the pause lasts 2 seconds despite the 0.4 time scale.
		yield return new WaitForSecondsRealtime(2);
 		Time.timeScale = 1;

		// A continue is offered only during a boss fight or in endless mode; otherwise the match
		// ends with the coins collected.
		if (_bossActive || GameController_CS.Instance.IsEndless) // Se è l'endless, o c'è il boss, posso mostrare il continue
		{
			_continuePanel.ShowPanel();
		}
		else
		{
			Death();
		}
	}

	public virtual void Death()
	{
		GameController_CS.Instance.Death(matchCoins);
    }

	public void EndLevel ()
	{
		GameController_CS.Instance.EndLevel(matchCoins, matchScore);
	}

	public void AddMatchCoins (int value)
	{
		// The total is kept locally, while only the increment is sent to GameController.
		matchCoins += value;
		GameController_CS.Instance.SetCoins(value);
	}
	public virtual void AddScore(int value)
	{
		matchScore += value;
		// The running match total, not the increment, is passed as the candidate best score.
		GameController_CS.Instance.SetBestLevelScore(matchScore);
	}
	public void ContinueGame()
	{
		// Pauses and puts the player back in position. The callback given to the pause panel's
		// Return resets the player (false), resumes play, turns on the shield, then raises
		// OnContinue.
		GameController_CS.Instance.SetPause(true);
        Player.RestorePlayerOnPosition();
		_pausePanel.Return(	() =>
							{
								Player.Reset(false);
								Player.SetPlay();
								Player.ActivateShield(true);
								if(OnContinue != null)
                                    OnContinue();
							});
	}
	public virtual void BossDeath (int score)
	{
		// Called first so that matchScore already includes the boss reward.
		AddScore(score);
		// Stops all spawning in Update.
		_isLevelEnd = true;  // Il livello è finito

		// Salviamo il record se ci siamo riusciti
		int maxLevelBeaten = PlayerPrefs.GetInt("LevelBeaten");
		if(actualLevel > maxLevelBeaten)
			PlayerPrefs.SetInt("LevelBeaten", actualLevel);

		Player.StartShooting(false);

		// Clears leftover waves and meteors before the chest appears.
		foreach (Transform child in this.transform)
		{
			Destroy(child.gameObject);
		}

		ShootAChest();
	}
    //------------------------------------------GENERATORS------------------------------------------------
    protected void ShootWave()
    {
        // Maps the level to a [start, end) range of Enemies indexes. For example, level 8 draws
        // from indexes 2 to 4.
        switch(actualLevel)
        {
            case 1: ShootWaveLevel(0, 1); break;
            case 2: ShootWaveLevel(0, 3); break;
            case 3: ShootWaveLevel(0, 4); break;
            case 4: ShootWaveLevel(0, 4); break;
            case 5: ShootWaveLevel(0, 5); break;
            case 6: ShootWaveLevel(0, 5); break;
            case 7: ShootWaveLevel(1, 4); break;
            case 8: ShootWaveLevel(2, 5); break;
            case 9: ShootWaveLevel(2, 6); break;
            case 10: ShootWaveLevel(2, 6); break;
            case 11: ShootWaveLevel(2, 7); break;
            case 12: ShootWaveLevel(2, 7); break;
            case 13: ShootWaveLevel(4, 6); break;
            case 14: ShootWaveLevel(4, 7); break;
            case 15: ShootWaveLevel(4, 7); break;
            case 16: ShootWaveLevel(4, 8); break;
            case 17: ShootWaveLevel(4, 8); break;
            case 18: ShootWaveLevel(4, 9); break;
            case 19: ShootWaveLevel(5, 7); break;
            case 20: ShootWaveLevel(5, 8); break;
            case 21: ShootWaveLevel(5, 9); break;
            case 22: ShootWaveLevel(6, 9); break;
            case 23: ShootWaveLevel(6, 10); break;
            case 24: ShootWaveLevel(7, 10); break;
            case 25: ShootWaveLevel(7, 10); break;
            case 26: ShootWaveLevel(8, 11); break;
            case 27: ShootWaveLevel(8, 12); break;
            case 28: ShootWaveLevel(8, 12); break;
            case 29: ShootWaveLevel(8, 13); break;
            case 30: ShootWaveLevel(9, 13); break;
            case 31: ShootWaveLevel(10, 13); break;
            case 32: ShootWaveLevel(10, 14); break;
            case 33: ShootWaveLevel(11, 15); break;
            case 34: ShootWaveLevel(11, 15); break;
            case 35: ShootWaveLevel(11, 16); break;
            case 36: ShootWaveLevel(12, 16); break;
            case 37: ShootWaveLevel(13, 16); break;
            case 38: ShootWaveLevel(13, 17); break;
            case 39: ShootWaveLevel(14, 18); break;
            case 40: ShootWaveLevel(14, 18); break;
            case 41: ShootWaveLevel(14, 19); break;
            case 42: ShootWaveLevel(15, 19); break;
            case 43: ShootWaveLevel(16, 19); break;
            case 44: ShootWaveLevel(16, 20); break;
            case 45: ShootWaveLevel(17, 21); break;
            case 46: ShootWaveLevel(17, 21); break;
            case 47: ShootWaveLevel(17, 22); break;
            case 48: ShootWaveLevel(18, 22); break;
            case 49: ShootWaveLevel(19, 22); break;
            case 50: ShootWaveLevel(19, 23); break;
            case 51: ShootWaveLevel(20, 24); break;
            case 52: ShootWaveLevel(21, 25); break;
            case 53: ShootWaveLevel(22, 25); break;
            case 54: ShootWaveLevel(23, 25); break;
            case 55: ShootWaveLevel(22, 25); break;
            case 56: ShootWaveLevel(22, 26); break;
            case 57: ShootWaveLevel(23, 27); break;
            case 58: ShootWaveLevel(24, 28); break;
            case 59: ShootWaveLevel(25, 28); break;
            case 60: ShootWaveLevel(26, 28); break;
            default: ShootWaveLevel(12, 10); break;
        }
    }

    private void ShootWaveLevel(int startEnemy, int endEnemy)
    {
        // Gives 0 to 5. Cases 1 to 5 are listed and 0 falls to default, so each formation has a 1
        // in 6 chance. Default matches case 2, so the centred three appears 2 in 6 times.
        int spawnType = UnityEngine.Random.Range(0, 6);
        // Sized for the largest (five-enemy) formation. Unused slots stay null and the loop below
        // skips them.
        Enemy_1_CS[] waveEnemies = new Enemy_1_CS[5];
        switch (spawnType)
        {
            case 1:
                {
                    // X offsets are relative to this object and y is 0. The final parent move
                    // lifts the whole wave to _enemyYposition.
                    waveEnemies[0] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 2, 0, 0), this.transform.rotation);
                    waveEnemies[1] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 1, 0, 0), this.transform.rotation);
                    waveEnemies[2] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x, 0, 0), this.transform.rotation);
                    break;
                }
            case 2:
                {
                    waveEnemies[0] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 1, 0, 0), this.transform.rotation);
                    waveEnemies[1] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x, 0, 0), this.transform.rotation);
                    waveEnemies[2] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 1, 0, 0), this.transform.rotation);
                    break;
                }
            case 3:
                {
                    waveEnemies[0] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x, 0, 0), this.transform.rotation);
                    waveEnemies[1] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 1, 0, 0), this.transform.rotation);
                    waveEnemies[2] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 2, 0, 0), this.transform.rotation);
                    break;
                }
            case 4:
                {
                    waveEnemies[0] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 2, 0, 0), this.transform.rotation);
                    waveEnemies[1] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 1, 0, 0), this.transform.rotation);
                    waveEnemies[2] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x, 0, 0), this.transform.rotation);
                    waveEnemies[3] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 1, 0, 0), this.transform.rotation);
                    waveEnemies[4] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 2, 0, 0), this.transform.rotation);
                    break;
                }
            // Four enemies with the centre slot left empty.
            case 5:
                {
                    waveEnemies[0] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 2, 0, 0), this.transform.rotation);
                    waveEnemies[1] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 1, 0, 0), this.transform.rotation);
                    waveEnemies[2] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 1, 0, 0), this.transform.rotation);
                    waveEnemies[3] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 2, 0, 0), this.transform.rotation);
                    break;
                }
            default:
                {
                    waveEnemies[0] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x - 1, 0, 0), this.transform.rotation);
                    waveEnemies[1] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x, 0, 0), this.transform.rotation);
                    waveEnemies[2] = Instantiate(Enemies[UnityEngine.Random.Range(startEnemy, endEnemy)], new Vector3(this.transform.position.x + 1, 0, 0), this.transform.rotation);
                    break;
                }
        }

		// Each wave gets its own container with a ParentComboController_CS. The container is a
		// child of this object, so deaths and boss defeats remove it.
		GameObject comboParent = new GameObject();
		comboParent.transform.SetParent(this.transform);
		comboParent.AddComponent<ParentComboController_CS>();
        foreach (Enemy_1_CS enemy in waveEnemies)
        {

            if (enemy != null)
            {
                enemy.transform.SetParent(comboParent.transform);
                enemy.gameObject.SetActive(true);
                // Init runs before SetEnemyLifeAndScore, so a subclass's life and score values are
                // applied after the enemy's own setup.
                enemy.Init();
                SetEnemyLifeAndScore(enemy);
            }

        }
		// Moved only after the enemies are attached, so every enemy keeps its x offset and lands
		// at the spawn height.
		comboParent.transform.position = new Vector3(0,_enemyYposition,0);

	}

    //------------------------------------------SEMI-ABSTRACT--------------------------------------------
    protected virtual void SetEnemyLifeAndScore(Enemy_1_CS enemy) { }
    /// <summary>
    /// Empty hooks; subclasses override them to set values on each spawned enemy, boss and
    /// mini-boss.
    /// </summary>
    protected virtual void SetBossScore(BossController_CS boss) { }
    protected virtual void SetMiniBossScore(BigEnemy_CS miniBoss) { }

	//------------------------------------------COMBO--------------------------------------------
	public void Combo()
    {
		comboManager.WaveCleared();
	}
	public void StopCombo()
    {
		comboManager.StopCombo();
	}
}
