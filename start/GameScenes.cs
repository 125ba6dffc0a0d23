// The play scenes: Game (a level), Endless and BossRush share the camera, the floor and roof, the
// player with its shield and magnet, the HUD and the pre-play panel; each adds its controller and
// panels. Loading holds Loading_CS.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the play scenes in code, object by object. Game, Endless and BossRush each call Common
/// for the shared camera, floor and roof, background, HUD, player, popups and start panel. Each
/// then adds its own controller, links it with B.Set, and ends with Finish. Finish runs B.Fill over
/// every scene root, and B.Fill only touches fields still empty, so every link set by hand must be
/// made before Finish or a blank placeholder takes its place. The Scene object carries the shared
/// pieces from Common to the mode builders, and Loading builds a single object without any fill.
/// </summary>
public static class GameScenes
{
    public static void Loading()
    {
        // Loading never calls Finish, so any Inspector field Loading_CS leaves empty stays empty.
        B.Go("Loading", null, typeof(Loading_CS));
    }

    public static void Game()
    {
        // With no type given, Common builds the player with Player_CS itself.
        var s = Common();
        // The controller sits on the LevelController child of the "Level" root, the same object
        // the other modes use.
        var level = s.World.AddComponent<InGameLevelController_CS>();
        Level(level, s);
        // The button goes into the start panel's container, so it shows and hides with the canvas
        // group linked as the start panel's _startPanel.
        B.Button("PlayButton", s.StartContent, level.Play, "PLAY");
        Finish(s);
    }

    public static void Endless()
    {
        // Player casts the added component to Player_CS, so this type must derive from it or the
        // cast throws.
        var s = Common(typeof(Player_Endless_CS));
        var level = s.World.AddComponent<EndlessLevelController_CS>();
        // Level takes an InGameLevelController_CS, so the endless controller gets the same shared
        // links as a plain level.
        Level(level, s);
        B.Button("PlayButton", s.StartContent, level.Play, "PLAY");
        B.Set(level, "_scoreText", B.Text("EndlessScore", s.Hud, "0"));
        B.Set(level, "_bestScoreText", B.Text("EndlessBest", s.Hud, "0"));
        // The clouds are a root of their own, outside "Level", and Finish still reaches them
        // through the scene roots.
        var clouds = B.Go("Clouds").AddComponent<Clouds_CS>();
        B.Set(level, "_clouds", clouds);
        B.Set(level, "_greatingsMessage", s.Greatings);
        B.Set(level, "_panelStart", s.PanelStart);
        var panel = B.Ui("EndlessPanel", s.Hud, typeof(CanvasGroup)).AddComponent<EndlessPanel_InGame_CS>();
        panel.GetComponent<CanvasGroup>().DeactivateCanvas();
        var content = B.Ui("Content", panel.transform).transform;
        B.Set(panel, "_content", content);
        B.Set(panel, "_endlessLevelController", level);
        // The global:: prefix is needed because this class has its own method named Endless, which
        // would otherwise hide the type of that name.
        global::Endless.Fill(panel, content);
        // The replay button is linked as the panel's _playButton, while the map button only reuses
        // the start panel's LoadMap handler.
        B.Set(panel, "_playButton", B.Button("ReplayButton", content, panel.OnPlayButtonClick, "REPLAY"));
        B.Button("MapButton", content, s.PanelStart.LoadMap, "MAP");
        B.Set(level, "_endlessPanel", panel);
        Finish(s);
    }

