/*
 * Drives a shader light effect on this object's renderer: Start pushes the inspector values into
 * the material, and Play briefly wobbles the object while pulsing the material's _Size.
 */
using UnityEngine;
using DG.Tweening;

public class LightBender : MonoBehaviour
{
    public float amount;
    public float position;
    public bool loop;

    private Renderer renderer;
    private Material material;
    public float ExplosionSpeed = 1f;
    public float size = 0.16f;
    public float ring = 0.05f;
    public float limit = 0.37f;
    public bool scaling = true;

    // Use this for initialization
    void Start()
    {
        renderer = GetComponent<Renderer>();
        material = renderer.material;
        material.SetFloat("_Amount", amount);
        material.SetFloat("_Size", size);
        material.SetFloat("_InnerRing", ring);
        material.SetFloat("_OuterLimit", limit);
        material.SetFloat("_Position", position);
    }

    /// <summary>
    /// Needs Start to have run first, since material is set there. Killing earlier material tweens
    /// keeps pulses from overlapping, and _Size goes from 0 to 0.8 and back over 0.8 seconds.
    /// </summary>
    public void Play()
    {
        transform.DOLocalRotate(new Vector3(0, 0, 20), 0.2f).SetLoops(4, LoopType.Yoyo);
        material.DOKill();
        material.SetFloat("_Size", 0.0f);
        material.DOFloat(0.8f, "_Size", 0.4f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InQuad);
    }
}
