/*
 * One hero button in the selection strip. In Awake it subscribes to the panel's open and select
 * events and to hero unlocks. When an event names its own hero, it updates its border, check mark
 * or preview sprite. Set must be called to attach a hero; until then every handler returns early.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectionButton_CS : MonoBehaviour
{
    #region Sprites
    [SerializeField]
    private Image _preview;
    [SerializeField]
    private Image _selectedBorder;
    [SerializeField]
    private GameObject _check;
    #endregion

    private Hero_CS _hero;
    /// <summary>
    /// Static, so the first button to wake finds the parent panel and every later button reuses it.
    /// </summary>
    private static HeroUpgrades_CS _heroUpgrades;
    /// <summary>
    /// Set by both Highlight and Select; while it is true, clicks on this button are ignored.
    /// </summary>
    private bool _highlighted = false;

    private void Awake()
    {
        if (_heroUpgrades == null)
            _heroUpgrades = GetComponentInParent<HeroUpgrades_CS>();

        _heroUpgrades.OnOpen += OnOpen;
        _heroUpgrades.OnSelectHero += OnSelect;
        GameController_CS.Instance.heroManager.OnUnlockHero += OnAnHeroUnlock;
    }

    public void Set(Hero_CS hero)
    {
        GetComponent<Button>().interactable = true;
        _hero = hero;
        if (_hero.unlocked)
            _preview.overrideSprite = hero.previewImage;
        else
            _preview.overrideSprite = hero.lockedImage;
    }

    public void Highlight(bool withAudio)
    {
        _highlighted = true;
        _selectedBorder.gameObject.SetActive(true);
        if (withAudio)
            SFXManagerFatine_CS.Instance.ButtonClick();
    }

    public void DeHighlight()
    {
        _highlighted = false;
        _selectedBorder.gameObject.SetActive(false);
    }

    public void Unlock()
    {
        _preview.overrideSprite = _hero.previewImage;
    }

    public void Select()
    {
        _highlighted = true;
        _check.SetActive(true);
    }

    public void DeSelect()
    {
        _check.SetActive(false);
        _highlighted = false;
    }

    public void OnButtonClick()
    {
        // Only a button that is not already highlighted asks the panel to change hero.
        if (!_highlighted)
            GetComponentInParent<HeroUpgrades_CS>().ChangeHero(_hero.id);
    }

    private void OnAnHeroUnlock(int id)
    {
        if (_hero == null)
            return;

        if (id == _hero.id)
            Unlock();
    }

    private void OnSelect(int id)
    {
        if (_hero == null)
            return;

        if (id == _hero.id)
            Select();
        else
            DeSelect();
    }

    private void OnOpen(int id)
    {
        if (_hero == null)
            return;

        // On opening, the current hero's button gets its check and border without a click sound;
        // all other buttons are cleared.
        if (id == _hero.id)
        {
            Select();
            Highlight(false);
        }
        else
        {
            DeSelect();
            DeHighlight();
        }
    }

    private void OnDestroy()
    {
        _heroUpgrades.OnOpen -= OnOpen;
        _heroUpgrades.OnSelectHero -= OnSelect;
        GameController_CS.Instance.heroManager.OnUnlockHero -= OnAnHeroUnlock;
    }
}
