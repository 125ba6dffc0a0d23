// The start menu's panels with mana (boss rush, endless), the daily rewards and the Facebook
// requests, as the Map scene holds them.
using System.Linq;
using DailyReward;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mana box builder is shared: boss rush and endless each call Box from their Fill method and
/// get a box of their own.
/// </summary>
public static class Mana
{
    /// <summary>The mana box: five regular icons, three extra ones and the refill countdown.</summary>
    public static ManaController_CS Box(Transform parent)
    {
        // The whole box is a button, and a tap on it goes to the mana controller.
        var go = B.Button("ManaBox", parent, null).gameObject;
        var mana = go.AddComponent<ManaController_CS>();
        go.GetComponent<Button>().onClick.AddListener(mana.OnClick);
        var regular = B.Ui("RegularMana", go.transform).AddComponent<RegularManaBox_CS>();
        // The regular icons are named Mana0 to Mana4 and the extra ones ExtraMana0 to ExtraMana2.
        // Their array order is their creation order.
        B.Set(regular, "_potions", Enumerable.Range(0, 5).Select(i => Icon("Mana" + i, regular.transform)).ToArray());
        var extra = B.Ui("ExtraMana", go.transform).AddComponent<ExtraManaBox_CS>();
        B.Set(extra, "_manaIcons", Enumerable.Range(0, 3).Select(i => Icon("ExtraMana" + i, extra.transform)).ToArray());
        B.Set(mana, "_regularManaBox", regular);
        B.Set(mana, "_extraManaBox", extra);
        B.Set(mana, "_nextMana", B.Text("NextMana", go.transform));
        // Both refill buttons start with no listener. Each gets its handler right after its
        // component is added to it.
        var add2 = B.Button("Add2ManaButton", go.transform, null, "+2");
        add2.onClick.AddListener(add2.gameObject.AddComponent<Add2ManaButton_CS>().OnButtonClicked);
        var fb = B.Button("FacebookRefillManaButton", go.transform, null, "ASK FRIENDS");
        fb.onClick.AddListener(fb.gameObject.AddComponent<FacebookRefillManaButton_CS>().OnButtonClicked);
        return mana;
    }

    /// <summary>A mana icon: its own image is the empty one, child 0 the full one, child 1 the lock.</summary>
    private static ManaIcon_CS Icon(string name, Transform parent)
    {
        // All three icon images are blank sprites named after their role. Empty and Full use
        // Image.Type.Filled, whose fillAmount can show part of an icon.
        var go = B.Ui(name, parent, typeof(Image));
        go.GetComponent<Image>().sprite = Sprite.Blank("ManaEmpty");
        go.GetComponent<Image>().type = Image.Type.Filled;
        // Full must be created before Lock so that the children keep the order the summary gives:
        // 0 full, 1 lock.
        var full = B.Ui<Image>("Full", go.transform);
        full.sprite = Sprite.Blank("ManaFull");
        full.type = Image.Type.Filled;
        B.Ui<Image>("Lock", go.transform).sprite = Sprite.Blank("Lock");
        return go.AddComponent<ManaIcon_CS>();
    }
}

public static class BossRush
{
    public static void Panel(GameObject panel, Transform popups)
    {
        var content = panel.transform.GetChild(0);
        var boss = panel.AddComponent<BossRushPanel_CS>();
        // Fill runs first because the fight button takes the mana controller that Fill creates for
        // this panel.
        Fill(boss, content);
        var fight = B.Button("FightButton", content, null, "FIGHT");
        fight.gameObject.AddComponent<MyButton_CS>();
        var fb = fight.gameObject.AddComponent<FightButton_CS>();
        fight.onClick.AddListener(fb.OnClick);
        B.Set(fb, "_manaController", B.Get(boss, "_manaController"));
        B.Ui("Title", content).AddComponent<BossRushTitle_CS>();
        // Find("Title") needs the Title object from the line above. Moving these two lines apart
        // or reordering them leaves the particles without a parent.
        B.Go("Particles", content.Find("Title"), typeof(ParticleSystem));
        // The new boss and claim popups go under the panel's content, not under the popups
        // container.
        Popups.Popup<NewBossPanel_CS>("NewBossPanel", content, "A NEW BOSS IS HERE");
        var claim = Popups.Popup<ClaimPanel_CS>("ClaimPanel", content, "REWARD");
        B.Set(claim, "_bossRushPanel", boss);
        B.Set(claim, "_claimButton", B.Button("ClaimButton", Popups.Content(claim), claim.OnButtonClick, "CLAIM"));
        B.Set(claim, "_moneyParticles", Assets.ShopParticles);
    }

    /// <summary>
    /// Filled returns a bar image with a blank sprite of the given name and Image.Type.Filled.
    /// </summary>
    private static Image Filled(string name, Transform parent, string sprite)
    {
        var bar = B.Ui<Image>(name, parent);
        bar.sprite = Sprite.Blank(sprite);
        bar.type = Image.Type.Filled;
        return bar;
    }

