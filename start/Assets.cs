// The start's assets: the data assets read from src/Resources and filled with the prefabs the
// editor would have linked, the prefabs built in code (art is blank), and the resources the game
// loads by path.
using System;
using System.Linq;
using DailyReward;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load must run before anything reads these fields. It fills the loaded data assets in place and
/// builds each prefab through P, in an order where later builders read what earlier ones produced.
/// </summary>
public static class Assets
{
    public const int Worlds = 2;
    /// <summary>
    /// Six levels per world, so 12 levels and 12 bosses.
    /// </summary>
    public const int Levels = Worlds * 6;
    /// <summary>
    /// Bullet levels 0 to 99, each with its own wave.
    /// </summary>
    public const int BulletLevels = 100;

    public static GameConfig_ScriptableObject Config;
    public static Resources_ScriptableObject ResourcesData;
    public static BossRushConfig_SriptableObject BossRushConfig;
    public static Heroes_ScriptableObject HeroResources;
    public static Companions_ScriptableObject_CS Companions;
    public static GlowMaterialScriplatble_CS Glow;
    public static TextAsset HeroesJson, DailyRewardsJson;
    public static GameObject PlayerExplosion, Griffon, Thunder, Effect, ShopParticles;
    public static BigEnemy_CS BigEnemy;
    public static PowerupChest_CS Chest;
    public static ChestMap_CS ChestMap;
    public static FB_GiftRow_CS[] GiftRows;

