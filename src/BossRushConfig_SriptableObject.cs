/*
 * Editor-created asset holding the boss rush's powerup list, spawn time and spawn probability.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "BossRushConfig", fileName = "BossRushConfig")]
public class BossRushConfig_SriptableObject : ScriptableObject
{
    public Powerup_CS[] powerups;
    public float powerupSpawnTime;
    public float powerupProbability;
}
