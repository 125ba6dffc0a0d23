// The Map scene, the first one: the persistent managers (game controller, sounds, ads, store,
// social, the GUI manager with the upgrade panels) and the start menu: the level map, the footer and
// its panels (home, store, boss rush, endless, chests, daily rewards, Facebook requests) and the
// popups.
using System.Linq;
using ChestSlots;
using DailyReward;
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MapScene
{
    /// <summary>
    /// Build runs in a fixed order. The managers come first. The GUI manager is second, because
    /// Menu reads its connecting screen and banner back from the returned gui. The menu canvas and
    /// its contents follow. The last call comes only after every object of the scene exists.
    /// </summary>
    public static void Build()
    {
        Managers();
        var gui = GuiManager();
        // MenuCanvas has no parent. It is the one canvas that holds the map, the footer, every
        // panel and every popup built by Menu.
        var canvas = B.Ui("MenuCanvas", null, typeof(Canvas));
        Menu(canvas.transform, gui);
        B.Fill(Engine.SceneRoots());
    }

    private static void Managers()
    {
        // The camera sits ten units back on z. Unity's camera looks along +z, so UI and sprites at
        // z = 0 are in front of it.
        var camera = B.Go("Main Camera", null, typeof(Camera));
        // The MainCamera tag is what Camera.main looks up, so code that uses Camera.main needs
        // this tag.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        B.Go("G").AddComponent<G_CS>().resourcesData = Assets.ResourcesData;
        // Social_CS wakes first: the companions' migration reports to it from GameController_CS.Awake.
        B.Go("Social", null, typeof(Social_CS));
        // The purchase bookkeeping and the in-app manager share one object.
        var store = B.Go("InAppManager", null, typeof(PurchasedManager_CS), typeof(InAppManager_CS));
        // GameController holds the server date, the heroes, the companions and the chests as
        // sibling components. The controller gets direct references to all four just below, so
        // none of them has to be looked up at run time.
        var game = B.Go("GameController");
        var date = game.AddComponent<GetServerDate_CS>();
        // The time server address is read from Startup, as the promotion server address is below.
        B.Set(date, "_timeServerUrl", Startup.TimeServerUrl);
        var heroes = game.AddComponent<HeroesManager_CS>();
        B.Set(heroes, "_herosJson", Assets.HeroesJson);
        B.Set(heroes, "_heroResourcesAsset", Assets.HeroResources);
        var companions = game.AddComponent<CompanionsManager_CS>();
        B.Set(companions, "_companionsAsset", Assets.Companions);
        var chests = game.AddComponent<ChestManager_CS>();
        var controller = game.AddComponent<GameController_CS>();
        B.Set(controller, "_gameConfig", Assets.Config);
        B.Set(controller, "_bossRushData", Assets.BossRushConfig);
        controller.serverDate = date;
        controller.heroManager = heroes;
        controller.companionsManager = companions;
        controller.chestManager = chests;
        // The sound effects and the music each get their own AudioSource on their own object, so
        // the two can play at once.
        B.Go("SFXManager", null, typeof(AudioSource), typeof(SFXManagerFatine_CS));
        B.Go("BGMusic", null, typeof(AudioSource), typeof(BGMusicFatine_CS));
        B.Go("UnityAds", null, typeof(UnityAds_CS));
        B.Go("GoogleAds", null, typeof(GoogleAds_CS), typeof(InterstitialBannerLauncher_CS));
        // The studio's cross-promotion SDK, its server addresses (Inspector settings) at the
        // promotion server replacement and its interstitial checks on.
        var sdk = B.Go("symeFenSDK");
        // Both addresses are the promotion base with a suffix that does not start with a slash.
        // The base must therefore end with one, or the path joins onto its last segment.
        sdk.AddComponent<RBAppConstants>().configs = new RBAppConstants.Configs
        {
            kAdHocPromotionsUrl = Startup.PromotionServerUrl + "service/1/",
            kAdHocPopupUrl = Startup.PromotionServerUrl + "popup/checkver.php",
            kSkipInterstitialChecks = false,
        };
        sdk.AddComponent<SymeFenSDKManager>();
        sdk.AddComponent<RBNativePopup>();
    }

    private static GUI_Manager_CS GuiManager()
    {
        // GUI_Manager is a root object. The upgrades canvas, the connecting screen, LeanTouch, the
        // footer and the event system are all its children.
        var root = B.Ui("GUI_Manager", null);
        var gui = root.AddComponent<GUI_Manager_CS>();
        var upgrades = B.Ui("UpgradesCanvas", root.transform, typeof(Canvas));
        B.Set(gui, "_canvasUpgrades", upgrades.GetComponent<Canvas>());
        B.Set(gui, "_blackImage", B.Ui<Image>("BlackImage", upgrades.transform));
        // Each upgrade builder gets the upgrades canvas as parent and the gui itself, so its
        // panels can call back into the manager.
        B.Set(gui, "_bullets", Upgrades.Bullets(upgrades.transform, gui));
        B.Set(gui, "_heroes", Upgrades.Heroes(upgrades.transform, gui));
        B.Set(gui, "_companions", Upgrades.Companions(upgrades.transform, gui));
        var connecting = B.Ui("ConnectingScreen", root.transform, typeof(CanvasGroup));
        B.Set(gui, "_connectingScreen", connecting.AddComponent<ConnectingScreen_CS>());
        B.Set(gui, "_leanTouch", B.Go<LeanTouch>("LeanTouch", root.transform));
        var footer = B.Ui("Footer", root.transform);
        var banner = footer.AddComponent<NoBannerMenuDown_CS>();
        // The footer's component gets two heights, 150 with a banner and 50 without. The default
        // banner button opens the component's own default ad.
        banner.bannerHeight = 150;
        banner.noBannerHeight = 50;
        banner.defaultBanner = B.Button("DefaultBanner", footer.transform, banner.OpenDefaultAd).gameObject;
        B.Set(gui, "_banner", banner);
        // Unity UI needs an EventSystem with an input module in the scene before any button
        // receives clicks. Without this object no button built here would respond.
        B.Set(gui, "_eventSystem", B.Go("EventSystem", root.transform, typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<EventSystem>());
        return gui;
    }

    private static StartMenuManager_CS Menu(Transform canvas, GUI_Manager_CS gui)
    {
        // The particle container is the canvas's first child. Unity UI draws later siblings on
        // top, so these particles sit under everything else in the menu.
        B.Ui("MonyeParticlesContainer", canvas);
        var menu = B.Ui("StartMenu", canvas).AddComponent<StartMenuManager_CS>();
        var topBar = B.Ui("TopBar", canvas);
        // The coins text starts at "0" until something updates it.
        B.Text("CoinsText", topBar.transform, "0");
        B.Set(menu, "_topBar", topBar.transform);
        // These two lines take what GuiManager stored on gui. They only work because Build calls
        // GuiManager before Menu.
        B.Set(menu, "_connectingScreen", B.Get(gui, "_connectingScreen"));
        B.Set(menu, "_footer", B.Get(gui, "_banner"));
        B.Set(menu, "_fade", B.Ui<Image>("Fade", canvas));

        // The Facebook controller is a root object. Its login and just-invited panels are set near
        // the end, once the popups container holds them.
        var facebook = B.Go("FacebookController").AddComponent<FacebookController_CS>();
        var popups = B.Ui("Popups", canvas).transform;
        // The treasure popup is built before the map and the chest panel, because both of them
        // take it.
        var treasure = Popups.Treasure(popups);
        var map = MapPanel(canvas, treasure);
        B.Set(menu, "_contentMap", map.transform);
        // The same map transform is handed over twice: once as the menu's map content and once as
        // the section to resize for tall screens.
        B.Set(menu, "__mapToResizeTo18_9", map.transform);

        // The footer buttons are created in display order: map, home, store, boss rush, endless.
        // Each later one is made just before the panel it opens.
        var footer = B.Ui("FooterButtons", canvas).transform;
        B.Set(menu, "_mapButton", FooterButton("MapButton", footer, menu.ShowMap));
        // The start positions alternate: home and boss rush use -1200, store and endless use 1200.
        // So the panels come in from opposite sides.
        B.Set(menu, "_homePanel", Panel("HomePanel", canvas, -1200, FooterButton("HomeButton", footer, menu.ShowHome), HomePanel));
        var storeButton = FooterButton("StoreButton", footer, menu.ShowStore);
        var storePanel = Panel("StorePanel", canvas, 1200, storeButton, StorePanel);
        // The store component is only added inside StorePanel, the callback Panel runs.
        // GetComponent can find it only after Panel has returned.
        storePanel.GetComponent<StoreManager_CS>()._shopButton = storeButton;
        B.Set(menu, "_storePanel", storePanel);
        // ShowBossRush takes a bool, so a lambda passes false; the endless button can pass its
        // method directly.
        var bossButton = FooterButton("BossRushButton", footer, () => menu.ShowBossRush(false));
        bossButton.gameObject.AddComponent<BossRushFooterButton_CS>();
        // Panel's callback takes only the panel object. The lambda captures popups so that
        // BossRush.Panel gets both.
        B.Set(menu, "_bossPanel", Panel("BossRushPanel", canvas, -1200, bossButton, p => BossRush.Panel(p, popups)));
        var endlessButton = FooterButton("EndlessButton", footer, menu.ShowEndless);
        endlessButton.gameObject.AddComponent<EndlessFooterButton_CS>();
        B.Set(menu, "_endlessPanel", Panel("EndlessPanel", canvas, 1200, endlessButton, Endless.Panel));

        var slots = ChestPanel(canvas, menu, treasure, popups);
        B.Set(menu, "_chestPanel", slots.GetComponent<ChestPanel_CS>());
        // ChestSlotManager is a separate root object. Its only setting is the chest slot UI
        // controller returned by ChestPanel.
        B.Set(B.Go("ChestSlotManager").AddComponent<ChestSlot_Manager_CS>(), "_chestSLotUiController", slots);
        DailyRewards.Build(canvas, menu, popups);
        B.Set(menu, "_fbRequestsPanel", FacebookPanel.Panel(canvas, menu, popups));
        // The leaderboard button is created with no listener. Its handler is added below once the
        // LeaderboardButton_CS component exists.
        var leaderboard = B.Button("LeaderboardButton", canvas, null);
        var social = Popups.Popup<SocialPanel_CS>("SocialPanel", popups);
        // Both social buttons go under the social popup's content, not under the popup root.
        B.Button("LeaderboardsButton", B.Get(social, "_content") as Transform, social.OnLeaderboardButtonClick, "LEADERBOARDS");
        B.Button("AchievementsButton", B.Get(social, "_content") as Transform, social.OnAchievementsButtonClick, "ACHIEVEMENTS");
        var lb = leaderboard.gameObject.AddComponent<LeaderboardButton_CS>();
        leaderboard.onClick.AddListener(lb.OnButtonClick);
        B.Set(lb, "_panel", social);
        B.Set(lb, "_button", leaderboard);
        B.Set(lb, "_buttonImage", leaderboard.GetComponent<Image>());
        B.Set(menu, "_leaderbordButton", lb);

        Popups.Store(popups);
        // The start popup: once a session it stops time over the map until its close button.
        var startPopup = B.Ui("PumpItUpPopup", popups, typeof(CanvasGroup)).AddComponent<PumpItUpPopup_CS>();
        // The content transform is stored twice: in the public field and under the private name.
        startPopup.content = B.Ui("Content", startPopup.transform).transform;
        B.Set(startPopup, "_content", startPopup.content);
        B.Button("StoreLinkButton", startPopup.content, startPopup.OnButtonClick, "GET IT");
        B.Set(startPopup, "_button", B.Button("CloseButton", startPopup.content, startPopup.Close, "CLOSE"));
        B.Set(facebook, "_loginPanel", Popups.FacebookLogin(popups));
        B.Set(facebook, "_justInvitedPanel", Popups.Popup<PopupPanel_CS>("JustInvitedPanel", popups, "YOU ALREADY ASKED YOUR FRIENDS FOR THIS CHEST"));
        // The time debug panel's buttons each call one of its methods directly.
        // ClearPlayerPrefs_CS sits on the same object.
        var debug = B.Ui("DebugTimePanel", canvas, typeof(CanvasGroup)).AddComponent<DebugTimePanel>();
        B.Button("AddDay", debug.transform, debug.AddDay, "+1 DAY");
        B.Button("AddHours", debug.transform, debug.AddHours, "+1 HOUR");
        B.Button("AddMinutes", debug.transform, debug.AddMinutes, "+1 MIN");
        B.Button("Add18Minutes", debug.transform, debug.Add18Minutes, "+18 MIN");
        B.Button("Clear", debug.transform, debug.Clear, "CLEAR");
        var clearAll = B.Button("ClearAll", debug.transform, null, "CLEAR ALL");
        // ClearAll's component exists only after the button, so the button starts with no listener
        // and gets Delete afterwards.
        clearAll.onClick.AddListener(clearAll.gameObject.AddComponent<ClearAll_CS>().Delete);
        debug.gameObject.AddComponent<ClearPlayerPrefs_CS>();
        // The tall-screen layout of the menu's sections; the titles are art the scene would hold.
        var resize = menu.gameObject.AddComponent<StartMenuResizeTo_18_9_CS>();
        B.Set(resize, "_topBar", topBar.transform);
        // Every path here must match the hierarchy built above. Footer panels nest as
        // "Name/Content", because Panel puts Content right under them. The animated drop-down
        // panels nest as "Name/Panel/Content". Transform.Find returns null on any mismatch, so
        // renaming an object built above breaks its entry. This block also has to run after all of
        // those panels exist.
        B.Set(resize, "_levels", map.transform.Find("Scroll/Levels"));
        B.Set(resize, "_dailyRewardsContent", canvas.Find("DailyRewardPanel/Panel/Content"));
        B.Set(resize, "_chestRoomContent", canvas.Find("ChestPanel/Panel/Content"));
        B.Set(resize, "_facebookContent", canvas.Find("FBRequestsPanel/Panel/Content"));
        B.Set(resize, "_bossRushContent", canvas.Find("BossRushPanel/Content"));
        B.Set(resize, "_endlessContent", canvas.Find("EndlessPanel/Content"));
        B.Set(resize, "_storeContent", canvas.Find("StorePanel/Content"));
        B.Set(resize, "_homeContent", canvas.Find("HomePanel/Content"));
        B.Go("InterstitialShower", null, typeof(InterstitialShowerNew_CS));
        return menu;
    }

    /// <summary>
    /// Each footer button gets MyButton_CS and a footer component whose enabled colour is white and
    /// whose disabled colour is grey.
    /// </summary>
    private static FooterButton_CS FooterButton(string name, Transform footer, UnityEngine.Events.UnityAction onClick)
    {
        var b = B.Button(name, footer, onClick);
        b.gameObject.AddComponent<MyButton_CS>();
        var f = b.gameObject.AddComponent<FooterButton_CS>();
        B.Set(f, "_enabledColor", Color.white);
        B.Set(f, "_disabledColor", Color.grey);
        return f;
    }

    /// <summary>A side panel of the footer: it slides in from startX; its first child is the content.</summary>
    private static MainPanel_CS Panel(string name, Transform canvas, float startX, FooterButton_CS button, System.Action<GameObject> content)
    {
        // The panel's CanvasGroup is deactivated before any content is added.
        var go = B.Ui(name, canvas, typeof(CanvasGroup));
        var panel = go.AddComponent<MainPanel_CS>();
        panel._startXPos = startX;
        B.Set(panel, "_button", button);
        go.GetComponent<CanvasGroup>().DeactivateCanvas();
        // Content has to be created before the callback runs. HomePanel, StorePanel,
        // BossRush.Panel and Endless.Panel all take child 0 as their content.
        B.Ui("Content", go.transform);
        content(go);
        return panel;
    }

    private static GameObject MapPanel(Transform canvas, TreasureVideoController_CS treasure)
    {
        var go = B.Ui("Map", canvas);
        var map = go.AddComponent<MapController_CS>();
        // The sound and music buttons call into the same map controller that holds them.
        map.sfxButton = B.Button("SFXButton", go.transform, map.OnClickSounds);
        map.musicButton = B.Button("MusicButton", go.transform, map.OnClickMusic);
        map.scroll = B.Ui<ScrollRect>("Scroll", go.transform);
        var levels = B.Ui("Levels", map.scroll.transform).AddComponent<LevelsController_CS>();
        // The left and right chest markers use the same prefab.
        B.Set(levels, "_leftChestMapPrefab", Assets.ChestMap);
        B.Set(levels, "_rightChestMapPrefab", Assets.ChestMap);
        B.Set(levels, "_treasurePanel", treasure);
        levels.buttonsGlowAsset = Assets.Glow;
        // Levels are numbered from 1 up to Assets.Levels inclusive, so 3 levels give Level1 to
        // Level3 with idx 1 to 3. Each button is labelled with its number. With 0 levels the loop
        // builds no buttons.
        for (int i = 1; i <= Assets.Levels; i++)
        {
            var holder = B.Ui("Level" + i, levels.transform);
            var button = B.Button("LevelButton" + i, holder.transform, null, i.ToString());
            var lb = button.gameObject.AddComponent<LevelButton_CS>();
            lb.idx = i;
            button.onClick.AddListener(lb.OnButtonClick);
        }
        B.Set(map, "_levelsController", levels);
        var settings = B.Ui("Settings", go.transform).AddComponent<SettingsController_CS>();
        // The settings drawer is a RectTransform under Settings with its own CanvasGroup. The
        // button that toggles it sits on the map root, not inside the drawer.
        settings.settingsParent = B.Ui("SettingsDrawer", settings.transform, typeof(CanvasGroup)).GetComponent<RectTransform>();
        B.Button("SettingsButton", go.transform, settings.switchSettings);
        return go;
    }

    private static void HomePanel(GameObject panel)
    {
        var home = panel.AddComponent<HomePanel_CS>();
        // Child 0 is the Content object that Panel created before calling this method.
        var content = panel.transform.GetChild(0);
        B.Set(home, "_heroesButton", B.Button("HeroesButton", content, home.OpenHeroPopup, "HEROES"));
        B.Set(home, "_bulletsButton", B.Button("BulletsButton", content, home.OpenBulletsPopup, "BULLETS"));
        // The two companion buttons share one method: true opens the left companion and false the
        // right.
        B.Set(home, "_leftCompanionButon", B.Button("LeftCompanionButton", content, () => home.OpenCompanionsPopup(true), "LEFT COMPANION"));
        B.Set(home, "_rightCompanionButon", B.Button("RightCompanionButton", content, () => home.OpenCompanionsPopup(false), "RIGHT COMPANION"));
        B.Set(home, "_notSelectedColor", Color.grey);
    }

    private static void StorePanel(GameObject panel)
    {
        var store = panel.AddComponent<StoreManager_CS>();
        var content = panel.transform.GetChild(0);
        // The shop and the store parent are both the panel's content, so the items and the video
        // button below are its children.
        store.shop = content;
        store.StoreParent = content.gameObject;
        // Item makes a store button whose click goes to its own item. The buy type codes follow
        // the calls below: 0 for coins, 1 magnet, 2 double coins, 3 griffon, 4 shield, 5 refill
        // mana. idx only varies for the coin packs.
        StoreItem_CS Item(string name, string id, int buyType, int idx)
        {
            var button = B.Button(name, content, null);
            var item = button.gameObject.AddComponent<StoreItem_CS>();
            button.onClick.AddListener(item.buyClicked);
            item.id = id;
            item.buyType = buyType;
            item.idx = idx;
            item.priceText = B.Text("Price", button.transform);
            item.coinsAmount = B.Text("Amount", button.transform);
            return item;
        }
        // Three coin packs take product ids 0 to 2 from kProductID_Coins. The array must have at
        // least three entries, or this line throws.
        store.storeItems = Enumerable.Range(0, 3).Select(i => Item("Coins" + i, InAppManager_CS.kProductID_Coins[i], 0, i)).ToArray();
        store.magnet = Item("Magnet", InAppManager_CS.kProductID_Magnet, 1, 0);
        store.doubleCoins = Item("DoubleCoins", InAppManager_CS.kProductID_DoubleCoins, 2, 0);
        store.griffon = Item("Griffon", InAppManager_CS.kProductID_Griffin, 3, 0);
        store.shield = Item("Shield", InAppManager_CS.kProductID_Shield, 4, 0);
        store.refillMana = Item("RefillMana", InAppManager_CS.kProductID_RefillMana, 5, 0);
        store.videoButton = B.Button("VideoButton", content, store.videoClicked);
        store.videoRewardText = B.Text("Text", store.videoButton.transform);
        // Five copies of the same particle prefab share the single spawn point below.
        store.sblingPrefab = Enumerable.Repeat(Assets.ShopParticles, 5).ToArray();
        store.sblingSpawnPoints = new[] { B.Ui("SpawnPoint", content).transform };
        var restore = content.gameObject.AddComponent<InAppRestore_CS>();
        restore.buttonRestore = B.Button("RestoreButton", content, restore.Restore, "RESTORE").gameObject;
    }

    private static ChestSlotUIController_CS ChestPanel(Transform canvas, StartMenuManager_CS menu, TreasureVideoController_CS treasure, Transform popups)
    {
        // The chest panel's Animator is created with it, so Animate can attach its clip events
        // before the slots exist.
        var go = B.Ui("ChestPanel", canvas, typeof(Animator));
        var ui = go.AddComponent<ChestSlotUIController_CS>();
        var panel = go.AddComponent<ChestPanel_CS>();
        Animate(go.GetComponent<Animator>());
        // The inner Panel holds the CanvasGroup and starts deactivated. The chest button sits
        // outside it on the panel root.
        var inner = B.Ui("Panel", go.transform, typeof(CanvasGroup));
        inner.GetComponent<CanvasGroup>().DeactivateCanvas();
        var content = B.Ui("Content", inner.transform).transform;
        B.Set(panel, "_panel", inner.transform);
        var button = B.Button("ChestPanelButton", go.transform, menu.ShowChestPanel);
        button.gameObject.AddComponent<CanvasGroup>();
        B.Set(panel, "_chestButton", button.gameObject.AddComponent<ChestPanelButton_CS>());
        // Slots builds four slot buttons of one type, such as BronzeSlot0 to BronzeSlot3. The
        // three calls below give twelve slots, all under the same content.
        ChestSlot_UI_CS[] Slots(string type)
        {
            return Enumerable.Range(0, 4).Select(i =>
            {
                var b = B.Button(type + "Slot" + i, content, null);
                var slot = b.gameObject.AddComponent<ChestSlot_UI_CS>();
                b.onClick.AddListener(slot.OnClick);
                B.Set(slot, "_cardImage", b.GetComponent<Image>());
                B.Set(slot, "_timeRemainingText", B.Text("Time", b.transform));
                // Each slot has a TapToUnlock child with its own text, a remaining-time text and a
                // particle system.
                var tap = B.Ui("TapToUnlock", b.transform);
                B.Text("Text", tap.transform);
                B.Set(slot, "_tapToUnlock", tap);
                B.Go("Particles", b.transform, typeof(ParticleSystem));
                return slot;
            }).ToArray();
        }
        B.Set(ui, "_bronzeSlotsUI", Slots("Bronze"));
        B.Set(ui, "_silverSlotsUI", Slots("Silver"));
        B.Set(ui, "_goldSlotsUI", Slots("Gold"));
        B.Set(ui, "_popup", treasure);
        B.Set(ui, "_extraSlotPopup", Popups.ExtraChestSlot(popups));
        return ui;
    }

    /// <summary>The animation events a drop-down panel's clips raise: open, closed and the hit sound.</summary>
    public static void Animate(Animator animator)
    {
        animator.AddEvent("Show", true, "PlayHit");
        animator.AddEvent("Show", true, "SetOpen");
        animator.AddEvent("Show", false, "SetClosed");
    }
}
