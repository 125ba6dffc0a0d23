/*
 * Each time it is enabled it clears and replays its particle system, then turns itself off after
 * 0.5 s, which stops the system.
 */
using UnityEngine;

public class BossHitParticle_CS : MonoBehaviour
{

    [SerializeField] private ParticleSystem _particleSystem;

    private void OnEnable()
    {
        _particleSystem.Clear();
        _particleSystem.Play();
        Invoke("Disable", 0.5f);
    }
    private void OnDisable()
    {
        _particleSystem.Stop();
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }
}
