/*
 * Popup that announces a big daily prize. Set must be called before the popup is shown. It stores
 * the item and both controllers and picks the sprite and label: "COINS" for coin items and
 * "MINUTES" for every other type. Any ClosePanel call, including the tap in OnClick, claims the
 * prize at the popup's position before the base close runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward {
    public class DR_BigPricePopup_CS : PopupPanel_CS {

        [SerializeField]
        private Image _rewardImage;
        [SerializeField]
        private Text _rewardAmount;

        private DR_Item _item;
        private DR_GUIController_CS _guiController;
        private DailyRewardController_CS _controller;

        private void Start() {
            Canvas canvas = GetComponent<Canvas>();
            // A very high sorting order on the "BlockRaycast" layer keeps this popup above other
            // canvases.
            canvas.sortingLayerName = "BlockRaycast";
            canvas.sortingOrder = 10000;
        }

        public void Set(DR_Item item, DR_GUIController_CS guiController, DailyRewardController_CS controller) {
            _item = item;
            _guiController = guiController;
            _controller = controller;

            // The sprite table is indexed by the item type's numeric value, so its order must
            // follow DR_Reward_Type.
            _rewardImage.sprite = guiController._typeImages[(int)_item.type];

            if(_item.type == DR_Reward_Type.Coin) {
                _rewardAmount.text = _item.amount.ToString() + " COINS";
            }else {
                _rewardAmount.text = _item.amount.ToString() + " MINUTES";
            }
        }

        public void OnClick() {
            ClosePanel();
        }

        public override void ClosePanel() {
            _controller.ClaimBigPrice(_item, transform.position);
            base.ClosePanel();
        }
    }
}
