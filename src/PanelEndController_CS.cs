/*
 * Runs the end-of-run results panel: it shows the score, coins and a record label, scales the
 * content in, and shows an interstitial when the scale tween completes. A rewarded video can
 * double the coins up to twice. The videoActive flag blocks Restart and ToMap while a video is in
 * progress, and the ad manager's OnVideoCheck event keeps the video button matched to ad readiness
 * until the panel is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class PanelEndController_CS : MonoBehaviour
{
    public GameObject content;
    public Text panelTitle, title, score, coins, recordText;
    private int scoreValue, coinsValue;
    public Button videoButton;
    public Button mapButton;

    private bool videoActive = false;
    
    public Text retryButtonText;
    
    private bool levelCompleted = false;
    /// <summary>
    /// Counts successful coin doublings; both CheckVideo and the callback stop offering the video
    /// once it reaches 2.
    /// </summary>
    private int _used;

    private Vector3 _startSize;

    private CanvasGroup _canvasGroup;


    void Awake()
    {
        _startSize = content.transform.localScale;
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    static TweenCallback vs;

    static TweenCallback vt;

    public void Restart()
    {
        // Navigation is ignored while a rewarded video is running, so the result callback still
        // finds this panel in place.
        if (!videoActive)
        {
            GameController_CS.Instance.Restart();
            SceneManager.LoadScene("Loading");    
        }
    }

    public void ToMap()
    {
        if (!videoActive)
            GameController_CS.Instance.LoadMap();
    }

    public void VideoCoinsMultiplier()
    {
        // The flag and the screen block are set only when the ad manager reports that playback
        // started.
        if (UnityAds_CS.Instance.PlayVideoCoinsMultiplier(this))
        {
            videoActive = true;
            videoButton.interactable = false;
            GUI_Manager_CS.Instance.BlockScreen();
        }
    }

    public void VideoCoinsMultiplierCallback(bool result)
    {
        if (result)
        {
            // The controller gets the value before doubling; for example, 50 coins are reported as
            // 50 and then shown as 100, and a second success shows 200.
            GameController_CS.Instance.SetVideoDoubleCoins(this.coinsValue);
            this.coinsValue *= 2;
            coins.text = "" + this.coinsValue;
            title.text = "COINS X2";
            _used++;
        }
        videoActive = false;
        videoButton.interactable = true;
        // After the second success the button is switched off again right after being re-enabled
        // above.
        if (_used > 1)
        {
            videoButton.interactable = false;
            this.Invoke("VideoDeactivate", 0.5f);
        }
        GUI_Manager_CS.Instance.UnblockScreen();
    }

    private void VideoDeactivate()
    {
        this.videoActive = false;
        if (this.IsInvoking("VideoDeactivate"))
        {
            this.CancelInvoke("VideoDeactivate");
        }
    }

    public void ActivateLevelEnd(bool record, int coinsRec, int scoreRec, int level)
    {
        // The handler is added on every activation and removed only in OnDisable, so activating
        // twice without a disable subscribes it twice.
        UnityAds_CS.Instance.OnVideoCheck += CheckVideo;
        _canvasGroup.ActivateCanvas();
        levelCompleted = true;
        
        String unit = "HILLS";
        if (level >= 1 && level <= 4)
        {
            unit = "FIELDS";
        }
        else if (level >= 5 && level <= 8)
        {
            unit = "STONES";
        }
        else if (level >= 9 && level <= 12)
        {
            unit = "GLACIERS";
        }
        else if (level >= 13 && level <= 16)
        {
            unit = "WATERS";
        }
        panelTitle.text = "LEVEL " + level + "\nCOMPLETED";
        
        if (record)
        {
            recordText.text = "NEW RECORD";
        }
        coinsValue = coinsRec;
        scoreValue = scoreRec;
        score.text = "" + scoreRec;
        coins.text = "" + coinsValue;
        videoActive = false;
        content.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        content.SetActive(true);
        // The tween ignores the time scale, but the two Invokes below use scaled time, so they
        // fire just after the 0.25-second tween only while the game runs at normal speed.
        content.transform.DOScale(_startSize, 0.25f).SetUpdate(true).OnComplete(()=> { GoogleAds_CS.Instance.ShowInterstitial(); }); 
        Invoke("KillAnimation", 0.27f);
        Invoke("ScalePanel", 0.28f);
        // On any level before the last, the map button is relabelled and the current level is
        // saved as the last one played.
        if (GameController_CS.Instance.GetLevel() < GameController_CS.Instance.Levels)
        {
            mapButton.GetComponentInChildren<Text>().text = "NEXT";
            GameController_CS.Instance.SetLastLevel(GameController_CS.Instance.GetLevel());
        }
        // The ready state is checked at once, so the button is right even if no OnVideoCheck event
        // comes later.
        CheckVideo(UnityAds_CS.Instance.isReady());
    }

    void KillAnimation()
    {
        content.transform.DOKill();
    }

    void ScalePanel()
    {
        content.transform.localScale = _startSize;
    }

    public void Activate(bool record, int coinsRec, int scoreRec)
    {
        UnityAds_CS.Instance.OnVideoCheck += CheckVideo;
        _canvasGroup.ActivateCanvas();
        // This panel restores normal time itself, unlike ActivateLevelEnd.
        Time.timeScale = 1;
        if (record)
        {
            recordText.text = "NEW RECORD";
        }
        coinsValue = coinsRec;
        scoreValue = scoreRec;
        score.text = "" + scoreRec;
        coins.text = "" + coinsValue;
        videoActive = false;
        content.transform.localScale = _startSize;
        // The content is already at its full size, so this tween changes nothing visible; it only
        // delays the interstitial by 0.25 seconds.
        content.transform.DOScale(_startSize, 0.25f).SetUpdate(true).OnComplete(() =>
        {
            GoogleAds_CS.Instance.ShowInterstitial();
        });
        CheckVideo(UnityAds_CS.Instance.isReady());
    }

    private void OnDisable()
    {
        UnityAds_CS.Instance.OnVideoCheck -= CheckVideo;
    }

    void CheckVideo(bool ready)
    {
        if (ready && _used < 2)
        {
            videoButton.interactable = true;
        }
        else
        {
            videoButton.interactable = false;
        }
    }


}
