/*
 * Keeps five boss hit-particle objects, loaded from a Resources prefab in Awake. A hit reuses the
 * first inactive one, and when all five are still playing the hit gets no particle.
 */
using UnityEngine;

public class BossHitParticlesPooling_CS : MonoBehaviour
{
    BossHitParticle_CS[] _hitParticles = new BossHitParticle_CS[5];
    private void Awake()
    {
        BossHitParticle_CS particle = Resources.Load<BossHitParticle_CS>("BossHitParticle");

        for (int i = 0; i < _hitParticles.Length; i++)
        {
            _hitParticles[i] = Instantiate(particle, transform);
        }
    }

    public void ActivateBossHitParticle(Vector3 position)
    {
        foreach(BossHitParticle_CS particle in _hitParticles)
        {
            // Activating the object runs BossHitParticle_CS.OnEnable, which replays the effect and
            // deactivates it after 0.5 s, returning it to the pool.
            if (!particle.isActiveAndEnabled)
            {
                particle.transform.position = position;
                particle.gameObject.SetActive(true);
                return;
            }
        }
    }
}
