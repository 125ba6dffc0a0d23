/*
 * Manages twelve chest slots in three tiers of four; each slot holds one chest of its tier that
 * opens after a timed wait. A single static instance loads the slots from PlayerPrefs, or lays
 * them out on a first run, and passes them to a UI controller. Each change to a slot is followed
 * by a save, and most also refresh the UI. Chests enter through AssignChestToSlot and are timed
 * against server UTC. They can be sped up by HalveTime or ClearTime, or opened early in a key mode
 * tied to a request ID. Locked slots are freed by a purchase event.
 */
using System;
using System.Linq;
using UnityEngine;
using Rewired.Integration.UnityUI;

namespace ChestSlots
{
    /// <summary>
    /// Gestore degli slot del baule.
    /// </summary>
    public class ChestSlot_Manager_CS : MonoBehaviour
    {    
        /// <summary>
        /// Set by the first instance to wake; later ones destroy themselves.
        /// </summary>
        private static ChestSlot_Manager_CS _instance;

        [SerializeField]
        private ChestSlotUIController_CS _chestSLotUiController;

        /// <summary>
        /// Replaced and filled by Init; until then its elements are null.
        /// </summary>
        private ChestSlot_CS[] _chestSlots = new ChestSlot_CS[SLOTS];

        private GetServerDate_CS ServerDate
        {
            get
            {
                // Source of TodayUTC, the clock for every open time here.
                return GameController_CS.Instance.serverDate;
            }
        }

        public static ChestSlot_Manager_CS Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// PlayerPrefs key holding the Base64 FlatBuffer, not a file path.
        /// </summary>
        const string FILE_NAME = "ChestSlots.data";

        /// <summary>
        /// True from UnlockChestWithKey until a chest that still had time is opened in OpenChest or
        /// the chest panel closes.
        /// </summary>
        private bool _unlockChestWithKeyMode;

        public bool IsUnlockChestWithKeyMode
        {
            get { return _unlockChestWithKeyMode; }
        }

        private string _keyRequestId;

        public string KeyRequestID
        {
            get
            {
                return _keyRequestId;
            }
        }

        /// <summary>
        /// Save and Load both loop over exactly this count, so saved data must hold this many
        /// slots.
        /// </summary>
        public const int SLOTS = 12;


        void Awake()
        {
            // Duplicates return before Init, so they neither subscribe nor load.
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
            Init();
        }

        void Init()
        {
            // Subscribed before loading, so unlock purchases are handled from the start.
            InAppManager_CS.Instance.PurchasedManager.OnChestSlotBought += OnSlotBought;

            _chestSlots = new ChestSlot_CS[SLOTS];

            for (int i = 0; i < SLOTS; i++)
            {
                // id equals the array index.
                _chestSlots[i] = new ChestSlot_CS { id = i, chest = new Chest { } };
            }

            Load();

            _chestSLotUiController.SetSlots(_chestSlots);
        }

        public void SaveSlotsState()
        {
            FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(1);

            FlatBuffers.Offset<ChestSlots.ChestSlot_FB>[] offsetsArray =
                new FlatBuffers.Offset<ChestSlots.ChestSlot_FB>[SLOTS];

            // create items vector
            for (int i = 0; i < SLOTS; i++)
            {
                Chest_FB.StartChest_FB(builder);
                // The chest type field is filled from slotType, not chest.type; Load restores both
                // from it, which keeps the two equal.
                Chest_FB.AddType(builder, _chestSlots[i].slotType);
                Chest_FB.AddAmount(builder, _chestSlots[i].chest.amount);
                var offsetChest = Chest_FB.EndChest_FB(builder);

                ChestSlots.ChestSlot_FB.StartChestSlot_FB(builder);
                ChestSlots.ChestSlot_FB.AddState(builder, _chestSlots[i].state);
                // Stored as ticks; Load rebuilds the time with new DateTime(ticks).
                ChestSlots.ChestSlot_FB.AddOpenData(builder, _chestSlots[i].openTime.Ticks);
                ChestSlots.ChestSlot_FB.AddChest(builder, offsetChest);
                ChestSlots.ChestSlot_FB.AddInvited(builder, _chestSlots[i].invited);

                offsetsArray[i] = ChestSlots.ChestSlot_FB.EndChestSlot_FB(builder);
            }

            ChestSlots.ChestSlotsData_FB.StartChestSlotsVector(builder, SLOTS);
            var itemsVectorOffset = ChestSlots.ChestSlotsData_FB.CreateChestSlotsVector(builder, offsetsArray);

            ChestSlots.ChestSlotsData_FB.StartChestSlotsData_FB(builder);

            ChestSlots.ChestSlotsData_FB.AddChestSlots(builder, itemsVectorOffset);

            var item = ChestSlots.ChestSlotsData_FB.EndChestSlotsData_FB(builder);

            ChestSlots.ChestSlotsData_FB.FinishChestSlotsData_FBBuffer(builder, item);

            // The finished bytes start at DataBuffer.Position and are builder.Offset bytes long,
            // since FlatBuffers builds from the buffer's end.
            using (var ms = new System.IO.MemoryStream(builder.DataBuffer.Data, builder.DataBuffer.Position, builder.Offset))
            {
                PlayerPrefs.SetString(FILE_NAME, Convert.ToBase64String(ms.ToArray()));
            }

        }

