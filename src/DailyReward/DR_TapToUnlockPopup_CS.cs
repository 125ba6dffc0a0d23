/*
 * Popup that shows the big prize's remaining time and offers a video to halve it. While open, it
 * refreshes the time text and the button state every half second, and the ad result decides
 * whether the prize's timer is halved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    public class DR_TapToUnlockPopup_CS : PopupPanel_CS
    {
        [SerializeField] Text _timeRemaining;
        [SerializeField] Button _videoButton;
        DR_GUIController_CS _drGuiController;
        DR_BigPrize_CS _bigPrize;

        public void Set(DR_GUIController_CS guiController, DR_BigPrize_CS bigPrize)
        {
            _drGuiController = guiController;
            _bigPrize = bigPrize;
        }

        public override void ShowPanel()
        {
            // Any earlier repeating call is cancelled first, so reopening does not start a second
            // one.
            if (IsInvoking("UpdateTimeAndButton")) CancelInvoke("UpdateTimeAndButton");
            InvokeRepeating("UpdateTimeAndButton", 0, 0.5f);
            base.ShowPanel();
        }

        public override void ClosePanel()
        {
            if (IsInvoking("UpdateTimeAndButton")) CancelInvoke("UpdateTimeAndButton");
            base.ClosePanel();
        }

        public void OnButtonClick()
        {
            // The screen is blocked only if the video actually started; the popup closes either
            // way.
            if(UnityAds_CS.Instance.PlayVideoHalveBigPrice(this))
            {
                _drGuiController.BlockScreen();
            }
            ClosePanel();
        }

        public void OnHalveTimerCallback(UnityEngine.Advertisements.ShowResult result)
        {
            // Only a fully watched video halves the time; the screen is unblocked for every
            // result.
            if(result == UnityEngine.Advertisements.ShowResult.Finished)
            {
                _bigPrize.HalveTime();
            }
            _drGuiController.UnlockScreen();
        }

        void UpdateTimeAndButton()
        {
            _timeRemaining.text = _bigPrize.GetTimeRemainingString();
            if (UnityAds_CS.Instance.VideoAvailable())
            {
                _videoButton.interactable = true;
            }
            else
            {
                _videoButton.interactable = false;
            }
        }
    }
}
