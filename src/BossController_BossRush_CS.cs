/*
 * Adapts the boss controller for boss rush. Its health starts from the game controller's stored
 * boss-rush HP rather than from full, and its death reports completion to the boss-rush
 * controller. A coroutine arms a flag by chance at fixed intervals; the next hit then spawns one
 * random powerup from the boss-rush data, if that powerup is of use to the player. A player death
 * clears the armed flag.
 */
using System.Collections;

using UnityEngine;

public class BossController_BossRush_CS : BossController_CS {

    bool _needSpawnPowerup;

    GetServerDate_CS ServerDate => GameController_CS.Instance.serverDate;
    BossRushConfig_SriptableObject BossRushData => GameController_CS.Instance.BossRushData;

    public override void Initialize() {
        // StartBoss calls Initialize on every attempt. The guard keeps the handlers and the
        // coroutine from being added twice.
        if (_isInitialized) return;
        _isInitialized = true;
        GameController_CS.Instance.OnDeath += ResetOnDeath;
        _life = GameController_CS.Instance.MaxBossRushHPLong;
        // Hits count the damage already taken: with a max of 1000 and 700 stored, _hits starts at
        // 300.
        _hits = _life - GameController_CS.Instance.BossRushHPLong;
        OnHit += SpawnPowerup;
        // The value passed to BaseInit changes with the server's week of the year and with the
        // rank, in steps of 50.
        BaseInit(ServerDate.WeekOfYear + GameController_CS.Instance.BossRushRank * 50);
        StartCoroutine(SpawnPowerUpRoutine());
    }

    protected override int GetGriffinDamage() {
        return Player_CS.Instance.GetBulletWaveDamageMultipled() * 70;
    }

    void SpawnPowerup(int n) {
        if (_needSpawnPowerup) {
            _needSpawnPowerup = false;
            Powerup_CS powerupSample = BossRushData.powerups[UnityEngine.Random.Range(0, BossRushData.powerups.Length)];
            // A shield spawns only when none is active, and a bullet upgrade only while bullets
            // are below max. A bullet double always spawns. Otherwise the armed chance is used up
            // with no spawn.
            if ((powerupSample.type == PowerupTypes.Shield && !Player_CS.Instance.IsShieldActive) ||
                (powerupSample.type == PowerupTypes.BulletUp && !Player_CS.Instance.IsBulletsMax()) ||
                powerupSample.type == PowerupTypes.BulletDouble) {
                Powerup_CS powerup = Instantiate(powerupSample, transform.position, Quaternion.identity);
                powerup.gameObject.SetActive(true);
            }
        }
    }

    protected override void CheckDeath() {
        if (!death) {
            if (_hits >= _life) {
                death = true;
                if (explosion != null) {
                    GameObject cloneExplosion = Instantiate(explosion, transform.position, explosion.transform.rotation);
                    cloneExplosion.SetActive(true);
                }
                if (Player_CS.Instance != null) {
                    Player_CS.Instance.StartShooting(false);
                }
                SFXManagerFatine_CS.Instance.BossDeath();
                BossRushGameController_CS.Instance.BossRushComplete();
                Destroy(bossBulletsContainer.gameObject);
                Destroy(gameObject);
            }
            else {
                // The bar shows the remaining fraction: with _life 1000 and _hits 250, 1 - 0.001 *
                // 250 gives an x scale of 0.75.
                float bossBar = 1f - 1f / _life * _hits;
                energyBar.localScale = new Vector3(bossBar, energyBar.localScale.y, energyBar.localScale.z);
            }
        }
    }

    IEnumerator SpawnPowerUpRoutine() {
        // One WaitForSeconds is reused. The loop runs for the component's lifetime but only rolls
        // while the game is playing.
        WaitForSeconds delay = new WaitForSeconds(BossRushData.powerupSpawnTime);
        while (true) {
            yield return delay;
            if (GameController_CS.Instance.IsPlaying() && UnityEngine.Random.value < BossRushData.powerupProbability) {
                _needSpawnPowerup = true;
            }
        }
    }

    void ResetOnDeath() {
        _needSpawnPowerup = false;
    }

    protected override void OnDestroy() {
        GameController_CS.Instance.OnDeath -= ResetOnDeath;
    }

}
