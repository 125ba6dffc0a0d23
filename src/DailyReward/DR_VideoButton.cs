/*
 * Lets the player recover a missed day by watching a video. Init polls ad readiness every second
 * to enable or disable the button. A finished video stops the polling and claims the reward of the
 * parent DR_Day_CS card.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    public class DR_VideoButton : MonoBehaviour
    {
        Button _button;
        Text _text;
        /// <summary>
        /// Static, so the lookup done by the first Init is shared by every button.
        /// </summary>
        static DR_GUIController_CS  _drGuiController;

        public void Init()
        {
            _button = GetComponent<Button>();
            _text = GetComponentInChildren<Text>();
            if(_drGuiController == null)
            {
                _drGuiController = GetComponentInParent<DR_GUIController_CS>();
            }
            SetNotInteractable();
            InvokeRepeating("CheckButton", 0f, 1);
        }

        void CheckButton()
        {
            if (UnityAds_CS.Instance.isReady())
            {
                SetInteractable();
            }
            else
            {
                SetNotInteractable();
            }
        }

        void SetInteractable()
        {
            _button.interactable = true;
            _text.color = Color.white;
            _text.GetComponent<Outline>().enabled = true;
        }

        void SetNotInteractable()
        {
            _button.interactable = false;
            _text.color = Color.grey;
            _text.GetComponent<Outline>().enabled = false;
        }

        public void PlayVideo()
        {
            if(UnityAds_CS.Instance.PlayVideoRecoverDR(this))
            {
                // The screen is blocked only when playback started; the callback unblocks it.
                _drGuiController.BlockScreen();
            }
        }

        public void OnRecoverDRVideoCallback(UnityEngine.Advertisements.ShowResult result)
        {
            if (result == UnityEngine.Advertisements.ShowResult.Finished)
            {
                // Polling stops only after a finished video; any other result leaves the button
                // polling.
                CancelInvoke("CheckButton");
                GetComponentInParent<DR_Day_CS>().OnRecoverDRCallback();
            }
            _drGuiController.UnlockScreen();
        }
    }
}