    public static void Load()
    {
        Config = Resources.Load<GameConfig_ScriptableObject>("GameConfig");
        BossRushConfig = Resources.Load<BossRushConfig_SriptableObject>("BossRushConfig");
        HeroResources = Resources.Load<Heroes_ScriptableObject>("Heroes_ScriptableObject");
        Companions = Resources.Load<Companions_ScriptableObject_CS>("Companions_ScriptableObject_CS");
        Glow = Resources.Load<GlowMaterialScriplatble_CS>("CloseButtonGlow");
        HeroesJson = Resources.Load<TextAsset>("Heroes");
        DailyRewardsJson = Resources.Load<TextAsset>("DailyRewards");
        // The glow asset's material is replaced with one that has no shader, named Glow.
        Glow.material = new Material((Shader)null) { name = "Glow" };

        // Effect comes first, because bullets, coins, powerups, the chest and bosses all use it as
        // their explosion.
        Effect = P(null, () => Particles("Effect", 1f));
        PlayerExplosion = P(null, () => { var g = Particles("PlayerExplosion", 2f); g.AddComponent<PlayerExplosionotation_CS>(); return g; });
        P("BossHitParticle", () =>
        {
            var g = B.Go("BossHitParticle");
            B.Set(g.AddComponent<BossHitParticle_CS>(), "_particleSystem", B.Go<ParticleSystem>("Particles", g.transform));
            return g;
        });
        P("ManaEffect", () => B.Go("ManaEffect", null, typeof(ParticleSystem)));
        P("MeteorWarning", () =>
        {
            var g = B.Go("MeteorWarning");
            var w = g.AddComponent<MeteorWarning_CS>();
            B.Set(w, "_warningLine", B.Go<SpriteRenderer>("WarningLine", g.transform));
            B.Set(w, "_warningGlow", B.Go<SpriteRenderer>("WarningGlow", g.transform));
            return g;
        });
        ShopParticles = P(G_CS.PARTICLES_MONEY, MoneyParticles);
        // The close button sprite is registered under "rb_close" as a blank sprite.
        Engine.RegisterResource("rb_close", Sprite.Blank("rb_close"));

        ResourcesData = ScriptableObject.CreateInstance<Resources_ScriptableObject>();
        ResourcesData.name = "Resources";
        // Bullets 0 to 4 deal damage 1 to 5; they are stored before the waves because BulletWave
        // reads ResourcesData.bullets.
        ResourcesData.bullets = Enumerable.Range(0, 5).Select(i => Bullet("Bullet" + i, 1 + i)).ToArray();
        ResourcesData.bulletWaves = Enumerable.Range(0, BulletLevels).Select(BulletWave).ToArray();
        // Five blank sprites per chest tier, such as BronzeChest0 to BronzeChest4; ChestMap below
        // takes these arrays.
        ResourcesData._bronzeChests = Sprites("BronzeChest", 5);
        ResourcesData._silverChests = Sprites("SilverChest", 5);
        ResourcesData._goldChests = Sprites("GoldChest", 5);
        ResourcesData.moneyParticles = ParticlesPrefab("MoneyParticles");
        ResourcesData.moneyParticlesUnscaledTime = ParticlesPrefab("MoneyParticlesUnscaled");
        ResourcesData.magnetParticles = ParticlesPrefab("MagnetParticles");
        ResourcesData.griffinParticles = ParticlesPrefab("GriffinParticles");
        ResourcesData.shieldParticles = ParticlesPrefab("ShieldParticles");
        ResourcesData.manaParticles = ParticlesPrefab("ManaParticles");

        // One material per world: World1 and World2.
        Config.worlds = Enumerable.Range(1, Worlds).Select(i => new Material((Shader)null) { name = "World" + i }).ToArray();
        // One coin per CointType value, in enum order; Boss later takes the first two.
        Config.coins = Enum.GetValues(typeof(CointType)).Cast<CointType>().Select(t => Coin(t)).ToArray();
        Config.powerups = Enum.GetValues(typeof(PowerupTypes)).Cast<PowerupTypes>().Select(Powerup).ToArray();
        Config.enemyExplosion = P(null, () => { var g = B.Go("EnemyExplosion", null, typeof(AutoDestroy_CS)); g.GetComponent<AutoDestroy_CS>().destroyTime = 1; B.Go("Particles", g.transform, typeof(ParticleSystemRenderer)); return g; });
        // Enemy i has life 2+2i, score 10(i+1) and drops 1+i%3 coins: enemy 3 has life 8, score 40
        // and 1 coin.
        Config.enemies = Enumerable.Range(0, 8).Select(i => Enemy<Enemy_1_CS>("Enemy" + i, 2 + i * 2, 10 * (i + 1), 1 + i % 3)).ToArray();
        // Two meteors and one bomb per world.
        Config.meteors = Enumerable.Range(0, Worlds * 2).Select(i => Meteor("Meteor" + i)).ToArray();
        Config.bombs = Enumerable.Range(0, Worlds).Select(i => Bomb("Bomb" + i)).ToArray();
        Config.bossAttaks = new BossAttack_CS[] { Attack<BossAttack0_CS>(), Attack<BossAttack1_CS>(), Attack<BossAttack2_CS>(), Attack<BossAttack3_CS>() };
        // Bosses are built after the coins, since Boss reads Config.coins[0] and [1].
        Config.bosses = Enumerable.Range(1, Levels).Select(Boss).ToArray();
        // Registered as "Bosses/Boss01" to "Bosses/Boss12": the "00" format pads the number to two
        // digits.
        for (int i = 0; i < Config.bosses.Length; i++) Engine.RegisterResource("Bosses/Boss" + (i + 1).ToString("00"), Config.bosses[i].gameObject);
        BigEnemy = Enemy<BigEnemy_CS>("BigEnemy", 10, 100, 3);
        // The boss rush uses the same powerup prefabs as the levels.
        BossRushConfig.powerups = Config.powerups;

        // Thunder's destroyTime is 0.3.
        Thunder = P(null, () => { var g = B.Go("Thunder", null, typeof(SpriteRenderer), typeof(AutoDestroy_CS)); g.GetComponent<AutoDestroy_CS>().destroyTime = 0.3f; return g; });
        Griffon = P(null, () => Body("Griffon", "Griffon", new Vector2(6, 1.5f), true));
        // The chest is a kinematic body on the Default layer, with its sprite child and Effect
        // wired into PowerupChest_CS.
        Chest = P(null, () =>
        {
            var g = Body("PowerupChest", "Default", new Vector2(0.8f, 0.8f), true);
            var c = g.AddComponent<PowerupChest_CS>();
            c.sprite = g.GetComponentInChildren<SpriteRenderer>();
            c.explosion = Effect;
            return g;
        }).GetComponent<PowerupChest_CS>();

        // Each hero record gets blank preview and locked sprites and its own player prefab; the
        // array is rebuilt from the records Select returns.
        HeroResources.heroesResources = HeroResources.heroesResources.Select(r =>
        {
            r.prewieImage = Sprite.Blank("Hero" + r.id);
            r.lockedImage = Sprite.Blank("HeroLocked" + r.id);
            r.playerPrefab = P(null, () => Hero(r.id));
            return r;
        }).ToArray();
        foreach (var c in Companions.companions)
        {
            B.Set(c, "_previewImage", Sprite.Blank("Companion" + c.Id));
            B.Set(c, "_lockedImage", Sprite.Blank("CompanionLocked" + c.Id));
            B.Set(c, "_inGameImage", Sprite.Blank("CompanionInGame" + c.Id));
            // One prefab serves both as the in-game and the preview prefab; its sprite is the
            // in-game image set on the companion just above.
            var prefab = P(null, () => { var g = B.Go("Companion" + c.Id, null, typeof(SpriteRenderer), typeof(CompanionsScaleController_CS)); g.GetComponent<SpriteRenderer>().sprite = c.InGameImage; return g; });
            B.Set(c, "_prefab", prefab);
            B.Set(c, "_previewPrefab", prefab);
        }

        // The chest map is a UI button whose click calls ChestMap_CS.OnClick, with the three chest
        // sprite sets and a Multiplier child that holds a text.
        ChestMap = P(null, () =>
        {
            var g = B.Ui("ChestMap", null, typeof(Image), typeof(Button));
            var map = g.AddComponent<ChestMap_CS>();
            g.GetComponent<Button>().onClick.AddListener(map.OnClick);
            B.Set(map, "_chestImage", g.GetComponent<Image>());
            B.Set(map, "_bronzeSprites", ResourcesData._bronzeChests);
            B.Set(map, "_silverChestsSprites", ResourcesData._silverChests);
            B.Set(map, "_goldChestsSprites", ResourcesData._goldChests);
            var multiplier = B.Ui("Multiplier", g.transform);
            B.Text("Text", multiplier.transform);
            B.Set(map, "_multipler", multiplier);
            return g;
        }).GetComponent<ChestMap_CS>();
        // The four row kinds, in order: asked key, received key, asked mana, received mana; each
        // button label names its action.
        GiftRows = new FB_GiftRow_CS[] { GiftRow<FB_AskedKeyRow_CS>("SEND KEY"), GiftRow<FB_ReceivedKeyRow_CS>("USE KEY"), GiftRow<FB_AskedManaRow_CS>("SEND MANA"), GiftRow<FB_ReceivedManaRow_CS>("USE MANA") };
    }

