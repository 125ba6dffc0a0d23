/*
 * Each hit goes through IncreaseLevel, which scales it by the hero's multiplier, caps it at the
 * maximum, redraws the meter and rechecks the button. Equipping the griffin also rechecks, so the
 * button shows whichever of the two happens last. A tap resets the meter and launches the griffin
 * upward from below the screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The griffin meter: hits fill it, faster with the hero's griffin skill. Once full, with the
/// griffin equipped, the invoke button shows; a tap sends the griffin across the screen on layer
/// "Griffon", which bombs, meteors, enemies, bosses and enemy bullets react to.
/// </summary>
public class GriffonManager_CS : MonoBehaviour
{
    /// <summary>
    /// The griffin rises 12 units a second and is destroyed after 2 seconds, so it covers 24 world
    /// units.
    /// </summary>
    private const float SWEEP_SPEED = 12f;
    private const float SWEEP_TIME = 2f;

    [SerializeField]
    private float _maxLevel = 50;
    [SerializeField]
    private Image _meter;
    [SerializeField]
    private GriffonInvokeButton_CS _button;
    [SerializeField]
    private GameObject _griffonPrefab;

    private float _level;

    private static GriffonManager_CS _instance;
    public static GriffonManager_CS Instance { get { return _instance; } }

    public float MaxLevel { get { return _maxLevel; } }

    void Awake()
    {
        _instance = this;
        _meter.fillAmount = 0;
        _button.Hide();
    }

    void Start()
    {
        Player_CS.Instance.PowerupManager.OnGriffinEquipped += CheckButton;
    }

    public void IncreaseLevel(float value)
    {
        // With _maxLevel 50, level 45, value 5 and multiplier 2, the sum 55 is capped to 50 and
        // the fill becomes 1.
        _level = Mathf.Min(_maxLevel, _level + value * GameController_CS.Instance.GriffinMultiplier);
        _meter.fillAmount = _level / _maxLevel;
        CheckButton();
    }

    private void CheckButton()
    {
        if (_level >= _maxLevel && Player_CS.Instance.PowerupManager.IsGriffinEquipped && !_button.IsVisible)
            _button.Show();
    }

    public void SpawnParticle(Vector3 position)
    {
        ParticleSystem particles = Instantiate(G_CS.ResoucesData.griffinParticles, position, Quaternion.identity);
        particles.Play();
        Destroy(particles.gameObject, 1);
    }

    public void InvokeGriffon()
    {
        // A tap outside play leaves the meter full and the button shown.
        if (!_button.IsVisible || !GameController_CS.Instance.IsPlaying())
            return;
        _button.Hide();
        _level = 0;
        _meter.fillAmount = 0;
        // Viewport y -0.1 lies just below the bottom edge, centred across the screen.
        Vector3 start = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, -0.1f, 0));
        GameObject griffon = Instantiate(_griffonPrefab, new Vector3(start.x, start.y, 0), Quaternion.identity);
        griffon.GetComponent<Rigidbody2D>().velocity = Vector2.up * SWEEP_SPEED;
        Destroy(griffon, SWEEP_TIME);
        SFXManagerFatine_CS.Instance.PowerUp();
    }

    void OnDestroy()
    {
        if (Player_CS.Instance != null)
            Player_CS.Instance.PowerupManager.OnGriffinEquipped -= CheckButton;
    }
}
