/*
 * Reports Google Play Games achievements and leaderboard scores through Unity's Social API. Awake
 * keeps one persistent instance, activates the Play Games platform and starts sign-in. Start waits
 * a second, retries sign-in if needed, and then replays progress already held by the game
 * controller, the hero and companion managers and PlayerPrefs, so unlocks earned earlier are
 * reported again. The threshold methods report every tier at or below the given value, and the
 * chest counters live in PlayerPrefs, so they persist between sessions.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Social_CS : MonoBehaviour {

	private static Social_CS _instance;
	public static Social_CS Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		// A second copy, for example one in a reloaded scene, destroys itself and returns before
		// it can activate or authenticate again.
		if (_instance == null)
			_instance = this;
		else
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		// Activation comes before Authenticate because it makes Play Games the platform behind
		// Social.localUser.
		PlayGamesPlatform.Activate();

		Authenticate();
}

	IEnumerator Start()
	{
		// The one-second wait gives the sign-in started in Awake time to finish before it is
		// checked.
		yield return new WaitForSeconds(1f);
		if (!Social.Active.localUser.authenticated)
		{
			Authenticate();
		}

		// This runs whether or not sign-in has succeeded by now, and it happens only once per
		// instance.
		InitAchievements();
	}

	void InitAchievements()
	{
		// The stored rank is passed plus one, as the bullet count is below; for example, a stored
		// rank of 5 reports rank 6 and so the tiers 6, 4 and 2.
		BossRushRankReached(GameController_CS.Instance.BossRushRank + 1);
		LevelReached(PlayerPrefs.GetInt("LevelBeaten"));
		var heroes = GameController_CS.Instance.heroManager.heroesSortByID;
		for (int i = 0; i < heroes.Length; i++)
		{
			if (heroes[i].unlocked)
				HeroUnlocked(heroes[i].id);
		}

		// Only the hero at index 0 of the ID-sorted array is checked for the upgrade achievement.
		HeroUpgrade(0, heroes[0].upgradeLevel);

		var comapnions = GameController_CS.Instance.companionsManager.Companions;

		for (int i = 0; i < comapnions.Length; i++)
		{
			if (comapnions[i].unlocked)
				CompanionUnlocked(comapnions[i].Id);
		}

		BulletUpgrade(GameController_CS.Instance.Bullet + 1);
	}

	public void Authenticate()
	{
		Social.localUser.Authenticate((bool success) => {
		});
	}

	public void BossRushRankReached(int rank)
	{
		// The tiers are separate ifs, not else-ifs, so a high rank also reports every lower tier;
		// rank 7 reports 6, 4 and 2.
		if (rank >= 8)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BOSS_RUSH_RANK_8", 100.0d, (bool success) =>
			{
				Debug.Log("Rank 8 raggiunto");
			});
		}

		if (rank >= 6)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BOSS_RUSH_RANK_6", 100.0d, (bool success) =>
			{
				Debug.Log("Rank 6 raggiunto");
			});
		}
		if (rank >= 4)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BOSS_RUSH_RANK_4", 100.0d, (bool success) =>
			{
				Debug.Log("Rank 4 raggiunto");
			});
		}
		if (rank >= 2)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BOSS_RUSH_RANK_2", 100.0d, (bool success) =>
			{
				Debug.Log("Rank 2 raggiunto");
			});
		}
	}


	/// <summary>
	/// The same cumulative pattern runs in steps of six: level 20 reports the 6, 12 and 18
	/// achievements, and any level below 6 reports none.
	/// </summary>
	public void LevelReached(int level)
	{
		if (level >= 6)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_6", 100.0d, null);
		}
		if (level >= 12)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_12", 100.0d, null);
		}
		if (level >= 18)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_18", 100.0d, null);
		}
		if (level >= 24)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_24", 100.0d, null);
		}
		if (level >= 30)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_30", 100.0d, null);
		}
		if (level >= 36)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_36", 100.0d, null);
		}
		if (level >= 42)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_42", 100.0d, null);
		}
		if (level >= 48)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_48", 100.0d, null);
		}
		if (level >= 54)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_54", 100.0d, null);
		}
	}

	public void HeroUnlocked(int id)
	{
		// Ids outside 1 to 7 report nothing.
		switch (id)
		{
			case 1:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_1", 100.0d, null);
				break;

			case 2:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_2", 100.0d, null);
				break;

			case 3:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_3", 100.0d, null);
				break;

			case 4:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_4", 100.0d, null);
				break;

			case 5:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_5", 100.0d, null);
				break;

			case 6:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_6", 100.0d, null);
				break;

			case 7:
				Social.ReportProgress("ACHIEVEMENT_ID_HERO_7", 100.0d, null);
				break;
		}
	}

	public void HeroUpgrade(int id, int upgrade)
	{
		// Reports only for hero 0 at upgrade level 24 or more; other ids are ignored.
		if (id == 0 && upgrade >= 24)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_HERO_UPGRADE", 100.0d, null);
		}
	}

	public void CompanionUnlocked(int id)
	{
		switch (id)
		{
			case 0:
				Social.ReportProgress("ACHIEVEMENT_ID_COMPANION_0", 100.0d, (bool success) =>
				{
					Debug.Log("Ellyt");
				});
				break;

			case 1:
				Social.ReportProgress("ACHIEVEMENT_ID_COMPANION_1", 100.0d, (bool success) =>
				{
					Debug.Log("Balod");
				});
				break;

			case 2:
				Social.ReportProgress("ACHIEVEMENT_ID_COMPANION_2", 100.0d, (bool success) =>
				{
					Debug.Log("Togiem");
				});
				break;

			case 3:
				Social.ReportProgress("ACHIEVEMENT_ID_COMPANION_3", 100.0d, (bool success) =>
				{
					Debug.Log("Pogaros");
				});
				break;
		}
	}

	public void BulletUpgrade(int bullet)
	{
		if (bullet >= 100)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BULLETS_100", 100.0d, (bool success) =>
			{
				Debug.Log("Bullets 100");
			});
		}
		if (bullet >= 75)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BULLETS_75", 100.0d, (bool success) =>
			{
				Debug.Log("Bullets 75");
			});
		}
		if (bullet >= 50)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BULLETS_50", 100.0d, (bool success) =>
			{
				Debug.Log("Bullets 50");
			});
		}
		if (bullet >= 25)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_BULLETS_25", 100.0d, (bool success) =>
			{
				Debug.Log("Bullets 25");
			});
		}
	}

	private int BronzeOpened
	{
		get { return PlayerPrefs.GetInt("Social_BronzeOpened"); }
		set { PlayerPrefs.SetInt("Social_BronzeOpened", value); }
	}

	private int SilverOpened
	{
		get { return PlayerPrefs.GetInt("Social_SilverOpened"); }
		set { PlayerPrefs.SetInt("Social_SilverOpened", value); }
	}

	private int GoldOpened
	{
		get { return PlayerPrefs.GetInt("Social_GoldOpened"); }
		set { PlayerPrefs.SetInt("Social_GoldOpened", value); }
	}
	
	/// <summary>
	/// Each call adds one to the persisted counter for that chest type, which starts at 0 when the
	/// key is absent. It reports the achievement once the count reaches five and again on every
	/// later open, since nothing records that it was sent.
	/// </summary>
	public void ChestOpened(ChestType type)
	{
		switch (type)
		{
			case ChestType.Bronze:
				BronzeOpened++;
				if (BronzeOpened >= 5)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_BRONZE_5", 100.0d, (bool success) =>
					{
						Debug.Log("Bronze 5");
					});
				}
				break;
				
			case ChestType.Silver:
				SilverOpened++;
				if (SilverOpened >= 5)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_SILVER_5", 100.0d, (bool success) =>
					{
						Debug.Log("Silver 5");
					});
				}
				break;
				
			case ChestType.Gold:
				GoldOpened++;
				if (GoldOpened >= 5)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_GOLD_5", 100.0d, (bool success) =>
					{
						Debug.Log("Gold 5");
					});
				}
				break;
		}
	}

	public void OpenBigPrice()
	{
		Social.ReportProgress("ACHIEVEMENT_ID_BIG_PRIZE", 100.0d, (bool success) =>
		{
			Debug.Log("BigPrize");
		});
	}

	/// <summary>
	/// The callback only logs, whatever the success flag.
	/// </summary>
	public void ReportTotalScore(int score)
	{
		Social.ReportScore(score, "LEADERBOARD_ID_TOTAL", (bool success) =>
		{
			Debug.Log("Salvato punteggio tatale " + score);
		});
	}

	public void ReportEndlessScore(int score)
	{
		Social.ReportScore(score,"LEADERBOARD_ID_ENDLESS",(bool success)=>
		{
			Debug.Log("Salvato punteggio endless ");
		});
	}
}
