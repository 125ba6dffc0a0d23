/*
 * Offers a rewarded video to continue a boss fight and otherwise ends the run. ShowPanel syncs the
 * video button with ad readiness and subscribes to readiness changes. ClosePanel is ignored while
 * a video plays; otherwise it closes the panel with Death. A started video freezes time and blocks
 * the screen until OnPlayVideoCallback. That callback continues the game when the video finished
 * and calls Death in every other case.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ContinuePanel_CS : PopupPanel_CS, IUnityAds_CS {
    [SerializeField]
    private Button _continueVideoButton = null;

    private bool _lookingVideo;

    public void OnVideoButtonClick() {        
        // OnPlayVideo reports whether a video started, and only then are time frozen and input
        // blocked. The placement name includes the current level.
        if (UnityAds_CS.Instance.OnPlayVideo(this, "VideoContinueGame_Boss_" + GameController_CS.Instance.GetLevel())) {
            GUI_Manager_CS.Instance.BlockScreen();
            _lookingVideo = true;
            Time.timeScale = 0.0f;
        }
    }

    public void OnPlayVideoCallback(ShowResult result) {
        // Cleared before the close calls, which close the panel either way, and the ad-readiness
        // subscription added in ShowPanel goes with it.
        _lookingVideo = false;
        UnityAds_CS.Instance.OnVideoCheck -= CheckVideoButton;
        if (result == ShowResult.Finished) {
            ClosePanel(InGameLevelController_CS.Instance.ContinueGame);
            GUI_Manager_CS.Instance.UnblockScreen();
        } else {
            ClosePanel(null);
            InGameLevelController_CS.Instance.Death();
            GUI_Manager_CS.Instance.UnblockScreen();
        }
    }

    public override void ShowPanel() {
        CheckVideoButton(UnityAds_CS.Instance.isReady());
        UnityAds_CS.Instance.OnVideoCheck += CheckVideoButton;
        base.ShowPanel();
    }

    public override void ClosePanel() {
        if (!IsOpen || _lookingVideo) {
            return;
        }
        UnityAds_CS.Instance.OnVideoCheck -= CheckVideoButton;
        ClosePanel(InGameLevelController_CS.Instance.Death);
    }

    private void CheckVideoButton(bool ready) {
        if (ready) {
            _continueVideoButton.interactable = true;
        } else {
            _continueVideoButton.interactable = false;
        }
    }
}
