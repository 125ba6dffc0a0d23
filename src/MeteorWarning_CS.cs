/*
 * Fades a meteor's warning line and glow from transparent to opaque over two seconds, which
 * matches the meteor's own delay before it starts falling. It works on per-renderer material
 * instances and destroys them along with the warning.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MeteorWarning_CS : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _warningLine;
    [SerializeField] private SpriteRenderer _warningGlow;

    Material _laserMaterial, _glowMaterial;

    private void Awake()
    {
        // Reading .material gives this renderer its own material copy, so the fade does not change
        // other objects that share the asset.
        _laserMaterial = _warningLine.material;
        _glowMaterial = _warningGlow.material;
    }

    // Use this for initialization
    void Start()
    {
        _laserMaterial.color = new Color(1, 1, 1, 0);
        _laserMaterial.DOFade(1, 2);

        _glowMaterial.color = new Color(1, 1, 1, 0);
        _glowMaterial.DOFade(1, 2);
    }

    private void OnDestroy()
    {
        // The per-renderer copies belong to this warning and go with it.
        Destroy(_laserMaterial);
        Destroy(_glowMaterial);
    }
}