    /// <summary>The fields a boss rush panel shows, in the menu and in the fight scene.</summary>
    public static void Fill(BossRushPanel_CS boss, Transform content)
    {
        // Fill builds a new mana box under the given content each time it is called.
        B.Set(boss, "_manaController", Mana.Box(content));
        var energy = B.Ui("EnergyBar", content).AddComponent<BossRushEnergybar_CS>();
        B.Set(energy, "_bar", Filled("Bar", energy.transform, "EnergyBar"));
        B.Set(boss, "_energyBar", energy);
        var rewards = B.Ui("RewardsBar", content).AddComponent<BossRushRewardsBar_CS>();
        B.Set(rewards, "_bar", Filled("Bar", rewards.transform, "RewardsBar"));
        // The rewards bar gets six glow images, Glow0 to Glow5, all with the same blank sprite.
        B.Set(rewards, "_glows", Enumerable.Range(0, 6).Select(i => { var glow = B.Ui<Image>("Glow" + i, rewards.transform); glow.sprite = Sprite.Blank("Glow"); return glow; }).ToArray());
        B.Set(boss, "_rewardsBar", rewards);
        // The rank has its own Canvas and points at the rewards bar built just above, so it has to
        // come after it.
        var rank = B.Ui("Rank", content, typeof(Canvas)).AddComponent<Coccarda_CS>();
        B.Set(rank, "_reward", rewards);
        B.Go("Particles", rank.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        B.Set(boss, "_rank", rank);
    }
}

public static class Endless
{
    public static void Panel(GameObject panel)
    {
        // Child 0 is the Content that Panel created, as for the home and boss rush panels.
        var content = panel.transform.GetChild(0);
        var endless = panel.AddComponent<EndlessPanel_CS>();
        Fill(endless, content);
        var play = B.Button("PlayButton", content, endless.OnPlayButtonClick, "PLAY");
        B.Set(endless, "_playButton", play);
    }

