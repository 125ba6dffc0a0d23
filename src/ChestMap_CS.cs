using System;
using ChestSlots;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level's chest on the map: shows type, progress parts, restart multiplier and, for older
/// chests, a countdown before it can be opened.
/// </summary>
public class ChestMap_CS : MonoBehaviour
{
    public Level Level
    {
        get { return _level; }
    }

    public TimeSpan RemainingTime
    {
        get { return _remainingTime; }
    }

    // Referencias al inspector
    [SerializeField]
    private Image _chestImage;
    [SerializeField]
    private GameObject _multipler;
    [SerializeField]
    private Text _timer;
    [SerializeField]
    private Text _moneyAmount;

    [SerializeField]
    private Sprite[] _bronzeSprites;
    [SerializeField]
    private Sprite[] _silverChestsSprites;
    [SerializeField]
    private Sprite[] _goldChestsSprites;

    private Level _level; // El nivel del level button

    private LevelsController_CS _levelsController; // El controlador de niveles

    private TimeSpan _remainingTime;

    // Referencia al serverDate
    private GetServerDate_CS ServerDate
    {
        get { return GameController_CS.Instance.serverDate; }
    }

    // Referencia al ChestManager
    private ChestManager_CS ChestManager
    {
        get { return GameController_CS.Instance.chestManager; }
    }

    public void Init(LevelsController_CS levelsController, Level level)
    {
        _level = level;
        _levelsController = levelsController;

        _moneyAmount.text = "REWARD " + _level.chest.amount;

        // A bronze chest with no parts and no restarts has nothing to show, so the map is hidden.
        if (level.chest.type == ChestType.Bronze && level.parts == 0 && level.restarts == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        if (level.restarts > 0)
        {
            _multipler.SetActive(true);
            // Restarts count on top of the first run; two restarts show "X 3".
            _multipler.GetComponentInChildren<Text>().text = "X " + (level.restarts + 1);
        }
        else
        {
            _multipler.SetActive(false);
        }

        // 1. Si es bronze
        if (level.chest.type == ChestType.Bronze)
        {
            // Muestra el sprite correspondiente
            _chestImage.sprite = _bronzeSprites[level.parts];

            // Si esta en progreso lo indica
            if (_level.parts < 4)
            {
                _timer.text = "BRONZE 0/1";
            }
            // Si esta completo muestra el sistema de antes
            else if (_level.oldSystem)
            {
                // The countdown is taken from the local clock once and then lowered by one second
                // per tick in CheckTime, not read again from the clock.
                _remainingTime = (_level.openTimeOldSystem - System.DateTime.Now);
                InvokeRepeating("CheckTime", 1f, 1f);
            }
            else
            {
                _timer.text = "OPEN";
            }
        }
        // 2. Si es silver
        else if (level.chest.type == ChestType.Silver)
        {
            // Muestra el sprite correspondiente
            _chestImage.sprite = _silverChestsSprites[level.parts];

            // Si esta en progreso lo indica
            if (_level.parts < 4)
            {
                // Silver counts progress in pairs of parts, so 2 or 3 parts show "SILVER 1/2".
                _timer.text = "SILVER " + (_level.parts / 2) + "/2";
            }
            // Si esta completo muestra el sistema de antes
            else if (_level.oldSystem)
            {
                _remainingTime = (_level.openTimeOldSystem - System.DateTime.Now);
                InvokeRepeating("CheckTime", 1f, 1f);
            }
            else
            {
                _timer.text = "OPEN";
            }
        }
        // 3. Si es gold
        else if (level.chest.type == ChestType.Gold)
        {
            // Muestra el sprite correspondiente
            _chestImage.sprite = _goldChestsSprites[level.parts];

            // Si esta en progreso lo indica
            if (_level.parts < 4)
            {
                _timer.text = "GOLD " + (_level.parts) + "/4";
            }
            // Si esta completo muestra el sistema de antes
            else if (_level.oldSystem)
            {
                _remainingTime = (_level.openTimeOldSystem - System.DateTime.Now);
                InvokeRepeating("CheckTime", 1f, 1f);
            }
            else
            {
                _timer.text = "OPEN";
            }
        }
    }

    // Se llama al clickar en el chest
    public void OnClick()
    {
        //Comprobacion de que esta en sistema viejo
        if (_level.oldSystem)
        {
            // While time remains, the treasure popup opens; once it has run out, the coins are
            // paid out and the level gets a new chest.
            if (_remainingTime > TimeSpan.Zero)
            {
            	_levelsController.OpenPopupOldSystemChest(this);
            }
			else
			{
				GameController_CS.Instance.SetCoins(_level.chest.amount);
				// Cleared before AssignChest so the level is no longer in the old system when its
				// map is rebuilt.
				_level.oldSystem = false;
				_levelsController.AssignChest(_level.level);
                Instantiate(G_CS.ResoucesData.moneyParticles);
                SFXManagerFatine_CS.Instance.PurchaseSound();
				ChestManager.SaveData();
			}
        }
        // Si tiene todas las partes lo asigna a un hueco libre
        else if (_level.parts == 4)
        {
            // Si se asigna bien pone otro mapa de chest
            if (ChestSlot_Manager_CS.Instance.AssignChestToSlot(_level.chest, _chestImage.transform))
            {
                _levelsController.AssignChest(_level.level);
            }
        }
        // Si no tiene todas las partes te lleva a la pantalla de juego
        else
        {
            GameController_CS.Instance.GoToLevel(_level.level);
        }
    }

    private void CheckTime()
    {
        if (_remainingTime > TimeSpan.Zero)
        {
            // Counted from the open time, so seconds lost to a pause or a stopped clock count too.
            _remainingTime = (_level.openTimeOldSystem - System.DateTime.Now);
            UpdateTimer();
        }
        else
        {
            CancelInvoke("CheckTime");
            _timer.text = "OPEN";
        }
    }

    private void UpdateTimer()
    {
        // Total hours are used rather than the Hours field, so waits over a day still display; 26h
        // 5m shows "OPEN IN H26 M05".
        _timer.text = "OPEN IN H" + Mathf.FloorToInt((float)_remainingTime.TotalHours).ToString() + " M" + _remainingTime.Minutes.ToString("00");
    }

	public void HalveTime()
	{
        // Halves the time left, rounded up to whole minutes; 45 minutes left removes 23.
        double minutesToSub = Mathf.Ceil((float)_level.openTimeOldSystem.Subtract(DateTime.Now).TotalMinutes / 2F);
		_level.openTimeOldSystem = _level.openTimeOldSystem.AddMinutes(-minutesToSub);
        _remainingTime = (_level.openTimeOldSystem - System.DateTime.Now);

		ChestManager.SaveData();
	}

	public void ClearTime()
	{
		// MinValue makes any later countdown worked out from openTimeOldSystem negative, so the
		// chest reads as ready to open.
		_remainingTime = TimeSpan.Zero;
		_level.openTimeOldSystem = DateTime.MinValue;

		ChestManager.SaveData();
	}
}
