/*
 * Editor-created asset of shared prefabs, sprites and particle systems. The chest properties
 * expose one sprite from each chest sprite array.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Resouces", menuName = "ResourcesConfig")]
public class Resources_ScriptableObject : ScriptableObject
{
    /// <summary>
    /// Each chest property returns the last sprite of its array, so that array needs at least one
    /// element, or reading the property throws IndexOutOfRangeException.
    /// </summary>
    public Sprite BronzeChest { get { return _bronzeChests[_bronzeChests.Length - 1]; } }
    public Sprite SilverChest { get { return _silverChests[_silverChests.Length - 1]; } }
    public Sprite GoldChest { get { return _goldChests[_goldChests.Length - 1]; } }

    public GameObject[] bulletWaves;
    public PlayerBullet_CS[] bullets;
    public Sprite[] _bronzeChests;
    public Sprite[] _silverChests;
    public Sprite[] _goldChests;

    public ParticleSystem moneyParticles;
    public ParticleSystem moneyParticlesUnscaledTime;
    public ParticleSystem magnetParticles;
    public ParticleSystem griffinParticles;
    public ParticleSystem shieldParticles;
    public ParticleSystem manaParticles;
}
