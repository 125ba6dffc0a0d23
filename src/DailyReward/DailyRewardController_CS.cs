using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DailyReward
{

    /// <summary>
    /// Reads the reward calendar from JSON, builds the current Monday-to-Sunday week, and tracks
    /// daily claims and the weekly big prize in PlayerPrefs.
    /// </summary>
    public class DailyRewardController_CS : MonoBehaviour
    {
        [SerializeField]
        private TextAsset _dailyRewardJson;

        [SerializeField]
        private DR_GUIController_CS _drGuiController;

        private DR_Data _data;
        private DateTime _today;

        private int _unlockedKeys;
        private bool _rewardsInitialized;

        private bool _needTakeReward;       //booleano che mi indica se devo prendere la reward, verrà impostato a true se la data di oggi è maggiore della data salvata nel player pref "LastDailyReward"
        private bool _needTakeBigPrize;     //booleano che mi indica se devo prendere la premio grande, verrà impostato a true se il giocatore ha sbloccato il premio
        private DateTime _lastDailyRewardTaken;     //è la data dell'ultima reward normale presa, verrà mantenuta aggiornata 
        private DR_Week _weekRewards;       //struct che contiene tutti i premi della settimana
        /// <summary>
        /// Indexed directly by month number 1 to 12, so the array needs 13 slots; slot 0 stays
        /// empty.
        /// </summary>
        private Dictionary<int, DR_Item>[] _monthsItems = new Dictionary<int, DR_Item>[13]; //dictionary dove la chiave è il giorno e il valore è tutto il DR_Item, dove mi trovo le info del premio, qui ci salvo tutti i dailyreward presi dal json ordinati per mese e giorno

        [NonSerialized]
        public DailyRewardTaken[] daysState = new DailyRewardTaken[8];  //struct che contiene le info su quando e se il premio è stato preso
        private Dictionary<int, DR_Item> _bigRewards = new Dictionary<int, DR_Item>();   //dictionary dove la chiave è il numero della settimana e il valore il premio della settimana

        private bool _noRewards = true;

        private DateTime _bigPriceOpenTime = DateTime.MinValue;
        public DateTime Today { get { return _today; } }
        public int UnlockedKeys { get { return _unlockedKeys; } }   //restituisce il numero di reward reclamate 
        public int BigPrizeToOpen { get { return _bigPriceToOpen; } }  //restituisce il numero che corrisponde al premio grande da sbloccare
        public DateTime BigPrizeOpenTime { get { return _bigPriceOpenTime; } } //restituisce la data che mi mostra quando verrà sbloccato il premio


        private int _bigPriceToOpen = -1;

        #region Server Connection
        private GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }
        public bool Initialized { get { return _rewardsInitialized; } } 

        private DateTime _pauseTime = DateTime.MaxValue;
        #endregion
        public bool NoRewardsToShow { get { return _noRewards; } } 
        public bool NeedShowDRPanel { get { return (_needTakeReward || _needTakeBigPrize); } } //restituisce true se qualcuno dei due booleani è true

        private System.Globalization.Calendar Calendar { get { return ExtensionMethods_CS.calendar; } }

        /// <summary>
        /// The reward data is only set up from server time, on the first connected callback.
        /// </summary>
        private void Awake()
        {
            _data = JsonUtility.FromJson<DR_Data>(_dailyRewardJson.text);   //prendo e inizializzo i dati di daily reward dal json dove vengono impostati per l'effettiva release del gioco
            for (int i = 0; i < 13; ++i) 
            {
                _monthsItems[i] = new Dictionary<int, DR_Item>();   //riempo l'array di dictionary vuoti senza dati
            }

            _drGuiController.Init();

            GameController_CS.Instance.serverDate.OnCheckConnection += OnConnection;
            // If the server is already connected, no event will come for it, so this is handled
            // right away.
            if (GameController_CS.Instance.serverDate.Connected)
            {
                OnConnection(true);
            }
        }

        private void OnConnection(bool connected)
        {
            if (connected)
            {
                if (!_rewardsInitialized)
                {
                    _today = GameController_CS.Instance.serverDate.TodayUTC.ToLocalTime(); ///sull'istanza del gamemanager c'è l'orario UTC, come sicurezza lo prendo direttamente qui dal launcher forzando l'orario corretto
                    SetDailyRewards(Today);
                }
                // A reconnection brings back the button that the disconnection hid.
                else if (StartMenuManager_CS.Instance.ShowingMap)
                {
                    _drGuiController.ShowButton();
                }
            }
            else
            {
                DeactivateDailyRewards();
            }
        }


        /// <summary>
        /// Runs only once per instance; a later reconnection reuses the data already built.
        /// </summary>
        private void SetDailyRewards(DateTime today)
        {
            if (_rewardsInitialized)
                return;
            
            _rewardsInitialized = true;     //solo la prima volta inizializzo i dati dei premi giornalieri

            _unlockedKeys = PlayerPrefs.GetInt("UnlockedKeys"); //prendo le Keys sbloccate

            // A pending big prize needs both keys; if either is missing, nothing is pending.
            if (PlayerPrefs.HasKey("BigPriceToOpen") && PlayerPrefs.HasKey("BigPriceOpenTime"))
            {
                _bigPriceToOpen = PlayerPrefs.GetInt("BigPriceToOpen");
                if(!DateTime.TryParse(PlayerPrefs.GetString("BigPriceOpenTime"),out _bigPriceOpenTime))
                {
                    _bigPriceOpenTime = DateTime.MinValue;
                }
            }
            else
            {
                _bigPriceToOpen = -1;
                _bigPriceOpenTime = DateTime.MinValue;
            }
            

            foreach (DR_Item item in _data.dailyRewards) //scorro il json delle reward per ordinare le reward con dictionary
            {
                if (item.bigPrize == BigPrize.Day)    //se non è un premio grande lo aggiungo a _mounthItems ordinato per giorno
                {
                    // If a date appears twice, the first entry in the JSON wins; the same goes for
                    // a week with several big prizes.
                    if (!_monthsItems[item.month].ContainsKey(item.day))
                    {
                        _monthsItems[item.month].Add(item.day, item);
                    }
                }
                else    //altrimenti lo aggiungo a _bigRewards ordinato per week
                {
                    // A big prize is placed into a week using the current year, so the JSON holds
                    // no year and the dates follow the year in play.
                    int week = ExtensionMethods_CS.GetWeekOfYear(new DateTime(today.Year, item.month, item.day));
                    if (!_bigRewards.ContainsKey(week))
                    {
                        _bigRewards.Add(week, item);
                    }
                }
            }
            // Goes back to Monday: if today is Wednesday (2), the week starts two days earlier.
            int diff = 0 - today.MyDayofWeek ();    //calcolo la differenza del giorno da oggi e lunedì (che è l'inizio della settimana)
            DateTime startRemoveDate = today.AddDays(diff); //aggiungo la differenza della data per arrivare a lunedì (se oggi è martedì aggiungo - 1)

            _noRewards = false;
            _weekRewards = new DR_Week();
            _weekRewards.days = new DR_Item[7]; //array che contiene tutte le reward per ogni giorno della settimana
            _weekRewards.weekOfYear = ExtensionMethods_CS.GetWeekOfYear(Today); //calcolo la settimana dell'anno con l'extension method
            for (int i = 0; i < 7; ++i)
            {
                // Any day of the week missing from the JSON, or a missing big prize, turns off the
                // whole panel for the week.
                if (_monthsItems[Calendar.GetMonth(startRemoveDate)].ContainsKey(Calendar.GetDayOfMonth(startRemoveDate)))
                {
                    _weekRewards.days[i] = _monthsItems[Calendar.GetMonth(startRemoveDate)][Calendar.GetDayOfMonth(startRemoveDate)];   
                }
                else
                {
                    _noRewards = true;
                    break;
                }

                //avanzo di un giorno
                startRemoveDate = startRemoveDate.AddDays(1);
            }

            if (_bigRewards.ContainsKey(_weekRewards.weekOfYear))
            {
                _weekRewards.bigPrize = _bigRewards[_weekRewards.weekOfYear];
            
            }
            else
            {
                _noRewards = true;
            }

            if (_noRewards)
            {
                _drGuiController.Disable(); //spegne il controller gui daily reward
                _noRewards = true;
            }
            else
            {

                if (!DateTime.TryParse(PlayerPrefs.GetString("LastDailyReward"), out _lastDailyRewardTaken))
                {
                    _lastDailyRewardTaken = DateTime.MinValue;
                }
                // Starting a new week clears keys and claim states; with no saved date, MinValue
                // makes this always true.
                if (_lastDailyRewardTaken.GetWeekOfYear() != Today.GetWeekOfYear())
                {
                    ResetDR_Data();
                }

                // Past days of this week left unclaimed get state Video (saved as 2), which takes
                // a different way to claim.
                for (int i = 0; i <= Today.MyDayofWeek(); i++)
                {
                    daysState[i] = (DailyRewardTaken)PlayerPrefs.GetInt("TakenReward" + (i));
                    if (i != Today.MyDayofWeek() && daysState[i] == DailyRewardTaken.NotTaken)
                    {
                        daysState[i] = DailyRewardTaken.Video;
                        PlayerPrefs.SetInt("TakenReward" + i, 2);
                    }
                }
                _drGuiController.Set(_weekRewards); //imposto tutto il gui nel daily reward GUI, la prima volta attiva il controller

                // The big prize becomes claimable once its open time has passed.
                if (_bigPriceToOpen != -1 && _bigPriceOpenTime - Today < TimeSpan.Zero)
                {
                    _needTakeBigPrize = true;
                }
                // A normal reward is due when today is a later calendar date than the last claim.
                if (Today.Date > _lastDailyRewardTaken.Date)
                {
                    _needTakeReward = true;
                }
                // apro il panel per dire le reward
                if (_needTakeReward || _needTakeBigPrize)
                {
                    StartMenuManager_CS.Instance.ShowDailyReward(true);
                }
            }
        }

        public void DeactivateDailyRewards()
        {
            _drGuiController.Disable(); //spegne il controller gui daily reward
        }

        private void ResetDR_Data()
        {
            PlayerPrefs.SetInt("UnlockedKeys", 0);
            if (PlayerPrefs.HasKey("LastDailyReward"))
            {
                PlayerPrefs.DeleteKey("LastDailyReward");
            }
            for (int i = 0; i < 8; ++i)
            {
                daysState[i] = DailyRewardTaken.NotTaken;
                if (PlayerPrefs.HasKey("TakenReward" + (i)))
                {
                    PlayerPrefs.DeleteKey("TakenReward" + (i));
                }
            }
            _unlockedKeys = 0;


        }

        public void SetNeedTakeBigPrize()
        {
            // Set before GetReward so the big prize takes priority over a pending daily reward.
            _needTakeBigPrize = true;                               //imposto a true il booleano, cosi se l'utente deve ancora prendere la reward normale sarà chiamata la get reward nel giusto modo, chiudendo la gui
            if (_drGuiController.IsOpen)
            {
                // MinValue never claims a daily reward, since GetDailyReward returns early on it.
                GetReward(DateTime.MinValue);  //se la GUI daily è già aperta aggiorno l'interfaccia e tolgo il pulsante grigio dall'icona del premio grande
            }
            else //altrimenti apro il daily reward
            {

                StartMenuManager_CS.Instance.ShowDailyReward(true);
            }


        }

        //funzione chiamata dal tasto reward che si trova all'interno del daily reward panel, sia per la reward normale e sia per il premio grande
        public void GetReward(DateTime date)
        {
            if (_needTakeBigPrize)
            {
                //controllo se devo prendere o no il premio grande, il boolean verrà impostato a true se, si ha raggiunto il tempo prima della sblocco di esso
                GetBigPrice(); // prendo il premio grande (vengono chiamate anche tutte le funzioni per il premio grande)
            }
            else
            {
                GetDailyReward(date); //prendo il daily reward
            }
        }
        

        /// <summary>
        /// Propagandato chiamato dalla interfaccia grafica per reclamare il premio grande
        /// </summary>
        public void GetBigPrice()
        {
            _needTakeBigPrize = false;
            // Throws if _bigPriceToOpen has no entry in _bigRewards, for example -1.
            _drGuiController.PlayGetBigPriceAnimation(GetBigPriceByWeek(_bigPriceToOpen), () =>
            {

                // A pending daily reward is claimed after the big-prize animation, so both are
                // shown in turn.
                if (_needTakeReward)    //potrebbe essere che al completamento dell'animazione c'è ancora da prendere il premio normale, in quel caso la funzione verrà eseguita recursivamente
                {
                    GetReward(Today);
                }
                Social_CS.Instance.OpenBigPrice();

            });
        }

        /// <summary>
        /// restituisce il premio grande cercandolo nel dictionary
        /// </summary>
        /// <param name="week">numero della settimana </param>
        public DR_Item GetBigPriceByWeek(int week)
        {
            return _bigRewards[week];
        }

        /// <summary>
        /// propagandato dal drgui se l'utente ha premuto il grande premio
        /// </summary>
        public void ClaimBigPrice(DR_Item item, Vector3 position)
        {
            // Clearing memory and PlayerPrefs together keeps the prize from being offered again
            // after a restart.
            _bigPriceToOpen = -1;
            _bigPriceOpenTime = DateTime.MinValue;
            PlayerPrefs.DeleteKey("BigPriceToOpen");
            PlayerPrefs.DeleteKey("BigPriceOpenTime");

            _drGuiController.LockBigPrize();
            ClaimReward(item);
            SpawnParticles(item, position);
        }

        /// <summary>
        /// effettua la reclamazione effettiva del premio
        /// </summary>
        /// <param name="item">dati del premio</param>
        private void ClaimReward(DR_Item item)
        {
            // Power-up amounts are in minutes from current server UTC; coins are passed straight
            // to SetCoins.
            switch (item.type)
            {
                case DR_Reward_Type.Coin:
                    GameController_CS.Instance.SetCoins(item.amount);
                    break;
                case DR_Reward_Type.Magnet:
                    PowerupManager_CS.SetMagnetPlayerPref(ServerDate.TodayUTC.AddMinutes(item.amount));
                    break;
                case DR_Reward_Type.Griffin:
                    PowerupManager_CS.SetGriffinPlayerPref(ServerDate.TodayUTC.AddMinutes(item.amount));
                    break;
                case DR_Reward_Type.Shield:
                    PowerupManager_CS.SetShieldPlayerPref(ServerDate.TodayUTC.AddMinutes(item.amount));
                    break;
            }

        }

        /// <summary>
        /// funzione pubblica del DailyRewards per spiccare le particelle (usata per il bigprice)
        /// </summary>
        public void SpawnParticles(DR_Item item, Vector3 position)
        {
            SFXManagerFatine_CS.Instance.PurchaseSound();
            _drGuiController.PlayParticles(item.type, position);
        }

        /// <summary>
        /// Sets the new open time to the server's time now plus the remaining time it is given and
        /// saves it, so it persists.
        /// </summary>
        public void HalveBigPriceTimer(TimeSpan timeRemaining)
        {
            _bigPriceOpenTime = ServerDate.TodayUTC.ToLocalTime() + timeRemaining;
            PlayerPrefs.SetString("BigPriceOpenTime", _bigPriceOpenTime.ToString());
        }

        /// <summary>
        /// Prendo il bonus giornaliero dando il premio nel modo indicato
        /// </summary>
        private void GetDailyReward(DateTime date)
        {
            // MinValue is the signal for no daily reward.
            if (date == DateTime.MinValue)
            {
                return;
            }

            _needTakeReward = false;
            // Marks the day as taken (1) whatever its earlier state, including Video.
            PlayerPrefs.SetInt("TakenReward" + (date.MyDayofWeek()), 1);

            // CONTROLLO SE SONO LO STESSO GIORNO
            if (date.Date > _lastDailyRewardTaken.Date)
            {
                _lastDailyRewardTaken = date;
                PlayerPrefs.SetString("LastDailyReward", date.ToString());
            }


            // Each claim adds a key; the seventh one in a week unlocks the big prize.
            _unlockedKeys++;
            PlayerPrefs.SetInt("UnlockedKeys", _unlockedKeys);

            // Throws if the date has no entry; dates outside the current week are not checked
            // here.
            DR_Item item = _monthsItems[date.Month][date.Day];
            ClaimReward(item);
            _drGuiController.PlayGetDailyRewardAnimation(item, () =>
            {
                TryUnlockBigPrize();
            });

        }

        /// <summary>
        /// Chiamata per provare a sbloccare il premio grande
        /// </summary>
        private void TryUnlockBigPrize()
        {
            // Exactly 7; a count above that never unlocks again.
            if (_unlockedKeys == 7)
            {
                int week = ExtensionMethods_CS.GetWeekOfYear(Today);
                _bigPriceToOpen = week;
                // The big prize opens 24 hours after the seventh key, from the server's time now.
                _bigPriceOpenTime = ServerDate.TodayUTC.ToLocalTime().AddDays(1);

                PlayerPrefs.SetInt("BigPriceToOpen", week);
                PlayerPrefs.SetString("BigPriceOpenTime", _bigPriceOpenTime.ToString());

                _drGuiController.UnlockBigPrize();
            }

        }

        private void OnDestroy()
        {
            GameController_CS.Instance.serverDate.OnCheckConnection -= OnConnection;
        }
    }
}
