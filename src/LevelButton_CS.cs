/*
 * Unlocks and pulses a map level button when progress allows and sends a click to the game
 * controller with this button's level index. The controllers and the money particle prefab are
 * held in static fields, so the first button to wake fills them and every later button reuses
 * them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class LevelButton_CS : MonoBehaviour {
    static LevelsController_CS _levelsController;
    static MapController_CS _mapController;
    public int idx;
    static GameObject moneyParticles;
    // Use this for initialization

    void Awake()
    {
        if (moneyParticles == null)
        {
            moneyParticles = Resources.Load<GameObject>(G_CS.PARTICLES_MONEY);
        }
        if (_levelsController == null)
        {
            _levelsController = GetComponentInParent<LevelsController_CS>();
        }
        if (_mapController == null)
        {
            _mapController = GetComponentInParent<MapController_CS>();
        }
        // A level is open once the level before it is beaten; for example, with LevelBeaten at 3,
        // buttons with idx up to 4 are interactable and idx 5 is not.
        if (PlayerPrefs.GetInt("LevelBeaten") >= idx - 1)
        {
            GetComponent<Button>().interactable = true;
            // The unlocked pulse loops forever, alternating between the current scale and 0.242.
            transform.DOScale(0.242f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            GetComponent<Button>().interactable = false;

        }

    }
    void Start()
    {
        // The click sound is added as a listener next to whatever onClick handlers the button
        // already has.
        GetComponent<Button>().onClick.AddListener(SFXManagerFatine_CS.Instance.ButtonClick);
    }
    
    public void OnButtonClick () {
        GameController_CS.Instance.GoToLevel(idx);
	}
}
