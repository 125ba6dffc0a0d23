using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using ChestSlots;
using UnityEngine.UI;

public class GameController_CS : MonoBehaviour {

	public const int START_MANA = 5;
	public const int MAX_EXTRA_MANA = 3;
	public const int MINUTES_TO_NEXT_MANA = 20;
	[SerializeField]
	private BossRushConfig_SriptableObject _bossRushData;
	public const int MIN_BOSS_HP = 35;
	public const int MAX_BOSS_HP = 65;
	public const int MAX_BOSSRUSH_TREASURE = 50;
	public const float TIER_CHEST_MULTIPLIER = 1.5f;
	public Action<bool> OnBossRushActivation;
	public Action OnBossRushDeactivation;
	public Action OnNextManaCountdown;
	public Action<int> OnManaUpdate;
	public Action<int> OnBossRushRewardReached;
	public Action OnBossRushDefeated;
	public Action<bool> OnBossRushWeekFinished;

	private WeekBoss _weekBoss;
	private long _maxBossHPLong;
	private long _bossRushHPLong;
	private int _lastActiveBossWeek = -1;
	private int _mana = START_MANA;
	/// <summary>
	/// Refill interval shrinks by 5 minutes per unlocked extra mana slot, floored: 0 extra gives
	/// 20, 2 extra give 20 - floor(2 * .25 * 20) = 10, 3 extra give 5.
	/// </summary>
	private int MinutesToNextMana { get { return MINUTES_TO_NEXT_MANA - Mathf.FloorToInt(UnlockedExtraMana * .25f * 20 ); } }
	private TimeSpan _nextManaCountDown;
	/// <summary>
	/// DateTime.MinValue means no refill is pending, which is the case while mana is full.
	/// </summary>
	private DateTime _nextManaTimestamp = DateTime.MinValue;
	private int _rewardClaimed;
	private int _bossRushRank;
	private int _defeatedBossesInWeek;
	private bool _bossRushActive; 
	private bool _newBoss;
	private bool _bossRushWeekFinished;
	public BossRushConfig_SriptableObject BossRushData { get { return _bossRushData; } }
	public bool BossRushActive { get { return _bossRushActive; } }
	public WeekBoss WeekBoss { get { return _weekBoss; } }
	public int Mana { get { return _mana; } }
	public int UnlockedExtraMana { get { return InAppManager_CS.Instance.PurchasedManager.UnlockedExtraMana; } }
	public long BossRushHPLong { get { return _bossRushHPLong; } }
	public long MaxBossRushHPLong { get { return _maxBossHPLong; } }
	public int LastActiveBossWeek { get { return _lastActiveBossWeek; } }
	public TimeSpan NextManaCountdown { get { return _nextManaCountDown; } }
	public Sprite WeekBossSprite { get { return _weekBoss.boss.sprite.sprite; } }
	public bool IsNewBoss { get { return _newBoss; } }
	public bool BossDefeated { get { return _bossRushHPLong <= 0 && _maxBossHPLong != 0; } }
	public int BossRushRank { get { return _bossRushRank; } }
	public int DefeatedBossesInWeek { get { return _defeatedBossesInWeek; } }
	public bool NeedShowBossRushPanel { get; set; }
	/// <summary>
	/// Restores the weekly boss state from PlayerPrefs and subscribes to scene loads and connection
	/// checks; OnDestroy removes both handlers.
	/// </summary>
	private void InitializeBossRush()
	{
		SceneManager.sceneLoaded += OnSceneLoad;
		// GetInt returns 0 when the key is absent.
		_lastActiveBossWeek = PlayerPrefs.GetInt ("LastActiveBossWeek");
		// Without a saved value, mana keeps its START_MANA initial value.
		if (PlayerPrefs.HasKey ("Mana")) 
			_mana = PlayerPrefs.GetInt ("Mana"); 
		// HP is stored as a string because PlayerPrefs has no long type; the int keys below are
		// read only when the string key was never written.
		if (PlayerPrefs.HasKey ("BossRushHPLong")) 
		{
			_bossRushHPLong = long.Parse(PlayerPrefs.GetString ("BossRushHPLong"));
			_maxBossHPLong = long.Parse(PlayerPrefs.GetString ("MaxBossHPLong"));
		}
		else
		{
			_bossRushHPLong = PlayerPrefs.GetInt ("BossRushHP");
			_maxBossHPLong = PlayerPrefs.GetInt ("MaxBossHP");
		}
		_rewardClaimed = PlayerPrefs.GetInt ("RewardClaimed");
		// If parsing fails the out value becomes DateTime.MinValue, which reads as no pending
		// refill.
		DateTime.TryParse( PlayerPrefs.GetString ("NextMana"), out _nextManaTimestamp);
		_bossRushRank = PlayerPrefs.GetInt ("BossRushRank");
		_defeatedBossesInWeek = PlayerPrefs.GetInt("DefeatedBossesInWeek");
		serverDate.OnCheckConnection += OnConnection;
	}
	/// <summary>
	/// Boss rush is only offered while the server date is reachable, because week, HP and mana
	/// timing all use server time.
	/// </summary>
	private void OnConnection(bool connected)
	{
		if (connected)
			TrySetBossRush ();
		else
			DeactivateBossRush ();
	}
	private void OnSceneLoad(Scene s, LoadSceneMode m)
	{
		Social_CS.Instance.LevelReached(PlayerPrefs.GetInt("LevelBeaten"));
		_isPlaying = false;
		if(!serverDate.Connected)
			DeactivateBossRush ();
		// The Loading scene is skipped so the boss is not rebuilt halfway through a transition.
		if ((_bossRushWeekFinished || BossDefeated) && SceneManager.GetActiveScene ().name != "Loading") 
		{
			
			TrySetBossRush ();
		}
	}
	private void TrySetBossRush()
	{
		// No boss swap during a fight, or while the defeated boss is still on screen in the boss
		// rush scene.
		if (_isPlaying || (IsBossRush && BossDefeated))
			return;
		if (!serverDate.Connected)
			return;
		SetBoss ();
	}
	/// <summary>
	/// The seed is week + rank * 50, so the same week and rank always give the same boss order and
	/// name on every device.
	/// </summary>
	private WeekBoss GetWeekBoss(int week)
	{
		BossController_CS[] bosses = Resources.LoadAll<BossController_CS>("Bosses/");
		System.Random rnd = new System.Random( week + _bossRushRank * MAX_BOSSRUSH_TREASURE );
		ExtensionMethods_CS.Shuffle(rnd, bosses);
		BossNamesData names = JsonUtility.FromJson<BossNamesData>(Resources.Load<TextAsset>("BossNamesData").text);
		// The boss is picked from the shuffled array by week modulo count, and the name comes from
		// the same seeded generator.
		return new WeekBoss(){ boss = bosses[week % bosses.Length], name = names.names[rnd.Next() % names.names.Length] };
	}
	/// <summary>
	/// Starts a new boss when the week changed, or when the old one was beaten and the player has
	/// left the boss rush scene. It then replays missed mana refills and schedules the end of the
	/// week.
	/// </summary>
	private void SetBoss()
	{
		if (!serverDate.Connected)
			return;
		_bossRushActive = true;
		int week = serverDate.WeekOfYear;
		if (_lastActiveBossWeek != week || (BossDefeated && !IsBossRush)) 
		{
			// A new week resets the weekly defeat count. Rank drops by one only when no boss was
			// beaten during the previous active week, and never below 0.
			if (_lastActiveBossWeek != week) 
			{
				if (_defeatedBossesInWeek <= 0 && _bossRushRank > 0)
					_bossRushRank--;
				_defeatedBossesInWeek = 0;
			} 
			else //has derrotado al boss tienes que subir el rank
				_bossRushRank++;
			SetBossRushData (week, _mana, _bossRushRank, _defeatedBossesInWeek);
			_newBoss = true;
			_bossRushWeekFinished = false;
		} 
		else
			_newBoss = false;
		
		_weekBoss = GetWeekBoss (week);
		// Catch-up loop: one mana for every refill interval that passed while the app was away,
		// stopping at the cap. Each step moves the timestamp forward by one interval, so partial
		// progress toward the next point is kept.
		int mana = _mana;
		while (_nextManaTimestamp != DateTime.MinValue && serverDate.TodayUTC > _nextManaTimestamp && mana < START_MANA + UnlockedExtraMana)
		{
			_nextManaTimestamp = _nextManaTimestamp.AddMinutes (MinutesToNextMana);
			mana++;
		}
		// Called even when nothing changed, so the value is saved and OnManaUpdate fires with the
		// refills given.
		SetMana(mana);
		if (_mana == START_MANA + UnlockedExtraMana)
			SetNextManaTimestamp (DateTime.MinValue);
		else 
		{
			SetNextManaTimestamp (_nextManaTimestamp);
			SetNextManaCountDown((int)(_nextManaTimestamp - serverDate.TodayUTC).TotalSeconds);
		}
		CancelInvoke ("BossRushWeekFinished");
		// Fires 10 seconds after the computed week end, so the server week number has already
		// rolled over when SetBoss runs again.
		Invoke ("BossRushWeekFinished", (float)(this.GetRemainingTime ().TotalSeconds + 10));
		if (OnBossRushActivation != null)
			OnBossRushActivation.Invoke (_newBoss);
	}
	/// <summary>
	/// Seeding with week + rank * 50 makes the HP the same for all players of the same week and
	/// rank. Reseeding from the clock afterwards keeps the rest of the game from running on that
	/// fixed seed.
	/// </summary>
	public void SetBossRushData(int weekOfYear, int mana, int rank, int defeatedBossesInWeek)
	{
		UnityEngine.Random.InitState (weekOfYear + rank * MAX_BOSSRUSH_TREASURE);
		// HP is 35..65 scaled by 2^rank, times 1000. Rank 0 gives 35000..65000; rank 2 gives
		// 140000..260000. The cast truncates the fraction before the multiply.
		long bossHP = (long)UnityEngine.Random.Range (MIN_BOSS_HP * Mathf.Pow(2f, rank), MAX_BOSS_HP * Mathf.Pow(2, rank)) * 1000;
		UnityEngine.Random.InitState ((int)System.DateTime.Now.Ticks);
		SetMaxBossRushHP (bossHP);
		SetBossRushHP (bossHP);
		SetMana (mana);
		SetLastActiveBossWeek (weekOfYear);
		SetRewardClaimed (0);
		SetRank (rank);
		SetDefeatedBossInAWeek (defeatedBossesInWeek);
	}
	public void SetLastActiveBossWeek(int value)
	{
		_lastActiveBossWeek = value;
		PlayerPrefs.SetInt ("LastActiveBossWeek", value);
	}
	public void SetBossRushHP(long hp)
	{	
		_bossRushHPLong = hp;
		PlayerPrefs.SetString ("BossRushHPLong", hp.ToString ());
	}
	public void SetMaxBossRushHP(long hp)
	{	
		_maxBossHPLong = hp;
		PlayerPrefs.SetString ("MaxBossHPLong", hp.ToString ());
	}
	public void SetRewardClaimed(int ix)
	{
		_rewardClaimed = ix;
		PlayerPrefs.SetInt ("RewardClaimed", ix);
	}
	public void SetRank(int rank)
	{
		// Rank is clamped at 0.
		if (rank < 0)
			rank = 0;
		_bossRushRank = rank;
		PlayerPrefs.SetInt ("BossRushRank", _bossRushRank);
		// Reported rank is 1-based while the stored rank is 0-based.
		Social_CS.Instance.BossRushRankReached(_bossRushRank + 1);
	}
	public void SetDefeatedBossInAWeek(int n)
	{
		_defeatedBossesInWeek = n;
		PlayerPrefs.SetInt ("DefeatedBossesInWeek", _defeatedBossesInWeek);
	}
	public TimeSpan GetRemainingTime()
	{
		// After the week-end callback, the remaining time stays zero until SetBoss clears the
		// flag.
		if (_bossRushWeekFinished)
			return TimeSpan.Zero;
		else
		{
			// 604800 is the seconds in a week and 86400 the seconds in a day. With GetWeekDay() =
			// 2 at 06:00 UTC: 604800 - 172800 - 21600 = 410400 seconds, about 4.75 days.
			int seconds = (604800 - serverDate.GetWeekDay () * 86400) - (int)serverDate.TodayUTC.TimeOfDay.TotalSeconds;
			return new TimeSpan (0, 0, seconds);
		}
	}
	public void LoadBossRush()
	{
		// Without mana nothing happens. Without a connection the player is sent back to the map.
		if (_mana <= 0)
			return;
		if (!serverDate.Connected) 
		{
			DeactivateBossRush ();
			LoadMap ();
			return;
		}
		// Already in the boss rush scene, the fight restarts in place instead of reloading.
		if (IsBossRush)
			BossRushGameController_CS.Instance.OnFight ();
		else
		{
			_currentScene = SceneName.BossRush;
			SceneManager.LoadScene ("Loading");
		}
	}
	public void StartBossRush()
	{
		_isPlaying = true;
		_isDeath = false;
		Time.timeScale = 1;
		timeElapsed = 0;
		GoogleAnalytics.Instance.LogScreen("BossRushStart");
		// The refill timer only starts when this play takes mana down from full. Otherwise a
		// countdown is already running.
		if(_mana == START_MANA + UnlockedExtraMana)
		{
			SetNextManaTimestamp (serverDate.TodayUTC.AddMinutes (MinutesToNextMana));
			SetNextManaCountDown (MinutesToNextMana * 60);
		}
		SetMana (_mana - 1);
		if (OnPlay != null)
			OnPlay ();
	}
	/// <summary>
	/// Called when a countdown ends. It adds one mana and starts the next interval from the current
	/// server time, or clears the timer once mana is full.
	/// </summary>
	private void AddMana()
	{
		if (_mana < START_MANA + UnlockedExtraMana) 
		{
			SetMana (_mana + 1);
			// A refill that fills the mana leaves the timer cleared, as SetMana left it.
			if (_mana == START_MANA + UnlockedExtraMana)
				return;
			SetNextManaTimestamp(serverDate.TodayUTC.AddMinutes(MinutesToNextMana));
			SetNextManaCountDown ((int)(_nextManaTimestamp - serverDate.TodayUTC).TotalSeconds);
		} 
		else
		{
			SetNextManaTimestamp (DateTime.MinValue);
			StopCoroutine ("UpdateNextManaCountdown");
		}
	}
	private void SetNextManaCountDown(int seconds)
	{
		_nextManaCountDown = TimeSpan.FromSeconds(seconds);
		// Stopping before starting keeps a single countdown coroutine running.
		StopCoroutine ("UpdateNextManaCountdown");
		StartCoroutine ("UpdateNextManaCountdown");
	}
	private IEnumerator UpdateNextManaCountdown()
	{
		while (_nextManaCountDown > TimeSpan.Zero) 
		{
			_nextManaCountDown = _nextManaCountDown - TimeSpan.FromSeconds(1);
			if (OnNextManaCountdown != null)
				OnNextManaCountdown ();
			// Realtime wait, so the countdown keeps going while timeScale is 0 or 0.4.
			yield return new WaitForSecondsRealtime (1);
		}
		CheckIfAddMana ();
	}
	private void CheckIfAddMana()
	{
		if (_nextManaTimestamp == DateTime.MinValue)
			AddMana ();
		else 
		{
			// Two seconds of slack allow for the per-second countdown drifting from the stored
			// timestamp.
			if (serverDate.TodayUTC > _nextManaTimestamp.Subtract(TimeSpan.FromSeconds(2)))
				AddMana ();
		}
	}
	private void DeactivateBossRush()
	{
		_bossRushActive = false;
		if (OnBossRushDeactivation != null)
			OnBossRushDeactivation ();
	}
	public void ClaimReward(int index)
	{
		// Rewards are claimed in rising index order only. Claiming a higher index also marks every
		// lower one as claimed.
		if (index > _rewardClaimed) 
		{
			SetCoins (GetBossRushRewardPrice (index));
			SetRewardClaimed (index);
			GoogleAnalytics.Instance.LogScreen ("BS_Reward_step_" + index + "_rank_" + _bossRushRank);
		}
	}
	public void BossRushRewardReached(int rewardIX)
	{
		if (rewardIX <= _rewardClaimed)
			return;
		if (OnBossRushRewardReached != null)
			OnBossRushRewardReached (rewardIX);
	}
	public int GetBossRushRewardPrice(int treasureIndex)
	{
		// 50 * 1.5^rank * 100 * step. For a step of 0.1: rank 0 gives 500, rank 2 gives ceil(50 *
		// 2.25 * 100 * 0.1) = 1125.
		return Mathf.CeilToInt(MAX_BOSSRUSH_TREASURE * Mathf.Pow(TIER_CHEST_MULTIPLIER, _bossRushRank) * 100 * _gameConfig.rewardSteps [treasureIndex]);
	}
	public void DeathBossRush(long bossHP)
	{
		_isPlaying = false;
		_isDeath = true;
		SetBossRushHP (bossHP);
		// Slowed time plays out the death scene; StartBossRush and LoadMap restore the normal
		// speed.
		Time.timeScale = .4f;
		GoogleAnalytics.Instance.LogScreen("BossRushGameoverTime_" + timeElapsed);
		if (OnDeath != null) 
			OnDeath ();
	}
	public void BossRushDefeated()
	{
		_isPlaying = false;
		SetBossRushHP (0);
		// The weekly count is what prevents the rank from dropping when the next week starts.
		SetDefeatedBossInAWeek(_defeatedBossesInWeek + 1);
		GoogleAnalytics.Instance.LogScreen("BS_BossDefeated");
		GoogleAnalytics.Instance.LogScreen("BS_Rank_" + BossRushRank + "_defeated");
		GoogleAnalytics.Instance.LogScreen("BS_Rank_" + BossRushRank + "_defeated_bulletLevel_" + Bullet);
		if (OnBossRushDefeated != null) 
			OnBossRushDefeated ();
	}
	private void BossRushWeekFinished()
	{
		_bossRushWeekFinished = true;
		// Outside the fight the next boss is set up at once. Inside it, OnSceneLoad does this
		// after leaving the scene.
		if (!IsBossRush)
			TrySetBossRush ();
		if (OnBossRushWeekFinished != null)
			OnBossRushWeekFinished (true);
	}
	[SerializeField]
	private GameConfig_ScriptableObject _gameConfig;

