/*
 * Shows the big daily prize card and counts down until it can be taken. Init caches references,
 * then unlocks or locks the card depending on whether the controller has a prize to open.
 * UnlockBigPrize computes the remaining time from the controller's open time and the server clock
 * and starts SetTimer every second. SetTimer lowers the local count and marks the prize as due
 * once the count goes below zero. It offers the video unlock only with over two minutes left and a
 * video available. HalveTime shortens the count and reports it to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using ChestSlots;

namespace DailyReward {
    public class DR_BigPrize_CS : MonoBehaviour {

        [SerializeField]
        private Sprite _fullCard;
        [SerializeField]
        private Sprite _emptyCard;
        [SerializeField]
        private GameObject _tapToUnlock;
        [SerializeField]
        private Text _timer;
        [SerializeField]
        private ParticleSystem _particles;
        [SerializeField]
        private DR_TapToUnlockPopup_CS _tapToUnlockPopup;

        private Button _button;
        private TimeSpan _timeRemaining;
        private DailyRewardController_CS _drController;
        private DR_GUIController_CS _guiController;

        public TimeSpan TimeRemaining { get { return _timeRemaining; } }

        public void Init(DailyRewardController_CS controller, DR_GUIController_CS guiController) {
            _button = GetComponent<Button>();
            _drController = controller;
            _guiController = guiController;

            _timer.gameObject.SetActive(false);
            _tapToUnlock.SetActive(false);
            _button.interactable = false;

            if(_drController.BigPrizeToOpen != -1) {
                UnlockBigPrize();
            }else {
                LockBigPrize();
            }
        }

        public void LockBigPrize() {
            _timer.gameObject.SetActive(false);
            _tapToUnlock.SetActive(false);

            GetComponent<Image>().sprite = _emptyCard;

            if (IsInvoking("SetTimer")) {
                CancelInvoke("SetTimer");
            }
        }

        public void UnlockBigPrize() {
            _timer.gameObject.SetActive(true);

            _tapToUnlock.transform.DOLocalMoveY(-10.0f, 0.3f).SetRelative().SetEase(Ease.InCirc).SetLoops(-1, LoopType.Yoyo);

            GetComponent<Image>().sprite = _fullCard;

            // Counted from the server's time now, as the open time is.
            _timeRemaining = new TimeSpan(_drController.BigPrizeOpenTime.Ticks - GameController_CS.Instance.serverDate.TodayUTC.ToLocalTime().Ticks);
            _timer.text = GetTimeRemainingString();

            if (_timeRemaining < TimeSpan.Zero) {
                _timer.text = "--:--";
            }else if (_timeRemaining < TimeSpan.FromMinutes(2)) {
                InvokeRepeating("SetTimer", 0, 1.0f);
            }else if (_timeRemaining > TimeSpan.Zero) {
                InvokeRepeating("SetTimer", 0, 1.0f);
            }
        }

        private void SetTimer() {

            // The text refreshes only while the daily reward GUI is open, but the count keeps
            // running either way.
            if (_guiController.IsOpen) {
                _timer.text = GetTimeRemainingString();
            }

            _timeRemaining = _timeRemaining.Subtract(TimeSpan.FromSeconds(1));

            if(_timeRemaining < TimeSpan.Zero) {
                CancelInvoke("SetTimer");
                _drController.SetNeedTakeBigPrize();
                _tapToUnlockPopup.ClosePanel();
            }else if(_timeRemaining < TimeSpan.FromMinutes(2)) {
                _tapToUnlock.SetActive(false);
                _button.interactable = false;
                _tapToUnlockPopup.ClosePanel();
            }else if(UnityAds_CS.Instance.VideoAvailable()) {
                _tapToUnlock.SetActive(true);
                _button.interactable = true;
            }else {
                _tapToUnlock.SetActive(false);
                _button.interactable = false;
                _tapToUnlockPopup.ClosePanel();
            }
        }

        public string GetTimeRemainingString() {
            // The extra minute rounds up: 59 min 30 s becomes 1 h 0 min 30 s and shows "1H 00M".
            // Flooring TotalHours shows days as hours, e.g. "26H".
            TimeSpan roundedUp = _timeRemaining.Add(TimeSpan.FromMinutes(1));
            return Mathf.FloorToInt((float)roundedUp.TotalHours).ToString() + "H " + roundedUp.Minutes.ToString("00") + "M";
        }

        public void PlayParticles() {
            _particles.Play();
        }

        public void HalveTime() {
            // Whole seconds only: 10801 s halves to 5400 s, which displays as "1H 31M" after the
            // one-minute round-up.
            _timeRemaining = new TimeSpan(0, 0, (int)(_timeRemaining.TotalSeconds / 2.0f));
            _timer.text = GetTimeRemainingString();
            _drController.HalveBigPriceTimer(_timeRemaining);
        }

        public void OnClick() {
            // This uses the same gate as SetTimer: more than two minutes left and a video ready.
            if(_timeRemaining > TimeSpan.FromMinutes(2) && UnityAds_CS.Instance.VideoAvailable()) {
                _tapToUnlockPopup.ShowPanel();
            }
        }
    }
}
