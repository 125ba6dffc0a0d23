/*
 * Drives one button in the companion grid. It shows the companion's preview or locked image, a
 * border while that companion is the one open in the upgrade view, and a left or right check mark
 * when it is placed. It listens to the parent CompanionsUpgrades_CS OnOpen event and to the
 * companions manager's unlock and set events. Each handler returns early until Set has assigned a
 * companion. A click on a button that is not highlighted asks the parent to change to this
 * button's companion.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanionSelectionButton_CS : MonoBehaviour {

    [SerializeField] private Image _preview;
    [SerializeField] private Image _selectedBorder;
    [SerializeField] private GameObject _check;
    [SerializeField] private Sprite _leftCheck;
    [SerializeField] private Sprite _rightCheck;

    Companion_CS _companion;
    bool _highlighted;

    /// <summary>
    /// Static and shared by every button, so the first Awake finds the parent and later buttons
    /// reuse it. A destroyed parent compares equal to null under Unity's overloaded equality, so it
    /// is fetched again.
    /// </summary>
    static CompanionsUpgrades_CS _companionUpgrades;

    void Awake() {

        if (_companionUpgrades == null)
        {
            _companionUpgrades = GetComponentInParent<CompanionsUpgrades_CS>();
        }

        _companionUpgrades.OnOpen += OnOpen;

        GameController_CS.Instance.companionsManager.OnCompanionUnlock += OnCompanionUnlock;
        GameController_CS.Instance.companionsManager.OnSetCompanion += OnSetCompanion;
    }

    public void Set(Companion_CS companion)
    {
        // Assigning a companion is what makes the button clickable.
        GetComponent<Button>().interactable = true;

        _companion = companion;

        if (_companion.unlocked)
        {
            _preview.overrideSprite = companion.PreviewImage;
        }
        else {
            _preview.overrideSprite = companion.LockedImage;
        }
    }

    void SetPosition() {

        // Mirrors the companion's inPosition: None hides the check, and Left or Right shows the
        // matching sprite.
        if (_companion.inPosition == CompanionPosition.None)
        {
            DeSelect();
        }
        else if (_companion.inPosition == CompanionPosition.Left)
        {
            Select(CompanionPosition.Left);
        }
        else if (_companion.inPosition == CompanionPosition.Right)
        {
            Select(CompanionPosition.Right);
        }
    }

    public void Highlight(bool withAudio) {
        _highlighted = true;
        _selectedBorder.gameObject.SetActive(true);

        if (withAudio)
        {
            SFXManagerFatine_CS.Instance.ButtonClick();
        }
    }

    public void DeHighlight() {
        _highlighted = false;
        _selectedBorder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only swaps the sprite; the unlocked flag itself is not read here.
    /// </summary>
    public void Unlock() {
        _preview.overrideSprite = _companion.PreviewImage;
    }

    public void Select(CompanionPosition position) {
        _check.SetActive(true);

        if (position == CompanionPosition.Left)
        {
            _check.GetComponent<Image>().overrideSprite = _leftCheck;
        }
        else {
            _check.GetComponent<Image>().overrideSprite = _rightCheck;            
        }
    }

    public void DeSelect() {
        _check.SetActive(false);   
    }

    public void OnButtonClick() {
        // A highlighted button already shows the open companion, so clicking it again does
        // nothing.
        if (!_highlighted)
        {
            GetComponentInParent<CompanionsUpgrades_CS>().ChangeCompanion(_companion.Id);
        }
    }

    void OnCompanionUnlock(int id)
    {
        if (_companion == null) { return; }
        if (id == _companion.Id)
        {
            Unlock();
        }
    }

    void OnOpen(int id)
    {
        if (_companion == null) { return; }

        // State changes only when it differs: the matching button highlights without the click
        // sound, the previously highlighted one clears, and all others are left alone.
        if (id == _companion.Id && !_highlighted)
        {

            Highlight(false);
        }
        else if (id != _companion.Id && _highlighted)
        {

            DeHighlight();
        }

        SetPosition();
    }

    void OnSetCompanion()
    {
        if (_companion == null) { return; }
        SetPosition();
    }

    void OnDestroy() {

        GameController_CS.Instance.companionsManager.OnCompanionUnlock -= OnCompanionUnlock;
        GameController_CS.Instance.companionsManager.OnSetCompanion -= OnSetCompanion;

        // The handler is removed through the shared static reference.
        _companionUpgrades.OnOpen -= OnOpen;
    }
}
