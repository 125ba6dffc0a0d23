/*
 * Maps data-side chest slots onto their slot widgets and animates a chest flying into a slot.
 * SetSlots must run first. It builds _allSlots, which every index-taking method reads, and then
 * passes each slot's data to its widget. MoveSlot clones a chest image, raises it above other UI
 * and starts the Animation coroutine. That coroutine keeps the screen blocked until the clone
 * lands on its slot and is destroyed. The popup methods pass a slot's widget, type or id on to the
 * video or extra-slot panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace ChestSlots {
    public class ChestSlotUIController_CS : MonoBehaviour {

        public delegate void OnAnimationComplete();

        [SerializeField]
        private ChestSlot_UI_CS[] _bronzeSlotsUI;
        [SerializeField]
        private ChestSlot_UI_CS[] _silverSlotsUI;
        [SerializeField]
        private ChestSlot_UI_CS[] _goldSlotsUI;
        [SerializeField]
        private TreasureVideoController_CS _popup;
        [SerializeField]
        private ExtraChestSlotPopup_CS _extraSlotPopup;
        [SerializeField]
        private Transform _containerForChestAnimation;

        private ChestSlot_UI_CS[] _allSlots;

        public void SetSlots(ChestSlot_CS[] slots) {

            _allSlots = new ChestSlot_UI_CS[slots.Length];

            for (int i = 0; i < slots.Length; i++) {
                // Slots 0–3 use the bronze widgets, 4–7 the silver ones and 8–11 the gold ones,
                // each picked at i % 4. For example, i = 6 takes _silverSlotsUI[2].
                if (i < 4) {
                    _allSlots[i] = _bronzeSlotsUI[i % 4];
                } else if (i < 8) {
                    _allSlots[i] = _silverSlotsUI[i % 4];
                } else if (i < 12) {
                    _allSlots[i] = _goldSlotsUI[i % 4];
                }
            }

            for(int i = 0; i < slots.Length; i++) {
                SetSlot(i, slots[i]);
            }
        }

        public int SetSlot(int ix, ChestSlot_CS chestSlot) {
            _allSlots[ix].Set(chestSlot);

            return ix;
        }

        public void PlayParticles(int id) {
            _allSlots[id].PlayParticles();
        }

        public void MoveSlot(int slotIx, Transform image, OnAnimationComplete func) {
            Transform chestToAnim = Instantiate(image, _containerForChestAnimation);
            chestToAnim.transform.position = image.position;

            // The clone gets its own Canvas with overrideSorting, so it draws on the
            // "BlockRaycast" sorting layer instead of following its container's order.
            Canvas canvas = chestToAnim.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "BlockRaycast";

            StartCoroutine(Animation(slotIx, chestToAnim, func));
        }

        IEnumerator Animation(int slotIx, Transform img, OnAnimationComplete func) {
            GUI_Manager_CS.Instance.BlockScreen();
            // The clone moves to a fixed world point and pulses between scale 1.0 and 1.5 for 1.5
            // s. DOKill then stops the endless yoyo so the return tweens can take over.
            img.DOMove(new Vector3(0.0f, -2.0f, 0.0f), 0.3f);
            img.DOScale(Vector3.one * 1.5f, 0.3f).SetLoops(-1, LoopType.Yoyo);

            yield return new WaitForSeconds(1.5f);

            img.DOKill();
            img.DOMove(_allSlots[slotIx].transform.position, 0.5f);
            // The callback, unblocking and destroy run only when the 0.5 s scale-back ends, so the
            // screen stays blocked about 2 s in all.
            img.DOScale(Vector3.one, 0.5f).OnComplete(() => {
                if (func != null) {
                    func();
                }

                GUI_Manager_CS.Instance.UnblockScreen();                
                Destroy(img.gameObject);
            });
            
        }

        public void ShowPopup(int id) {
            _popup.ShowPanel(_allSlots[id]);
        }

        public void ShowExtraSlotPopup(ChestSlot_CS chestSlot, bool noSlots) {
            _extraSlotPopup.ShowPanel(chestSlot.slotType, chestSlot.id, noSlots);
        }

        public void ShowNoSlotAvailable(ChestType type) {
            _extraSlotPopup.ShowNoSlotsPopup(type);
        }

    }
}
