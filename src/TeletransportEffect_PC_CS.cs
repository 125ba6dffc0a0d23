/*
 * Plays a teleport effect. Activate restarts the particles, snaps the spawn point's trail to the
 * start, tweens it to the end, plays the light effect and leaves a copy of the hero's sprite at
 * the start that is removed after one second. While no move is in flight, Update keeps the spawn
 * point on the player. Deactivate, scheduled 0.2 s after each activation, stops the particles and
 * shrinks the trail time to zero.
 */
using DG.Tweening;
using UnityEngine;

public class TeletransportEffect_PC_CS : MonoBehaviour
{
    private const float ANIMA_DURATION = 0.05f;

    [SerializeField]
    private ParticleSystem _spawnPoint;

    [SerializeField]
    private LightBender _lightBlender;

    private ParticleSystem _particles;

    private TrailRenderer _trail;

    private Player_CS _player;

    private GameObject _heroShadow;

    private bool _isActive;

    private void Awake()
    {
        _isActive = false;

        _particles = GetComponent<ParticleSystem>();
        _trail = _spawnPoint.GetComponent<TrailRenderer>();
        _player = Player_CS.Instance;

        Destroy(gameObject);

        _trail.time = 0f;
        _particles.Stop();
        _spawnPoint.Stop();
    }

    private void Start()
    {
        var heroGraphics = _player.GetComponentInChildren<FairyAnimation_CS>().GetComponentInChildren<SpriteRenderer>().gameObject;
        _heroShadow = Instantiate(heroGraphics);
        _heroShadow.transform.localScale *= 0.14400001f;
        // The copy's children are destroyed, so each shadow contains only the top sprite object.
        foreach (Transform child in _heroShadow.transform)
        {
            Destroy(child.gameObject);
        }

        _heroShadow.SetActive(false);
    }

    public void Activate(Vector3 start, Vector3 end)
    {
        // Cancelling first means that rapid activations push Deactivate back to 0.2 s after the
        // latest one.
        CancelInvoke("Deactivate");
        Invoke("Deactivate", 0.2f);

        _isActive = true;

        // Stopping before Play restarts systems that are already playing.
        _particles.Stop();
        _spawnPoint.Stop();
        _particles.Play();
        _spawnPoint.Play();
        _trail.DOKill();
        _trail.time = 0.3f;
        _trail.transform.position = start;
        _trail.transform.DOKill();
        // _isActive clears when the 0.05 s move ends, which lets Update resume following the
        // player.
        _trail.transform.DOMove(end, ANIMA_DURATION).OnComplete(() => { _isActive = false; });

        _lightBlender.Play();

        InstantiateShadow(start);
    }

    private void Deactivate()
    {
        _particles.Stop();
        _spawnPoint.Stop();
        _trail.DOKill();
        _trail.DOTime(0f, 0.3f);
    }

    private void Update()
    {
        if (!_isActive) _spawnPoint.transform.position = _player.transform.position;
    }

    private void OnTeletransport(Vector3 start, Vector3 end)
    {
        Activate(start, end);
    }

    private void InstantiateShadow(Vector3 pos)
    {
        var shadow = Instantiate(_heroShadow, pos, Quaternion.identity);
        shadow.SetActive(true);
        Destroy(shadow, 1f);
    }

    private void OnDestroy()
    {
    }
}
