/*
 * Singleton controller for start menu navigation between the map and several MainPanel_CS panels.
 * _currentPanel holds a G_CS panel id and _lastOpenPanel the open panel. Each Show method guards
 * on the id, sets it and calls ShowPanel, which closes the previous panel, hides the corner
 * buttons, shows the new panel and fades in a dark overlay. ShowMap undoes this, may open a
 * pending daily reward and raises OnShowMap. Horizontal swipes step through panel ids and skip
 * panels that need a server connection when offline; an upward swipe on the chest id returns to
 * the map.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using Facebook.Unity;
using UnityEngine.UI;
using DailyReward;
using ChestSlots;
using Lean.Touch;


public class StartMenuManager_CS : MonoBehaviour {

    /// <summary>
    /// The first instance wins; any later instance destroys its own GameObject.
    /// </summary>
    private static StartMenuManager_CS _instance;
    public static StartMenuManager_CS Instance
    {
        get
        {
            return StartMenuManager_CS._instance;
        }
    }

    /// <summary>
    /// Raised at the end of OnShowingMap, after any pending daily reward panel has been opened.
    /// </summary>
    public System.Action OnShowMap;

    public const float PANEL_ANIMATION = 0.5f;

    [SerializeField] private RectTransform _topBar;
    [SerializeField] private MainPanel_CS _storePanel;
    [SerializeField] private MainPanel_CS _bossPanel;
    [SerializeField] private MainPanel_CS _homePanel;
    [SerializeField] private MainPanel_CS _endlessPanel;
    [SerializeField] private DR_GUIController_CS _dailyRewardsPanel;
    [SerializeField] private DailyRewardController_CS _drController;
    [SerializeField] private ChestPanel_CS _chestPanel;
    [SerializeField] private FB_RequestsPanel_CS _fbRequestsPanel;
    [SerializeField] private LeaderboardButton_CS _leaderbordButton;
    [SerializeField] private Image _fade;
    [SerializeField] private FooterButton_CS _mapButton;
    [SerializeField] private ConnectingScreen_CS _connectingScreen;
    [SerializeField] private NoBannerMenuDown_CS _footer;
    [SerializeField] private RectTransform _contentMap;
    [SerializeField] private RectTransform __mapToResizeTo18_9;

    private MainPanel_CS _lastOpenPanel;

    private int _currentPanel;

    private bool _isDisabled = true;
    /// <summary>
    /// Starts true because the menu opens on the map, with the big map icon set in Awake.
    /// </summary>
    private bool _showingMap = true;

    public bool ShowingMap
    {
        get
        {
            return this._showingMap;
        }
    }

    public MainPanel_CS BossRushPanel
    {
        get
        {
            return this._bossPanel;
        }
    }

    private GetServerDate_CS ServerDate
    {
        get
        {
            return GameController_CS.Instance.serverDate;
        }
    }

    void Awake()
    {
        if (StartMenuManager_CS._instance == null)
        {
            StartMenuManager_CS._instance = this;
        }
        else {
            Destroy(gameObject);
        }


        _footer.OnBannerHide += OnBannerHide;

        _fade.enabled = false;
        _mapButton.BigIcon();

        // Screen input stays blocked until Start unblocks it 0.2 seconds later.
        GUI_Manager_CS.Instance.BlockScreen();

        // Boss rush opens automatically only when connected, and the flag is cleared so it opens
        // once.
        if (GameController_CS.Instance.NeedShowBossRushPanel && GameController_CS.Instance.serverDate.Connected)
        {
            GameController_CS.Instance.NeedShowBossRushPanel = false;
            ShowBossRush(true);
        }
    }

    IEnumerator Start()
    {

        yield return new WaitForSeconds(.2f);

        GUI_Manager_CS.Instance.ForceUnblock();

        // Swipe handling is subscribed only after the unblock delay.
        LeanTouch.OnFingerSwipe += OnSwipe;
    }

    public void ShowPanel(MainPanel_CS panel)
    {
        // Reopening the panel that is already open does nothing, and an auto-open panel is refused,
        // leaving the map current, once an auto-open panel has already been shown.
        if (_lastOpenPanel != null && _lastOpenPanel.Equals(panel)) { return; }
        if (panel.IsAutoOpen && GUI_Manager_CS.Instance.ShowedAnAutoOpenPanel) { _currentPanel = G_CS.MAP_PANEL; return; }

        _showingMap = false;
        _mapButton.NormalIcon();

        // Closes only a different panel; reopening the same one already returned above.
        if (_lastOpenPanel != null && !_lastOpenPanel.Equals(panel)) {
            _lastOpenPanel.ClosePanel();
        }

        _lastOpenPanel = panel;

        _dailyRewardsPanel.HideButton();
        _chestPanel.HideButton();
        _fbRequestsPanel.HideButton();
        _leaderbordButton.HideButton();

        panel.ShowPanel();

        // Enabling the image first makes the fade visible. DOKill stops a running fade-out from
        // ShowMap without completing it, so its OnComplete cannot disable the overlay after this
        // fade-in starts.
        _fade.enabled = true;
        _fade.DOKill();
        _fade.DOFade(0.7f, PANEL_ANIMATION);
    }

    public void ShowChestPanel()
    {
        if (_currentPanel == G_CS.CHEST_PANEL) { return; }

        _currentPanel = G_CS.CHEST_PANEL;

        ShowPanel(_chestPanel);
    }

    public void ShowStore() {
        if (_currentPanel == G_CS.STORE_PANEL) { return; }

        _currentPanel = G_CS.STORE_PANEL;

        ShowPanel(_storePanel);
    }

    public void ShowBossRush(bool autoOpen)
    {
        if (_currentPanel == G_CS.BOSSRUSH_PANEL) { return; }

        _currentPanel = G_CS.BOSSRUSH_PANEL;
        _bossPanel.SetAutoOpen(autoOpen);

        ShowPanel(_bossPanel);
    }

    public void ShowDailyReward(bool autoOpen) {
        // The daily reward shares the chest panel id. When the map is not showing, only the id
        // changes and no panel opens.
        if (_currentPanel == G_CS.CHEST_PANEL) { return; }
        _currentPanel = G_CS.CHEST_PANEL;
        _dailyRewardsPanel.SetAutoOpen(autoOpen);

        if (_showingMap) {
            ShowPanel(_dailyRewardsPanel);
        }
    }

    public void ShowFBRequests(bool autoOpen)
    {
        if (_currentPanel == G_CS.FB_REQUESTS_PANEL) { return; }
        _currentPanel = G_CS.FB_REQUESTS_PANEL;
        _fbRequestsPanel.SetAutoOpen(autoOpen);

        if (_showingMap)
        {
            ShowPanel(_fbRequestsPanel);
        }
    }

    public void ShowHome() {
        if (_currentPanel == G_CS.HOME_PANEL) { return; }

        _currentPanel = G_CS.HOME_PANEL;

        ShowPanel(_homePanel);
    }

    public void ShowEndless()
    {
        // Uses the literal id 1 and has no id guard; ShowPanel's equality check stops a reopen.
        _currentPanel = 1;

        ShowPanel(_endlessPanel);
    }

    public void ShowMap()
    {
        if (_currentPanel == G_CS.MAP_PANEL) {return;}

        _currentPanel = G_CS.MAP_PANEL;

        _mapButton.BigIcon();
        if (_lastOpenPanel != null) {
            _lastOpenPanel.ClosePanel();
        }

        _fade.DOKill();
        // After fading to transparent, the image is disabled so the overlay stops drawing.
        _fade.DOFade(0, PANEL_ANIMATION).OnComplete(delegate() {
            _fade.enabled = false;
        });

        // OnShowingMap sets the map flag before ShowDailyReward checks it, so a pending daily
        // reward panel can open right away on top of the map, and stays the last open panel.
        _lastOpenPanel = null;
        OnShowingMap();
        // Lifts any screen block left by an open panel.
        GUI_Manager_CS.Instance.ForceUnblock();
    }

    void OnShowingMap() {
        _showingMap = true;

        if (_drController.NeedShowDRPanel)
        {
            ShowDailyReward(true);
        }

        if (OnShowMap != null) {
            OnShowMap();
        }
    }

    void OnSwipe(LeanFinger finger)
    {
        // Swipes are ignored while a popup or upgrade menu is open.
        if (GUI_Manager_CS.Instance.IsAPopupOpened || GUI_Manager_CS.Instance.IsAUpgradeMenuOpened) { return; }

        // The swipe counts as horizontal when its x component dominates and passes 20 scaled
        // units. For example, delta (35, 10) calls SwipeMenuHorizontally(false), which moves to a
        // lower id. Horizontal swipes do nothing on the chest id.
        if (Mathf.Abs(finger.SwipeScaledDelta.x) > Mathf.Abs(finger.SwipeScaledDelta.y) && _currentPanel != G_CS.CHEST_PANEL)
        {
            if (finger.SwipeScaledDelta.x > 20f)
            {
                SwipeMenuHorizontally(false);
            }
            else if (finger.SwipeScaledDelta.x < -20f)
            {
                SwipeMenuHorizontally(true);
            }
        }
        else if (finger.SwipeScaledDelta.y > 20f && _currentPanel == G_CS.CHEST_PANEL) //Swipe vertical
        {
            // Upward swipes on the chest id return to the map. They are skipped when the FB
            // requests panel is open and its list is scrolling, so scrolling does not close it.
            if (_lastOpenPanel.Equals(_fbRequestsPanel) && _fbRequestsPanel.IsScrollingList)
            {
                return;
            }

            ShowMap();
        }
    }

    /// <summary>
    /// Right moves one id up toward STORE_PANEL and left one id down toward HOME_PANEL. At either
    /// end nextPanel equals the current id, so the matching Show method returns early and nothing
    /// changes.
    /// </summary>
    void SwipeMenuHorizontally(bool right) {

        int lastPanel = G_CS.STORE_PANEL;
        int nextPanel = _currentPanel;

        if (right)
        {
            if (_currentPanel < lastPanel)
            {
                nextPanel++;
            }
        }
        else {
            if (_currentPanel > G_CS.HOME_PANEL)
            {
                nextPanel--;
            }
        }

        if (nextPanel == G_CS.HOME_PANEL)
        {
            ShowHome();
        }
        else if (nextPanel == G_CS.BOSSRUSH_PANEL)
        {
            // Boss rush requires a server connection.
            if (ServerDate.Connected)
            {
                ShowBossRush(false);
            }
            else {
                // When offline, the skipped id becomes current and the swipe repeats in the same
                // direction, so it lands on the next panel past the one that needs a connection.
                _currentPanel = nextPanel;
                SwipeMenuHorizontally(right);
            }
        }
        else if (nextPanel == G_CS.MAP_PANEL)
        {
            ShowMap();
        }
        else if (nextPanel == 1)
        {
            if (ServerDate.Connected)
            {
                ShowEndless();
            }
            else
            {
                // Endless is skipped the same way as boss rush when offline.
                _currentPanel = nextPanel;
                SwipeMenuHorizontally(right);
            }
        }
        else if (nextPanel == G_CS.STORE_PANEL)
        {
            ShowStore();
        }
        
    }

    private void OnBannerHide()
    {
        // Every panel takes the shorter no-banner height.
        _chestPanel.SetNoBanner(_footer.noBannerHeight);
        _storePanel.SetNoBanner(_footer.noBannerHeight);
        _homePanel.SetNoBanner(_footer.noBannerHeight);
        _bossPanel.SetNoBanner(_footer.noBannerHeight);
        _endlessPanel.SetNoBanner(_footer.noBannerHeight);
        _fbRequestsPanel.SetNoBanner(_footer.noBannerHeight);
        _dailyRewardsPanel.SetNoBanner(_footer.noBannerHeight);
        

        // Lowers the map content's bottom edge by the height the banner freed. For example, banner
        // 150 and no-banner 50 move offsetMin.y down by 100.
        _contentMap.offsetMin = new Vector2(_contentMap.offsetMin.x, _contentMap.offsetMin.y - (_footer.bannerHeight - _footer.noBannerHeight));
    }

    void OnDestroy() {
        _footer.OnBannerHide -= OnBannerHide;
        // LeanTouch's event is static, so without this it would keep calling into the destroyed
        // manager.
        LeanTouch.OnFingerSwipe -= OnSwipe;
    }
}