    const float START_DIFFICULTY_INCREASE = .05f;

    private Text debugDifficulty;
    private Text _diffIncrTest;

    public GameConfig_ScriptableObject Data { get { return _gameConfig; } }
	/// <summary>
	/// Each world holds 6 levels.
	/// </summary>
	public int Levels { get { return Data.worlds.Length * 6 ; } }

	public ChestManager_CS chestManager;
	public GetServerDate_CS serverDate;
	public HeroesManager_CS heroManager;
	public CompanionsManager_CS companionsManager;

	private int coins;
	private Text coinText;
	private Text scoreText;
	private bool _isPaused = false;
	private bool _isDeath = false;
	public bool IsDeath { get { return _isDeath; } }
	private bool _isPlaying = false;
	private int matchCoins;
	private int matchScore;
	private int bestMatchScore;
    private SceneName _currentScene;
    private float _difficultyIncrease;
	float timeElapsed;
    public Action OnPlay, OnPause, OnRestore, OnDeath;
    public Action<int> OnScoreUpdate;
    public Action OnRestart;
    public Action OnLevelComplete, OnSetCoins, OnBulletsUpgrade;
    public bool IsPaused { get { return _isPaused; } }
    public float DifficultyIncrease { get { return _difficultyIncrease; } }
    int actualLevel = 1, actualBoss;
    public int testLevel;
	#region heroes & companions
	private Player_CS Player { get { return Player_CS.Instance; } }
	public float PowerMultiplier { get { return heroManager.PowerMultiplier; } }
	public float CoinsMultiplier { get { return heroManager.CoinsMultiplier; } }
	public float DragonsMultiplier { get { return heroManager.DragonsMultiplier; } }
	public float GriffinMultiplier { get { return heroManager.GriffinMultiplier; } }
	#endregion