        void Load()
        {
            if (!PlayerPrefs.HasKey(FILE_NAME))
            {
                InitializeSlotsForFirstTime();
                return;
            }

            // Reads saved slot i for each i below SLOTS.
            var buf = new FlatBuffers.ByteBuffer(Convert.FromBase64String(PlayerPrefs.GetString(FILE_NAME)));
            var item = ChestSlots.ChestSlotsData_FB.GetRootAsChestSlotsData_FB(buf);

            for (int i = 0; i < SLOTS; i++)
            {
                _chestSlots[i].chest.amount = item.GetChestSlots(i).Chest.Amount;
                _chestSlots[i].chest.type = item.GetChestSlots(i).Chest.Type;
                _chestSlots[i].openTime = new DateTime(item.GetChestSlots(i).OpenData);
                _chestSlots[i].state = item.GetChestSlots(i).State;
                _chestSlots[i].slotType = item.GetChestSlots(i).Chest.Type;
                _chestSlots[i].invited = item.GetChestSlots(i).Invited;
            }
        }

        /// <summary>
        /// Inizializza gli stati e il tipo di slot alla prima partita.
        /// </summary>
        void InitializeSlotsForFirstTime()
        {
            // First-run layout: slots 0–3 Bronze, 4–7 Silver, 8–11 Gold. The first 3, 2 and 1
            // slots of the three tiers start Empty; the rest are locked as NotAvalaible.
            for (int i = 0; i < 4; i++)
            {
                _chestSlots[i].slotType = ChestType.Bronze;
                _chestSlots[i].chest.type = ChestType.Bronze;
                if (i < 3) _chestSlots[i].state = ChestSlotState.Empty;
                else _chestSlots[i].state = ChestSlotState.NotAvalaible;
            }
            for (int i = 4; i < 8; i++)
            {
                _chestSlots[i].slotType = ChestType.Silver;
                _chestSlots[i].chest.amount = 0;
                _chestSlots[i].chest.type = ChestType.Silver;
                if (i < 6) _chestSlots[i].state = ChestSlotState.Empty;
                else _chestSlots[i].state = ChestSlotState.NotAvalaible;
            }
            for (int i = 8; i < SLOTS; i++)
            {
                _chestSlots[i].slotType = ChestType.Gold;
                _chestSlots[i].chest.type = ChestType.Gold;
                if (i < 9) _chestSlots[i].state = ChestSlotState.Empty;
                else _chestSlots[i].state = ChestSlotState.NotAvalaible;
            }
            // Amounts and invite flags are reset last, for every tier.
            for(int i = 0;i < SLOTS;i++)
            {
                _chestSlots[i].chest.amount = 0;
                _chestSlots[i].invited = false;
            }

            // Saved at once so the next Load finds the key.
            SaveSlotsState();
        }

        public void Clear()
        {
            // Resets all twelve slots to the first-run layout and saves; stored chests are
            // dropped.
            InitializeSlotsForFirstTime();
        }

