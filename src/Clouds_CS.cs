/*
 * Slides a group of three clouds down over the view and back off again. Awake hides all three, and
 * ItSCloudy shows them, places the group 15 units up and moves it to the origin. When that move
 * ends it calls ItsSunny on its own, so one call plays the whole pass. The clouds jiggle on
 * endless shake loops that only ItsSunny's completion kills, just before it hides them.
 */
using UnityEngine;
using DG.Tweening;

public class Clouds_CS : MonoBehaviour
{
    [SerializeField] private Transform _bigCloud;
    [SerializeField] private Transform _smallCloud1;
    [SerializeField] private Transform _smallCloud2;
    private float ANIM_DURATION = 2.5f;
    void Awake()
    {
        _bigCloud.gameObject.SetActive(false);
        _smallCloud1.gameObject.SetActive(false);
        _smallCloud2.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Returns only the inbound duration (2.5 s), not the full pass; ItsSunny then adds another 2.5
    /// s, so the clouds are on screen for about 5 s.
    /// </summary>
    public float ItSCloudy(){
       _bigCloud.gameObject.SetActive(true);
        _smallCloud1.gameObject.SetActive(true);
        _smallCloud2.gameObject.SetActive(true);
        transform.position = Vector3.up * 15;
        transform.DOMove(Vector3.zero, ANIM_DURATION)
        .SetEase(Ease.Linear).OnComplete(() =>
        ItsSunny());
        // SetLoops(-1) repeats the shake forever; without the DOKill calls in ItsSunny these
        // tweens would keep running on hidden objects.
        _bigCloud.DOShakePosition(5, 0.2f, 1, 90, false, false).SetLoops(-1);
         _smallCloud1.DOShakePosition(5, 0.2f, 1, 90, false, false).SetLoops(-1);
         _smallCloud2.DOShakePosition(5, 0.2f, 1, 90, false, false).SetLoops(-1);
        return ANIM_DURATION;
       
    }

    /// <summary>
    /// Moves the group to 15 units below the origin, then stops the shakes and hides the clouds.
    /// </summary>
    public void ItsSunny(){
        transform.DOMove(Vector3.up * -15, ANIM_DURATION)
        .SetEase(Ease.Linear).OnComplete(() => 
        {_bigCloud.DOKill();
            _smallCloud1.DOKill();
            _smallCloud2.DOKill();
            _bigCloud.gameObject.SetActive(false);
            _smallCloud1.gameObject.SetActive(false);
            _smallCloud2.gameObject.SetActive(false);});
    }
}
