/*
 * Runs a boss-rush round. The play button starts the game controller's boss rush, shows the alert,
 * spawns or resumes the boss and starts a 60-second countdown coroutine. While playing, Update
 * rolls every 0.45 seconds for a meteor above the player. The round ends by player death, boss
 * defeat or the timer running out; the timer path makes the player fly off, and the end of that
 * move calls Death. Damage from the boss's hit events is summed into a label, and OnFight resets
 * the player and shows the start panel for another attempt.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class BossRushGameController_CS : MonoBehaviour {
    public Action OnPlayerDeath;
    /// <summary>
    /// Only the first instance registers itself; later copies destroy their GameObject.
    /// </summary>
    static BossRushGameController_CS _instance;
    const int BOSSRUSH_FIGHT_DURATION = 60;
    [SerializeField] BgParallax_CS _bgParallax;
    [SerializeField] PanelStartController_CS _panelStart;
    [SerializeField] BossRushPanel_InGame_CS _bossRushPanel;
    [SerializeField] BossAlert_CS _bossAlert;
    [SerializeField] BossRushTimer_CS _timer;
    [SerializeField] Text _bossDamage;
    BossController_BossRush_CS _boss;
    int _currentBossDamage;
    int _world;
    float meteorsInterval = 0.45f;
    float meteorsIntervalCounter = 0;
    bool _isBossActive;
    bool _firstRun = true;
    Camera _camera;

    GameController_CS GameController => GameController_CS.Instance;
    Player_BossRush_CS Player => (Player_BossRush_CS)Player_CS.Instance;
    bool IsPlaying => GameController.IsPlaying();

    public static BossRushGameController_CS Instance => _instance;

    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
        else {
            Destroy(gameObject);
        }
          _camera = Camera.main;
          // The background is the weekly boss's world.
          _bgParallax.SetBackground(GameController.WeekBoss.boss.World);
    }

    public void OnPlayButtonClick() {
        GameController.StartBossRush();
        Play();
        if (_firstRun) {
            SFXManagerFatine_CS.Instance.BossAlert();
        }
    }

    void Play() {
        _currentBossDamage = 0;
        UpdateDamage(0);
        _bossAlert.Show();
        _panelStart.ClosePanel();
        Player.SetPlay();
        StartBoss();
        // The coroutine is started by name so that Death and BossRushComplete can stop it with
        // StopCoroutine("Timer").
        StartCoroutine("Timer", BOSSRUSH_FIGHT_DURATION);
        GUI_Manager_CS.Instance.EnableLeanTouch(false);
    }

    public void OnFight() {
        _bossRushPanel.Hide();
        _panelStart.ShowPanel();
        Player.Reset(true);
        GUI_Manager_CS.Instance.EnableLeanTouch(true);
    }

    void StartBoss() {
        if (_boss != null) {
            // On later attempts the existing boss just resumes shooting.
            _boss.StartShooting();
        }
        else {
            BGMusicFatine_CS.Instance.PlayBoss();
            // Copies the weekly boss prefab, adds the boss-rush controller to the same GameObject
            // and copies over the references it needs. Destroying the copied base component then
            // leaves that object with one controller.
            BossController_CS dataBoss = Instantiate(GameController.WeekBoss.boss);
            dataBoss.transform.SetParent(transform.parent);
            // Viewport y 1.22 places the boss above the top edge of the screen.
            dataBoss.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.22f, 100));
            _boss = dataBoss.gameObject.AddComponent<BossController_BossRush_CS>();
            _boss.body = dataBoss.body;
            _boss.sprite = dataBoss.sprite;
            _boss.explosion = dataBoss.explosion;
            _boss.energyBar = dataBoss.energyBar;
            _boss.enemyBullets = dataBoss.enemyBullets;
            _world = dataBoss.World;
            // This branch runs only once, so UpdateDamage is subscribed a single time.
            _boss.OnHit += UpdateDamage;
            Destroy(dataBoss);
        }
        _boss.Initialize();
        _boss.gameObject.SetActive(true);
        _isBossActive = true;
    }

    private void Update() {
        if (IsPlaying) {
            meteorsIntervalCounter += Time.deltaTime;
            if (meteorsIntervalCounter >= meteorsInterval) {
                meteorsIntervalCounter = 0;
                if (_isBossActive && _boss != null) {
                    // While the boss is active, meteors fall only while BossLife returns more than
                    // 0.1. With no active boss they keep falling.
                    if (_boss.BossLife() > 0.1f) {
                        ShootMeteor();
                    }
                }
                else {
                    ShootMeteor();
                }
            }
        }
    }

    void ShootMeteor() {
        // A 9% chance on each 0.45-second roll gives one meteor about every 5 seconds on average
        // (0.45 / 0.09).
        float probability = 9f;
        if (UnityEngine.Random.Range(0, 100f) < probability) {
            // Each world owns two meteor prefabs, and the int Range excludes its max: world 2
            // picks index 4 or 5.
            Meteor_CS meteor = Instantiate(GameController.Data.meteors[UnityEngine.Random.Range(_world * 2, _world * 2 + 2)], transform);
            // Meteors spawn at the player's x, just below the top edge of the camera view.
            meteor.transform.position = new Vector3(Player.transform.position.x, _camera.transform.position.y + _camera.orthographicSize - 0.1f,
                meteor.transform.position.z);
            meteor.gameObject.SetActive(true);
        }
    }

    public void Death() {
        _firstRun = false;
        _boss.StopShooting();
        GameController_CS.Instance.DeathBossRush(_boss.HP);
        DestroyMeteors();
        StopCoroutine("Timer");
        Invoke("ShowBossRushPanel", 0.5f);
        if (OnPlayerDeath != null) {
            OnPlayerDeath.Invoke();
        }
    }

    void ShowBossRushPanel() {
        _timer.HideTimeElapsed();
        _timer.HideTimer();
        // The time scale is reset to 1 before the panel opens.
        Time.timeScale = 1;
        _bossRushPanel.Show();
    }

    public void BossRushComplete() {
        _firstRun = false;
        Player.StartChangeLevel();
        _isBossActive = false;
        GameController.BossRushDefeated();
        DestroyMeteors();
        StopCoroutine("Timer");
        Invoke("ShowBossRushPanel", 4f);
    }

    void UpdateDamage(int damage) {
        _currentBossDamage += damage;
        _bossDamage.text = _currentBossDamage.ToString();
    }

    /// <summary>
    /// Counts from seconds down to 0 inclusive, one step per second, so 60 shows 61 values. The
    /// first run waits 3 extra seconds before counting. When the count passes 0, the boss stops
    /// shooting, the player flies off and the meteors are cleared.
    /// </summary>
    IEnumerator Timer(int seconds) {
        WaitForSeconds delay = new WaitForSeconds(1);
        int time = seconds;
        _timer.SetTimer(time);
        if (_firstRun) {
            yield return new WaitForSeconds(3);
        }
        while (time >= 0) {
            _timer.SetTimer(time);
            yield return delay;
            time--;
        }
        _boss.StopShooting();
        Player.TimeElapsed();
        _timer.ShowTimeElapsed();
        DestroyMeteors();
    }

    void DestroyMeteors() {
        // Meteors are instantiated under this transform, so destroying every child clears them.
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
    }

}
