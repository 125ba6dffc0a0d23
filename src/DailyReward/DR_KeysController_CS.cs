/*
 * Shows the row of six key slots and the chest that follows them, using _activatedKeys to count
 * which slot comes next. Init lights the slots already earned, and GetKeyToActivate gives the
 * target for a flying key. UnlockKey reveals that target and advances the count, and Pulse makes
 * lit images breathe.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DailyReward
{
    public class DR_KeysController_CS : MonoBehaviour
    {
        public const float DURATION = 0.3f;
        private const int LOOPS = 9;

        [SerializeField] Image[] _keys;
        [SerializeField] Transform _chestKeyPosition;
        [SerializeField] Image _lockedChest;
        [SerializeField] Image _unlockedChest;
        DailyRewardController_CS _drController;
        int _activatedKeys = 0;

        public void Init(DailyRewardController_CS controller)
        {
            _activatedKeys = 0;
            _drController = controller;
            for(int i=0; i< _keys.Length; i++)
            {
                _keys[i].enabled = false;
            }
            // At most six slots light; for example, with 3 unlocked keys slots 0 to 2 pulse and
            // the count becomes 3, so the next key targets slot 3.
            for (int i = 0; i < _drController.UnlockedKeys && i<6; i++)
            {
                _keys[i].enabled = true;
                _keys[_activatedKeys].Pulse();
                _activatedKeys++;
            }
            // Seven or more unlocked keys show the chest and push the count to 7, past every
            // target.
            if (_drController.UnlockedKeys >= 7)
            {
                _activatedKeys++;
                _unlockedChest.enabled = true;

                _unlockedChest.Pulse();
            }
            else
            {
                _unlockedChest.enabled = false;
            }
        }

        public Transform GetKeyToActivate()
        {
            // Once all six slots are lit, the key flies to the chest position instead.
            if (_activatedKeys >= 6)
            {
                return _chestKeyPosition;
            }
            else
            {
                return _keys[_activatedKeys].transform;
            }
        }

        public delegate void OnKeyStopBlink();
        public void UnlockKey(OnKeyStopBlink func)
        {
            if (_activatedKeys < 6)
            {
                _keys[_activatedKeys].enabled = true;
                _keys[_activatedKeys].color = new Color(1, 1, 1, 0);
                _keys[_activatedKeys].transform.localScale = Vector3.one;
                // Eight scale loops end at normal size, and nine fade loops, an odd number, end
                // fully visible after 2.7 s.
                _keys[_activatedKeys].transform.DOScale(1.2f, DURATION).SetLoops(8, LoopType.Yoyo);
                _keys[_activatedKeys].DOFade(1f, DURATION).SetLoops(LOOPS, LoopType.Yoyo).OnComplete(()=>
                {
                    // By the time this runs, the count has already been increased below, hence the
                    // minus one.
                    _keys[_activatedKeys - 1].Pulse();
                    if (func != null) func();
                });
            }
            else if (_activatedKeys == 6)
            {
                _unlockedChest.enabled = true;
                _unlockedChest.color = new Color(1, 1, 1, 0);
                _unlockedChest.DOFade(1f, DURATION).SetLoops(LOOPS, LoopType.Yoyo).OnComplete(() =>
                {
                    _unlockedChest.Pulse();
                    if (func != null) func();
                });
            }
            _activatedKeys++;
        }

    }

    public static class Extension
    {
        public static void Pulse(this Image img)
        {
            img.DOKill();
            img.color = Color.white;
            // Alpha swings between 1 and 0.8 forever; a random start delay of up to one second
            // staggers the images.
            img.DOFade(0.8f, 0.45f).SetLoops(-1,LoopType.Yoyo).SetDelay(Random.value);
        }
    }
}