    public static void BossRush()
    {
        var s = Common(typeof(Player_BossRush_CS));
        // No Level call here, so this controller gets only the links set below, and Finish fills
        // the rest.
        var controller = s.World.AddComponent<BossRushGameController_CS>();
        B.Button("PlayButton", s.StartContent, controller.OnPlayButtonClick, "FIGHT");
        B.Set(controller, "_bgParallax", s.Background);
        B.Set(controller, "_panelStart", s.PanelStart);
        B.Set(controller, "_bossAlert", s.BossAlert);
        var timer = B.Ui("BossRushTimer", s.Hud).AddComponent<BossRushTimer_CS>();
        B.Set(timer, "_timer", B.Text("Timer", timer.transform));
        B.Set(timer, "_timeElapsed", B.Text("TimeElapsed", timer.transform, "TIME ELAPSED"));
        B.Set(controller, "_timer", timer);
        // This looks up the resize component that Common adds to the HUD, so it must run after
        // Common returns.
        B.Set(s.Hud.GetComponent<InGameResizeTo_18_9_CS>(), "_timerBossRush", timer.transform);
        B.Set(controller, "_bossDamage", B.Text("BossDamage", s.Hud, "0"));
        var panel = B.Ui("BossRushPanel", s.Hud, typeof(CanvasGroup)).AddComponent<BossRushPanel_InGame_CS>();
        var content = B.Ui("Content", panel.transform).transform;
        B.Set(panel, "_content", content);
        // As in Endless, global:: keeps the method named BossRush from hiding the type.
        global::BossRush.Fill(panel, content);
        var fight = B.Button("FightButton", content, null, "RETRY");
        var fb = fight.gameObject.AddComponent<FightButton_InGame_CS>();
        fight.onClick.AddListener(fb.OnClick);
        // B.Get reads fields that BossRush.Fill set on the panel, so it must come after that call.
        // A misspelled name throws MissingFieldException. A field still null is copied as null,
        // and Finish then gives the button its own placeholder child instead of the panel's
        // object.
        B.Set(fb, "_manaController", B.Get(panel, "_manaController"));
        B.Set(fb, "_rewardBar", B.Get(panel, "_rewardsBar"));
        B.Set(fb, "_coccarda", B.Get(panel, "_rank"));
        var close = B.Button("MapButton", content, panel.ToMap, "MAP");
        B.Set(panel, "_closeButton", close);
        // The close button's lock component is pointed at the same rewards bar and rank as the
        // retry button.
        var closeLock = close.gameObject.AddComponent<DailyReward.BossRush_PanelCLoseButton_CS>();
        B.Set(closeLock, "_rewardBar", B.Get(panel, "_rewardsBar"));
        B.Set(closeLock, "_coccarda", B.Get(panel, "_rank"));
        var claim = Popups.Popup<ClaimPanel_CS>("ClaimPanel", content, "REWARD");
        B.Set(claim, "_bossRushPanel", panel);
        B.Set(claim, "_claimButton", B.Button("ClaimButton", Popups.Content(claim), claim.OnButtonClick, "CLAIM"));
        B.Set(claim, "_moneyParticles", Assets.ShopParticles);
        B.Ui("MonyeParticlesContainer", s.Hud);
        B.Set(controller, "_bossRushPanel", panel);
        Finish(s);
    }

    /// <summary>
    /// Common fills every field except StartContent, which PanelStart sets while Common runs.
    /// </summary>
    private sealed class Scene
    {
        public GameObject World, Camera;
        public Transform Hud, StartContent;
        public Player_CS Player;
        public PanelStartController_CS PanelStart;
        public BgParallax_CS Background;
        public BossAlert_CS BossAlert;
        public GreatingsMessage_CS Greatings;
        public ComboManager_CS Combo;
        public ContinuePanel_CS Continue;
        public PausePanel_CS Pause;
    }

