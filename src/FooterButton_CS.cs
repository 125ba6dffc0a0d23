/*
 * Footer icon that grows and swaps to a glow image when selected, then returns to its normal image
 * and size when deselected. Enabling or disabling tints the icon and sets whether the button is
 * clickable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FooterButton_CS : MonoBehaviour
{
	[SerializeField]
	private Image _normalImage;
	[SerializeField]
	private Image _glowImage;

	[SerializeField]
	private Color _enabledColor;
	[SerializeField]
	private Color _disabledColor;

	private bool _initialized;
	private Button _button;

	private void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// Guarded so that public methods called before Awake still find the Button and a known image
	/// state.
	/// </summary>
	private void Init()
	{
		if (!_initialized)
		{
			_initialized = true;
			_button = GetComponent<Button>();
			_normalImage.enabled = true;
			_glowImage.enabled = false;
			_normalImage.transform.localScale = Vector3.one;
		}
	}

	private bool _selected;
	public void BigIcon()
	{
		if (!_initialized)
		{
			Init();
		}
		 
		if (!_selected)
		{
			_selected = true;
			_normalImage.transform.DOScale(Vector3.one * 1.4f, 0.2f);

			_normalImage.enabled = false;
			_glowImage.enabled = true;
		}
	}

	public void NormalIcon()
	{
		if (!_initialized)
		{
			Init();
		}

		if (_selected)
		{
			_selected = false;

			// Starts the normal image from the selected 1.4 scale so it shrinks back instead of
			// snapping.
			_normalImage.transform.localScale = Vector3.one * 1.4f;
			_normalImage.enabled = true;
			_glowImage.enabled = false;

			_normalImage.transform.DOScale(Vector3.one, 0.2f);
		}
	}

	public void EnableButton()
	{
		if (!_initialized)
		{
			Init();
		}

		_normalImage.color = _enabledColor;
		_button.interactable = true;
	}

	public void DisableButton()
	{
		if (!_initialized)
		{
			Init();
		}

		_normalImage.color = _disabledColor;
		_button.interactable = false;
	}
}
