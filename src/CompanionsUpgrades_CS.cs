/*
 * Drives a companion upgrade panel for one side, left or right. Open picks which companion to show
 * first, clones a hidden description template, and refreshes the price label and the upgrade and
 * select buttons. ChangeCompanion swaps the description with a slide animation and walks a
 * highlight across the selection buttons. The upgrade button unlocks or upgrades through the
 * companions manager, and a coin-change subscription re-runs the refresh while the panel is open.
 * _position, _companionIndex and _currentCompanionDescription are shared by all these paths, and a
 * swap needs the existing description that Open creates.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CompanionsUpgrades_CS : MonoBehaviour
{
    /// <summary>
    /// Seconds for the incoming card's slide and the outgoing card's fade; the outgoing slide and
    /// the incoming fade use a fixed 0.1 s instead.
    /// </summary>
    private const float ANIMATION_DURATION = 0.2f;

    private UpgradesPanel_CS _upgradePanel;

    #region Sprite
    [SerializeField]
    private CompanionDescription_CS _companionDescriptionPlaceHolder;
    [SerializeField]
    private CompanionSelectionButton_CS[] _selectionButtons;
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
    /// <summary>
    /// Raised with the new index after a swap.
    /// </summary>
    public System.Action<int> OnChangeCompanion;
    /// <summary>
    /// Receives the index chosen by Open.
    /// </summary>
    public System.Action<int> OnOpen;
    /// <summary>
    /// Receives the selected companion's Id and the side it was assigned to.
    /// </summary>
    public System.Action<int,CompanionPosition> OnSelectCompanion;
    private CompanionDescription_CS _currentCompanionDescription;
    /// <summary>
    /// Side this panel is editing, set on every Open and passed to every manager call.
    /// </summary>
    protected CompanionPosition _position; 
    #endregion

    /// <summary>
    /// Index into Companions of the companion on display; it is also compared directly with the
    /// side's companion ID.
    /// </summary>
    private int _companionIndex = 0;

    public bool IsOpen
    {
        get { return _upgradePanel.IsOpen; }
    }

    #region Accessors

    private CompanionsManager_CS CompanionManager { get { return GameController_CS.Instance.companionsManager; } }
    private Companion_CS[] Companions { get { return CompanionManager.Companions; } }
    private int Coins
    {
        get { return GameController_CS.Instance.GetCoins(); }
        set { GameController_CS.Instance.SetCoins(value); }
    }

    #endregion

    private void Awake()
    {
        _upgradePanel = GetComponent<UpgradesPanel_CS>();

        // Paired with the unsubscribe in OnDestroy, so the controller keeps no handler for a
        // destroyed panel.
        GameController_CS.Instance.OnSetCoins += OnSetCoins;

        // Hidden because it is only a template for InstantiateDescription.
        _companionDescriptionPlaceHolder.gameObject.SetActive(false);
        SetButtons();
    }

    public void Open(CompanionPosition position)
    {
        _position = position;

        _upgradePanel.Open();

        // Drops the card left from the previous opening before a new one is cloned.
        if (_currentCompanionDescription != null)
            Destroy(_currentCompanionDescription.gameObject);

        _companionIndex = -1;

        // Starts on the side's assigned companion. With none assigned, it shows companion 0 unless
        // that one already sits on the other side, and then companion 1. For example, opening
        // Right with no right companion while companion 0 is on Left gives index 1.
        if (_position == CompanionPosition.Left)
        {
            if (CompanionManager.LeftCompanionID != -1)
                _companionIndex = CompanionManager.LeftCompanionID;
            else if (CompanionManager.Companions[0].inPosition != CompanionPosition.Right)
                _companionIndex = 0;
            else
                _companionIndex = 1;
        }
        else
        {
            if (CompanionManager.RightCompanionID != -1)
                _companionIndex = CompanionManager.RightCompanionID;
            else if (CompanionManager.Companions[0].inPosition != CompanionPosition.Left)
                _companionIndex = 0;
            else
                _companionIndex = 1;
        }

        if (_companionIndex == -1)
            _companionIndex = 0;

        InstantiateDescription(Companions[_companionIndex]);

        SetPriceAndButtons();

        if (OnOpen != null)
            OnOpen(_companionIndex);
    }

    public void Close()
    {
        _upgradePanel.Close();
    }

    public void CloseFast()
    {
        _upgradePanel.CloseFast();
    }

    private void InstantiateDescription(Companion_CS companion)
    {
        // Cloned into the template's parent so it lands inside the same layout group.
        _currentCompanionDescription = Instantiate(_companionDescriptionPlaceHolder, _companionDescriptionPlaceHolder.transform.parent);

        // True only when this companion is the one assigned to the panel's side; combined with the
        // level check, it becomes the flag passed to InitDescription.
        bool isInPosition = _position == CompanionPosition.Left ? CompanionManager.LeftCompanionID == companion.Id : CompanionManager.RightCompanionID == companion.Id;
        _currentCompanionDescription.InitDescription(companion, CompanionManager.MaxPower, isInPosition && companion.upgradeLevel < CompanionManager.MaxUpgrades, _position);
        // First sibling puts the card at the top of the vertical layout.
        _currentCompanionDescription.transform.SetAsFirstSibling();
        _currentCompanionDescription.gameObject.SetActive(true);
    }

    private void SetButtons()
    {
        for (int i = 0; i < _selectionButtons.Length; i++)
            _selectionButtons[i].Set(CompanionManager.Companions[i]);
    }

    public void ChangeCompanion(int id)
    {
        int oldCompanionID = _companionIndex;

        _companionIndex = id;

        // A higher id counts as next, so the old card leaves to the left and the new one enters
        // from the right.
        SwapDescription(id, id > oldCompanionID);
       
        SetPriceAndButtons();

        StartCoroutine(MoveSelector(oldCompanionID, id));

        if (OnChangeCompanion != null)
            OnChangeCompanion(id);
    }

    /// <summary>
    /// Clears every border, then steps the highlight one button at a time from the old index toward
    /// the new one, 0.08 s per step, leaving only the target lit. From 1 to 3: button 2 lights,
    /// waits and goes dark, then button 3 lights and stays lit. With equal indices neither loop
    /// runs, and every button ends dark.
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

    public void SelectCompanion()
    {
        // Locked companions are ignored.
        if (Companions[_companionIndex].unlocked)
            CompanionManager.SetCurrentCompanion(_position, Companions[_companionIndex].Id);
    }

    private void SetPriceAndButtons()
    {
        if (Companions[_companionIndex].unlocked)
        {
            _price.text = CompanionManager.GetUpgradePrice(Companions[_companionIndex].Id).ToString();
            _upgradeButton.GetComponentInChildren<Text>().text = "UPGRADE";

            // Upgrading stops one level short of MaxUpgrades: with MaxUpgrades 5, levels 0 to 3
            // can upgrade and level 4 cannot.
            if (Coins >= CompanionManager.GetUpgradePrice(Companions[_companionIndex].Id) && Companions[_companionIndex].upgradeLevel < CompanionManager.MaxUpgrades - 1)
                _upgradeButton.interactable = true;
            else
                _upgradeButton.interactable = false;

            // The select button is off for the companion already on this side.
            int currentCompanion = _position == CompanionPosition.Left ? CompanionManager.LeftCompanionID : CompanionManager.RightCompanionID;
            if (_companionIndex == currentCompanion)
                _selectButton.interactable = false;
            else
                _selectButton.interactable = true;
        }
        else
        {
            // Locked: the price label shows the unlock cost, and select stays off until the
            // companion is unlocked.
            _price.text = Companions[_companionIndex].UnlockPrice.ToString();
            _upgradeButton.GetComponentInChildren<Text>().text = "UNLOCK";

            if (Coins >= Companions[_companionIndex].UnlockPrice)
                _upgradeButton.interactable = true;
            else
                _upgradeButton.interactable = false;

            _selectButton.interactable = false;
        }
    }

    private void SwapDescription(int id, bool next)
    {
        // Layout stays off until the incoming card finishes its slide, and the tween's callback
        // turns it back on.
        _verticalLayout.enabled = false;
        CompanionDescription_CS oldDescription = _currentCompanionDescription;
        InstantiateDescription(CompanionManager.Companions[id]);

        RectTransform currentDescRectTransorm = (RectTransform)_currentCompanionDescription.transform;
        // The new card starts at the old card's spot, so only its X changes during the slide.
        currentDescRectTransorm.localPosition = oldDescription.transform.localPosition;

        CanvasGroup currentCanvasGroup = _currentCompanionDescription.GetComponent<CanvasGroup>();
        currentCanvasGroup.alpha = 0;

        oldDescription.GetComponent<CanvasGroup>().DOFade(0, ANIMATION_DURATION).SetEase(Ease.OutQuad);

        // Moving forward, the old card exits to X -500 and the new one enters from +500; moving
        // backward mirrors this. The old card is destroyed when its 0.1 s move completes.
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

    /// <summary>
    /// Unlocks or upgrades the shown companion. A freshly unlocked companion is also assigned to
    /// this side when the side has none. Afterwards the card and buttons are refreshed from the
    /// manager's new state.
    /// </summary>
    public void OnUpgradeButtonClick()
    {
        if (Companions[_companionIndex].unlocked)
            CompanionManager.UpgradeCompanion(_position, Companions[_companionIndex].Id);
        else
        {
            CompanionManager.UnlockCompanion(_position,Companions[_companionIndex].Id);

            if (_position == CompanionPosition.Left && CompanionManager.LeftCompanion == null)
                CompanionManager.SetCurrentCompanion(_position, _companionIndex);
            else if (_position == CompanionPosition.Right && CompanionManager.RightCompanion == null)
                CompanionManager.SetCurrentCompanion(_position, _companionIndex);
        }

        // Read after the manager call so that an assignment just made counts.
        int currentCompanion = _position == CompanionPosition.Left ? CompanionManager.LeftCompanionID : CompanionManager.RightCompanionID;

        _currentCompanionDescription.SetDescription(Companions[_companionIndex], Companions[_companionIndex].Id == currentCompanion, _position);
        SetPriceAndButtons();
    }

    public void OnSelectButtonClick()
    {
        CompanionManager.SetCurrentCompanion(_position, Companions[_companionIndex].Id);
        SFXManagerFatine_CS.Instance.DrMenuHit();
        // Disabled right away rather than waiting for a refresh.
        _selectButton.interactable = false;

        if (OnSelectCompanion != null)
            OnSelectCompanion(Companions[_companionIndex].Id,_position);
    }

    private void OnSetCoins()
    {
        // Coin changes only matter for the button states while the panel is visible.
        if (_upgradePanel.IsOpen)
            SetPriceAndButtons();
    }

    private void OnDestroy()
    {
        GameController_CS.Instance.OnSetCoins -= OnSetCoins;
    }
}