    public static void Fill(EndlessPanel_CS endless, Transform content)
    {
        B.Set(endless, "_manaController", Mana.Box(content));
        // The endless panel keeps two score panels, one for mobile and one for PC, and both are
        // created under the same content.
        B.Set(endless, "_scorePanelMobile", B.Ui<ScorePanel_CS>("ScorePanel", content));
        B.Set(endless, "_scorePanelPC", B.Ui<ScorePanel_CS>("ScorePanelPC", content));
    }
}

public static class DailyRewards
{
    public static void Build(Transform canvas, StartMenuManager_CS menu, Transform popups)
    {
        var go = B.Ui("DailyRewardPanel", canvas, typeof(Animator));
        var gui = go.AddComponent<DR_GUIController_CS>();
        MapScene.Animate(go.GetComponent<Animator>());
        // The controller and the GUI each hold the other, and the start menu holds both. Any one
        // of them can reach the others.
        var controller = B.Go("DailyRewardController").AddComponent<DailyRewardController_CS>();
        B.Set(controller, "_dailyRewardJson", Assets.DailyRewardsJson);
        B.Set(controller, "_drGuiController", gui);
        B.Set(menu, "_dailyRewardsPanel", gui);
        B.Set(menu, "_drController", controller);
        B.Set(gui, "_drController", controller);
        B.Set(gui, "_startMenu", menu);
        // Index i matches reward type value i: five sprites and five particle systems per type.
        // For example, the particle object for type 0 is named after that enum member plus
        // "Particles".
        gui._typeImages = Enumerable.Range(0, 5).Select(i => Sprite.Blank(((DR_Reward_Type)i).ToString())).ToArray();
        gui._typeParticles = Enumerable.Range(0, 5).Select(i => B.Go<ParticleSystem>(((DR_Reward_Type)i) + "Particles", go.transform)).ToArray();
        var inner = B.Ui("Panel", go.transform, typeof(CanvasGroup));
        inner.GetComponent<CanvasGroup>().DeactivateCanvas();
        var content = B.Ui("Content", inner.transform).transform;
        B.Set(gui, "_panel", inner.transform);
        // The daily reward button is placed on the canvas, outside the drop-down panel, and opens
        // it with ShowDailyReward(false).
        B.Set(gui, "_drButton", B.Button("DailyRewardButton", canvas, () => menu.ShowDailyReward(false)));
        // Seven days, Day0 to Day6. Each day has its own recover video button whose click plays
        // that day's video.
        B.Set(gui, "_days", Enumerable.Range(0, 7).Select(i =>
        {
            var day = B.Ui("Day" + i, content, typeof(Image)).AddComponent<DR_Day_CS>();
            B.Set(day, "_cardImage", day.GetComponent<Image>());
            var video = B.Button("VideoButton", day.transform, null);
            B.Text("Text", video.transform, "RECOVER").gameObject.AddComponent<Outline>();
            var vb = video.gameObject.AddComponent<DR_VideoButton>();
            video.onClick.AddListener(vb.PlayVideo);
            B.Set(day, "_videoButton", vb);
            return day;
        }).ToArray());
        var keys = B.Ui("Keys", content).AddComponent<DR_KeysController_CS>();
        Image Key(string name) { var key = B.Ui<Image>(name, keys.transform); key.sprite = Sprite.Blank(name); return key; }
        // Six keys, Key0 to Key5, and the unlocked chest image, each with a blank sprite named
        // after its object.
        B.Set(keys, "_keys", Enumerable.Range(0, 6).Select(i => Key("Key" + i)).ToArray());
        B.Set(keys, "_unlockedChest", Key("UnlockedChest"));
        B.Set(gui, "_keyController", keys);
        // One tap-to-unlock popup is shared: the GUI controller and the big prize both get the
        // same instance.
        var tap = Popups.Popup<DR_TapToUnlockPopup_CS>("TapToUnlockPopup", popups, "WATCH A VIDEO TO HALVE THE TIME");
        B.Set(tap, "_videoButton", B.Button("VideoButton", Popups.Content(tap), tap.OnButtonClick, "WATCH VIDEO"));
        B.Set(gui, "_tapToUnlockPopup", tap);
        var big = B.Button("BigPrize", content, null);
        var prize = big.gameObject.AddComponent<DR_BigPrize_CS>();
        big.onClick.AddListener(prize.OnClick);
        B.Set(prize, "_tapToUnlockPopup", tap);
        B.Set(gui, "_bigPrize", prize);
        var bigPopup = Popups.Popup<DR_BigPricePopup_CS>("BigPrizePopup", popups, "BIG PRIZE");
        B.Button("ClaimButton", Popups.Content(bigPopup), bigPopup.OnClick, "CLAIM");
        B.Set(gui, "_bigPricePopup", bigPopup);
    }
}

public static class FacebookPanel
{
    public static FB_RequestsPanel_CS Panel(Transform canvas, StartMenuManager_CS menu, Transform popups)
    {
        var go = B.Ui("FBRequestsPanel", canvas, typeof(Animator));
        var panel = go.AddComponent<FB_RequestsPanel_CS>();
        MapScene.Animate(go.GetComponent<Animator>());
        var inner = B.Ui("Panel", go.transform, typeof(CanvasGroup));
        inner.GetComponent<CanvasGroup>().DeactivateCanvas();
        var content = B.Ui("Content", inner.transform).transform;
        B.Set(panel, "_panel", inner.transform);
        B.Set(panel, "_startMenu", menu);
        // The requests button is placed on the canvas outside the drop-down panel. Its indicator
        // holds a count text.
        var button = B.Button("FBRequestsButton", canvas, () => menu.ShowFBRequests(false));
        button.gameObject.AddComponent<CanvasGroup>();
        var indicator = B.Ui("Indicator", button.transform);
        B.Text("Count", indicator.transform);
        B.Set(button.gameObject.AddComponent<FB_PanelButton_CS>(), "_indicator", indicator);
        B.Set(panel, "_fbRequestsButton", button);
        var scroll = B.Ui<ScrollRect>("Scroll", content);
        B.Set(panel, "_scrollRect", scroll);
        // The vertical layout on the scroll orders its children by sibling order, so received
        // gifts come before friends' asks.
        B.Set(panel, "_verticalLayoutGroup", scroll.gameObject.AddComponent<VerticalLayoutGroup>());
        B.Set(panel, "_receivedKeyContent", B.Ui("ReceivedGifts", scroll.transform).transform);
        B.Set(panel, "_askKeyContent", B.Ui("FriendsAsks", scroll.transform).transform);
        var login = B.Ui("LoginContent", content);
        B.Button("LoginButton", login.transform, panel.OnLoginButtonClick, "LOG IN");
        B.Set(panel, "_loginContent", login.transform);
        B.Set(panel, "_fbLoginCoinDescription", B.Text("CoinDescription", login.transform, "LOG IN AND GET 1000 COINS"));
        B.Set(panel, "_fbLoginNOCoinDescription", B.Text("Description", login.transform, "LOG IN TO SEE YOUR FRIENDS' GIFTS"));
        // The four row prefabs are taken by position: 0 asked key, 1 received key, 2 asked mana, 3
        // received mana. GiftRows needs at least four entries.
        B.Set(panel, "_askedKeyRowPrefab", Assets.GiftRows[0]);
        B.Set(panel, "_receivedKeyRowPrefab", Assets.GiftRows[1]);
        B.Set(panel, "_askedManaRowPrefab", Assets.GiftRows[2]);
        B.Set(panel, "_receivedManaRowPrefab", Assets.GiftRows[3]);
        B.Set(panel, "_noRequestsText", B.Text("NoRequests", content));
        // The debug logout button gets its handler only after its Debug_FB_Logout_CS component is
        // added.
        var logout = B.Button("DebugLogout", content, null, "LOG OUT");
        logout.onClick.AddListener(logout.gameObject.AddComponent<Debug_FB_Logout_CS>().Logout);
        return panel;
    }
}
