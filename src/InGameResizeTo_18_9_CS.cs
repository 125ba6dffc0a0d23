/*
 * On 18:9 screens, shrinks the score panel, top buttons, indicator and pause/coins group to 85% of
 * their scene scale, along with the boss rush timer when one is assigned; other screens are left
 * unchanged.
 */
using UnityEngine;

public class InGameResizeTo_18_9_CS : MonoBehaviour
{
	[SerializeField]
	private Transform _panelStart;
	
	[SerializeField]
	private Transform _panelEnd;
	
	[SerializeField]
	private RectTransform _topBar;

	[SerializeField]
	private RectTransform _activePowerUps;

	[SerializeField]
	private Transform _griffinIndicator;

	[SerializeField]
	private Transform _pause_coins;
	
	[SerializeField]
	private Transform _timerBossRush;
	
	private void Awake()
	{
		if (!GUI_Manager_CS.Instance.Is_18_9) return;
		
		// Score panel
		_panelStart.transform.localScale *= 0.85f;
		
		// Top screen buttons
		_panelEnd.transform.localScale *= 0.85f;

		// Griffin Indicator
		_griffinIndicator.localScale *= 0.85f;

		// Pause button and coins count
		_pause_coins.localScale *= 0.85f;

		// Boss rush timer
		if (_timerBossRush != null)
		{
			// The boss rush timer is optional and is skipped when it is not assigned in a scene.
			_timerBossRush.localScale *= 0.85f;
		}
	}
}
