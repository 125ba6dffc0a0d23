/*
 * Login prompt popup that opens on a schedule of app starts. It keeps a persisted flag so that a
 * prompt which was never shown gets retried, and it closes itself once Facebook login succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookLoginPanel_CS : PopupPanel_CS
{
	private const string FB_STARTS_PF = "FB_Starts";
	private const string FB_NEED_SHOW = "FB_Need_Show";

	private int _inits;

	[SerializeField]
	private Text _descriptionCoin;
	[SerializeField]
	private Text _description;

	private GetServerDate_CS ServerDate
	{
		get
		{
			return GameController_CS.Instance.serverDate;
		}
	}

	protected override void Awake()
	{
		FacebookController_CS.Instance.OnFacebookLogin += OnLogin;
		if (FacebookController_CS.Instance.LoggedInPast)
		{
			_descriptionCoin.gameObject.SetActive(false);
			_description.enabled = true;
		}
		else
		{
			_descriptionCoin.gameObject.SetActive(true);
			_description.enabled = false;
		}

		base.Awake();
	}

	public void TryShow()
	{
		// Once logged in, any pending show is dropped.
		if (FB.IsLoggedIn)
		{
			PlayerPrefs.SetInt(FB_NEED_SHOW, 0);
			return;
		}

		if (ServerDate.Connected && FB.IsInitialized && PlayerPrefs.GetInt(FB_NEED_SHOW) == 1)
		{
			Show(true);
		}
	}

	public void OnFBInit()
	{
		if (!FB.IsLoggedIn)
		{
			SetToShow();
		}
	}

	public void SetToShow()
	{
		// The stored count rises once per call. At counts 0, 5 and 10 the popup opens; at 1 to 4
		// it opens only if an earlier show is still pending.
		_inits = PlayerPrefs.GetInt(FB_STARTS_PF);
		if (_inits % 5 == 0 || PlayerPrefs.GetInt(FB_NEED_SHOW) == 1)
		{
			Show(true);
		}

		_inits++;
		PlayerPrefs.SetInt(FB_STARTS_PF, _inits);
	}

	/// <summary>
	/// The flag stays 1 until the panel's open callback runs, so TryShow can retry a show that
	/// never finished opening.
	/// </summary>
	public void Show(bool autoOpen)
	{
		_isAutoOpen = autoOpen;

		PlayerPrefs.SetInt(FB_NEED_SHOW, 1); // SET TO SHOW

		ShowPanel(delegate
		{
			PlayerPrefs.SetInt(FB_NEED_SHOW, 0); // SET TO NOT SHOW AFTER OPEN
		});
	}

	public void OnButtonClick()
	{
		FacebookController_CS.Instance.LogIn();
	}

	public void ResetCamera()
	{
		GetComponent<ClosePanelIfOut_CS>().ResetCamera();
	}

	private void OnLogin()
	{
		ClosePanel();
	}
}
