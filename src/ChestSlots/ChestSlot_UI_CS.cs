/*
 * Shows one chest slot's state and runs its unlock countdown against server time. Set stores the
 * slot, applies the not-available, empty or full look, then replays the current connection state.
 * The server-date connection event is subscribed in Awake and removed in OnDestroy, and it reruns
 * OnCheckConnection on every check. While a slot is full and connected, CountDown repeats each
 * second and lowers a local TimeSpan until it reaches zero. OnClick sends taps to the extra-slot
 * popup, the video popup or OpenChest, depending on state, connection and key mode.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace ChestSlots {
    public class ChestSlot_UI_CS : MonoBehaviour {

        [SerializeField]
        private Sprite _emptySprite;
        [SerializeField]
        private Sprite _fullSprite;
        [SerializeField]
        private Image _header;
        [SerializeField]
        private Image _cardImage;
        [SerializeField]
        private Text _timeRemainingText;
        [SerializeField]
        private GameObject _tapToUnlock;
        [SerializeField]
        private Image _addButton;

        private ChestSlot_CS _chestSlot;
        private ParticleSystem _particles;
        private TimeSpan _remainingTime;
        /// <summary>
        /// Resting position of the tap label, captured in Set so each EnableTap restarts the
        /// bobbing from the same spot. Vector3.zero means it has not been captured yet.
        /// </summary>
        private Vector3 _tapStartPos = Vector3.zero;

        public bool IsFree { get { return _chestSlot.state == ChestSlotState.Empty; } }
        public ChestSlot_CS ChestSlot { get { return _chestSlot; } }
        public TimeSpan RemainingTime { get { return _remainingTime; } }
        GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }

        void Awake() {
            ServerDate.OnCheckConnection += OnCheckConnection;
        }

        public void Set(ChestSlot_CS chestSlot) {
            _chestSlot = chestSlot;
            _particles = GetComponentInChildren<ParticleSystem>();
            if(_tapStartPos == Vector3.zero) {
                _tapStartPos = _tapToUnlock.transform.localPosition;
            }

            if(chestSlot.state == ChestSlotState.NotAvalaible) {
                SetNotAvaiable();
            }else if(chestSlot.state == ChestSlotState.Empty) {
                SetEmpty();
            }else{
                SetFull(chestSlot);
            }

            // This runs after SetFull too. It cancels and restarts the countdown and chooses
            // between the tap label and "NO CONN" from the current connection.
            OnCheckConnection(ServerDate.Connected);
            
        }

        private void SetNotAvaiable() {

            _cardImage.sprite = _emptySprite;
            // A half-transparent empty card with the add button showing marks a slot that can be
            // bought.
            _cardImage.color = new Color(1.0f,1.0f,1.0f,0.5f);

            DisableTap();

            _timeRemainingText.enabled = false;
            _addButton.enabled = true;
        }

        private void SetEmpty() {

            _cardImage.sprite = _emptySprite;
            _cardImage.color = Color.white;

            DisableTap();

            _timeRemainingText.enabled = false;
            _addButton.enabled = false;
        }

        private void SetFull(ChestSlot_CS chestSlot) {

            _chestSlot = chestSlot;
            _cardImage.color = Color.white;
            _timeRemainingText.enabled = true;
            _addButton.enabled = false;

            _cardImage.sprite = _fullSprite;
            // This is negative when the chest is already due, and CountDown turns that into "OPEN"
            // on its first tick.
            _remainingTime = _chestSlot.openTime - ServerDate.TodayUTC;

                // Cancelling first keeps a repeated Set from starting a second repeating invoke,
                // which would double the countdown rate.
                if (IsInvoking("CountDown")) {
                    CancelInvoke("CountDown");
                }

            if (ServerDate.Connected) {
                EnableTap();
                InvokeRepeating("CountDown", 0.0f, 1.0f);

            } else {
                DisableTap();
                _timeRemainingText.text = "NO CONN";
            }
        }

        private void EnableTap() {
            _header.gameObject.SetActive(false);
            // Shown first: the label's text is found only on an active object.
            _tapToUnlock.SetActive(true);
            // In key mode a chest that is still locked shows "USE KEY". Once its time has run out
            // it shows the normal tap label.
            if(ChestSlot_Manager_CS.Instance.IsUnlockChestWithKeyMode && _remainingTime > TimeSpan.Zero) {
                _tapToUnlock.GetComponentInChildren<Text>().text = "USE KEY";
            } else {
                _tapToUnlock.GetComponentInChildren<Text>().text = "TAP TO\nUNLOCK";
            }
            _tapToUnlock.transform.DOKill();
            _tapToUnlock.transform.localPosition = _tapStartPos;
            // The label bobs 10 units down and back forever. The DOKill and position reset above
            // keep tweens from stacking and drifting.
            _tapToUnlock.transform.DOLocalMoveY(-10.0f, 0.3f).SetRelative().SetEase(Ease.InCirc).SetLoops(-1, LoopType.Yoyo);
        }

        private void DisableTap() {
            _header.gameObject.SetActive(true);
            _tapToUnlock.transform.DOKill();
            _tapToUnlock.SetActive(false);
        }

        public void PlayParticles() {

            if(_particles != null) {
                _particles.Play();
            }
        }

        public void CountDown() {
            if(_chestSlot != null && _chestSlot.state == ChestSlotState.Full) { 
                if (_remainingTime > TimeSpan.Zero) {
                    _remainingTime = _remainingTime.Subtract(TimeSpan.FromSeconds(1));
                    // Adding a minute rounds the display up. For example, 1 h 30 min 20 s shows
                    // "H01 M31", and 40 s shows "H00 M01" instead of zero. Casting TotalHours to
                    // int shows days as hours above 24.
                    TimeSpan roundedUp = _remainingTime.Add(TimeSpan.FromMinutes(1));
                    _timeRemainingText.text = "H" + ((Int32)roundedUp.TotalHours).ToString("00") + " M" + roundedUp.Minutes.ToString("00");
                } else {
                    // The invoke is cancelled after the alert. It does not tick again until Set or
                    // a connection check restarts it.
                    ChestSlot_Manager_CS.Instance.AlertChestReayToOpen(_chestSlot);
                    _timeRemainingText.text = "OPEN";
                    CancelInvoke("CountDown");
                }
            }
        }

        public void OnClick() {
            if(_chestSlot.state == ChestSlotState.NotAvalaible) {
                GetComponentInParent<ChestSlotUIController_CS>().ShowExtraSlotPopup(_chestSlot, false);
            }else if (_chestSlot.state == ChestSlotState.Full && ServerDate.Connected) {
                // In key mode a full chest opens at once whatever its remaining time. Otherwise a
                // locked chest shows the video popup and a due chest opens.
                if(ChestSlot_Manager_CS.Instance.IsUnlockChestWithKeyMode) {
                    OpenChest();
                }else if (_remainingTime > TimeSpan.Zero) {
                    GetComponentInParent<ChestSlotUIController_CS>().ShowPopup(_chestSlot.id);
                } else {
                    OpenChest();
                }
            }
        }

        private void OpenChest() {
            if (_chestSlot != null && _chestSlot.chest != null) {
                SFXManagerFatine_CS.Instance.PurchaseSound();
                ChestSlot_Manager_CS.Instance.OpenChest(_chestSlot.id);
                Instantiate(G_CS.ResoucesData.moneyParticles, transform);
            }
        }

        private void OnCheckConnection(bool connected) {

            // Each connection check cancels the countdown before deciding whether to restart it,
            // so at most one repeating invoke runs.
            if (IsInvoking("CountDown")) {
                CancelInvoke("CountDown");
            }

            if (connected) {

                if (_chestSlot != null && _chestSlot.state == ChestSlotState.Full) {
                    // Time is recomputed from the server on reconnect instead of resuming the
                    // local count, which drifts while offline, before the tap label is chosen
                    // from it.
                    _remainingTime = _chestSlot.openTime - ServerDate.TodayUTC;
                    EnableTap();
                    InvokeRepeating("CountDown", 0.0f, 1.0f);
                } else {                    
                    DisableTap();
                }

            } else {
                // Offline, every slot state gets "NO CONN" and a disabled tap, though the text is
                // visible only on full slots.
                _timeRemainingText.text = "NO CONN";
                DisableTap();
            }
        }

        private void OnDestroy() {
            ServerDate.OnCheckConnection -= OnCheckConnection;
        }
    }
}
