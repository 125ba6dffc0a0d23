/*
 * Makes the assigned wing and wing-shadow transforms flap with endless X-scale tweens that begin
 * once at startup.
 */
using UnityEngine;
using DG.Tweening;

public class FairyAnimation_CS : MonoBehaviour
{
    public Transform wingSx, wingDx, wingShadowSx, wingShadowDx;

    void Start()
    {
        // Each tween goes to X scale 0.3 in 0.15 s and then reverses, and a loop count of -1
        // repeats it forever.
        wingDx.DOScaleX(0.3f, 0.15f).SetLoops(-1, LoopType.Yoyo);
        wingSx.DOScaleX(0.3f, 0.15f).SetLoops(-1, LoopType.Yoyo);
        wingShadowSx.DOScaleX(0.3f, 0.15f).SetLoops(-1, LoopType.Yoyo);
        wingShadowDx.DOScaleX(0.3f, 0.15f).SetLoops(-1, LoopType.Yoyo);
    }
}