    private static Scene Common(System.Type player = null)
    {
        var s = new Scene();
        // At z = -10 the camera looks at the z = 0 plane, where the world objects are placed.
        s.Camera = B.Go("Main Camera", null, typeof(Camera), typeof(Camera_CS));
        s.Camera.tag = "MainCamera";
        s.Camera.transform.position = new Vector3(0, 0, -10);
        var camera = s.Camera.GetComponent<Camera>();
        // In orthographic mode this is the half-height: the view spans y -5.4 to 5.4. The floor at
        // -6.6 then lies 1.2 below the bottom edge and the roof at 7.2 lies 1.8 above the top.
        camera.orthographicSize = 5.4f;
        var root = B.Go("Level");
        // World is the object each mode adds its controller to.
        s.World = B.Go("LevelController", root.transform);
        Edge("Floor", -6.6f);
        Edge("Roof", 7.2f);
        s.Background = B.Go("Background", null, typeof(MeshRenderer)).AddComponent<BgParallax_CS>();
        s.Hud = B.Ui("HUD", null, typeof(Canvas)).transform;
        B.Text("CoinsText", s.Hud, "0");
        // The name must stay "scoreText", since the combo manager's score is found with Find by
        // that exact name.
        B.Text("scoreText", s.Hud, "score 0");
        B.Text("BestScore", s.Hud).gameObject.AddComponent<BestScore_CS>();
        B.Go("EndLevelCoins").AddComponent<EndLevelCoins_CS>();
        var air = B.Go("BossAir").AddComponent<BossAir_CS>();
        // The container starts inactive.
        air.container = B.Go("Container", air.transform, typeof(AudioSource));
        air.container.SetActive(false);
        // All three thunders point at the same clip.
        air.thunders = new[] { Assets.Thunder, Assets.Thunder, Assets.Thunder };

        s.BossAlert = B.Ui("BossAlert", s.Hud, typeof(CanvasGroup)).AddComponent<BossAlert_CS>();
        B.Set(s.BossAlert, "_leftImage", B.Ui<RawImage>("Left", s.BossAlert.transform));
        B.Set(s.BossAlert, "_rightImage", B.Ui<RawImage>("Right", s.BossAlert.transform));
        s.Greatings = B.Ui("GreatingsMessage", s.Hud).AddComponent<GreatingsMessage_CS>();
        B.Ui<Image>("Image", s.Greatings.transform);
        // The female and male clips are built from these sprites in the same order, so index i
        // matches across all three arrays, e.g. 0 is Great, FemaleGreat and MaleGreat.
        s.Greatings.messageSprites = new[] { Sprite.Blank("Great"), Sprite.Blank("Awesome"), Sprite.Blank("Amazing") };
        s.Greatings.femaleSoundEffects = s.Greatings.messageSprites.Select(m => AudioClip.Blank("Female" + m.name)).ToArray();
        s.Greatings.maleSoundEffects = s.Greatings.messageSprites.Select(m => AudioClip.Blank("Male" + m.name)).ToArray();
        var messages = B.Ui("InGameMessage", s.Hud).AddComponent<InGameMessageManager_CS>();
        // Box is the first child of the message manager, which is why both rows below use
        // GetChild(0); adding a child before it would move the rows.
        B.Ui("Box", messages.transform, typeof(CanvasGroup)).AddComponent<InGameBox_CS>();
        B.Set(messages, "_firstRow", B.Text("FirstRow", messages.transform.GetChild(0)));
        B.Set(messages, "_secondRow", B.Text("SecondRow", messages.transform.GetChild(0)));

        var griffonButton = B.Button("GriffonInvokeButton", s.Hud, null, "GRIFFIN");
        griffonButton.transform.localPosition = new Vector3(950, 400, 0);
        var invoke = griffonButton.gameObject.AddComponent<GriffonInvokeButton_CS>();
        // The listener is added after the component exists, since B.Button got no handler.
        griffonButton.onClick.AddListener(invoke.OnClick);
        var griffon = B.Go("GriffonManager").AddComponent<GriffonManager_CS>();
        // The meter's name "GriffonMeter" is later looked up by Find for the resize layout.
        B.Set(griffon, "_meter", B.Ui<Image>("GriffonMeter", s.Hud));
        B.Set(griffon, "_button", invoke);
        B.Set(griffon, "_griffonPrefab", Assets.Griffon);

        // The player is built after the griffon button so its griffonButton link can be set.
        s.Player = Player(player ?? typeof(Player_CS), camera, messages, invoke);
        s.Combo = B.Ui("Combo", s.Hud).AddComponent<ComboManager_CS>();
        s.Combo.player = s.Player;
        s.Combo.greatingMessages = s.Greatings;
        s.Combo.score = s.Hud.Find("scoreText");
        B.Ui("ComboBox", s.Combo.transform, typeof(CanvasGroup)).AddComponent<ComboBoxController_CS>();
        var powerups = B.Ui("ActivePowerups", s.Hud).AddComponent<ActivePowerupsController_CS>();
        B.Set(powerups, "_magnetIcon", B.Ui<PowerupIconTimer_CS>("MagnetIcon", powerups.transform));
        B.Set(powerups, "_doubleBullets", B.Ui<PowerupIconTimer_CS>("DoubleBulletsIcon", powerups.transform));
        B.Set(powerups, "_shieldIcon", B.Ui<PowerupIcon_CS>("ShieldIcon", powerups.transform));

        // The pause popup comes after the player and combo, near the end of the HUD's children.
        s.Pause = Popups.Popup<PausePanel_CS>("PausePanel", s.Hud, "PAUSE");
        // The countdown's text stands on the HUD, so it shows once the panel has closed.
        B.Set(s.Pause, "_timer", B.Text("PauseTimer", s.Hud));
        B.Button("ReturnButton", Popups.Content(s.Pause), s.Pause.OnReturnClick, "RESUME");
        B.Button("MapButton", Popups.Content(s.Pause), s.Pause.ToMap, "MAP");
        var pauseHolder = B.Ui("PauseHolder", s.Hud);
        // The pause button sits in PauseHolder, which the resize layout moves as one block.
        var pause = B.Button("PauseButton", pauseHolder.transform, null, "II");
        var pb = pause.gameObject.AddComponent<PauseButton_CS>();
        pause.onClick.AddListener(pb.OnClick);
        B.Set(pb, "_buttonImage", pause.GetComponent<Image>());
        B.Set(pb, "_pausePanel", s.Pause);
        s.Continue = Popups.Popup<ContinuePanel_CS>("ContinuePanel", s.Hud, "CONTINUE?");
        B.Set(s.Continue, "_continueVideoButton", B.Button("VideoButton", Popups.Content(s.Continue), s.Continue.OnVideoButtonClick, "WATCH VIDEO"));

        var end = B.Ui("PanelEnd", s.Hud, typeof(CanvasGroup)).AddComponent<PanelEndController_CS>();
        // The end panel's canvas is deactivated before its content is added.
        end.GetComponent<CanvasGroup>().DeactivateCanvas();
        end.content = B.Ui("Content", end.transform);
        end.panelTitle = B.Text("Title", end.content.transform);
        end.title = B.Text("Subtitle", end.content.transform);
        end.score = B.Text("Score", end.content.transform);
        end.coins = B.Text("Coins", end.content.transform);
        end.recordText = B.Text("Record", end.content.transform);
        end.videoButton = B.Button("VideoButton", end.content.transform, end.VideoCoinsMultiplier, "COINS X2");
        end.mapButton = B.Button("MapButton", end.content.transform, end.ToMap, "MAP");
        // B.Button added a "Text" child for the label, and the button object has no Text of its
        // own, so this finds that label.
        end.retryButtonText = B.Button("RestartButton", end.content.transform, end.Restart, "RETRY").GetComponentInChildren<Text>();

        // PanelStart also sets s.StartContent, which the mode builders use after Common returns.
        s.PanelStart = PanelStart(s);
        // The tall-screen layout of the HUD.
        var resize = s.Hud.gameObject.AddComponent<InGameResizeTo_18_9_CS>();
        B.Set(resize, "_panelStart", s.PanelStart.transform);
        B.Set(resize, "_panelEnd", end.transform);
        B.Set(resize, "_activePowerUps", powerups.transform);
        B.Set(resize, "_griffinIndicator", s.Hud.Find("GriffonMeter"));
        B.Set(resize, "_pause_coins", pauseHolder.transform);
        // The level field and wave buttons are plain HUD objects, and the "type LevelField" and
        // "tap" commands can reach them by name.
        var waves = B.Ui("WaveSelector", s.Hud).AddComponent<WaveSelector>();
        B.Ui<InputField>("LevelField", waves.transform);
        B.Button("CoinsButton", waves.transform, waves.Coins, "+COINS");
        B.Button("SetLevelButton", waves.transform, waves.SetLevel, "SET LEVEL");
        B.Button("NextWaveButton", waves.transform, waves.NextWave, "WAVE +");
        B.Button("PrevWaveButton", waves.transform, waves.PrevWave, "WAVE -");
        B.Ui<MultipliersDEBUG_CS>("Multipliers", s.Hud);
        // This is set only now because the start panel is built after the player.
        s.Player.panelStart = s.PanelStart.gameObject;
        B.Go("InterstitialShower", null, typeof(InterstitialShowerNew_CS));
        return s;
    }