    /// <summary>A prefab, its empty Inspector fields given placeholders as in the editor.</summary>
    private static GameObject P(string resourcePath, Func<GameObject> build)
    {
        // Fill runs on the finished object, after the builder has set its own fields.
        return Engine.Prefab(resourcePath, () => { var g = build(); B.Fill(g); return g; });
    }

    private static Sprite[] Sprites(string name, int n) { return Enumerable.Range(0, n).Select(i => Sprite.Blank(name + i)).ToArray(); }

    private static GameObject Particles(string name, float life)
    {
        var g = B.Go(name, null, typeof(ParticleSystem), typeof(AutoDestroy_CS));
        // destroyTime is the given life: 1 for Effect, 2 for PlayerExplosion.
        g.GetComponent<AutoDestroy_CS>().destroyTime = life;
        return g;
    }

    private static ParticleSystem ParticlesPrefab(string name) { return P(null, () => B.Go(name, null, typeof(ParticleSystem))).GetComponent<ParticleSystem>(); }

    private static GameObject MoneyParticles()
    {
        var g = B.Ui("Money_Particles", null);
        var p = g.AddComponent<MoneyParticles_CS>();
        var item = B.Ui("Coin", g.transform, typeof(Image), typeof(Rigidbody2D));
        item.AddComponent<ItemParticle_CS>().sprite = item.GetComponent<Image>();
        // The coin template starts inactive and is the only item of MoneyParticles_CS, which is
        // capped at 5 particles.
        item.SetActive(false);
        p.items = new[] { item.GetComponent<ItemParticle_CS>() };
        p.maxMParticles = 5;
        return g;
    }

