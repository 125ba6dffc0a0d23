/*
 * Facebook requests panel on the start menu. Its button appears only while the server is connected
 * and the map is showing, and the panel slides in and out through the Animator's Show flag. It
 * builds one row per received gift and per asked gift from the controller's lists and rebuilds
 * them on each request-list event. It removes a single asked row when the controller reports that
 * gift sent. While the player is logged out it shows the login content instead of the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;

public class FB_RequestsPanel_CS : MainPanel_CS {
	private Animator _animator;

	[SerializeField]
	private Button _fbRequestsButton;

	[SerializeField]
	private RectTransform _panel;
	[SerializeField]
	private StartMenuManager_CS _startMenu;

	[SerializeField]
	private RectTransform _receivedKeyContent;
	[SerializeField]
	private RectTransform _askKeyContent;

	[SerializeField]
	private RectTransform _loginContent;

	[SerializeField]
	private Text _fbLoginCoinDescription;
	[SerializeField]
	private Text _fbLoginNOCoinDescription;

	[SerializeField]
	private FB_AskedKeyRow_CS _askedKeyRowPrefab;
	[SerializeField]
	private FB_ReceivedKeyRow_CS _receivedKeyRowPrefab;

	[SerializeField]
	private FB_AskedManaRow_CS _askedManaRowPrefab;
	[SerializeField]
	private FB_ReceivedManaRow_CS _receivedManaRowPrefab;

	[SerializeField]
	private Text _noRequestsText;
	
	/// <summary>
	/// These mirror the rows CreateRequests built, and their counts size the two boxes in
	/// CheckIfShowBoxes.
	/// </summary>
	private List<FB_GiftRow_CS> _askedGiftRows = new List<FB_GiftRow_CS>();
	private List<FB_GiftRow_CS> _receivedGiftRows = new List<FB_GiftRow_CS>();
	
	[SerializeField]
	private VerticalLayoutGroup _verticalLayoutGroup;
	[SerializeField]
	private ScrollRect _scrollRect;

	/// <summary>
	/// Serves both as the top offset of the first row and as the per-row height in
	/// CheckIfShowBoxes.
	/// </summary>
	private const int topMargin = 50;

	private bool _isInitialized;

	public bool IsScrollingList
	{
		get
		{
			// Stays true during inertia after release, not only while dragged.
			return _scrollRect.velocity.sqrMagnitude > 0;
		}
	}

	protected override void Awake()
	{
		FacebookController_CS.Instance.OnFacebookLogin += OnLogin;
		FacebookController_CS.Instance.OnRequestListCreation += OnRequestListCreation;
		Init();
	}

	public override void Init()
	{
		_canvasGroup = _panel.GetComponent<CanvasGroup>();
		_animator = GetComponent<Animator>();
		_startMenu.OnShowMap += ShowButton;

		if (GameController_CS.Instance.serverDate.Connected && StartMenuManager_CS.Instance.ShowingMap)
		{
			ShowButton();
		}
		else
		{
			HideButton();
		}

		GameController_CS.Instance.serverDate.OnCheckConnection += OnConnection;

		_isInitialized = true;
	}

	private void Start()
	{
		CreateRequests();
		FacebookController_CS.Instance.OnGiftSent += OnGiftSent;
	}

	/// <summary>
	/// Can run before Awake, hence the Init check. It deactivates the panel's canvas group and puts
	/// the pivot at bottom centre.
	/// </summary>
	public void Set ()
	{
		if (!_isInitialized)
		{
			Init();
		}

		_canvasGroup.DeactivateCanvas();

		_panel.pivot = new Vector2(0.5f, 0);
		if (StartMenuManager_CS.Instance.ShowingMap)
			ShowButton();
	}

	public override void ShowPanel()
	{
		// Returns only when fully open and idle. During a close it sets Show back to true, and
		// SetOpen later completes the state change.
		if (_isOpen && !_isMoving)
			return;

		_isMoving = true;

		_canvasGroup.ActivateCanvas();
		_animator.SetBool("Show", true);

		SFXManagerFatine_CS.Instance.DrMenuFall();
	}

	public override void ClosePanel()
	{
		if (!_isOpen && !_isMoving)
			return;

		_isMoving = true;

		_animator.SetBool("Show", false);

		SFXManagerFatine_CS.Instance.DrMenuFall();
	}

	/// <summary>
	/// Commits the open state only if Show is still true, so a close requested mid-animation is not
	/// overwritten.
	/// </summary>
	private void SetOpen()
	{
		if (!_animator.GetBool("Show"))
			return;

		_isOpen = true;
		_isMoving = false;
	}

	/// <summary>
	/// Mirrors SetOpen: it is ignored if Show went back to true, otherwise it hides the canvas and
	/// raises OnClose.
	/// </summary>
	private void SetClosed()
	{
		if (_animator.GetBool("Show"))
			return;

		_isMoving = false;

		_canvasGroup.DeactivateCanvas();
		_isOpen = false;

		if (OnClose != null)
			OnClose();
	}

	public void ShowButton()
	{
		if (!GameController_CS.Instance.serverDate.Connected)
		{
			return;
		}

		_fbRequestsButton.interactable = true; 
		// Killing tweens first stops a running hide fade from fighting this one.
		_fbRequestsButton.GetComponent<CanvasGroup>().DOKill();
		_fbRequestsButton.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(0.3f);
	}

	public void HideButton()
	{
		_fbRequestsButton.interactable = false; 
		_fbRequestsButton.GetComponent<CanvasGroup>().DOKill();
		_fbRequestsButton.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
	}
		
	public void PlayHit()
	{
		SFXManagerFatine_CS.Instance.DrMenuHit();
	}

	/// <summary>
	/// Lifts the bottom edge of the panel's first child by height.
	/// </summary>
	public override void SetNoBanner(float height)
	{
		RectTransform content = (RectTransform)_panel.GetChild(0);
		content.offsetMin = new Vector2(content.offsetMin.x, height);
	}

	/// <summary>
	/// Rebuilds both lists from scratch: old rows are destroyed and the tracking lists cleared
	/// before new rows are added.
	/// </summary>
	public void CreateRequests()
	{
		_receivedGiftRows.Clear();
		_askedGiftRows.Clear();

		// CLEAR CONTENTS
		FB_GiftRow_CS[] receivedRows = _receivedKeyContent.GetComponentsInChildren<FB_GiftRow_CS>();
		for (int i = 0; i < receivedRows.Length; i++)
		{
			Destroy(receivedRows[i].gameObject);
		}

		FB_GiftRow_CS[] askedRows = _askKeyContent.GetComponentsInChildren<FB_GiftRow_CS>();
		for (int i = 0; i < askedRows.Length; i++)
		{
			Destroy(askedRows[i].gameObject);
		}

		if (FB.IsLoggedIn)
		{
			FB_GiftRow_CS row;
			foreach (FB_Request request in FacebookController_CS.Instance.receivedGiftsByRequestID.Values)
			{
				row = null;
				if (request.type == FB_RequestType.SendKey)
				{
					row = Instantiate(_receivedKeyRowPrefab, _receivedKeyContent);
				}
				else if (request.type == FB_RequestType.SendMana)
				{
					row = Instantiate(_receivedManaRowPrefab, _receivedKeyContent);
				}

				_receivedGiftRows.Add(row);
				// Each row sits 50 below the previous one, under the top margin: the first at y
				// -50, the third at -150.
				row.transform.localPosition = new Vector3(0, (_receivedGiftRows.Count - 1) * -50 - topMargin, 0);

				row.SetRow(request);
			}

			foreach (FB_Request request in FacebookController_CS.Instance.askedGiftList)
			{
				row = null;
				if (request.type == FB_RequestType.AskKey)
				{
					row = Instantiate(_askedKeyRowPrefab, _askKeyContent);
				}
				else if (request.type == FB_RequestType.AskMana)
				{
					row = Instantiate(_askedManaRowPrefab, _askKeyContent);
				}

				_askedGiftRows.Add(row);
				row.transform.localPosition = new Vector3(0, (_askedGiftRows.Count - 1) * -50 - topMargin, 0);

				row.SetRow(request);
			}

			_loginContent.gameObject.SetActive(false);
			CheckIfShowBoxes();
		}
		else
		{
			// When logged out, both lists and the empty text are hidden and the login content
			// takes their place.
			_receivedKeyContent.gameObject.SetActive(false);
			_askKeyContent.gameObject.SetActive(false);
			_noRequestsText.gameObject.SetActive(false);

			EnableLoginContainer();
		}
	}

	private void EnableLoginContainer()
	{
		_scrollRect.enabled = false;
		_loginContent.gameObject.SetActive(true);

		// The coin description shows only to players who have never logged in before.
		if (FacebookController_CS.Instance.LoggedInPast)
		{
			_fbLoginCoinDescription.gameObject.SetActive(false);
			_fbLoginNOCoinDescription.enabled = true;
		}
		else
		{
			_fbLoginCoinDescription.gameObject.SetActive(true);
			_fbLoginNOCoinDescription.enabled = false;
		}
	}
	
	/// <summary>
	/// Rows are matched by request id in child order. A matching row leaves the tracking list at
	/// once, though Destroy only takes effect at the end of the frame.
	/// </summary>
	public void DeleteAskKeyRequestRow(string requestID)
	{
		FB_GiftRow_CS[] rows = _askKeyContent.GetComponentsInChildren<FB_GiftRow_CS>();

		bool deleted = false;
		for (int i = 0; i < rows.Length; i++)
		{
			if (rows[i].RequestID == requestID)
			{
				_askedGiftRows.Remove(rows[i]);
				Destroy(rows[i].gameObject);
				deleted = true;
			}
			else if (deleted)
			{
				// Each later row moves up one row height; CheckIfShowBoxes below sets the content's
				// height for the rows left.
				rows[i].transform.DOLocalMoveY(50, 0.3f).SetRelative();
			}
		}

		CheckIfShowBoxes();
	}

	private void CheckIfShowBoxes()
	{
		// The layout group is off while the boxes are resized and is re-enabled at the end, so it
		// lays them out once.
		_verticalLayoutGroup.enabled = false;
		if (_receivedGiftRows.Count == 0)
		{
			_receivedKeyContent.gameObject.SetActive(false);
		}
		else
		{
			_receivedKeyContent.gameObject.SetActive(true);
			// Height is one margin plus 50 per row, so three rows give 50 + 150 = 200.
			_receivedKeyContent.sizeDelta = new Vector2(_receivedKeyContent.sizeDelta.x, topMargin + _receivedGiftRows.Count * topMargin);
		}
		
		if (_askedGiftRows.Count == 0)
		{
			_askKeyContent.gameObject.SetActive(false);
		}
		else
		{
			_askKeyContent.gameObject.SetActive(true);
			_askKeyContent.sizeDelta = new Vector2(_askKeyContent.sizeDelta.x, topMargin + _askedGiftRows.Count * topMargin);
		}

		// With no rows at all, the empty text shows and scrolling is turned off.
		if (_receivedGiftRows.Count == 0 && _askedGiftRows.Count == 0)
		{
			_noRequestsText.text = "NO REQUESTS";
			_noRequestsText.gameObject.SetActive(true);
			_scrollRect.enabled = false;
		}
		else
		{
			_noRequestsText.gameObject.SetActive(false);
			_scrollRect.enabled = true;
		}

		_verticalLayoutGroup.enabled = true;
	}

	public void OnLoginButtonClick()
	{
		FacebookController_CS.Instance.LogIn();
		StartMenuManager_CS.Instance.ShowMap();
	}

	/// <summary>
	/// Shows the empty text until a request list arrives and OnRequestListCreation rebuilds the
	/// rows.
	/// </summary>
	private void OnLogin()
	{
		_noRequestsText.gameObject.SetActive(true);
		_loginContent.gameObject.SetActive(false);
	}

	private void OnRequestListCreation()
	{
		// Ignored while logged out, leaving the current content as it is.
		if (FB.IsLoggedIn)
		{
			CreateRequests();
		}
	}

	private void OnGiftSent(string requestID)
	{
		DeleteAskKeyRequestRow(requestID);
	}

	/// <summary>
	/// Same rule as Init: the button shows only when connected and the map is showing.
	/// </summary>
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
	/// Unsubscribes from the singletons so their events no longer reach this destroyed panel.
	/// </summary>
	private void OnDestroy()
	{
		FacebookController_CS.Instance.OnFacebookLogin -= OnLogin;
		FacebookController_CS.Instance.OnRequestListCreation -= OnRequestListCreation;
		FacebookController_CS.Instance.OnGiftSent -= OnGiftSent;

		GameController_CS.Instance.serverDate.OnCheckConnection -= OnConnection;
	}
}