	#region SceneTypes
	public bool IsMap { get { return _currentScene == SceneName.Map; } }
	public bool IsLevels { get { return _currentScene == SceneName.Levels; } }
	public bool IsBossRush { get { return _currentScene == SceneName.BossRush; } }
	public bool IsEndless { get { return _currentScene == SceneName.Endless; } }
	#endregion

	public static GameController_CS instance;
	public static GameController_CS Instance
	{
		get { return instance; }
	}

    public int Bullet
    {
        get { return PlayerPrefs.GetInt("upgradesStart"); }
        set
        {
            Social_CS.Instance.BulletUpgrade(value + 1);
            PlayerPrefs.SetInt("upgradesStart", value);
            if (OnBulletsUpgrade != null)
                OnBulletsUpgrade();
        }
    }
    public int EndlessBest
    {
        get { return PlayerPrefs.GetInt("EndlessBest"); }
        set
        {
            Social_CS.Instance.ReportEndlessScore(value);
            PlayerPrefs.SetInt("EndlessBest", value);
        }
    }
    public int EndlessLast
    {
        get { return PlayerPrefs.GetInt("EndlessLast"); }
        set
        {
            PlayerPrefs.SetInt("EndlessLast", value);
        }
    }
    public int EndlessCompletedTimes
    {
        get { return PlayerPrefs.GetInt("EndlessCompletedTimes"); }
        set
        {
            PlayerPrefs.SetInt("EndlessCompletedTimes", value);
        }
    }


