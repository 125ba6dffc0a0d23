/*
 * Tracks three timed power-ups (magnet, griffin and shield). Each counts as equipped if it was
 * bought in-app or if its stored expiry is still ahead of the server's UTC clock. Initialize
 * builds the type-to-prefab lookup and subscribes to connection checks. SetPowerUpOnStart then
 * stores the player, reloads expiries from PlayerPrefs and switches the player's magnet and shield
 * on or off. Rewards flagged while offline through the ...TimeToSet methods are granted on the
 * next connected check, and because the equip steps dereference the player, SetPowerUpOnStart has
 * to run before any grant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerupManager_CS : MonoBehaviour
{
	public Action OnGriffinEquipped;
	public Action OnShieldEquipped;
	public Action OnMagnetEquipped;

	private Player_CS _player;

    /// <summary>
    /// Expiries are in server UTC, and MinValue means none is stored, which reads as off.
    /// </summary>
    private DateTime _magnetDateTime = DateTime.MinValue;
    private DateTime _griffinDateTime = DateTime.MinValue;
    private DateTime _shieldDateTime = DateTime.MinValue;

	/// <summary>
	/// PlayerPrefs keys that hold 1 while a reward waits for a connection before being granted.
	/// </summary>
	const string GRIFFIN_TO_SET = "VideoGriffinToSet";
	const string MAGNET_TO_SET = "VideoMagnetToSet";
	const string SHIELD_TO_SET = "VideoShieldToSet";

    /// <summary>
    /// Filled by Initialize with Add, so a duplicate type in the data, or a second Initialize call,
    /// throws.
    /// </summary>
    Dictionary<PowerupTypes, Powerup_CS> powerupsDictionary = new Dictionary<PowerupTypes, Powerup_CS>();

    public GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }
    
	public bool IsMagnetEquipped 
	{
		get { return (InAppManager_CS.Instance.PurchasedManager.IsMagnetBought || MagnetRemainingTime > 0); }
    }

    public bool IsShieldEquipped
    {
		get { return (InAppManager_CS.Instance.PurchasedManager.IsShieldBought || ShieldRemainingTime > 0); }
    }

	public bool IsGriffinEquipped
    {
		get { return (InAppManager_CS.Instance.PurchasedManager.IsGriffinBought || GriffinRemainingTime > 0); }
    }

    /// <summary>
    /// Negative once the stored expiry is in the past; with the default MinValue it is far
    /// negative, kept within int, so the power-up reads as off.
    /// </summary>
    public int MagnetRemainingTime { get { return (int)Math.Max((_magnetDateTime - ServerDate.TodayUTC).TotalSeconds, int.MinValue); } }
    public int GriffinRemainingTime { get { return (int)Math.Max((_griffinDateTime - ServerDate.TodayUTC).TotalSeconds, int.MinValue); } }
    public int ShieldRemainingTime { get { return (int)Math.Max((_shieldDateTime - ServerDate.TodayUTC).TotalSeconds, int.MinValue); } }

    /// <summary>
    /// Passed as minutes to the SetVideo...Time methods, so a pending reward lasts 5 minutes of
    /// server time.
    /// </summary>
    private int PowerUpDuration
    {
        get { return 5; }
    }

    /// <summary>
    /// register callback after powerups Hashmap is loaded
    /// </summary>
    public void Initialize()
    {
        foreach (Powerup_CS powerup in GameController_CS.Instance.Data.powerups)
        {
            powerupsDictionary.Add(powerup.type, powerup);
        }

        ServerDate.OnCheckConnection += OnConnection;
    }

    public void SetPowerUpOnStart(Player_CS player)
    {
        _player = player;

        // Expiries must be loaded before the Is...Equipped checks below, which compare them with
        // server time.
        SetPowerupDateTime();

        if (IsGriffinEquipped)
        {
			SetGriffinEquipped();
        }

		// Magnet and shield are switched off explicitly when not equipped, while griffin has no
		// off step here.
		if (IsMagnetEquipped)
        {
			SetMagnetEquipped();
        }
        else
        {
			_player.ActivateMagnetShield(false);
        }

		if (IsShieldEquipped)
        {
			SetShieldEquipped();
        }
        else
        {
			_player.ActivateShield(false);
        }
    }

    private void SetPowerupDateTime()
    {
        string saved = PlayerPrefs.GetString(G_CS.MAGNET_TIME);
        // An unset key reads as empty and leaves MinValue in place. A stored value is the Int64
        // from ToBinary, and a non-numeric one makes Convert.ToInt64 throw.
        if (saved != string.Empty)
        {
            _magnetDateTime = DateTime.FromBinary(Convert.ToInt64(saved));
        }
        saved = PlayerPrefs.GetString(G_CS.GRIFFIN_TIME);
        if (saved != string.Empty)
        {
            _griffinDateTime = DateTime.FromBinary(Convert.ToInt64(saved));
        }
        saved = PlayerPrefs.GetString(G_CS.SHIELD_TIME);
        if (saved != string.Empty)
        {
            _shieldDateTime = DateTime.FromBinary(Convert.ToInt64(saved));
        }
    }

    /// <summary>
    /// Stored as a decimal string because PlayerPrefs has no 64-bit integer setter, and FromBinary
    /// in SetPowerupDateTime reverses it.
    /// </summary>
    public static void SetMagnetPlayerPref(DateTime time)
    {
        PlayerPrefs.SetString(G_CS.MAGNET_TIME, time.ToBinary().ToString());
    }

    public static void SetGriffinPlayerPref(DateTime time)
    {
        PlayerPrefs.SetString(G_CS.GRIFFIN_TIME, time.ToBinary().ToString());
    }

    public static void SetShieldPlayerPref(DateTime time)
    {
        PlayerPrefs.SetString(G_CS.SHIELD_TIME, time.ToBinary().ToString());
    }

    public void SetVideoMagnetTime(int minutes)
    {
        // Example: minutes 5 and server time 12:00:00 give an expiry of 12:05:00 and a
        // MagnetRemainingTime of 300. Offline the expiry is cleared to MinValue, yet the magnet is
        // still switched on below.
        if (ServerDate.Connected)
        {
            _magnetDateTime = ServerDate.TodayUTC.AddMinutes(minutes);
        } 
        else
        {
            _magnetDateTime = DateTime.MinValue;
		}

	    SetMagnetPlayerPref(_magnetDateTime);
        SetMagnetEquipped();
    }

	public void VideoMagnetTimeToSet()
    {
        PlayerPrefs.SetInt(MAGNET_TO_SET, 1);
    }

	public void SetVideoShieldTime(int minutes)
    {
        if (ServerDate.Connected)
		{
            _shieldDateTime = ServerDate.TodayUTC.AddMinutes(minutes);
        } 
        else
		{
            _shieldDateTime = DateTime.MinValue;
        }

	    SetShieldPlayerPref(_shieldDateTime);
        SetShieldEquipped();
	}

	public void VideoShieldTimeToSet()
	{
        PlayerPrefs.SetInt(SHIELD_TO_SET, 1);
    }

	/// <summary>
	/// Unlike magnet and shield, nothing happens at all when the server is not connected.
	/// </summary>
	public void SetVideoGriffinTime(int minutes)
    {
        if (ServerDate.Connected)
        {
            _griffinDateTime = ServerDate.TodayUTC.AddMinutes(minutes);
            SetGriffinPlayerPref(_griffinDateTime);

            SetGriffinEquipped();
        } 
	}
    
	public void VideoGriffinTimeToSet()
	{
        PlayerPrefs.SetInt(GRIFFIN_TO_SET, 1);
    }

	private void SetMagnetEquipped()
	{
		_player.ActivateMagnetShield(true);

        if (OnMagnetEquipped != null) OnMagnetEquipped();
    }

	private void SetGriffinEquipped()
    {
        if (OnGriffinEquipped != null) OnGriffinEquipped();
    }

	private void SetShieldEquipped()
    {
		_player.ActivateShield(true);

        if (OnShieldEquipped != null) OnShieldEquipped();
    }

    public Powerup_CS GetPowerupPrefabOfType(PowerupTypes type)
    {
        // The dictionary indexer throws KeyNotFoundException for a type that was not in the data.
        return powerupsDictionary[type];
    }

    /// <summary>
    /// Only connected notifications grant anything. Each pending flag is handled on its own, so
    /// several can be granted in one call.
    /// </summary>
    void OnConnection(bool connected)
    {
	    // Each flag is cleared before granting so a reconnect cannot grant it twice.
	    if (connected && PlayerPrefs.GetInt(GRIFFIN_TO_SET) == 1)
        {
            PlayerPrefs.SetInt(GRIFFIN_TO_SET, 0);
            SetVideoGriffinTime(PowerUpDuration);
        }
	    if (connected && PlayerPrefs.GetInt(MAGNET_TO_SET) == 1)
        {
            PlayerPrefs.SetInt(MAGNET_TO_SET, 0);
            SetVideoMagnetTime(PowerUpDuration);
        }
	    if (connected && PlayerPrefs.GetInt(SHIELD_TO_SET) == 1)
        {
            PlayerPrefs.SetInt(SHIELD_TO_SET, 0);
            SetVideoShieldTime(PowerUpDuration);
        }
    }

    void OnDestroy()
    {
        // Unsubscribing stops the server date object from calling into this destroyed component.
        ServerDate.OnCheckConnection -= OnConnection;
    }
}
