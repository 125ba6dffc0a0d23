/*
 * Base popup that puts itself on its own sorting canvas above other UI. It opens and closes by
 * scaling its content from zero to its start scale and back, with an optional dim background
 * fading in step. The open and moving flags let a close interrupt an open and the reverse. The
 * global GUI manager is told of each popup as it opens and closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Image))]
public class PopupPanel_CS : MonoBehaviour, IPanel_CS
{
	public delegate void OnClosePanel();
	public delegate void OnOpenPanel();

	protected const float DURATION = 0.1f;

	protected bool _isOpen;
	protected bool _isMoving;
	protected bool _isAutoOpen;

	[SerializeField]
	protected Transform _content;
	[SerializeField]
	protected bool _hasBlackPanel;

	protected CanvasGroup _canvasGroup;
	protected Vector3 _startScale;
	protected Image _blackPanel;

	protected Color BLACK_PANEL_COLOR = new Color(0f, 0f, 0f, 0.6f);

	/// <summary>
	/// Read only in Awake, so SetResize has an effect only when called before Awake runs.
	/// </summary>
	private bool _dontResizeTo18_9;
	
	public bool IsOpen => _isOpen;

	public bool IsMoving => _isMoving;

	public bool IsAutoOpen => _isAutoOpen;

	protected virtual void Awake()
	{
		// Agregamos el canvas para interponer el panel sobre todo
		Canvas canvas = gameObject.AddComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerName = "Popup";
		gameObject.AddComponent<GraphicRaycaster>();

		_canvasGroup = GetComponent<CanvasGroup>();
		_blackPanel = GetComponent<Image>();

		_canvasGroup.DeactivateCanvas();

		if(!_hasBlackPanel)
		{
			_blackPanel.color = Color.clear;
		}

		if (GUI_Manager_CS.Instance.Is_18_9 && !_dontResizeTo18_9)
		{
			_content.localScale *= 0.8f;
		}

		// Captured after the 18:9 shrink, so every open animation scales back to the resized size.
		_startScale = _content.localScale; 
	}

	public void SetResize(bool resize)
	{
		_dontResizeTo18_9 = !resize;
	}

	public virtual void ShowPanel()
	{
		ShowPanel(null);
	}
	
	public virtual void ShowPanel(OnOpenPanel func)
	{
		// A panel that is still animating may be reopened, which lets a close in progress turn
		// back into an open.
		if (IsOpen && !_isMoving) return;

		// Auto-open panels give up when another one was already shown or the map is not showing,
		// before they are marked as moving.
		if (IsAutoOpen)
		{
			if (GUI_Manager_CS.Instance.ShowedAnAutoOpenPanel) return;

			if (StartMenuManager_CS.Instance != null && !StartMenuManager_CS.Instance.ShowingMap) return;

			GUI_Manager_CS.Instance.SetShowingPanel();
		}

		_isMoving = true;

		GUI_Manager_CS.Instance.AddToOpenedPopups(this);
		// Prendemos el canvas del panel.
		_canvasGroup.ActivateCanvas();

		SFXManagerFatine_CS.Instance.PopupOpen();

		if (_hasBlackPanel)
		{
			_blackPanel.DOKill();
			
			_blackPanel.DOColor(BLACK_PANEL_COLOR, DURATION).SetUpdate(true);
		}
		
		_content.transform.DOKill();
		_content.transform.localScale = Vector3.zero;
		// SetUpdate(true) runs the tween on unscaled time, so popups still animate while the
		// game's time scale is zero.
		_content.DOScale(_startScale, DURATION).SetUpdate(true).OnComplete(() =>
		{
			_isOpen = true;
			_isMoving = false;

			if (func != null) func();
		});
	}
	
	public virtual void ClosePanel()
	{
		ClosePanel(null);
	}

	public virtual void ClosePanel(OnClosePanel func)
	{
		// Closing is ignored only when the panel is fully closed and idle.
		if (!_isOpen && !_isMoving) return;

		_isMoving = true;

		if (_hasBlackPanel)
		{
			_blackPanel.DOKill();
			
			_blackPanel.DOColor(Color.clear, DURATION).SetUpdate(true);
		}

		SFXManagerFatine_CS.Instance.PopupClose();
		

		_content.transform.DOKill();
		_content.DOScale(0f, DURATION).SetUpdate(true).OnComplete(() =>
		{
			_isOpen = false;
			_canvasGroup.DeactivateCanvas();
			_isMoving = false;
			GUI_Manager_CS.Instance.RemoveFromOpenedPopups(this);

			if (func != null) func();
		});
	}
}