    private void Awake()
	{
		//if in the list the script yet not execute
		if(instance == null)
		{
			//save the reference of the instance
			instance = this;
			// The single instance survives scene loads. Any later copy destroys itself before it
			// initializes anything.
			DontDestroyOnLoad(this);
		}
		else if(this != instance)
		{//destroy onject
			Destroy(gameObject);
			//save the memory and not continue executing the script
			return;
		}
		//set the quality of the game depending of the screen resolution
		if(Screen.height <= 1280)
			QualitySettings.DecreaseLevel();

		// The managers and the server date must be set up before InitializeBossRush subscribes to
		// serverDate.
		heroManager.Initialize ();
		companionsManager.Initialize ();
		chestManager.Initialize();
		_lastGameTimestamp = DateTime.UtcNow;
		serverDate.Init ();
		serverDate.GetConnectionSilently ();
		InitializeBossRush();
        _difficultyIncrease = PlayerPrefs.GetFloat("DifficultyIncrease");
        // A stored 0 is read as never saved, so play starts at the minimum difficulty.
        if (_difficultyIncrease == 0)
			_difficultyIncrease = START_DIFFICULTY_INCREASE;
	}

	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
	}

	private void Start () 
	{
		OneSignal.StartInit ("YOUR_ONESIGNAL_APP_ID", null)
			.HandleNotificationOpened (HandleNotificationOpened)
			.EndInit ();
		OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
		Application.targetFrameRate = 60;
		//Load the coin text only once on start and set coins in this text

		coinText = GameObject.Find ("CoinsText").GetComponent<Text> ();
		SetCoinsAfterBuy();
	}
	private void Update()
	{
		if (Player != null && _isPlaying && !_isDeath)
			timeElapsed += Time.deltaTime;
		#region Debug
		if (Input.GetKeyDown (KeyCode.R)) 
		{
			PlayerPrefs.DeleteAll (); 
			chestManager.Clear(); 
			ChestSlot_Manager_CS.Instance.Clear(); 
		}
		if(Input.GetKeyDown(KeyCode.E))
			ChestSlot_Manager_CS.Instance.Clear();
		#endregion
	}

	/// <summary>
	/// sets the number of the level
	/// </summary>
	/// <param name="level">number of level to load</param>
	public void SetLevel(int level) { actualLevel = level; }
	/// <summary>
	/// returns the number of the level actually loaded
	/// </summary>
	public int GetLevel() { return actualLevel; }


    /// <summary>
    /// Use this function to make the game more difficult
    /// </summary>
    /// <param name="add">boolean to know if have to add difficult or to rest</param>
    public void SetDifficultyIncrease (bool add)
	{
		if (add)
            _difficultyIncrease += 0.1f * actualLevel/80;
        else
			_difficultyIncrease -= _difficultyIncrease/30;

        if (_difficultyIncrease > 1)
            _difficultyIncrease = 1;
        if (_difficultyIncrease < START_DIFFICULTY_INCREASE)
            _difficultyIncrease = START_DIFFICULTY_INCREASE;
        
        PlayerPrefs.SetFloat("DifficultyIncrease", _difficultyIncrease);
	}
    /// <summary>
    /// Use this function to know if the game is Playing and set the player playing powers and release enemies
    /// </summary>
    public void SetPlay()
	{
		if (!_isPlaying)
		{
			timeElapsed = 0;
			Time.timeScale = 1;
			_isPlaying = true;
			_isDeath = false;
            if (OnPlay != null)
                OnPlay();
		}
	}
    /// <summary>
    /// Use this function to know if the game is paused to save in a boolean
    /// </summary>
    /// <param name="state">boolean to know if it is in pause</param>
    public void SetPause(bool state)
	{
		if (state) 
		{
            Time.timeScale = 0;
            _isPaused = true;
            if (OnPause != null)
            	OnPause();
		} 
		else 
		{
            Time.timeScale = 1;
            _isPaused = false;
            if (OnRestore != null)
                OnRestore();
		}
	}
    /// <summary>
    /// Use to know if the game is playing (has started but pause could be true)
    /// </summary>
    public bool IsPlaying () { return _isPlaying; }
    /// <summary>
    /// returns if the game is ready to show the boss or not because the bullets are not at the max level
    /// </summary>
    public bool IsBulletsMax()
    {
        if (Player == null) return true;
        return Player.IsBulletsMax();
    }
	public void SetCoinsAfterBuy()
	{
		//if the text of coins is null it will be searched again
		if (coinText == null)
			coinText = GameObject.Find ("CoinsText").GetComponent<Text>();

		//get the coins saved on player preferences and fill the actual variable
		coins = PlayerPrefs.GetInt ("coins");

		//fill the coins text with the number of coins
		coinText.text = "" + coins; 
	}
	public void SetCoins(int coinsRec)
	{
		//if the text of coins is null it will be searched again
		if (coinText == null)
			coinText = GameObject.Find ("CoinsText").GetComponent<Text>();

		//enter new number of coins to the actual ones
		coins = coins + coinsRec;
		//save the number on player preferences
		PlayerPrefs.SetInt ("coins", coins);

		//fill the coins text with the number of coins
		coinText.text = "" + coins;   
        if (OnSetCoins != null)
            OnSetCoins();  
    }
    public int GetCoins()
    {
        return PlayerPrefs.GetInt("coins");
    }




	public void SetBestLevelScore(int scoreRec)
	{
		//if the text of score is null it will be searched again
		if (scoreText == null)
			scoreText = GameObject.Find ("scoreText").GetComponent<Text>();

		//enter the score required and fill the variable
		matchScore = scoreRec;
		//fill the text with the actual score
		scoreText.text = "score "+ matchScore;

		//if score is greater than the best score the best score will be updated
		if(matchScore > bestMatchScore)
			bestMatchScore = matchScore;

        if (OnScoreUpdate != null)
            OnScoreUpdate(matchScore);
    }
    
    /// <summary>
    /// Returns the best score on level
    /// </summary>
    public int GetBestScore() { return bestMatchScore; }

    /// <summary>
    /// Use to know if player finished level. It gives the coins and the score
    /// </summary>
    /// <param name="matchCoinsRec">coins obtained in level</param>
    /// <param name="matchScoreRec">score recibed in the level</param>
    public void EndLevel(int matchCoinsRec, int matchScoreRec)
	{
		//fill the variables
		matchCoins = matchCoinsRec;
		matchScore = matchScoreRec;
		_isPlaying = false;

		//invoke to open the ending panel of complete level
		if(!IsInvoking("OpenEndPanelLevelEnd"))
			Invoke("OpenEndPanelLevelEnd", 1);

		GoogleAnalytics.Instance.LogScreen("EndLevel_" + actualLevel + "_Time_" + timeElapsed); 
        if (OnLevelComplete != null)
            OnLevelComplete();
	}

    /// <summary>
    /// This function will restart the level calling the restart in enemies, enemy bullets, bg, player controller, meteor and bullet emitter
    /// </summary>
    public void Restart()
	{
		//get the best score on the level that loads to fill the best score
		bestMatchScore = PlayerPrefs.GetInt ("BestScore" + actualLevel);
        if (OnRestart != null)
            OnRestart();
    }

    /// <summary>
    /// Use to know if player is death
    /// </summary>
    /// <param name="matchCoinsRec">the coins of the match</param>
    public void Death(int matchCoinsRec)
	{
		_isPlaying = false;
		_isDeath = true;
		matchCoins = matchCoinsRec;

		//Decrease difficult to game
		SetDifficultyIncrease (false);

		//Get the best score on player preferences
		bestMatchScore = PlayerPrefs.GetInt ("BestScore" + actualLevel);

		//Slow down the universe movement
		Time.timeScale = 0.4f;
		BGMusicFatine_CS.Instance.PlayBg();
		OpenEndPanel();
		GoogleAnalytics.Instance.LogScreen("GameoverTime_" + timeElapsed); 
        if (OnDeath != null)
            OnDeath();

    }
	public void EndlessDeath()
	{
		_isPlaying = false;
		_isDeath = true;

		if (OnDeath != null)
			OnDeath ();
	}
    /// <summary>
    /// Sets the coins on the game and set the text with it
    /// </summary>
    /// <param name="value"> number of coins to add</param>
    public void SetVideoDoubleCoins(int value)
	{
		coins = coins + value;
		//save the number of coins in player preferences
		PlayerPrefs.SetInt ("coins", coins);

		if (coinText == null)
			coinText = GameObject.Find ("CoinsText").GetComponent<Text>();

		//fill the text in the game
		coinText.text = "" + coins;
	}

	//Open the ending panel and fill it. Has the window end panel on its function
	private void OpenEndPanel()
	{
		//find the ending panel in unity scene
		PanelEndController_CS endPanel = FindObjectOfType<PanelEndController_CS>();

		//save the coins of the player in player prefernces
		PlayerPrefs.SetInt ("coins", coins);

		//Activate it and fill with the final values
		endPanel.Activate (false, matchCoins, matchScore);
	}

	//Open the ending panel and fill it. Has the window end panel level end on its function
	private void OpenEndPanelLevelEnd()
	{
        SetDifficultyIncrease (true);
        //find the ending panel level end in unity scene
        PanelEndController_CS endPanel = FindObjectOfType<PanelEndController_CS>();

		bool newBest = false;
		if(matchScore > PlayerPrefs.GetInt("BestScore" + actualLevel))
		{
			//save the score on player preferences
			PlayerPrefs.SetInt ("BestScore" + actualLevel, matchScore);
			newBest = true;
		}
		int totalScore = 0;
		// Best scores are keyed by level number, 1..worlds*6, so the sum covers every level.
		for (int i = 1; i <= Data.worlds.Length * 6; i++) 
		{
			totalScore += PlayerPrefs.GetInt ("BestScore" + i);
		}
		Social_CS.Instance.ReportTotalScore (totalScore);

		//save the coins of the player in player prefernces
		PlayerPrefs.SetInt ("coins", coins);

		//Activate it and fill with the final values
		endPanel.ActivateLevelEnd (newBest, matchCoins, matchScore, actualLevel);
		SFXManagerFatine_CS.Instance.VeltenorEndLevel ();
	}

	//Method to shift to another level
	public void GoToLevel(int levelToGo)
	{
		actualLevel = levelToGo;
		// A non-zero testLevel overrides the requested level.
		if (testLevel != 0)
			actualLevel = testLevel;
		
		//save in the player prefernces the last level that user entry
		SetLastLevel (actualLevel);

        //while loading the next level best score will be get
        bestMatchScore = PlayerPrefs.GetInt ("BestScore" + actualLevel); 
		_currentScene = SceneName.Levels;

		BGMusicFatine_CS.Instance.PlayBg();
        //Cargar la pantalla de loading
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// This function load the map
    /// </summary>
    public void LoadMap()
	{
		_currentScene = SceneName.Map;
        //The time comes back to normal
        SetPause(false);
		BGMusicFatine_CS.Instance.PlayMapMusic ();
        //Carga de la pantalla de loading
        SceneManager.LoadScene("Loading");
    }
	public void LoadEndless()
	{
		_currentScene = SceneName.Endless;
		BGMusicFatine_CS.Instance.PlayBg();
		//Carga de la pantalla de loading
		SceneManager.LoadScene("Loading");
	}
	public void PlayEndless()
	{
		_isPlaying = true;
		_isDeath = false;
		Time.timeScale = 1;
		timeElapsed = 0;
		GoogleAnalytics.Instance.LogScreen("EndlessStart");
		if(_mana == START_MANA + UnlockedExtraMana)
		{
			SetNextManaTimestamp (serverDate.TodayUTC.AddMinutes (MinutesToNextMana));
			SetNextManaCountDown (MinutesToNextMana * 60);
		}
		SetMana (_mana - 1);
		if (OnPlay != null)
			OnPlay ();
	}

	public void SetLastLevel(int last)
	{
		PlayerPrefs.SetInt ("lastLevel", last);
	}
	public void SetMana(int value)
	{
		// Mana is capped at START_MANA + UnlockedExtraMana. Reaching the cap clears the refill
		// timestamp and stops the countdown. The listener receives the change, which can be
		// negative.
		if (value > START_MANA + UnlockedExtraMana)
			value = START_MANA + UnlockedExtraMana;
		int diff = value - _mana;
		_mana = value;
		PlayerPrefs.SetInt ("Mana", _mana);
		if (_mana == START_MANA + UnlockedExtraMana) 
		{
			SetNextManaTimestamp (DateTime.MinValue);
			StopCoroutine ("UpdateNextManaCountdown");
		}
		if(OnManaUpdate != null)
			OnManaUpdate(diff);
	}
	public void SetNextManaTimestamp(DateTime timeStamp)
	{
		_nextManaTimestamp = timeStamp;
		// Saved as text with the default culture format and read back with DateTime.TryParse.
		PlayerPrefs.SetString ("NextMana", timeStamp.ToString ());
	}

	private DateTime _lastGameTimestamp = DateTime.MinValue;
	/// <summary>
	/// Going to the background marks the server date as outdated. After more than 5 minutes away
	/// outside a match, the game reconnects and returns to the map. After a shorter absence, only
	/// the connection is rechecked.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause) 
		{
			_lastGameTimestamp = DateTime.UtcNow;
			serverDate.DeprecateDate ();
		}
		else if(!_isPlaying)
		{
			if(DateTime.UtcNow - _lastGameTimestamp > TimeSpan.FromMinutes(5))
			{
				serverDate.GetConnectionSilently ();
				LoadMap ();
			}
			else
				serverDate.CheckConnection ();
		}
		else
			serverDate.GetConnectionSilently ();
	}
	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoad;
		serverDate.OnCheckConnection -= OnConnection;
	}

}