        /// <summary>
        /// Aggiunge il baule allo slot corretto.
        /// </summary>
        /// <param name="chest">Baule che si desidera aggiungere.</param>
        /// <param name="image">Posizione di partenza dell'animazione.</param>
        /// <returns>Falso se non riesce ad aggiungere.</returns>
        public bool AssignChestToSlot(Chest chest, Transform image)
        {
            // The chest panel opens before the search, whether or not a slot is found.
            StartMenuManager_CS.Instance.ShowChestPanel();
            bool isAssigned = false;
            for (int i = 0; i < SLOTS; i++)
            {
                // Takes the first Empty slot whose tier matches the chest type, in index order.
                if (_chestSlots[i].state == ChestSlotState.Empty && _chestSlots[i].slotType == chest.type)
                {
                    AssignChestToSlot(_chestSlots[i], chest);

                    // The lambda captures the loop variable i; the break below keeps it at this
                    // slot's index for when the move animation finishes.
                    _chestSLotUiController.MoveSlot(i, image, () =>
                    {
                        _chestSLotUiController.SetSlot(i, _chestSlots[i]);
                        _chestSLotUiController.PlayParticles(i);
                        SFXManagerFatine_CS.Instance.KeyOn();
                    });
                    SFXManagerFatine_CS.Instance.KeyFly();
                    isAssigned = true;
                    break;
                }
            }
            // With no free slot, a locked slot of the same tier leads to an offer to unlock it;
            // with none, a no-slot message appears. Both cases return false.
            if (!isAssigned)
            {
                bool hasExtraSlots = false;
                for (int i = 0; i < SLOTS; i++)
                {
                    if (_chestSlots[i].state == ChestSlotState.NotAvalaible && _chestSlots[i].slotType == chest.type)
                    {
                        _chestSLotUiController.ShowExtraSlotPopup(_chestSlots[i], true);
                        hasExtraSlots = true;
                        break;
                    }
                }
                if (!hasExtraSlots)
                {
                    _chestSLotUiController.ShowNoSlotAvailable(chest.type);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Aggiunge il baule dentro lo slot.
        /// </summary>
        /// <param name="chestSlot">Slot dove si desidera aggiungere.</param>
        /// <param name="chest">Baule che si desidera aggiungere.</param>
        void AssignChestToSlot(ChestSlot_CS chestSlot, Chest chest)
        {
            // The chest reference itself is stored, not a copy.
            chestSlot.chest = chest;
            chestSlot.state = ChestSlotState.Full;
            // Example: a type whose chestTypeTimeToOpen entry is 3 opens three hours after the
            // current server UTC time.
            chestSlot.openTime = ServerDate.TodayUTC.AddHours(GameController_CS.Instance.Data.chestTypeTimeToOpen[(int)chest.type]);
            // Keeps slotType equal to the chest type, which SaveSlotsState writes in place of
            // chest.type.
            chestSlot.slotType = chest.type;
            chestSlot.invited = false;
            SaveSlotsState();
        }

        /// <summary>
        /// Modalità di sblocco del baule tramite chiave, senza aspettare il tempo di apertura.
        /// </summary>
        public void UnlockChestWithKey(string requestID)
        {
            _unlockChestWithKeyMode = true;
            _keyRequestId = requestID;
            // OnChestPanelClose turns key mode off if the panel closes without a chest being
            // opened; it is added once, however many keys are used.
            _chestSLotUiController.GetComponent<ChestPanel_CS>().OnClose -= OnChestPanelClose;
            _chestSLotUiController.GetComponent<ChestPanel_CS>().OnClose += OnChestPanelClose;
            // Redraws every slot with key mode already on.
            _chestSLotUiController.SetSlots(_chestSlots);

            StartMenuManager_CS.Instance.ShowChestPanel();
        }

        void OnChestPanelClose()
        {
            // Still on only if no chest was opened with the key, so closing the panel ends key
            // mode without using the key.
            if (_unlockChestWithKeyMode)
            {
                _unlockChestWithKeyMode = false;
                _chestSLotUiController.SetSlots(_chestSlots);
            }
        }

        /// <summary>
        /// Dimezza il tempo di apertura necessario.
        /// </summary>
        /// <param name="id">Id dello slot di cui dimezzare il tempo</param>
        public void HalveTime(int id)
        {
            // Half the remaining minutes, rounded up, is taken off: 45 minutes left gives
            // ceil(22.5) = 23, leaving 22.
            double subtract = Mathf.Ceil((float)(_chestSlots[id].openTime.Subtract(ServerDate.TodayUTC).TotalMinutes / 2f));
            _chestSlots[id].openTime = _chestSlots[id].openTime.AddMinutes(-subtract);
            _chestSLotUiController.SetSlot(id, _chestSlots[id]);
            SaveSlotsState();
        }

        /// <summary>
        /// Elimina il tempo rimasto a 0
        /// </summary>
        /// <param name="id">Id dello slot di cui eliminare il tempo</param>
        public void ClearTime(int id)
        {
            // MinValue is earlier than any server date, so the slot reads as ready while its state
            // stays Full.
            _chestSlots[id].openTime = DateTime.MinValue;
            _chestSLotUiController.SetSlot(id, _chestSlots[id]);
            SaveSlotsState();
        }

        public void AlertChestReayToOpen(ChestSlot_CS chestSlot)
        {
            // Only a Full slot whose open time has passed makes the button pulse.
            if (chestSlot.state == ChestSlotState.Full && chestSlot.openTime < ServerDate.TodayUTC)
            {
                _chestSLotUiController.GetComponent<ChestPanel_CS>().PulseButton();
            }
        }

        /// <summary>
        /// Resetta uno slot e consegna il baule.
        /// </summary>
        /// <param name="id">Id dello slot dove resettare</param>
        public void OpenChest(int id)
        {
            // A key is used only when the chest still had time left; the request is then removed,
            // key mode ends and every slot is redrawn. If the time had already run out, key mode
            // stays on.
            if (_chestSlots[id].openTime - ServerDate.TodayUTC > TimeSpan.Zero && IsUnlockChestWithKeyMode)
            {
                FacebookController_CS.Instance.RemoveKey(KeyRequestID);
                _unlockChestWithKeyMode = false;
                _chestSLotUiController.SetSlots(_chestSlots);
            }

            // The chest's amount goes to SetCoins whether or not a key was used; this method does
            // not check the remaining time itself.
            GameController_CS.Instance.SetCoins(_chestSlots[id].chest.amount);
            // The slot returns to Empty but keeps slotType, and its chest object stays attached
            // until a new chest replaces it.
            _chestSlots[id].state = ChestSlotState.Empty;
            _chestSlots[id].openTime = DateTime.MinValue;
            _chestSlots[id].invited = false;
            _chestSLotUiController.SetSlot(id, _chestSlots[id]);

            SaveSlotsState();
            // Reports the slot's tier after the save.
            Social_CS.Instance.ChestOpened(_chestSlots[id].slotType);
        }

        public int GetFirstLockedSlotOfType(ChestType type)
        {
            for (int i = 0; i < SLOTS; i++)
            {
                if (_chestSlots[i].state == ChestSlotState.NotAvalaible && _chestSlots[i].slotType == type)
                {
                    return i;
                }
            }
            // -1 means the tier has no locked slot left.
            return -1;
        }

        public ChestSlot_CS GetChestSlot(int i)
        {
            // Returns the live slot object; changes made through it are stored only at the next
            // SaveSlotsState.
            return _chestSlots[i];
        }

        void OnApplicationPause(bool pause)
        {
            // Saves only when going into pause, not on resume.
            if (pause)
            {
                SaveSlotsState();
            }
        }

        void OnSlotBought(int slot)
        {
            // A purchase for a slot that is not locked changes nothing, so repeated events for one
            // slot have no further effect.
            if (_chestSlots[slot].state == ChestSlotState.NotAvalaible)
            {
                _chestSlots[slot].state = ChestSlotState.Empty;
                _chestSLotUiController.PlayParticles(slot);
                _chestSLotUiController.SetSlot(slot, _chestSlots[slot]);
                SaveSlotsState();
                GoogleAnalytics.Instance.LogScreen("ChestSlot_" + slot);
            }
        }

        void OnDestroy()
        {
            // A duplicate destroyed in Awake never ran Init, so it has no slots to save.
            if (_instance != this)
                return;
            InAppManager_CS.Instance.PurchasedManager.OnChestSlotBought -= OnSlotBought;
            // Unity's == treats an already destroyed controller as null, which can happen during
            // teardown.
            if (_chestSLotUiController != null)
            {
                _chestSLotUiController.GetComponent<ChestPanel_CS>().OnClose -= OnChestPanelClose;
            }
            // Final save of the slot state.
            SaveSlotsState();
        }
    }

    /// <summary>
    /// Runtime state of one slot. state decides whether the slot can take or hand out a chest, and
    /// slotType is its tier. openTime is in server UTC. invited is set to false whenever a chest
    /// enters, leaves or the layout is reset.
    /// </summary>
    public class ChestSlot_CS
    {
        public int id;
        public ChestSlotState state;
        public ChestType slotType;
        public Chest chest;
        public DateTime openTime;
        public bool invited;
    }
}
