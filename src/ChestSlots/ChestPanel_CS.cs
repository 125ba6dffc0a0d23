/*
 * Controls the chest slots panel, which slides in and out through an Animator bool named "Show"
 * and owns the chest button. Init subscribes ShowButton to the start menu's map event, initializes
 * the button, and caches the panel's CanvasGroup and the Animator. Set runs Init lazily, hides the
 * canvas, and shows the button if the map is already showing. ShowPanel and ClosePanel only set
 * the bool and _isMoving. SetOpen and SetClosed finish each transition, and each one checks the
 * current bool first, so a call that arrives after the direction was reversed does nothing.
 */
using UnityEngine;
using DG.Tweening;

namespace ChestSlots
{
    public class ChestPanel_CS: MainPanel_CS {

        private Animator _animator;
        [SerializeField] private ChestPanelButton_CS _chestButton;
        [SerializeField] private RectTransform _panel;

        private bool _isInitialized;

        public override void Init()
        {
            StartMenuManager_CS.Instance.OnShowMap += ShowButton;

            _chestButton.Init();
            _canvasGroup = _panel.GetComponent<CanvasGroup>();
            _animator = GetComponent<Animator>();
            _isInitialized = true;
        }

        public void Set()
        {
            if (!_isInitialized)
                Init();

            _canvasGroup.DeactivateCanvas();

            // A bottom-centre pivot makes any scaling or resizing of the panel anchor at its
            // bottom edge.
            _panel.pivot = new Vector2(0.5f, 0);

            if (StartMenuManager_CS.Instance.ShowingMap)
            {
                ShowButton();
            }
        }

        public override void ShowPanel()
        {
            // The method returns only when the panel is fully open. While it is still closing,
            // _isOpen is true and _isMoving is true, so a show request reverses the slide.
            if (_isOpen && !_isMoving)
                return;

            _isMoving = true;

            _canvasGroup.ActivateCanvas();

            _animator.SetBool("Show", true);
            SFXManagerFatine_CS.Instance.DrMenuFall();
        }

        public override void ClosePanel()
        {
            // This mirrors ShowPanel: a panel that is opening can still be sent back.
            if (!_isOpen && !_isMoving)
                return;

            _isMoving = true;

            _animator.SetBool("Show", false);
            SFXManagerFatine_CS.Instance.DrMenuFall();
        }

        private void SetOpen()
        {
            if (!_animator.GetBool("Show"))
                return;

            _isOpen = true;
            _isMoving = false;

            // Once the panel is fully open, the button stops pulsing.
            _chestButton.StopPulsing();
        }

        private void SetClosed()
        {
            if (_animator.GetBool("Show"))
                return;

            _isMoving = false;

            _canvasGroup.DeactivateCanvas();
            _isOpen = false;

            // OnClose fires only after the canvas is deactivated and _isOpen is false, so
            // listeners see the panel as closed.
            if (OnClose != null)
                OnClose();
        }

        public void ShowButton()
        {
            _chestButton.DoOpaque();
        }

        public void PulseButton()
        {
            _chestButton.Pulse();
        }

        public void HideButton()
        {
            _chestButton.DoTransparent();
        }

        public void PlayHit()
        {
            SFXManagerFatine_CS.Instance.DrMenuHit();
        }

        public override void SetNoBanner(float height)
        {
            // Only the bottom offset of the first child changes, which raises its bottom edge by
            // height while its left offset stays the same.
            RectTransform childPanel = (RectTransform)_panel.transform.GetChild(0);
            childPanel.offsetMin = new Vector2(childPanel.offsetMin.x, height);
        }
    }

}
