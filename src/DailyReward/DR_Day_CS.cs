/*
 * Shows one day card of the weekly daily reward. Set fills the weekday label, the amount and the
 * type icon, and applies the day's claim state. RemoveKey later flies a copy of the card's key to
 * a target transform and greys the card when it lands. A card whose reward can be recovered by
 * video holds a DR_VideoButton. On success, that button calls OnRecoverDRCallback, which claims
 * the day through the shared DailyRewardController_CS.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DailyReward
{
    public class DR_Day_CS : MonoBehaviour
    {
        private const float ANIM_DURATION = 1f;
        [SerializeField] private Sprite _positiveKey;
        [SerializeField] private Sprite _negativeKey;
        [SerializeField] private Image _key;
        [SerializeField] private Text _dayText;
        [SerializeField] private Image _typeImage;
        [SerializeField] private Text _amountText;
        [SerializeField] DR_VideoButton _videoButton;
        [SerializeField] Image _cardImage;
        DailyRewardController_CS _drController;

        DR_Item _item;
        public DR_Item Reward
        {
            get { return _item; }
        }
        int _ix;

        bool _taken;

        public void Set(int ix,DR_Item item, DailyRewardTaken state, DailyRewardController_CS controller)
        {
            _drController = controller;
            _item = item;
            _ix = ix;
            // The type icon is looked up by the reward type's enum value in the parent GUI
            // controller's sprite array, so the array order must follow DR_Reward_Type.
            _typeImage.sprite = GetComponentInParent<DR_GUIController_CS>()._typeImages[(int)item.type];
            // Index 0 maps to Monday and index 6 wraps to Sunday; for index 0 and item.day 14 the
            // label becomes "Mon 14".
            string day = System.Enum.GetName(typeof(System.DayOfWeek), (System.DayOfWeek)((ix + 1) % 7));
            _dayText.text = day.Substring(0, 3) + " " + item.day;
            if(_item.type == DR_Reward_Type.Coin)
            {
                _amountText.text = item.amount.ToString();
            }
            else
            {
                _amountText.text = item.amount.ToString() + " MIN";
            }
            // The video button is hidden by default; only the Video state turns it on and starts
            // its polling.
            _videoButton.gameObject.SetActive(false);
            if(state == DailyRewardTaken.Taken)
            {
                _key.sprite = _negativeKey;
                _taken = true;
                _typeImage.color = Color.grey;
                _cardImage.color = Color.grey;
            }
            else if(state == DailyRewardTaken.Video)
            {
                _videoButton.gameObject.SetActive(true);
                _videoButton.Init();
            }
        }

        public void OnRecoverDRCallback()
        {
            _videoButton.gameObject.SetActive(false);
            // The recovered day's date is rebuilt from the item's month and day, in today's year, or
            // in the year before for a December day of a week that spans the new year.
            _drController.GetReward(new System.DateTime(_drController.Today.Year - (_item.month > _drController.Today.Month ? 1 : 0), _item.month, _item.day));
        }

        public delegate void OnKeyPositioned();
        public  void RemoveKey(Transform key,OnKeyPositioned func)
        {
            // The empty dummy is parented to the target key but placed at this card's key, so
            // tweening its local position to zero carries the flying copy from the card to the
            // target in one second.
            GameObject dummy = new GameObject();
            dummy.transform.SetParent(key, false);
            dummy.transform.position = _key.transform.position;
            Image flyingKey = Instantiate(_key, dummy.transform);
            flyingKey.transform.localPosition = Vector3.zero;
            SFXManagerFatine_CS.Instance.KeyFly();
            // Cards with index 0, 1, 4 and 5 swing right and the others swing left; the relative
            // yoyo over two 0.5 s loops brings the copy back onto its path just as the dummy
            // arrives.
            int side = _ix % 4 < 2 ? 1 : -1;
            flyingKey.transform.DOLocalMoveX(side*100, 0.5f).SetLoops(2, LoopType.Yoyo).SetRelative();
            // An overriding canvas on the DailyReward layer at order 1000 draws the copy above the
            // other cards.
            Canvas canvas = flyingKey.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "DailyReward";
            canvas.sortingOrder = 1000;
            _key.sprite = _negativeKey;
            dummy.transform.DOLocalMove(Vector3.zero, ANIM_DURATION).SetEase(Ease.Linear);
            flyingKey.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.7f).SetRelative().SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
            flyingKey.transform.DOScale(Vector3.one*1.5f, ANIM_DURATION).OnComplete(()=>
            {
                Destroy(flyingKey.gameObject);
                Destroy(dummy);
                SFXManagerFatine_CS.Instance.KeyOn();
                _typeImage.color = Color.grey;
                _cardImage.color = Color.grey;
                _drController.SpawnParticles(_item, this.transform.position);
                if (func != null) func();
            });
        }
    }
}
