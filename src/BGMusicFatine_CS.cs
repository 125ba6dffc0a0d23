using UnityEngine;

/// <summary>
/// Persistent background music: the map's, the level's and the boss's. Music plays only while
/// "MUSIC" is 0; StopMusic and PlayMusic are the map's music switch ("MUSIC" 1 off, 0 on).
/// </summary>
public class BGMusicFatine_CS : MonoBehaviour
{
    AudioSource source;

    public AudioClip mapMusic;
    public AudioClip bgMusic;
    public AudioClip bossMusic;

    public static BGMusicFatine_CS instance;

    public static BGMusicFatine_CS Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BGMusicFatine_CS>();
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
            return;
        }
        source = GetComponent<AudioSource>();
        source.loop = true;
        PlayMapMusic();
    }

    public void PlayMapMusic() { Play(mapMusic); }
    public void PlayBg() { Play(bgMusic); }
    public void PlayBoss() { Play(bossMusic); }

    /// <summary>
    /// The clip becomes the current one even with music off, so PlayMusic resumes it.
    /// </summary>
    private void Play(AudioClip clip)
    {
        if (source.clip == clip && source.isPlaying)
            return;
        source.clip = clip;
        if (PlayerPrefs.GetInt("MUSIC") == 0)
            source.Play();
    }

    public void StopMusic()
    {
        source.Stop();
        PlayerPrefs.SetInt("MUSIC", 1);
    }

    public void PlayMusic()
    {
        PlayerPrefs.SetInt("MUSIC", 0);
        source.Play();
    }
}
