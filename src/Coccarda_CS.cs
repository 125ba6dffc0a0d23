/*
 * Rank badge that celebrates a boss defeat the next time the rewards bar finishes filling.
 * OnBossRushDefeated only sets a flag, and Zoom consumes it. Zoom raises the sorting, reparents
 * the badge, and after two seconds moves it to the world origin while scaling it four times, with
 * a sound. UnZoom then plays particles, shows the next rank, pulses, and returns the badge to its
 * original parent, position and scale, raising OnCoccardaShowed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class Coccarda_CS : MonoBehaviour {

    const float DURATION = .5f;
    [SerializeField]
    BossRushRewardsBar_CS _reward;
    [SerializeField]
    Text _rank;

    ParticleSystem _particles;
    Transform _parent;
    Transform _parentCanvas;
    Canvas _canvas;
    Vector3 _startPosition;
    Vector3 _startSize;
    Renderer _particleRenderer;
    bool _needShow;

    public Action OnCoccardaShowed;

    void Awake()
    {
        GameController_CS.Instance.OnBossRushDefeated += SetNeedShow;
        _reward.OnFillComplete += Zoom;
        _particles = GetComponentInChildren<ParticleSystem>();
        _parent = transform.parent;
        _parentCanvas = GetComponentInParent<Canvas>().transform;
        _canvas = GetComponent<Canvas>();
        _particleRenderer = _particles.GetComponent<Renderer>();
    }

    private void SetNeedShow()
    {
        _needShow = true;
    }

    public void Zoom()
    {
        // Captured on every call, so UnZoom restores the values from the call that started the
        // show.
        _startPosition = transform.position;
        _startSize = transform.localScale;
        if (_needShow)
        {
            // Shown once per defeat.
            _needShow = false;
            // Badge order 12 sits above the particles at 10 in the "UI" layer, so the particles
            // render beneath the badge.
            _canvas.overrideSorting = true;
            _canvas.sortingLayerName = "UI";
            _canvas.sortingOrder = 12;
            _particleRenderer.sortingLayerName = "UI";
            _particleRenderer.sortingOrder = 10;
            transform.SetParent(_parentCanvas, false);
            transform.DOMove(Vector3.zero, DURATION).SetDelay(2f);
            transform.DOScale(_startSize * 4, DURATION).SetDelay(2f).OnComplete(UnZoom);
            // Delayed two seconds to match the tween delay, so the sound starts with the movement.
            Invoke("PlaySound", 2);
        }
    }

    void PlaySound()
    {
        SFXManagerFatine_CS.Instance.KeyFly();
    }

    void UnZoom()
    {
        _particles.Play();
        SFXManagerFatine_CS.Instance.Yeeee();
        // Shows BossRushRank + 2, one above the BossRushRank + 1 that the panel displays.
        SetRank(GameController_CS.Instance.BossRushRank + 2);
        // Eight yo-yo loops of 0.2 seconds take 1.6 seconds, and an even count ends back at the
        // enlarged starting scale.
        transform.DOScale(transform.localScale * 1.4f, .2f).SetLoops(8, LoopType.Yoyo).OnComplete(() =>
        {
            transform.SetParent(_parent, false);
            transform.DOMove(_startPosition, DURATION);
            transform.DOScale(_startSize, DURATION).OnComplete(() => _canvas.overrideSorting = false);
            // Raised as the return tweens begin, not when they finish.
            if (OnCoccardaShowed != null)
                OnCoccardaShowed();
        });
    }

    public void SetRank(int rank)
    {
        _rank.text = rank.ToString();
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnBossRushDefeated -= SetNeedShow;
        _reward.OnFillComplete -= Zoom;
    }
}
