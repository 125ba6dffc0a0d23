/*
 * Editor-created asset for game-wide settings: boss energy, world materials, chest numbers and
 * timings, powerup minutes, reward steps, and the prefab lists for enemies, meteors, bombs,
 * bosses, boss attacks, coins and powerups, plus an enemy explosion.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "GameConfig", fileName = "GameConfig")]
public class GameConfig_ScriptableObject : ScriptableObject
{
    public int bossEnergy;
    public Material[] worlds;
    public int baseChest;
    public int upgradeLevels;
    public int[] chestTypeTimeToOpen;
    public float[] chestTypeMoltiplicator;
    public int minutesPowerup;
    public float[] rewardSteps;
    public Enemy_1_CS[] enemies;
    public Meteor_CS[] meteors;
    public Bomb_CS[] bombs;
    public BossController_CS[] bosses;
    public BossAttack_CS[] bossAttaks;
    public Coin_CS[] coins;
    public Powerup_CS[] powerups;
    public GameObject enemyExplosion;
}
