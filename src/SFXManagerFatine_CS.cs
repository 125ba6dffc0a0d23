/*
 * Awake keeps the first instance across scene loads, and each named method plays its clip through
 * PlayASFX, which checks the "SFX" preference on every call. Turning effects off stops the source
 * and saves the flag; turning them back on only saves it.
 */
using UnityEngine;

/// <summary>
/// Persistent sound effects player of the game. Effects play only while "SFX" is 0; StopMusic and
/// PlayMusic are the effects switch of the map ("SFX" 1 off, 0 on).
/// </summary>
public class SFXManagerFatine_CS : MonoBehaviour
{
    AudioSource source;

    [Header("Menu")]
    public AudioClip buttonClick;
    public AudioClip buttonError;
    public AudioClip drMenuHit;
    public AudioClip drMenuFall;
    public AudioClip popupOpen;
    public AudioClip popupClose;
    public AudioClip purchase;
    public AudioClip keyFly;
    public AudioClip keyOn;
    public AudioClip bubbleMana;
    public AudioClip yeeee;

    [Header("Game")]
    public AudioClip powerUp;
    public AudioClip coin;
    public AudioClip magnet;
    public AudioClip enemyHit;
    public AudioClip bomb;
    public AudioClip death;
    public AudioClip miniBoss;
    public AudioClip bossAlert;
    public AudioClip bossRoar;
    public AudioClip bossDeath;
    public AudioClip endLevel;

    public static SFXManagerFatine_CS instance;

    /// <summary>
    /// If no instance has woken yet, one is looked up in the scene and made persistent.
    /// </summary>
    public static SFXManagerFatine_CS Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SFXManagerFatine_CS>();
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != instance)
                Destroy(this.gameObject);
        }
        source = GetComponent<AudioSource>();
    }

    public void PlayASFX(AudioClip clip)
    {
        // A missing key reads as 0, so effects are on until they are switched off.
        if (PlayerPrefs.GetInt("SFX") == 0)
        {
            // PlayOneShot lets several effects overlap on the single AudioSource without changing
            // its clip.
            source.PlayOneShot(clip);
        }
    }

    public void ButtonClick() { PlayASFX(buttonClick); }
    public void ButtonError() { PlayASFX(buttonError); }
    public void DrMenuHit() { PlayASFX(drMenuHit); }
    public void DrMenuFall() { PlayASFX(drMenuFall); }
    public void PopupOpen() { PlayASFX(popupOpen); }
    public void PopupClose() { PlayASFX(popupClose); }
    public void PurchaseSound() { PlayASFX(purchase); }
    public void KeyFly() { PlayASFX(keyFly); }
    public void KeyOn() { PlayASFX(keyOn); }
    public void BubbleMana() { PlayASFX(bubbleMana); }
    public void Yeeee() { PlayASFX(yeeee); }
    public void PowerUp() { PlayASFX(powerUp); }
    public void Coin() { PlayASFX(coin); }
    public void Magnet() { PlayASFX(magnet); }
    public void EnemyHit() { PlayASFX(enemyHit); }
    public void Bomb() { PlayASFX(bomb); }
    public void Death() { PlayASFX(death); }
    public void MiniBoss() { PlayASFX(miniBoss); }
    public void BossAlert() { PlayASFX(bossAlert); }
    public void BossRoar() { PlayASFX(bossRoar); }
    public void BossDeath() { PlayASFX(bossDeath); }
    public void VeltenorEndLevel() { PlayASFX(endLevel); }

    public void StopMusic()
    {
        source.Stop();
        PlayerPrefs.SetInt("SFX", 1);
    }

    public void PlayMusic()
    {
        // Nothing plays here; the next effect call does.
        PlayerPrefs.SetInt("SFX", 0);
    }
}
