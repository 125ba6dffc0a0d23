/*
 * Scrolls a background material's texture upward every frame and eases it sideways to follow the
 * player's horizontal screen position. Awake subscribes to the level controller's boss-spawned and
 * level-change events: a boss spawn slows the scroll, and in endless mode a level change restores
 * the speed and may swap the world material. OnDestroy removes both handlers. SetBackground picks
 * the material from the game data's worlds array, one entry for each block of six levels.
 */
using System;

using UnityEngine;

public class BgParallax_CS : MonoBehaviour {

    MeshRenderer mesh;
    public float speed = 1f;
    public int sortingLayer;
    /// <summary>
    /// -1 matches no array index, so the first SetBackground call always assigns a material.
    /// </summary>
    int _currentBG = -1;
    float _defaultSpeed;
    bool _isInitialized;
    [SerializeField] InGameLevelController_CS _enemiesController;
    Camera _camera;

    void Awake() {
        _defaultSpeed = speed;
        // SetBackground also calls Init, so a call from another object that arrives before this
        // Awake still finds the renderer.
        Init();
        _enemiesController = FindObjectOfType<InGameLevelController_CS>();
        if (_enemiesController != null) {
            _enemiesController.OnBossSpawned += ChangeSpeed;
            _enemiesController.OnChangeLevel += OnChangeLevel;
            // Levels 1 to 6 map to world 0 and levels 7 to 12 to world 1: for level 8, (8 - 1) / 6
            // = 1.
            SetBackground((_enemiesController.ActualLevel - 1) / 6);
        }
    }

    void Init() {
        if (!_isInitialized) {
            _camera = Camera.main;
            mesh = GetComponent<MeshRenderer>();
            mesh.sortingOrder = sortingLayer;
            _isInitialized = true;
        }
    }

    public void SetBackground(int mat) {
        if (mat == _currentBG) return;
        Init();
        _currentBG = mat;
        if (!mesh.material.Equals(GameController_CS.Instance.Data.worlds[mat])) {
            mesh.material = GameController_CS.Instance.Data.worlds[mat];
        }
    }

    void Update() {
        float y = mesh.material.mainTextureOffset.y;
        y += Time.deltaTime * speed;
        if (Player_CS.Instance != null) {
            // The target x is the player's viewport x minus the centre, divided by 20, so it stays
            // near ±0.025 while the player is on screen. SmoothStep with t = deltaTime * 4 moves
            // part of the way there each frame.
            float x = Mathf.SmoothStep(mesh.material.mainTextureOffset.x, (_camera.WorldToViewportPoint(Player_CS.Instance.transform.position).x - 0.5f) / 20, Time.deltaTime * 4);
            mesh.material.mainTextureOffset = new Vector2(x, y);
        }
        else {
            mesh.material.mainTextureOffset = new Vector2(0, y);
        }
    }

    void ChangeSpeed() {
        // Successive boss spawns compound until RestoreSpeed runs: 1 becomes 0.333 and then 0.111.
        speed /= 3;
    }

    void RestoreSpeed() {
        speed = _defaultSpeed;
    }

    void OnChangeLevel(int level, bool worldCompleted) {
        // Outside endless mode, level changes leave both the speed and the background untouched.
        if (GameController_CS.Instance.IsEndless) {
            RestoreSpeed();
            if (worldCompleted) {
                SetBackground((level - 1) / 6);
            }
        }
    }

    void OnDestroy() {
        if (_enemiesController != null) {
            _enemiesController.OnBossSpawned -= ChangeSpeed;
            _enemiesController.OnChangeLevel -= OnChangeLevel;
        }
    }
}