    private static void Level(InGameLevelController_CS level, Scene s)
    {
        level.mainCamera = s.Camera.GetComponent<Camera>();
        level.comboManager = s.Combo;
        level.chest = Assets.Chest;
        B.Set(level, "_bossAlert", s.BossAlert);
        B.Set(level, "_bigEnemy", Assets.BigEnemy);
        B.Set(level, "_continuePanel", s.Continue);
        B.Set(level, "_pausePanel", s.Pause);
    }

    /// <summary>A collider across the screen on the Floor or Roof layer.</summary>
    private static void Edge(string layer, float y)
    {
        // The object's name doubles as its layer name, so only "Floor" and "Roof" match layers.
        var edge = B.Go(layer);
        edge.layer = LayerMask.NameToLayer(layer);
        edge.transform.position = new Vector3(0, y, 0);
        // A box 40 wide and 1 high, centred at x = 0, so the floor covers x -20 to 20 and y -7.1
        // to -6.1. It is a trigger, so it reports overlaps without stopping bodies.
        edge.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        edge.GetComponent<BoxCollider2D>().isTrigger = true;
    }

    private static Player_CS Player(System.Type type, Camera camera, InGameMessageManager_CS messages, GriffonInvokeButton_CS griffon)
    {
        var go = B.Go("Player");
        go.layer = LayerMask.NameToLayer("Player");
        // The player starts at y = -3, inside the visible band.
        go.transform.position = new Vector3(0, -3, 0);
        go.AddComponent<CircleCollider2D>().radius = 0.35f;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        // The kinematic body lets the trigger collider report contacts without the player being
        // pushed by physics.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<PowerupManager_CS>();
        // Adding by type lets each mode pick its player subclass, and the cast gives the shared
        // Player_CS fields below.
        var player = (Player_CS)go.AddComponent(type);
        player.gameCamera = camera;
        player.playerExplosion = Assets.PlayerExplosion;
        player.inGameMessageMenager = messages;
        player.griffonButton = griffon;
        B.Set(player, "_companion_1_SpawnPoint", B.Go("Companion1", go.transform).transform);
        B.Set(player, "_companion_2_SpawnPoint", B.Go("Companion2", go.transform).transform);
        // The spawn points are found again by name and mirrored, 0.8 to each side and 0.2 below
        // the player.
        go.transform.Find("Companion1").localPosition = new Vector3(-0.8f, -0.2f, 0);
        go.transform.Find("Companion2").localPosition = new Vector3(0.8f, -0.2f, 0);
        player.magnetEffect = B.Go("MagnetEffect", go.transform);
        player.magnetFieldEffect = B.Go<SpriteRenderer>("MagnetField", player.magnetEffect.transform);
        // Only the first field gets a named blank sprite, so the screen dump lists MagnetField
        // while MagnetField2 has no sprite to show.
        player.magnetFieldEffect.sprite = Sprite.Blank("MagnetField");
        player.maghetFieldEffect_2 = B.Go<SpriteRenderer>("MagnetField2", player.magnetEffect.transform);
        // The whole magnet effect starts inactive.
        player.magnetEffect.SetActive(false);
        // If Shield_CS has an empty Animator field, B.Fill gives it this Animator rather than a
        // child, since it reuses a body, collider, animator or audio source the object has.
        var shield = B.Go("Shield", go.transform, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D));
        shield.GetComponent<SpriteRenderer>().sprite = Sprite.Blank("Shield");
        shield.layer = LayerMask.NameToLayer("Shield");
        // At 0.7 the shield's radius is twice the player's 0.35.
        shield.GetComponent<CircleCollider2D>().radius = 0.7f;
        shield.GetComponent<CircleCollider2D>().isTrigger = true;
        player.shield = shield.AddComponent<Shield_CS>();
        // The explosion is the player's child, not the shield's, so it stays outside the inactive
        // shield's subtree.
        B.Set(player.shield, "_explosionParticles", B.Go<ParticleSystem>("Explosion", go.transform));
        B.Go("Reflex", shield.transform, typeof(ParticleSystem));
        shield.SetActive(false);
        // EndFog carries an AudioSource, so an empty AudioSource field on EndFog_CS would be given
        // this one by B.Fill.
        player.endFog = B.Go("EndFog", go.transform, typeof(AudioSource), typeof(EndFog_CS));
        player.endFog.SetActive(false);
        return player;
    }

    private static PanelStartController_CS PanelStart(Scene s)
    {
        var go = B.Ui("PanelStart", s.Hud);
        var start = go.AddComponent<PanelStartController_CS>();
        // The container holds the start buttons, and its CanvasGroup is what the controller gets
        // as _startPanel.
        start.container = B.Ui("Container", go.transform, typeof(CanvasGroup));
        B.Set(start, "_startPanel", start.container.GetComponent<CanvasGroup>());
        s.StartContent = start.container.transform;
        start.oldToPlayText = B.Text("TapToPlay", go.transform, "TAP PLAY").gameObject;
        B.Set(start, "_defaultButton", B.Button("BulletsButton", s.StartContent, start.OpenBulletsUpgrade, "BULLETS"));
        B.Button("HeroesButton", s.StartContent, start.OpenHeroesUpgrades, "HEROES");
        B.Button("CompanionsButton", s.StartContent, start.OpenCompanionSelector, "COMPANIONS");
        B.Button("MapButton", s.StartContent, start.LoadMap, "MAP");
        var selector = Popups.Popup<CompanionSelectionPanel_CS>("CompanionSelectionPanel", go.transform);
        // The lambdas pass true for the left companion and false for the right.
        B.Button("LeftCompanion", Popups.Content(selector), () => start.OpenCompanionUpgrades(true), "LEFT");
        B.Button("RightCompanion", Popups.Content(selector), () => start.OpenCompanionUpgrades(false), "RIGHT");
        B.Button("BackButton", Popups.Content(selector), start.CloseCompanionSelector, "BACK");
        B.Set(start, "_companionSelectorPanel", selector);
        VideoButton<MagnetVideoButton_CS, MagnetButtonTimer_CS>("MagnetVideoButton", s.StartContent);
        VideoButton<ShieldVideoButton_CS, ShieldButtonTimer_CS>("ShieldVideoButton", s.StartContent);
        VideoButton<GriffonVideoButton_CS, GriffonButtonTimer_CS>("GriffonVideoButton", s.StartContent);
        return start;
    }

    /// <summary>A power-up video button with its cooldown timer button as a child.</summary>
    private static void VideoButton<TButton, TTimer>(string name, Transform parent) where TButton : PowerupVideoButton_CS where TTimer : PowerupTimer_CS
    {
        // With no label, no Text child is made, so the button shows only its image.
        var button = B.Button(name, parent, null);
        var video = button.gameObject.AddComponent<TButton>();
        button.onClick.AddListener(video.OnVideoButtonClick);
        // An empty label still creates a Text child, but the screen dump skips texts that are
        // empty.
        var timerButton = B.Button("Timer", button.transform, null, "");
        var timer = timerButton.gameObject.AddComponent<TTimer>();
        timerButton.onClick.AddListener(timer.OnClick);
    }

    private static void Finish(Scene s)
    {
        // Every scene root is filled, including objects outside "Level" and the HUD such as
        // BossAir and the interstitial shower.
        B.Fill(Engine.SceneRoots());
    }
}
