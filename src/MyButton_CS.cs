/*
 * Adds sound and dimming to a UI Button. A valid click plays the assigned clip or the default
 * click sound, and a click on a disabled button plays an error sound. If the button's first child
 * Text is a direct child, its colour is darkened while the button is disabled, and Update watches
 * for changes to the interactable state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyButton_CS : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private AudioClip _buttonClickAudio;

    private Button _button;
    private Color _textColor;
    private Text _text;
    private bool _interactable;

    void Awake()
    {
        _button = GetComponent<Button>();
        _text = GetComponentInChildren<Text>();
        // The cached flag holds the last interactable state seen, so Update can react only when
        // the state changes.
        _interactable = _button.interactable;
        
        // GetComponentInChildren can return deeper text; only a direct child's text is dimmed, and
        // any other text is dropped.
        if (_text != null && _text.transform.parent == this.transform)
        {
            _textColor = _text.color;
        }
        else
        {
            _text = null;
        }

        _button.onClick.AddListener(PlaySound);

        // A button that starts off is dimmed at once, as Update only reacts to changes.
        if (_text != null && !_interactable)
            SetText();
    }

    private void PlaySound()
    {
        if (_buttonClickAudio != null)
        {
            SFXManagerFatine_CS.Instance.PlayASFX(_buttonClickAudio);
        }
        else
        {
            SFXManagerFatine_CS.Instance.ButtonClick();
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        // Button does not call onClick when it is not interactable, but this handler still runs,
        // so a press plays either the click sound or the error sound, never both.
        if (!_button.interactable)
        {
            SFXManagerFatine_CS.Instance.ButtonError();
        }
    }

    void SetText()
    {
        if (_button.interactable)
        {
            _text.color = _textColor;
        }
        else
        {
            // The division scales every channel, alpha included; for example, white (1,1,1,1)
            // becomes about (0.67,0.67,0.67,0.67).
            _text.color = _textColor / 1.5f;
        }
    }

    void Update()
    {
        if (_text == null)
            return;

        if (!_button.interactable && _interactable)
        {
            _interactable = false;
            SetText();
        }
        else if (_button.interactable && !_interactable)
        {
            _interactable = true;
            SetText();
        }
    }
}
