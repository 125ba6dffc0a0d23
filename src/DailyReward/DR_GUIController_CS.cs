/*
 * Drives the daily reward panel: it builds the seven day cards, the key row and the big prize from
 * DailyRewardController_CS, and shows or hides the panel through the Animator bool "Show". Claim
 * animations run as coroutines. A day claim scales the matching card, flies its key to the next
 * slot and then unlocks that slot; a big prize claim scales the prize card and waits on a popup.
 * While either runs, IsGettingReward is true, the screen is blocked and ClosePanel does nothing.
 * The entry button is kept in step with the start menu's map through the OnShowMap event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DailyReward
{
    public class DR_GUIController_CS : MainPanel_CS
    {
        public Sprite[] _typeImages;
        public ParticleSystem[] _typeParticles;

        [SerializeField] DailyRewardController_CS _drController;
        [SerializeField] StartMenuManager_CS _startMenu;
        [SerializeField] DR_Day_CS[] _days;
        [SerializeField] RectTransform _panel;
        [SerializeField] VerticalLayoutGroup _verticalLayout;
        [SerializeField] Button _drButton;
        [SerializeField] DR_KeysController_CS _keyController;
        [SerializeField] DR_BigPrize_CS _bigPrize;
        [SerializeField] DR_BigPricePopup_CS _bigPricePopup;
        [SerializeField] DR_TapToUnlockPopup_CS _tapToUnlockPopup;
        Image _buttonImage;

        Animator _animator;

        private bool _gettingReward;
        public bool IsGettingReward
        {
            get { return _gettingReward; }
        }

        /// <summary>
        /// Left empty, so the base Awake does not run; setup happens in Init instead.
        /// </summary>
        protected override void Awake()
        {
        }

        public override void Init()
        {
            _buttonImage = _drButton.GetComponent<Image>();
            _drButton.interactable = false;
            // The entry button starts invisible and disabled until ShowButton fades it in.
            _buttonImage.color = new Color(1f,1f,1f,0f);
            _canvasGroup = _panel.GetComponent<CanvasGroup>();
            _animator = GetComponent<Animator>();
            _tapToUnlockPopup.Set(this, _bigPrize);

            _startMenu.OnShowMap += ShowButton;
        }

        public void Set(DR_Week weekRewards)
        {
            _canvasGroup.DeactivateCanvas();
            _panel.pivot = new Vector2(0.5f, 0f);
            if(_startMenu.ShowingMap)
            {
                ShowButton();
            }
            for(int i= 6; i>=0; i--)
            {
                // Each card gets its index, that day's reward and the state at the same index in
                // the controller's daysState.
                _days[i].Set(i, weekRewards.days[i], _drController.daysState[i], _drController);
            }
            _keyController.Init(_drController);
            _bigPrize.Init(_drController, this);
        }

        public override void ShowPanel()
        {
            if (_drController.NoRewardsToShow) return;
            // A call while already fully open is ignored, but a call during a move goes through
            // and sets the animator bool again.
            if (_isOpen && !_isMoving) return;
            if (IsAutoOpen)
            {
                // Only one auto-opening panel may be shown; if another one already was, this one
                // stays closed.
                if (GUI_Manager_CS.Instance.ShowedAnAutoOpenPanel)
                    return;
                GUI_Manager_CS.Instance.SetShowingPanel();
            }
            _isMoving = true;
            _canvasGroup.ActivateCanvas();
            _animator.SetBool("Show", true);
            SFXManagerFatine_CS.Instance.DrMenuFall();
        }

        public override void ClosePanel()
        {
            if (!_isOpen && !_isMoving) return;
            if (IsGettingReward) return;
            _isMoving = true;
            _animator.SetBool("Show", false);
            SFXManagerFatine_CS.Instance.DrMenuFall();
        }

        void SetOpen()
        {
            // SetOpen acts only while Show is true, so if a close was requested before the opening
            // finished, this call does nothing.
            if (!_animator.GetBool("Show"))
                return;

            _isOpen = true;
            _isMoving = false;
            if (_drController.NeedShowDRPanel)
            {
                // Opening the panel while a reward is due claims today's reward at once.
                _drController.GetReward(_drController.Today);
            }
        }

        void SetClosed()
        {
            if (_animator.GetBool("Show"))
                return;
            _isMoving = false;
            _canvasGroup.DeactivateCanvas();
            _isOpen = false;
            if(OnClose != null)OnClose();
        }


        public void ShowButton()
        {
            if (_drController.NoRewardsToShow || !_drController.Initialized) return;
            _drButton.interactable = true;
            // Killing the running fade first keeps a hide fade from overriding this one.
            _buttonImage.DOKill();
            _buttonImage.DOFade(1, 0.5f).SetDelay(0.3f);
        }

        public void HideButton()
        {
            _drButton.interactable = false;
            _buttonImage.DOKill();
            _buttonImage.DOFade(0, 0.3f);
        }

        public delegate void OnAnimationComplete();
        public void PlayGetDailyRewardAnimation(DR_Item reward, OnAnimationComplete func)
        {
            StartCoroutine(GetDailyRewardAnimation(reward,func));
        }

        IEnumerator GetDailyRewardAnimation(DR_Item reward, OnAnimationComplete func)
        {
            _gettingReward = true;
            GUI_Manager_CS.Instance.BlockScreen();

            bool keyPositioned = false;
            foreach(DR_Day_CS day in _days)
            {
                // Only the first card whose reward equals the given one is animated; the
                // one-second wait lets the card's pulse start before the key leaves.
                if(day.Reward.Equals(reward))
                {
                    ScaleCard(day.gameObject);
                    yield return new WaitForSeconds(1f);
                    day.RemoveKey(_keyController.GetKeyToActivate(), () =>
                    {
                        keyPositioned = true;
                    });
                    break;
                }
            }
            // The wait ends when RemoveKey's callback marks the key as arrived. The flag and the
            // screen are then released right after UnlockKey starts, while func runs only when the
            // slot's fade finishes.
            yield return new WaitUntil(() => keyPositioned);
            _keyController.UnlockKey(()=>
            {
                if (func != null) func();
            });
            _gettingReward = false;
            GUI_Manager_CS.Instance.UnblockScreen();
        }

        public void PlayGetBigPriceAnimation(DR_Item bigPrize, OnAnimationComplete func)
        {
            StartCoroutine(GetBigPriceAnimationRoutine(bigPrize,func));
        }

        IEnumerator GetBigPriceAnimationRoutine(DR_Item bigPrize, OnAnimationComplete func)
        {
            _gettingReward = true;
            GUI_Manager_CS.Instance.BlockScreen();
            ScaleCard(_bigPrize.gameObject);
            _bigPrize.PlayParticles();
            SFXManagerFatine_CS.Instance.KeyFly();
            yield return new WaitForSeconds(2f);
            _bigPricePopup.Set(bigPrize, this, _drController);
            _bigPricePopup.ShowPanel();
            // Both waits are needed: WaitWhile alone would end at once if the popup has not
            // reported open yet.
            yield return new WaitUntil(() => _bigPricePopup.IsOpen);
            yield return new WaitWhile(() => _bigPricePopup.IsOpen);
            yield return new WaitForSeconds(1f);
            _gettingReward = false;
            GUI_Manager_CS.Instance.UnblockScreen();
            if(func != null) func();
        }

        void ScaleCard(GameObject card)
        {
            Canvas canvas = card.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "DailyReward";
            canvas.sortingOrder = 1000;
            // Six yoyo loops of 0.3 s end back at the starting scale after 1.8 s; then the
            // temporary sorting canvas that lifted the card above its neighbours is removed.
            card.transform.DOScale(Vector3.one*1.15f, 0.3f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
            {
                canvas.overrideSorting = false;
                Destroy(canvas);
            });
        }

        public void LockBigPrize()
        {
            _bigPrize.LockBigPrize();
        }

        public void UnlockBigPrize()
        {
            ScaleCard(_bigPrize.gameObject);
            _bigPrize.UnlockBigPrize();
        }

        public void PlayParticles(DR_Reward_Type type, Vector3 pos)
        {
            // The instance is parented to this panel and is not destroyed here.
            ParticleSystem particles = Instantiate(_typeParticles[(int)type], transform);
            particles.transform.position = pos;
        }

        public void PlayHit()
        {
            SFXManagerFatine_CS.Instance.DrMenuHit();
        }

        public void BlockScreen()
        {
            GUI_Manager_CS.Instance.BlockScreen();
        }

        public void UnlockScreen()
        {
            GUI_Manager_CS.Instance.UnblockScreen();
        }
        public void Disable()
        {
            HideButton();
            StartMenuManager_CS.Instance.ShowMap();
        }

        public override void SetNoBanner(float height)
        {
            // Raises the bottom edge of the panel's first child by the given height and sets the
            // layout spacing to 15.
            RectTransform content = (RectTransform)_panel.GetChild(0);
            content.offsetMin = new Vector2(content.offsetMin.x, height);
            _verticalLayout.spacing = 15;
        }
        private void OnDestroy()
        {
            _startMenu.OnShowMap -= ShowButton;
        }
    }
}
