/*
 * Fades the leaderboard button in or out to follow the server connection and the start menu map,
 * and opens the social panel when clicked. It shows only while connected; a connection check that
 * fails or comes while the map is not showing hides it again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LeaderboardButton_CS : MonoBehaviour
{
	[SerializeField]
	private SocialPanel_CS _panel;
	
	[SerializeField]
	private Sprite _google;
	
	[SerializeField]
	private Sprite _ios;

	[SerializeField]
	private Button _button;

	[SerializeField]
	private Image _buttonImage;

	private void Awake()
	{
		_button = GetComponent<Button>();
		_buttonImage = GetComponent<Image>();
		
		GetComponent<Image>().overrideSprite = _google;

		if (GameController_CS.Instance.serverDate.Connected)
		{
			ShowButton();
		}
		else
		{
			HideButton();
		}
		
		GameController_CS.Instance.serverDate.OnCheckConnection += OnConnection;
		StartMenuManager_CS.Instance.OnShowMap += OnShowMap;
	}

	public void OnButtonClick()
	{
		_panel.ShowPanel();
	}

	public void ShowButton()
	{
		_button.interactable = true;
		// Stopping the running fade first keeps a delayed fade-in from overriding a later hide,
		// and the reverse.
		_buttonImage.DOKill();
		_buttonImage.DOFade(1f, 0.5f).SetDelay(0.3f);
	}

	public void HideButton()
	{
		_button.interactable = false;
		_buttonImage.DOKill();
		_buttonImage.DOFade(0f, 0.3f);
	}

	private void OnConnection(bool connected)
	{
		if (connected && StartMenuManager_CS.Instance.ShowingMap)
		{
			ShowButton();
		}
		else
		{
			HideButton();
		}
	}

	/// <summary>
	/// Only ever shows the button; hiding is left to the connection check.
	/// </summary>
	private void OnShowMap()
	{
		if (GameController_CS.Instance.serverDate.Connected)
		{
			ShowButton();
		}
	}

	private void OnDestroy()
	{
		GameController_CS.Instance.serverDate.OnCheckConnection -= OnConnection;
		StartMenuManager_CS.Instance.OnShowMap -= OnShowMap;
	}
}