    /// <summary>A moving object on a layer: sprite child, trigger collider and a kinematic body.</summary>
    private static GameObject Body(string name, string layer, Vector2 size, bool kinematic)
    {
        var g = B.Go(name);
        // The layer name must be defined in the project, since NameToLayer returns -1 for an
        // unknown name.
        g.layer = LayerMask.NameToLayer(layer);
        B.Go("Sprite", g.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite.Blank(name);
        g.AddComponent<BoxCollider2D>().size = size;
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        var rb = g.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        // Gravity starts off for every body; Coin keeps it off and Powerup sets 0.3 afterwards.
        rb.isKinematic = kinematic;
        return g;
    }

    private static PlayerBullet_CS Bullet(string name, int damage)
    {
        return P(null, () =>
        {
            var g = Body(name, "Bullet", new Vector2(0.15f, 0.3f), true);
            // The visibility check goes on the sprite child, the object with the renderer, and
            // points at the root so the whole bullet is the target.
            g.GetComponentInChildren<SpriteRenderer>().gameObject.AddComponent<DestroyOnBecameInvisible_CS>();
            B.Set(g.GetComponentInChildren<DestroyOnBecameInvisible_CS>(), "_objectToDestroy", g);
            var b = g.AddComponent<PlayerBullet_CS>();
            b.damage = damage;
            b.body = g.GetComponent<Rigidbody2D>();
            b.explosion = Effect;
            return g;
        }).GetComponent<PlayerBullet_CS>();
    }

    /// <summary>Bullet level i: one to six bullets, stronger ones as the level rises.</summary>
    private static GameObject BulletWave(int level)
    {
        return P(null, () =>
        {
            var g = B.Go("BulletWave" + level);
            var w = g.AddComponent<PlayerBullets_CS>();
            // Integer math: level 0 gives 1 bullet, level 50 gives 1+300/100 = 4, level 99 gives
            // 1+594/100 = 6.
            int count = 1 + level * 6 / BulletLevels;
            // The bullet kind rises every 20 levels and stops at the last: level 50 uses
            // bullets[2], damage 3.
            var bullet = ResourcesData.bullets[Math.Min(level / 20, ResourcesData.bullets.Length - 1)];
            for (int i = 1; i <= count; i++)
            {
                B.Set(w, "bullet_" + i, bullet);
                // Damage adds level%20/5, from 0 to 3: level 50 gives 3 + 10/5 = 5.
                B.Set(w, "bullet_" + i + "_damage", bullet.damage + level % 20 / 5);
                // The bullets fan out around the centre: with 4 bullets, i-2.5 gives -1.5, -0.5,
                // 0.5 and 1.5, times 0.4 for speed and 0.15 for position.
                B.Set(w, "bullet_" + i + "_velocity_x", (i - (count + 1) / 2f) * 0.4f);
                B.Set(w, "bullet_" + i + "_Pos", new Vector2((i - (count + 1) / 2f) * 0.15f, 0));
            }
            return g;
        });
    }

    private static Coin_CS Coin(CointType type)
    {
        return P(null, () =>
        {
            var g = Body(type.ToString(), "Coin", new Vector2(0.3f, 0.3f), false);
            g.GetComponent<Rigidbody2D>().gravityScale = 0;
            var c = g.AddComponent<Coin_CS>();
            c.body = g.GetComponent<Rigidbody2D>();
            c.explosion = Effect;
            // The value is the type name after its first four characters, so each CointType must
            // be named Coin plus a number: Coin1 gives 1.
            c.value = int.Parse(type.ToString().Substring(4));
            return g;
        }).GetComponent<Coin_CS>();
    }

    private static Powerup_CS Powerup(PowerupTypes type)
    {
        // Indexed by the enum's value, so PowerupTypes must follow this order and have at most
        // four values.
        string[] layers = { "PowerupBullet", "PowerupDoubleBullets", "PowerupMagnet", "PowerupShield" };
        return P(null, () =>
        {
            var g = Body("Powerup" + type, layers[(int)type], new Vector2(0.4f, 0.4f), false);
            g.GetComponent<Rigidbody2D>().gravityScale = 0.3f;
            var p = g.AddComponent<Powerup_CS>();
            p.type = type;
            p.body = g.GetComponent<Rigidbody2D>();
            p.explosion = Effect;
            return g;
        }).GetComponent<Powerup_CS>();
    }

    private static T Enemy<T>(string name, int life, int score, int coins) where T : Enemy_1_CS
    {
        return P(null, () =>
        {
            var g = Body(name, "Enemy", new Vector2(0.8f, 0.8f), true);
            var e = g.AddComponent<T>();
            e.body = g.GetComponent<Rigidbody2D>();
            e.sprite = g.GetComponentInChildren<SpriteRenderer>();
            e.energyBar = B.Go("EnergyBar", g.transform).transform;
            e.score = score;
            B.Set(e, "_life", life);
            B.Set(e, "coinsToDrop", new[] { new CoinDrop { number = coins, coinType = CointType.Coin1 } });
            // Only the big enemy gets a follow speed and a smoke child.
            if (e is BigEnemy_CS) { B.Set(e, "_followVelocity", 2f); B.Set(e, "_smokeParticles", B.Go<ParticleSystem>("Smoke", g.transform)); }
            return g;
        }).GetComponent<T>();
    }

    private static GameObject Explosion(string name)
    {
        return P(null, () =>
        {
            // Used by both meteors and bombs: a trigger circle of radius 1 on the BombExplosion
            // layer.
            var g = B.Go(name, null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(BombExplosion_CS));
            g.layer = LayerMask.NameToLayer("BombExplosion");
            g.GetComponent<CircleCollider2D>().isTrigger = true;
            g.GetComponent<CircleCollider2D>().radius = 1f;
            return g;
        });
    }

    private static Meteor_CS Meteor(string name)
    {
        return P(null, () =>
        {
            var g = Body(name, "Meteor", new Vector2(0.6f, 0.6f), true);
            var m = g.AddComponent<Meteor_CS>();
            m.body = g.GetComponent<Rigidbody2D>();
            m.sprite = g.GetComponentInChildren<SpriteRenderer>();
            m.explosion = Explosion(name + "Explosion");
            return g;
        }).GetComponent<Meteor_CS>();
    }

    private static Bomb_CS Bomb(string name)
    {
        return P(null, () =>
        {
            var g = Body(name, "Bomb", new Vector2(0.7f, 0.7f), true);
            g.AddComponent<Bomb_CS>().explosion = Explosion(name + "Explosion");
            return g;
        }).GetComponent<Bomb_CS>();
    }

    private static EnemyBullet_CS EnemyBullet(string name)
    {
        return P(null, () =>
        {
            var g = Body(name, "EnemyBullet", new Vector2(0.2f, 0.2f), true);
            g.AddComponent<EnemyBullet_CS>();
            return g;
        }).GetComponent<EnemyBullet_CS>();
    }

    private static BossAttack_CS Attack<T>() where T : BossAttack_CS
    {
        return P(null, () =>
        {
            var g = B.Go(typeof(T).Name);
            var a = g.AddComponent<T>();
            // A spawn point is made only if T itself declares that non-public instance field:
            // centre at x 0, left at -1, right at 1, all 0.5 below the attack.
            foreach (var (point, x) in new[] { ("_spawnPoint1", 0f), ("_spawnPoint2", -1f), ("_spawnPoint3", 1f) })
                if (typeof(T).GetField(point, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) != null)
                {
                    var t = B.Go(point.TrimStart('_'), g.transform).transform;
                    t.localPosition = new Vector3(x, -0.5f, 0);
                    B.Set(a, point, t);
                }
            return g;
        }).GetComponent<BossAttack_CS>();
    }

    private static BossController_CS Boss(int level)
    {
        return P(null, () =>
        {
            var g = Body("Boss" + level, "Enemy", new Vector2(2f, 1.5f), true);
            // The shadow goes under child 0, the sprite child that Body creates first.
            B.Go("Shadow", g.transform.GetChild(0), typeof(SpriteRenderer));
            var b = g.AddComponent<BossController_CS>();
            b.body = g.GetComponent<Rigidbody2D>();
            b.sprite = g.GetComponentInChildren<SpriteRenderer>();
            b.energyBar = B.Go("EnergyBar", g.transform).transform;
            b._life = 100;
            // Score is 500 per level: boss 12 gives 6000.
            b.score = 500 * level;
            b.explosion = Effect;
            b.enemyBullets = new[] { EnemyBullet("BossBullet" + level + "a"), EnemyBullet("BossBullet" + level + "b") };
            b.coins = new[] { Config.coins[0].gameObject, Config.coins[1].gameObject };
            // World index is (level-1)/6: bosses 1 to 6 are world 0, bosses 7 to 12 world 1.
            B.Set(b, "_world", (level - 1) / 6);
            return g;
        }).GetComponent<BossController_CS>();
    }

    private static GameObject Hero(int id)
    {
        var g = B.Go("Hero" + id);
        var sprite = B.Go("Sprite", g.transform, typeof(SpriteRenderer));
        sprite.GetComponent<SpriteRenderer>().sprite = Sprite.Blank("Hero" + id);
        var fairy = sprite.AddComponent<FairyAnimation_CS>();
        fairy.wingSx = B.Go("WingSx", sprite.transform).transform;
        fairy.wingDx = B.Go("WingDx", sprite.transform).transform;
        fairy.wingShadowSx = B.Go("WingShadowSx", sprite.transform).transform;
        fairy.wingShadowDx = B.Go("WingShadowDx", sprite.transform).transform;
        return g;
    }

    private static FB_GiftRow_CS GiftRow<T>(string button) where T : FB_GiftRow_CS
    {
        return P(null, () =>
        {
            // Rows are named after their type without "_CS", for example FB_AskedKeyRow.
            var g = B.Ui(typeof(T).Name.Replace("_CS", ""), null);
            var row = g.AddComponent<T>();
            B.Set(row, "_profileImage", B.Ui<Image>("Picture", g.transform));
            B.Set(row, "_name", B.Text("Name", g.transform));
            // The button calls the row's OnButtonClick and shows the label passed in.
            B.Button("Button", g.transform, row.OnButtonClick, button);
            return g;
        }).GetComponent<FB_GiftRow_CS>();
    }
}
