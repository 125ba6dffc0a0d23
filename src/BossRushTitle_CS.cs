/*
 * Animates a title with an endless yo-yo scale pulse and a random drift that chains itself,
 * switching side each step. The tweens and particles follow the parent panel: they are paused and
 * stopped at start and on hide, and restarted on show.
 */
using UnityEngine;
using DG.Tweening;

public class BossRushTitle_CS : MonoBehaviour {

    float _startY;
    ParticleSystem _particles;
    BasePanel_CS _bossPanel;
    int sign = 1;
    Vector3 _startSize;

    // Use this for initialization
    void Awake () {
        _startY = ((RectTransform)transform).anchoredPosition.y;
        _particles = GetComponentInChildren<ParticleSystem>();
        _bossPanel = GetComponentInParent<BasePanel_CS>();
        _startSize = transform.localScale;
    }

    void Start()
    {
        _bossPanel.OnShow += EnableParticles;
        _bossPanel.OnHide += DisableParticles;

        // Random.value lies between 0 and 1, so the target is between 90% and 100% of the start
        // size, taking one second each way.
        transform.DOScale(_startSize - _startSize * Random.value * .1f, 1.0f).SetLoops(-1, LoopType.Yoyo);

        Move();

        DisableParticles();
    }

    void Move()
    {
        // The X target lies within 5 units either side of 0, and Y within 3 units of the starting
        // height. Each lasts a random 0.8 to 2.3 seconds, and only the X tween's completion chains
        // the next Move.
        sign *= -1;
        ((RectTransform)transform).DOAnchorPosX(sign * Random.value * 5, Random.value * 1.5f + .8f).OnComplete(Move);
        ((RectTransform)transform).DOAnchorPosY( _startY + sign * Random.value * 3f, Random.value * 1.5f + .8f);
    }

    void EnableParticles()
    {
        _particles.Play();
        ((RectTransform)transform).DORestart(true);
    }

    void DisableParticles()
    {
        ((RectTransform)transform).DOPause();
        // DOPause before this stops every tween on the transform, both the pulse and the drift.
        _particles.Stop();
    }
}
