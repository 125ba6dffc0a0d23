/*
 * Slides and fades a settings panel in or out on each switchSettings call, using DOTween on its
 * local x position and CanvasGroup alpha.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;
public class SettingsController_CS : MonoBehaviour
{
    private bool settingsOpen;
    public RectTransform targetOpen;
    public RectTransform targetClose;
    public RectTransform settingsParent;
    private float _duration = 0.5f;
    
    
    /// <summary>
    /// settingsOpen starts false, so the first call opens the panel to x 60 with an overshooting
    /// ease and the next closes it to -75, each over 0.5 seconds.
    /// </summary>
    public void switchSettings(){
        if(settingsOpen){
            settingsOpen = false;
            settingsParent.DOLocalMoveX(-75, _duration).SetEase(Ease.OutCirc);
            settingsParent.GetComponent<CanvasGroup>().DOFade(0, _duration).SetEase(Ease.OutCirc);
        }else{
            settingsOpen = true;
            settingsParent.DOLocalMoveX(60, _duration).SetEase(Ease.OutBack);
            settingsParent.GetComponent<CanvasGroup>().DOFade(1, _duration).SetEase(Ease.OutCirc);
        }
    }
}
