/*
 * Keeps a column of powerup icons in step with the player's shield, magnet and double-bullet
 * events, and fades the whole column in on play and out on death or level completion. Each
 * activation drops its icon at the player's position and tweens it into the next free slot. Each
 * deactivation hides the icon and repacks the rest. The linked list and the slot counter are the
 * shared state that keeps the slots in order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class ActivePowerupsController_CS : MonoBehaviour
{
	[SerializeField]
	private PowerupIconTimer_CS _magnetIcon;

	[SerializeField]
	private PowerupIconTimer_CS _doubleBullets;
    
	[SerializeField]
	private PowerupIcon_CS _shieldIcon;

	[SerializeField]
	private float verticalOffset = -80f;

	private Player_CS _player;

	/// <summary>
	/// Icons in activation order; this order decides each icon's slot when the column is repacked.
	/// </summary>
	private LinkedList<PowerupIcon_CS> _activePowerups = new LinkedList<PowerupIcon_CS>();

	/// <summary>
	/// Next free slot. Slot n sits at n * verticalOffset, so with -80 the third icon goes to -160.
	/// </summary>
	private int _lastIndex;


	private void Awake()
	{
		_player = Player_CS.Instance;

		// The column starts invisible and only fades in when play starts.
		GetComponent<CanvasGroup>().alpha = 0f;
	}

	void Start()
	{
		GameController_CS.Instance.OnPlay += ShowIcons;
		GameController_CS.Instance.OnDeath += HideIcons;
		GameController_CS.Instance.OnLevelComplete += HideIcons;
		
		
		_player.OnMagnetActivation += ActivateMagnet;
		_player.OnMagnetDeactivation += DeactivateMagnet;
		_player.OnShieldActivation += ActivateShield;
		_player.OnShieldDeactivation += DeactivateShield;
		_player.OnDoubleBulletsActivation += ActivateDoubleBullets;
		_player.OnDoubleBulletsDeactivation += DeactivateDoubleBullets;

		// In case the player did activate the powerups before the game scene starts
		if (_player.IsShieldActive)
		{
			ActivateShield();
		}

		if (_player.IsMagnetActive)
		{
			// Zero seconds makes the timer icon show full and stop counting down.
			ActivateMagnet(0f);
		}
	}

	void ShowIcons()
	{
		GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
	}

	void HideIcons()
	{
		GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
	}

	//Shield activation
	public void ActivateShield()
	{
		// Icons stay inactive until MoveToPosition shows them, so an active icon is already in the
		// column and must not take a second slot.
		if (_shieldIcon.gameObject.activeInHierarchy) return;

		Vector3 iconPosition = GetPlayerPosition();
		iconPosition.z = 0f;
		_shieldIcon.transform.position = iconPosition;
		_shieldIcon.MoveToPosition(_lastIndex * verticalOffset);
		_lastIndex++;
		_activePowerups.AddLast(_shieldIcon);
	}

	public void DeactivateShield()
	{
		_shieldIcon.gameObject.SetActive(false);
		_activePowerups.Remove(_shieldIcon);
		ReorderIcons();
	}

	//Magnet Activation
	public void ActivateMagnet(float seconds)
	{
		// The timer restarts before the active check, so a repeated activation refreshes the
		// countdown without moving the icon.
		_magnetIcon.SetTimer(seconds);

		if (_magnetIcon.gameObject.activeInHierarchy) return;

		_magnetIcon.transform.position = GetPlayerPosition();
		_magnetIcon.MoveToPosition(_lastIndex * verticalOffset);
		_lastIndex++;
		_activePowerups.AddLast(_magnetIcon);
	}

	public void DeactivateMagnet()
	{
		_magnetIcon.gameObject.SetActive(false);
		_activePowerups.Remove(_magnetIcon);
		ReorderIcons();
	}

	//Double bullets activation
	public void ActivateDoubleBullets(float seconds)
	{
		_doubleBullets.SetTimer(seconds);

		if (_doubleBullets.gameObject.activeInHierarchy) return;

		_doubleBullets.transform.position = GetPlayerPosition();
		_doubleBullets.MoveToPosition(_lastIndex * verticalOffset);
		_lastIndex++;
		_activePowerups.AddLast(_doubleBullets);
	}

	public void DeactivateDoubleBullets()
	{
		_doubleBullets.gameObject.SetActive(false);
		_activePowerups.Remove(_doubleBullets);
		ReorderIcons();
	}

	//Auxiliar methods--------------------------
	private Vector2 GetPlayerPosition()
	{
		return Player_CS.Instance.transform.position;
	}

	//Reorders the icons never to have an stack of icons
	private void ReorderIcons()
	{
		// Example: with shield, magnet and double bullets at slots 0, 1 and 2, removing the magnet
		// moves double bullets to slot 1 and leaves the counter at 2.
		_lastIndex = 0;
		foreach (PowerupIcon_CS icon in _activePowerups)
		{
			icon.MoveToPosition(_lastIndex * verticalOffset);
			_lastIndex++;
		}
	}

	/// <summary>
	/// Undoes each subscription made in Start, so the singletons stop calling into a destroyed
	/// controller.
	/// </summary>
	private void OnDestroy()
	{
		GameController_CS.Instance.OnPlay -= ShowIcons;
		GameController_CS.Instance.OnDeath -= HideIcons;
		GameController_CS.Instance.OnLevelComplete -= HideIcons;
		
		
		_player.OnMagnetActivation -= ActivateMagnet;
		_player.OnMagnetDeactivation -= DeactivateMagnet;
		_player.OnShieldActivation -= ActivateShield;
		_player.OnShieldDeactivation -= DeactivateShield;
		_player.OnDoubleBulletsActivation -= ActivateDoubleBullets;
		_player.OnDoubleBulletsDeactivation -= DeactivateDoubleBullets;
	}
}
