/*
 * Endless-mode level controller. Levels loop through six levels per world, difficulty rises by a
 * fixed step each level, and enemy and boss stats grow with the number of completed loops. Update
 * runs the spawn timers for the boss, the mini-boss, enemy waves, meteors and bombs. BossDeath
 * ends a level, and ChangeLevel runs the transition coroutine. The best score is tracked locally
 * during play and written to GameController on death or destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessLevelController_CS : InGameLevelController_CS
{

    [SerializeField] Text _scoreText;
    [SerializeField] Text _bestScoreText;
    [SerializeField] Clouds_CS _clouds;
    [SerializeField] GreatingsMessage_CS _greatingsMessage;
    [SerializeField] EndlessPanel_InGame_CS _endlessPanel;
    [SerializeField] PanelStartController_CS _panelStart;

    int _tempEndlessBestScore;

    /// <summary>
    /// Added to _difficulty on every level change, and also used to scale the starting difficulty
    /// in Init.
    /// </summary>
    int ENDLESS_DIFFICULTY_INCREASE = 2;

    GameController_CS GameController        { get { return GameController_CS.Instance; } }

    int Best
    {
        get { return GameController.EndlessBest; }
        set { GameController.EndlessBest = value; }
    }
    int Last
    {
        get { return GameController.EndlessLast; }
        set { GameController.EndlessLast = value; }
    }
    int CompletedTimes
    {
        get { return GameController.EndlessCompletedTimes; }
        set { GameController.EndlessCompletedTimes = value; }
    }

    protected override void Init()
    {
        actualLevel = 1;
        // Makes a new session match the difficulty reached by playing through. Example: with 3
        // worlds and CompletedTimes 1, 1 + 1 * 3 * 6 * 2 = 37, which is 1 plus 18 level changes of
        // 2 each.
        _difficulty = 1 + (CompletedTimes * GameController.Data.worlds.Length * 6 * ENDLESS_DIFFICULTY_INCREASE);
    }

    protected override void Start()
    {
        // A local copy lets the best-score label rise during the run without writing
        // GameController until SaveBestScore.
        _tempEndlessBestScore = Best;
        _bestScoreText.text = _tempEndlessBestScore.ToString();

        // Enemies spawn just above the top edge of the view (viewport y 1.1).
        _enemyYposition = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.1f, 0)).y;

        _timeToMiniBoss = Random.Range(20, 25); //en endless la vida de las naves aereas es muy grande
        // Selects the meteor set by world: levels 1–6 give 0, and levels 7–12 give 1.
        _meteorLevelIndex = (actualLevel - 1) / 6;
    }

    public override void Play()
    {
        GoogleAnalytics.Instance.LogScreen("Endless_Start");

        GameController_CS.Instance.PlayEndless();
        Player.SetPlay();
        
        GUI_Manager_CS.Instance.EnableLeanTouch(false);
    }

    protected override void Update()
    {
        // All spawning stops while not playing, during a level transition, or once the player is
        // dead.
        if (GameController_CS.Instance.IsPlaying() && !_isLevelEnd && Player.IsPlayerAlive)
        {
            if (!_bossActive)
            {
                _bossTimer += Time.deltaTime;
                if (_bossTimer > _timeToBoss)
                {
                    _bossTimer = 0;
                    ShootBoss();
                    _bossAlert.Show();
                    SFXManagerFatine_CS.Instance.BossAlert();
                }

                // This uses the same timer as the boss, and _miniBossSpawned is cleared again in
                // ChangeLevelRoutine.
                if (!_miniBossSpawned && _bossTimer > _timeToMiniBoss)
                {
                    ShootBigEnemy();
                }

                enemiesIntervalCounter += Time.deltaTime;
                if (enemiesIntervalCounter >= enemiesInterval)
                {
                    enemiesIntervalCounter = 0;

                    ShootWave();
                }
            }

            if (Player.IsPlayerAlive)
            {
                meteorsIntervalCounter += Time.deltaTime;

                if (meteorsIntervalCounter >= meteorsInterval)
                {
                    meteorsIntervalCounter = 0;
                    // During a boss fight, meteors keep falling only while BossLife() is above
                    // 0.1.
                    if (_bossActive && boss != null)
                    {
                        if (boss.BossLife() > 0.1f)
                        {
                            ShootMeteor();
                        }
                    }
                    else
                    {
                        ShootMeteor();
                    }
                }
            }

            if (!_bossActive)
            {
                bombsIntervalCounter += Time.deltaTime;

                if (bombsIntervalCounter >= bombsInterval)
                {
                    bombsIntervalCounter = 0;

                    ShootBomb();
                }
            }
        }

    }

    public override void BossDeath(int score)
    {
        AddScore(score);
        _isLevelEnd = true;
        Player.StartShooting(false);

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        BGMusicFatine_CS.Instance.PlayBg();

        GoogleAnalytics.Instance.LogScreen("Endless_BossDeath_" + actualLevel + "_diff_" + _difficulty);
    }

    public override void ChangeLevel()
    {
        StartCoroutine(ChangeLevelRoutine());
    }

    IEnumerator ChangeLevelRoutine()
    {        
        // Every sixth level ends a world. The player flies high behind clouds, and OnChangeLevel
        // fires here and again after the level number advances.
        if (actualLevel % 6 == 0)
        {
            // Completion counts on the last level of each loop.
            if(actualLevel == GameController.Data.worlds.Length * 6)
            {
                GameController.EndlessCompletedTimes++;
            }

            Player.FlyHigh();
            _greatingsMessage.ShowMessage(1);            
            yield return new WaitForSeconds(_clouds.ItSCloudy());

            if (OnChangeLevel != null)
                OnChangeLevel(actualLevel, true);

            yield return new WaitForSeconds(0.5f);
            Player.FlyNormal();
        }
        else
        {
            _greatingsMessage.ShowMessage(0);
            yield return new WaitForSeconds(2.0f);
        }
        

        _bossActive = false;
        _miniBossSpawned = false;        

        actualLevel++;
        // Wraps after the last level of the last world. Example: with 3 worlds, level 18 becomes
        // 19, and 19 % 19 == 0 resets it to 1.
        if(actualLevel % (GameController.Data.worlds.Length * 6 + 1) == 0)
        {
            actualLevel = 1;
        }

        // Difficulty keeps rising across the wrap, so each loop starts harder than the one before.
        _difficulty += ENDLESS_DIFFICULTY_INCREASE;

        _meteorLevelIndex = (actualLevel - 1) / 6;
        Player.StartShooting(true);

        if (OnChangeLevel != null)
            OnChangeLevel(actualLevel, true);

        yield return new WaitForSeconds(1.0f);

        _isLevelEnd = false;
    }

    protected override void SetEnemyLifeAndScore(Enemy_1_CS enemy)
    {
        // Adds the last enemy type's stats plus 50 per completed loop. Example: last enemy life
        // 100 and CompletedTimes 2 give +300 life.
        enemy.SetLife(enemy.GetLife() + ((Enemies[Enemies.Length - 1].GetLife() + 50) * CompletedTimes));
        enemy.SetScore(enemy.GetScore() + ((Enemies[Enemies.Length - 1].GetScore() + 50) * CompletedTimes));
    }

    protected override void SetMiniBossScore(BigEnemy_CS miniBoss)
    {
        // Uses a quarter of the last boss's score. Example: a last boss score of 1000 and
        // CompletedTimes 1 give +300.
        miniBoss.SetScore(miniBoss.GetScore() + (((GameController.Data.bosses[GameController.Data.bosses.Length - 1].score / 4) + 50) * CompletedTimes));
    }

    protected override void SetBossScore(BossController_CS boss)
    {
        boss.SetScore(boss.score + ((GameController.Data.bosses[GameController.Data.bosses.Length - 1].score + 50) * CompletedTimes));
    }

    public override void AddScore(int value)
    {
        matchScore += value;

        _scoreText.text = matchScore.ToString();

        // Only the displayed best changes here; Best is written in SaveBestScore.
        if(matchScore > _tempEndlessBestScore)
        {
            _tempEndlessBestScore = matchScore;
            _bestScoreText.text = _tempEndlessBestScore.ToString();
        }
    }

    public override void Death()
    {
        SaveBestScore();
        _endlessPanel.Show();

        GameController.EndlessDeath();
    }

    /// <summary>
    /// Last always takes the current run's score, while Best takes the highest seen, which starts
    /// from the stored Best.
    /// </summary>
    private void SaveBestScore()
    {
        Best = _tempEndlessBestScore;
        Last = matchScore;
    }

    /// <summary>
    /// Saves again if the scene unloads mid-run, so the best score is not lost without a Death
    /// call.
    /// </summary>
    private void OnDestroy()
    {
        SaveBestScore();
    }

}
