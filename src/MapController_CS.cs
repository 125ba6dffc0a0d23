/*
 * Sets up the level map: it prepares the level buttons, shows the saved coin count, scrolls to the
 * last played level and drives the music and sound toggle buttons. The toggles read the stored
 * setting before calling the audio managers, while Update keeps showing the off sprites for
 * settings that are stored as off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController_CS : MonoBehaviour {

    public Button sfxButton, musicButton;
    public Sprite sfxOn, sfxOff, musicOn, musicOff;
    public ScrollRect scroll;
    [SerializeField] private LevelsController_CS _levelsController;

    private void Awake()
    {
        _levelsController.Init();
        Time.timeScale = 1;
        Text coinsText = GameObject.Find("CoinsText").GetComponent<Text>();
        int coinsNumber = PlayerPrefs.GetInt("coins");
        coinsText.text = "" + coinsNumber;
        
        int lastlevel = PlayerPrefs.GetInt("lastLevel");
        if (lastlevel > 2)
        {
            // The scroll position spreads levels evenly over 0 to 1; for example, with 21 levels
            // and lastLevel 5, it is 1/20 × 4 = 0.2. Levels 0 to 2 keep the default position.
            scroll.verticalNormalizedPosition = 1.0f/ (GameController_CS.Instance.Levels - 1) * (lastlevel - 1);
        }
    }

	// Use this for initialization
	void Start () {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A stored value of 1 means that channel is off, so the off sprite is applied again on
        // every frame.
        if( PlayerPrefs.GetInt("MUSIC") == 1)
        {
            musicButton.image.sprite = musicOff;
        }
        if( PlayerPrefs.GetInt("SFX") == 1)
        {
            sfxButton.image.sprite = sfxOff;
        }
    }
    public void GoToLevel(int levelToGo)
    {
        GameController_CS.Instance.GoToLevel(levelToGo);
    }

    public void OnClickMusic()
    {
        // The stored value is read before the toggle takes effect, so 0 (on) leads to stopping the
        // music; changing the stored value is left to the music manager.
        if (PlayerPrefs.GetInt("MUSIC") == 0)
        {
            BGMusicFatine_CS.Instance.StopMusic();
            musicButton.image.sprite = musicOff;
        }
        else
        {
            BGMusicFatine_CS.Instance.PlayMusic();
            musicButton.image.sprite = musicOn;
        }
    }

    public void OnClickSounds()
    {
        // Same toggle pattern as music, using the SFX setting and the sound manager.
        if (PlayerPrefs.GetInt("SFX") == 0)
        {
            SFXManagerFatine_CS.Instance.StopMusic();
            sfxButton.image.sprite = sfxOff;
        }
        else
        {
            SFXManagerFatine_CS.Instance.PlayMusic();
            sfxButton.image.sprite = sfxOn;
        }
    }

}
