/*
 * Animates one mana potion icon made of an empty image on this object and a full image on its
 * first child, whose fill amounts move in opposite directions over 1.2 s. SetFill and SetEmpty
 * animate the change and invoke the callback when the full image's tween completes. The Fast
 * variants snap the fills, and DoSemiTransparent and DoOpaque dim the icon or restore it and hide
 * its second child. Initialize must run first: it caches both images and the parent
 * IPanelWithMana, and loads the particle prefab once into a static field shared by every icon.
 * Each animated change spawns a particle burst and a sound, but only while the parent panel is
 * open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ManaIcon_CS : MonoBehaviour
{
    public delegate void OnManaSet();

    /// <summary>
    /// The prefab is loaded by the first icon that initializes and is reused by all the others.
    /// </summary>
    private static ParticleSystem _particleSystem;

    private IPanelWithMana _panel;

    private const float DURATION = 1.2f;

    private Image _fullIconImage;
    private Image _emptyIconImage;

    private bool _isUnlocked;

    public void Initialize()
    {
        _emptyIconImage = GetComponent<Image>();
        _fullIconImage = transform.GetChild(0).GetComponent<Image>();
        _panel = GetComponentInParent<IPanelWithMana>();
        if (_particleSystem == null)
        {
            _particleSystem = Resources.Load<ParticleSystem>("ManaEffect");
            _particleSystem.Stop();
        }
    }

    public void SetFill(OnManaSet func)
    {
        // Killing the running fill tweens without completing them drops their OnComplete
        // callbacks, so a reversed animation never fires a stale callback.
        _emptyIconImage.DOKill();
        _fullIconImage.DOKill();
        _fullIconImage.DOFillAmount(1f, DURATION).OnComplete(() =>
        {
            if (func != null)
                func();
        });
        _emptyIconImage.DOFillAmount(0f, DURATION);
        InstantiateParticle();
    }

    public void SetEmpty(OnManaSet func)
    {
        _emptyIconImage.DOKill();
        _fullIconImage.DOKill();

        // Four yoyo loops of 0.3 s give a 1.2 s pulse that ends back at the icon's scale; a pulse
        // still running is completed first, so this one starts from that scale too.
        _emptyIconImage.transform.DOKill(true);
        _emptyIconImage.transform.DOScale(Vector3.one * 2.3f, 0.3f).SetLoops(4, LoopType.Yoyo);

        _fullIconImage.DOFillAmount(0f, DURATION).OnComplete(() =>
        {
            if (func != null)
                func();
        });
        _emptyIconImage.DOFillAmount(1f, DURATION);
        InstantiateParticle();
    }

    private void InstantiateParticle()
    {
        if (!_panel.IsOpen)
            return;

        SFXManagerFatine_CS.Instance.BubbleMana();

        // The particles are spawned as a child so they start at the icon, moved down by half the
        // icon's height (50 units for a height of 100), then reparented to the canvas while
        // keeping their world position.
        ParticleSystem particles = Instantiate(_particleSystem, transform);
        particles.transform.position = transform.position;
        particles.transform.localPosition -= Vector3.up * ((RectTransform)transform).sizeDelta.y / 2;
        particles.transform.SetParent(GetComponentInParent<Canvas>().transform, true);
        // With looping off, emission ends on its own, and the coroutine also stops it after half a
        // second.
        particles.loop = false;

        // The coroutine is started by name, with the particle system passed as its argument.
        StartCoroutine("StopParticles", particles);
    }

    IEnumerator StopParticles(ParticleSystem particles)
    {
        // Realtime waiting ignores Time.timeScale, so the stop still happens while the game is
        // paused or slowed.
        yield return new WaitForSecondsRealtime(0.5f);
        particles.Stop();
    }

    public void SetFillFast()
    {
        _emptyIconImage.DOKill();
        _fullIconImage.DOKill();
        _fullIconImage.fillAmount = 1f;
        _emptyIconImage.fillAmount = 0f;
    }

    public void SetEmptyFast()
    {
        _emptyIconImage.DOKill();
        _fullIconImage.DOKill();
        _fullIconImage.fillAmount = 0f;
        _emptyIconImage.fillAmount = 1f;
    }

    public void DoSemiTransparent()
    {
        _isUnlocked = false;
        // Locking an icon also snaps it to empty.
        SetEmptyFast();

        _fullIconImage.color = new Color(1, 1, 1, 0.5f);
        _emptyIconImage.color = new Color(1, 1, 1, 0.5f);
    }

    public void DoOpaque()
    {
        _isUnlocked = true;
        SetEmptyFast();

        _fullIconImage.color = Color.white;
        _emptyIconImage.color = Color.white;

        // The second child is hidden once the icon becomes opaque.
        Transform locker = transform.GetChild(1);

        if (locker != null)
        {
            locker.gameObject.SetActive(false);
        }
    }
}
