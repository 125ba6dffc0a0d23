/*
 * Runs the hero upgrade panel. Open resets the browsed hero to the manager's current hero, clones
 * a fresh description card, and refreshes the price label and the upgrade and select buttons.
 * ChangeHero swaps cards with a slide and moves a highlight across the selection buttons. The
 * browsed hero in _selectedHeroInPanel is kept apart from the current hero, which changes only
 * through the select button. Upgrades and unlocks go through the heroes manager, and a coin-change
 * subscription refreshes the buttons while the panel is open.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HeroUpgrades_CS : MonoBehaviour
{
    private const float ANIMATION_DURATION = 0.2f;

    #region Sprite
    [SerializeField]
    private HeroDescription_CS _heroDescriptionPlaceHolder;
    /// <summary>
    /// Button i shows heroesSortByID[i], so there must be at least as many heroes as buttons.
    /// </summary>
    [SerializeField]
    private HeroSelectionButton_CS[] _selectionButtons;
    [SerializeField]
    private VerticalLayoutGroup _verticalLayout;
    [SerializeField]
    private Text _price;
    [SerializeField]
    private Button _upgradeButton;
    [SerializeField]
    private Button _selectButton;
    #endregion

    #region Events
    public System.Action<int> OnChangeHero;
    public System.Action<int> OnSelectHero;
    public System.Action<int> OnOpen;
    #endregion

    /// <summary>
    /// Hero on display, which can differ from the manager's current hero until select is pressed.
    /// </summary>
    private Hero_CS _selectedHeroInPanel;
    private HeroDescription_CS _currentHeroDescription;
    private UpgradesPanel_CS _upgradePanel;

    public bool IsOpen { get { return _upgradePanel.IsOpen; } }

    #region Accessors

    private HeroesManager_CS HeroManager { get { return GameController_CS.Instance.heroManager; } }
    private Hero_CS CurrentHero { get { return HeroManager.CurrentHero; } }
    private int Coins
    {
        get { return GameController_CS.Instance.GetCoins(); }
        set { GameController_CS.Instance.SetCoins(value); }
    }

    #endregion

    private void Awake()
    {
        _upgradePanel = GetComponent<UpgradesPanel_CS>();

        // Paired with the unsubscribe in OnDestroy.
        GameController_CS.Instance.OnSetCoins += OnSetCoins;

        _heroDescriptionPlaceHolder.gameObject.SetActive(false);
        // Seeded here so ChangeHero has a hero to compare against even before Open.
        _selectedHeroInPanel = CurrentHero;
        SetButtons();
    }

    public void Open()
    {
        _selectedHeroInPanel = CurrentHero;
        _upgradePanel.Open();

        // Removes the card from the last opening before a new one is cloned.
        if (_currentHeroDescription != null)
            Destroy(_currentHeroDescription.gameObject);

        InstantiateDescription(CurrentHero);

        SetPriceAndButtons();

        if (OnOpen != null)
            OnOpen(CurrentHero.id);
    }

    public void Close()
    {
        _upgradePanel.Close();
    }

    public void CloseFast()
    {
        _upgradePanel.CloseFast();
    }

    private void InstantiateDescription(Hero_CS hero)
    {
        _currentHeroDescription = Instantiate(_heroDescriptionPlaceHolder, _heroDescriptionPlaceHolder.transform.parent);
        // The flag is true only for the selected hero while it is below the top level.
        _currentHeroDescription.InitDescription(hero, HeroManager.heroesMaxSkills, HeroManager.selectedHeroID == hero.id && hero.upgradeLevel < HeroManager.UpgradeLevels);
        _currentHeroDescription.transform.SetAsFirstSibling();
        _currentHeroDescription.gameObject.SetActive(true);
    }

    private void SetButtons()
    {
        for (int i = 0; i < _selectionButtons.Length; i++)
            _selectionButtons[i].Set(HeroManager.heroesSortByID[i]);
    }

    public void ChangeHero(int id)
    {
        // Clicking the hero already shown does nothing, so no swap or selector walk starts.
        if (_selectedHeroInPanel.id == id)
            return;

        int oldHeroID = _selectedHeroInPanel.id;

        // Indexed by id, so a hero's list position must match its id.
        _selectedHeroInPanel = HeroManager.heroesSortByID[id];

        SwapDescription(id, id > oldHeroID);
       
        SetPriceAndButtons();

        // A selector still moving to an earlier choice stops, so only one button ends highlighted.
        StopAllCoroutines();
        StartCoroutine(MoveSelector(oldHeroID, id));

        if (OnChangeHero != null)
            OnChangeHero(id);
    }

    /// <summary>
    /// Same walk as on the companion panel: button by button from the old id to the new one, 0.08 s
    /// each, with only the target staying lit. From 4 down to 2, button 3 lights and then darkens,
    /// and button 2 stays lit.
    /// </summary>
    private IEnumerator MoveSelector(int oldID, int currentID)
    {
        for (int i = 0; i < _selectionButtons.Length; i++)
            _selectionButtons[i].DeHighlight();

        if (oldID < currentID)
        {
            for (int i = oldID + 1; i <= currentID; i++)
            {
                _selectionButtons[i].Highlight(true);
                yield return new WaitForSeconds(0.08f);

                if (i != currentID)
                    _selectionButtons[i].DeHighlight();
            }
        }
        else
        {
            for (int i = oldID - 1; i >= currentID; i--)
            {
                _selectionButtons[i].Highlight(true);
                yield return new WaitForSeconds(0.08f);

                if (i != currentID)
                    _selectionButtons[i].DeHighlight();
            }
        }
    }

    public void SelectHero()
    {
        if (_selectedHeroInPanel.unlocked)
            HeroManager.SetCurrentHero(_selectedHeroInPanel.id);
    }

    private void SetPriceAndButtons()
    {
        if (_selectedHeroInPanel.unlocked)
        {
            _price.text = HeroManager.GetHeroUpgradePrice(_selectedHeroInPanel.id).ToString();
            _upgradeButton.GetComponentInChildren<Text>().text = "UPGRADE";

            // Upgrading also needs the level to be below UpgradeLevels; at that level the button
            // is off whatever the coin count.
            if (Coins >= HeroManager.GetHeroUpgradePrice(_selectedHeroInPanel.id) && _selectedHeroInPanel.upgradeLevel < HeroManager.UpgradeLevels)
                _upgradeButton.interactable = true;
            else
                _upgradeButton.interactable = false;

            // The hero already in use cannot be selected again.
            if(_selectedHeroInPanel.id == CurrentHero.id)
            {
                _selectButton.interactable = false;
            }
            else
            {
                _selectButton.interactable = true;
            }
        }
        else
        {
            _price.text = _selectedHeroInPanel.unlockPrice.ToString();
            _upgradeButton.GetComponentInChildren<Text>().text = "UNLOCK";

            if (Coins >= _selectedHeroInPanel.unlockPrice)
                _upgradeButton.interactable = true;
            else
                _upgradeButton.interactable = false;

            // Locked heroes cannot be selected.
            _selectButton.interactable = false;
        }
    }

    /// <summary>
    /// Turns the layout off and clones the new card at the old card's position. The old card slides
    /// 500 units away, toward negative X when moving to a higher id, and is destroyed after 0.1 s.
    /// The new card slides in from the opposite side over 0.2 s and fades in. The layout comes back
    /// only when that slide completes.
    /// </summary>
    private void SwapDescription(int id, bool next)
    {
        _verticalLayout.enabled = false;
        HeroDescription_CS oldDescription = _currentHeroDescription;
        InstantiateDescription(HeroManager.heroesSortByID[id]);

        RectTransform currentDescRectTransorm = (RectTransform)_currentHeroDescription.transform;
        currentDescRectTransorm.localPosition = oldDescription.transform.localPosition;

        CanvasGroup currentCanvasGroup = _currentHeroDescription.GetComponent<CanvasGroup>();
        currentCanvasGroup.alpha = 0;

        oldDescription.GetComponent<CanvasGroup>().DOFade(0, ANIMATION_DURATION).SetEase(Ease.OutQuad);

        if (next)
        {
            oldDescription.transform.DOLocalMoveX(-500, 0.1f).SetEase(Ease.Linear).OnComplete(delegate { Destroy(oldDescription.gameObject); });
            currentDescRectTransorm.localPosition = new Vector3(500, currentDescRectTransorm.localPosition.y, 0);
        }
        else
        {
            oldDescription.transform.DOLocalMoveX(500, 0.1f).SetEase(Ease.Linear).OnComplete(delegate { Destroy(oldDescription.gameObject); });
            currentDescRectTransorm.localPosition = new Vector3(-500, currentDescRectTransorm.localPosition.y, 0);
        }

        currentDescRectTransorm.DOLocalMoveX(0, ANIMATION_DURATION).SetEase(Ease.Linear).OnComplete(delegate { _verticalLayout.enabled = true; });
        currentCanvasGroup.DOFade(1, 0.1f).SetEase(Ease.Linear);
    }

    public void OnUpgradeButtonClick()
    {
        if (_selectedHeroInPanel.unlocked)
            HeroManager.UpgradeHero(_selectedHeroInPanel.id);
        else
        {
            HeroManager.UnlockHero(_selectedHeroInPanel.id);
        }

        // Card and buttons are refreshed after the manager call so they show the new level or
        // unlocked state.
        _currentHeroDescription.SetDescription(_selectedHeroInPanel);
        SetPriceAndButtons();
    }

    public void OnSelectButtonClick()
    {
        HeroManager.SetCurrentHero(_selectedHeroInPanel.id);
        SFXManagerFatine_CS.Instance.DrMenuHit();
        _selectButton.interactable = false;

        // Raised with the manager's current hero id, read after SetCurrentHero.
        if (OnSelectHero != null)
            OnSelectHero(CurrentHero.id);
    }

    private void OnSetCoins()
    {
        // Refreshes only while the panel is visible.
        if (_upgradePanel.IsOpen)
            SetPriceAndButtons();
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnSetCoins -= OnSetCoins;
    }
}
