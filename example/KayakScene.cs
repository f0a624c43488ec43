/*
 * Builds the kayak game's whole object hierarchy and data assets in code, with fields filled
 * through Set by reflection. Build calls BuildAll, which creates an "Assets" root and a "Scene"
 * root, both inactive. It fills game data, tiles and prefabs in BuildGameData, then adds the
 * controllers, the UI and the sandbox under Scene. The order matters: later steps read what
 * earlier steps stored in fields, such as KayakPrefab, Level, UI, Sandbox, calm and log. Scene is
 * activated only as the last step, so its components start with every reference already in place,
 * while Assets stays inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using UI;
using UnityEngine;
using UnityEngine.UI;
using static CoreGameTUType;
using static TutoActionType;
using static TutoTrigger;
using Object = UnityEngine.Object;

// The game's scene, built in code as Unity would load it: scene objects under one root kept inactive while
// building, prefabs and assets under an "Assets" root that stays inactive so they never run.
public class KayakScene
{
    /// <summary>
    /// Root is the "Scene" object that BuildAll activates last. Sandbox holds the level design
    /// tools.
    /// </summary>
    public GameObject Root, Sandbox;
    public MetaGameController Meta;
    public CoreGameController Core;
    public UIRootController UI;
    /// <summary>
    /// Filled by BuildGameData before any controller is created.
    /// </summary>
    public LevelDef Level, CreditsLevel;
    public TutoDef Tuto, CreditsTuto;
    public MetaDef MetaDef;
    /// <summary>
    /// The kayak prefab, kept under the inactive Assets root and handed to CoreGameController.
    /// </summary>
    public KayakController KayakPrefab;

    /// <summary>
    /// Length of each tile base along its local z. Exits are placed at this distance, and the zone
    /// and water boxes span it.
    /// </summary>
    const float TileLength = 20;
    /// <summary>
    /// Parent of every prefab and FX, kept inactive so they never run.
    /// </summary>
    Transform assets;
    /// <summary>
    /// Kept from BuildGameData for BuildSandbox, which reuses calm and log.
    /// </summary>
    TileDef calm;
    RandomSpawnable rock, log;

    /// <summary>
    /// testLevel adds a TestLevelOnStart object pointing at the main level.
    /// </summary>
    public static KayakScene Build(bool testLevel = false)
        => new KayakScene().BuildAll(testLevel);

    // What Unity's scene loading does for serialized fields: sets them by name, private ones included.
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        // Arguments come in name, value pairs; an odd count fails when reading the missing value.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FieldInfo field = null;
            // Walks up the base classes until a type declares the field. An unknown name runs past
            // the top of the hierarchy and throws.
            for (Type type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            object value = namesAndValues[i + 1];
            // Primitive fields get the value converted, so passing 3 for a float field stores 3f.
            // Other values must already be assignable to the field type.
            field.SetValue(target, field.FieldType.IsPrimitive ? Convert.ChangeType(value, field.FieldType) : value);
        }
        // Returns the target so that calls can be chained and nested.
        return target;
    }

    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the child keeps its local defaults under the new parent.
        go.transform.SetParent(parent, false);
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// The extra components are added before T, so T finds them already present.
    /// </summary>
    static T Add<T>(Transform parent, string name, params Type[] others) where T : Component
        => Child(parent, name, others).AddComponent<T>();

    /// <summary>
    /// RectTransform goes first so the UI object has it before its other components are added.
    /// </summary>
    static GameObject Ui(Transform parent, string name, params Type[] components)
        => Child(parent, name, components.Prepend(typeof(RectTransform)).ToArray());

    static T UiAdd<T>(Transform parent, string name, params Type[] others) where T : Component
        => Ui(parent, name, others).AddComponent<T>();

    static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    // Missing art (sprites, clips, materials): blank placeholders with a name.
    static Sprite BlankSprite(string name)
    {
        // A 1x1 texture covering the whole rect, with its pivot at the corner.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// 44100 samples of one channel at 44100 Hz: a one-second silent clip that is not streamed.
    /// </summary>
    static AudioClip Clip(string name)
        => AudioClip.Create(name, 44100, 1, 44100, false);

    static CoreGameTUList TUs(params (CoreGameTUType type, int count)[] tus)
        => new CoreGameTUList { content = tus.Select(tu => new CoreGameTU(tu.type, tu.count)).ToList() };

    static TutoStep Step(TutoTrigger trigger, float param, params TutoStepAction[] actions)
        => new TutoStep { trigger = trigger, param = param, actions = actions.ToList() };

    static TutoStepAction Act(TutoActionType type, string param = null, Object objectParam = null)
        => new TutoStepAction { type = type, param = param, objectParam = objectParam };

    /// <summary>
    /// An inventory holding only the given amount of currency.
    /// </summary>
    static PlayerStoredTUList Stored(int currency)
        => new PlayerStoredTUList { content = { new PlayerStoredTU(PlayerStoredTUType.CURRENCY, currency) } };

    KayakScene BuildAll(bool testLevel)
    {
        assets = new GameObject("Assets").transform;
        // Assets is never activated, so prefabs stored under it stay dormant templates.
        assets.gameObject.SetActive(false);
        Root = new GameObject("Scene");
        Root.SetActive(false);
        Transform root = Root.transform;

        // Game data comes first, because Core, Meta and the sandbox below take the prefab, levels
        // and tutorials it creates.
        BuildGameData();

        Meta = Add<MetaGameController>(root, "Game");
        var localization = Add<LocalizationManager>(root, "Localization");
        localization.localesList = Asset<LocalesList>("Locales");
        // The texts after the names fill the locale's keys in order, so the first one is
        // "lang_en".
        localization.localesList.locales.Add(Locale("English", SystemLanguage.English, "en", "English", "French", "Tap right to paddle right",
            "Now paddle left", "Catch the bubbles to fill your combo", "Well done, enjoy the river!", "Thanks for playing!"));
        localization.localesList.locales.Add(Locale("French", SystemLanguage.French, "fr", "Anglais", "Français", "Touche à droite pour pagayer à droite",
            "Maintenant pagaie à gauche", "Attrape les bulles pour remplir ton combo", "Bravo, profite de la rivière !", "Merci d'avoir joué !"));
        Set(localization.gameObject.AddComponent<KayakLocalizationManager>(), "metaGameController", Meta, "localizationManager", localization);

        var input = Child(root, "Input", typeof(KeyInputController), typeof(MouseInputController), typeof(MultiTouchInputController), typeof(MultiInputController));
        var multi = input.GetComponent<MultiInputController>();
        // MultiInputController merges the key, mouse and touch controllers. The tutorial
        // controller wraps it, and Core and Tuto get that wrapper so tutorial steps can block
        // input.
        multi.subControllers = new IInputController[] { input.GetComponent<KeyInputController>(), input.GetComponent<MouseInputController>(), input.GetComponent<MultiTouchInputController>() };
        var tutoInput = input.AddComponent<TutoInputController>();
        tutoInput.parentController = multi;

        Core = Add<CoreGameController>(root, "CoreGame");
        // Three tiles are generated ahead of the kayak and one behind, with bends of up to 90
        // degrees.
        var generator = Set(Add<LevelGenerator>(Core.transform, "Level"), "numTileFront", 3, "numTileBack", 1, "maxAngle", 90);
        Set(Core, "kayakPrefab", KayakPrefab, "inputController", tutoInput, "camFollowerPrefab", CamFollower(), "levelGenerator", generator, "countdownDuration", 3);
        // WatersAnimReference keeps its materials in a list of a private nested type.
        Type groupType = typeof(WatersAnimReference).GetNestedType("WaterMaterialGroup", BindingFlags.NonPublic);
        // The list is built as List of the nested type through reflection, since that type cannot
        // be named here.
        var groups = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(groupType));
        groups.Add(Set(Activator.CreateInstance(groupType), "id", "default", "refMaterial", new Material(Shader.Find("Water")) { name = "water" }));
        Set(Core.gameObject.AddComponent<WatersAnimReference>(), "refMaterials", groups, "refSpeed", 1);

        var tuto = Set(Add<TutoController>(root, "Tuto"), "coreGame", Core, "inputController", tutoInput);
        var social = Set(Add<SocialController>(root, "Social"), "androidConf", SocialConf("android"), "iosConf", SocialConf("ios"));
        var audio = Add<KayakAudioManager>(root, "Audio", typeof(AudioSource));
        // The music source is the AudioSource on the manager's own object.
        Set(audio, "musicSource", audio.GetComponent<AudioSource>(), "menuMusic", Clip("menu_music"),
            "inGameMusic", Clip("ingame_music"), "gameOverMusic", Clip("gameover_music"), "metaGameController", Meta);
        var achievements = Set(Add<AchievementsController>(root, "Achievements"), "metaGameController", Meta);
        // Each achievement completes when its stat reaches its target: one game, or a cumulative
        // score of 500.
        achievements.achievements.Add(new AchievementDef { id = "first_game", stat = PlayerStoredTUType.STAT_CUMUL_GAMES, target = 1 });
        achievements.achievements.Add(new AchievementDef { id = "score_500", stat = PlayerStoredTUType.STAT_CUMUL_SCORE, target = 500 });

        // The UI must exist before Analytics, which receives the UI root controller.
        BuildUI(root, localization, audio);
        Set(Add<AnalyticsController>(root, "Analytics"), "metaGameController", Meta, "uiRootController", UI, "achievementsController", achievements);

        // Sandbox is created before Meta's fields are set, because Meta receives it.
        Sandbox = Child(root, "Sandbox");
        Set(Meta, "metaDef", MetaDef, "defaultLevel", Level, "defaultTuto", Tuto, "creditsTuto", CreditsTuto, "coreGame", Core,
            "tutoController", tuto, "socialController", social, "audioManager", audio, "sandbox", Sandbox);
        // BuildSandbox reads Level, calm, log and Meta, so it runs after all of them are set.
        BuildSandbox();
        if (testLevel)
        {
            Add<TestLevelOnStart>(root, "TestLevel").levelDef = Level;
        }

        // Activating the root last lets every component start with all of its references in place.
        Root.SetActive(true);
        return this;
    }

    static LocaleDef Locale(string name, SystemLanguage language, string code, params string[] texts)
    {
        var locale = Asset<LocaleDef>(name);
        locale.language = language;
        locale.languageCode = code;
        // Zip pairs keys and texts up to the shorter list, so missing texts leave their keys out,
        // and extra texts are dropped.
        string[] keys = { "lang_en", "lang_fr", "tuto_right", "tuto_left", "tuto_pickups", "tuto_done", "credits_thanks" };
        locale.entries = keys.Zip(texts, (key, text) => new LocalizedEntry { key = key, value = text }).ToList();
        return locale;
    }

    static SocialPlatformConf SocialConf(string name)
    {
        var conf = Asset<SocialPlatformConf>(name);
        // Each platform maps the main and credits leaderboard ids to its own board names.
        conf.leaderboards = new List<LeaderboardConf>
        {
            new LeaderboardConf { appId = LeaderboardAppId.DEFAULT, plateformId = "board_main" },
            new LeaderboardConf { appId = LeaderboardAppId.CREDITS, plateformId = "board_credits" },
        };
        return conf;
    }

    // ===== Assets and prefabs =====

    void BuildGameData()
    {
        MetaDef = Asset<MetaDef>("Meta");
        // The starting inventory is 100 currency, and beta testers get a gift of 500.
        MetaDef.initialInventory = Stored(100);
        MetaDef.betaGifts = Stored(500);
        // The end-of-game conversion pairs 10 SCORE with 1 CURRENCY. During play, 1 CURRENCY unit
        // converts to 1 stored currency.
        MetaDef.endGameConversion.Add(new CoreToMetaConversion { from = new CoreGameTU(SCORE, 10), to = new PlayerStoredTU(PlayerStoredTUType.CURRENCY, 1) });
        MetaDef.realTimeConversions.Add(new CoreToMetaConversion { from = new CoreGameTU(CURRENCY, 1), to = new PlayerStoredTU(PlayerStoredTUType.CURRENCY, 1) });
        MetaDef.reviveCost = new PlayerStoredTU(PlayerStoredTUType.CURRENCY, 50);
        MetaDef.firstAskRateGamesCount = 3;
        MetaDef.laterAskRateGamesCount = 5;

        // The kayak prefab is built before the tiles. Its Scorer gets the rewards table from
        // Rewards.
        KayakPrefab = Kayak();

        // Straight, right and left bases whose exits turn by 0, 30 and -30 degrees.
        TileBase straight = TileBaseOf("Straight", 0), bendRight = TileBaseOf("BendRight", 30), bendLeft = TileBaseOf("BendLeft", -30);
        Pickup bubble = PickupOf("Bubble", "pickup"), coin = PickupOf("Coin", "coin");
        rock = Obstacle("Rock", true);
        Set(rock.gameObject.AddComponent<RandomAltRotation>(), "altRotation", new Vector3(0, 180, 0));
        log = Obstacle("Log", true);
        // Each log carries its own spawner of up to two branches, and branches do not score near
        // misses.
        Spawner(log.transform, "Branches", Vector3.zero, new RandomSpawnerDef { spawnCountMax = 2, size = new Vector3(2, 0, 1) }, Obstacle("Branch", false));
        // Shared by every "Rocks" spawner: up to two rocks in an 8 by 12 area, turned up to 180
        // degrees and scaled up to 1.5.
        var rocks = new RandomSpawnerDef { spawnCountMax = 2, size = new Vector3(8, 0, 12), angleMax = 180, scaleMax = new Vector3(1.5f, 1.5f, 1.5f) };

        // a bridge whose animation and fx trigger as the kayak passes, and whose bars switch on through a collider enabler
        var bridge = Add<RandomSpawnable>(assets, "Bridge", typeof(Animator), typeof(BoxCollider), typeof(TriggerableAnimation), typeof(FXTrigger));
        Set(bridge.GetComponent<FXTrigger>(), "fxPrefab", Fx("BridgeFX"));
        var bars = Child(bridge.transform, "Bars", typeof(BoxCollider)).GetComponent<BoxCollider>();
        // The bars start disabled; the Gate's ColliderEnabler lists them as the colliders to
        // enable.
        bars.enabled = false;
        Set(Add<ColliderEnabler>(bridge.transform, "Gate", typeof(SphereCollider)), "collidersToEnable", new Collider[] { bars });

        // A current prefab, with its own zone at priority 1, its surface and its foam, which the
        // rapids' CurrentSpawner places.
        var current = Add<WaterCurrent>(assets, "Current");
        Set(Add<WaterCurrentZone>(current.transform, "CurrentZone", typeof(BoxCollider)), "priority", 1);
        Add<WaterAnim>(current.transform, "Surface", typeof(MeshRenderer));
        Set(Add<FoamParticles>(current.transform, "Foam"), "refParticleSystem", Add<ParticleSystem>(assets, "FoamParticles"));

        calm = TileDefOf("Calm", straight);
        PickupSpawnerOf(calm.transform, bubble, new Vector3(2, 0, 8));
        Spawner(calm.transform, "Rocks", new Vector3(0, 0, 12), rocks, rock);
        var coins = TileDefOf("Coins", bendRight);
        PickupSpawnerOf(coins.transform, coin, new Vector3(0, 0, 10));
        Spawner(coins.transform, "Rocks", new Vector3(0, 0, 12), rocks, rock);
        var rapids = TileDefOf("Rapids", straight);
        var currentSpawner = Set(Add<CurrentSpawner>(rapids.transform, "CurrentSpawner"), "size", new Vector3(6, 1, 10), "prefab", current);
        currentSpawner.speed = 2;
        currentSpawner.transform.localPosition = new Vector3(0, 0, 10);
        // Built with no inline def and an empty pool; the pool and the spawn def come from the
        // assets assigned next.
        var obstacles = Spawner(rapids.transform, "Obstacles", new Vector3(0, 0, 10), null);
        obstacles.spawnablePoolDef = Asset<RandomPoolDef>("RapidsPool");
        obstacles.spawnablePoolDef.spawnablePool = new[] { rock, log }.Select(s => new SpawnablePoolElement { element = s }).ToList();
        obstacles.scriptableDef = Asset<RandomSpawnerScriptableDef>("RapidsSpawn");
        // Two or three rocks or logs, in a 10 by 16 area, turned between -45 and 45 degrees.
        obstacles.scriptableDef.def = new RandomSpawnerDef { spawnCountMin = 2, spawnCountMax = 3, size = new Vector3(10, 0, 16), angleMin = -45, angleMax = 45 };
        // A default RandomSpawnerDef with the bridge as its only element.
        Spawner(rapids.transform, "Bridges", new Vector3(0, 0, 18), new RandomSpawnerDef(), bridge);
        var bend = TileDefOf("Bend", bendLeft);
        Spawner(bend.transform, "Rocks", new Vector3(0, 0, 12), rocks, rock, log);
        var revive = TileDefOf("Revive", straight);
        PickupSpawnerOf(revive.transform, coin, new Vector3(0, 0, 10));

        // Easy has difficulty 0, and Hard has difficulty 1 with rapids twice.
        var easy = Section("Easy", 0, calm, coins, bend);
        var hard = Section("Hard", 1, rapids, bend, coins, rapids);
        // Index 2 of Hard is its coins tile, which becomes mirrored.
        hard.tiles[2].mirrored = true;
        // From section 0, difficulty 0 runs at speed 1. From section 2 on, difficulty 1 runs at
        // speed 1.2. The credits level uses only the first zone and Easy.
        Level = LevelOf("MainLevel", LeaderboardAppId.DEFAULT, revive, new[] { Zone(0, 0, 1), Zone(2, 1, 1.2f) }, easy, hard);
        CreditsLevel = LevelOf("CreditsLevel", LeaderboardAppId.CREDITS, revive, new[] { Zone(0, 0, 1) }, easy);

        Tuto = Asset<TutoDef>("DefaultTuto");
        Tuto.level = Level;
        Tuto.canRevive = true;
        // The tutorial asks for a right paddle with left input blocked, then a left paddle with
        // right input blocked. It then pauses on the pickups image and message, and resumes two
        // seconds later. At tile index 2 it shows the done message, which hides two seconds after
        // that.
        Tuto.steps = new List<TutoStep>
        {
            Step(NONE, 0, Act(SHOW_MESSAGE, "tuto_right"), Act(SHOW_TAP_RIGHT), Act(INPUT_BLOCK_LEFT)),
            Step(PADDLE_RIGHT, 0, Act(HIDE_TAP), Act(INPUT_ALLOW_ALL), Act(INPUT_BLOCK_RIGHT), Act(SHOW_MESSAGE, "tuto_left"), Act(SHOW_TAP_LEFT)),
            Step(PADDLE_LEFT, 0, Act(HIDE_TAP), Act(INPUT_BLOCK_ALL), Act(PAUSE_GAME), Act(SHOW_IMAGE, null, BlankSprite("tuto_pickups")), Act(SHOW_MESSAGE, "tuto_pickups")),
            Step(DELAY, 2, Act(RESUME_GAME), Act(INPUT_ALLOW_ALL), Act(HIDE_IMAGE), Act(HIDE_MESSAGE)),
            Step(TILE_INDEX, 2, Act(SHOW_MESSAGE, "tuto_done")),
            Step(DELAY, 2, Act(HIDE_MESSAGE)),
        };
        CreditsTuto = Asset<TutoDef>("CreditsTuto");
        CreditsTuto.level = CreditsLevel;
        // The credits run shows the thanks message from the start and hides it at tile index 3.
        CreditsTuto.steps = new List<TutoStep> { Step(NONE, 0, Act(SHOW_MESSAGE, "credits_thanks")), Step(TILE_INDEX, 3, Act(HIDE_MESSAGE)) };
    }

    RewardsDef Rewards()
    {
        var rewards = Asset<RewardsDef>("Rewards");
        // Reward lists by id. Pickups, coins and near misses also feed COMBO, and "max_combo" is
        // named below as the reward for a full combo.
        var entries = new (string id, CoreGameTUList tus)[]
        {
            ("pickup", TUs((COMBO, 1), (SCORE, 5))), ("coin", TUs((CURRENCY, 1), (SCORE, 5))), ("near", TUs((COMBO, 2), (SCORE, 20))),
            ("air_180", TUs((SCORE, 50))), ("air_360", TUs((SCORE, 100), (COMBO, 3))), ("in_row", TUs((SCORE, 30))),
            ("inventory", TUs((CURRENCY, 1))), ("inventory_step", TUs((SCORE, 500))), ("max_combo", TUs((SCORE, 200), (CURRENCY, 5))),
        };
        rewards.rewards = entries.Select(e => new RewardsEntry { id = e.id, rewards = e.tus }).ToList();
        rewards.maxComboRewardsId = "max_combo";
        // Each step pairs a COMBO cost with a multiplier: 5 with 1, 10 with 2, and 20 with 3.
        rewards.multiplierSteps = new[] { (5, 1), (10, 2), (20, 3) }.Select(s => new MultiplierStep { nextCost = new CoreGameTU(COMBO, s.Item1), multiplier = s.Item2 }).ToList();
        return rewards;
    }

    SFX Sfx(string name)
    {
        var sfx = Asset<SFX>(name);
        // Each SFX holds a single clip with the same name.
        sfx.clips = new[] { Clip(name) };
        return sfx;
    }

    FX Fx(string name, string cameraTrigger = null)
    {
        // FX prefabs live under Assets. Only DieFX passes a camera trigger ("Shake").
        var fx = Add<FX>(assets, name, typeof(Animator), typeof(ParticleSystem));
        fx.animator = fx.GetComponent<Animator>();
        fx.particles = fx.GetComponent<ParticleSystem>();
        fx.soundFx = Sfx(name);
        fx.cameraTrigger = cameraTrigger;
        return fx;
    }

    KayakController Kayak()
    {
        var go = Child(assets, "Kayak", typeof(Rigidbody), typeof(Animator), typeof(Scorer), typeof(WaterZoneHandler), typeof(TileHandler),
            typeof(PickupScorer), typeof(PickupInRowScorer), typeof(AirScorer), typeof(NearbyObstacleScorer), typeof(InventoryScorer), typeof(Trigger));
        var kayak = go.AddComponent<KayakController>();
        // One Scorer with the rewards table, shared by the near-miss and air scorers.
        var scorer = Set(go.GetComponent<Scorer>(), "rewardsDef", Rewards());
        // Near misses score the "near" rewards, at least 0.5 seconds apart, with their FX within a
        // distance of 1.5.
        var near = Set(go.GetComponent<NearbyObstacleScorer>(), "minDeltaTime", 0.5f, "rewardsId", "near", "scoreFX", Fx("NearFX"), "scoreFXDist", 1.5f, "scorer", scorer);
        var pickups = Set(go.GetComponent<PickupScorer>(), "target", go.transform, "pickupDefaultSFX", Sfx("pickup"));
        // Three pickups within 2 of delay score "in_row".
        Set(go.GetComponent<PickupInRowScorer>(), "rowCountToScore", 3, "maxDelay", 2, "rewardsId", "in_row", "pickupScorer", pickups, "scoreSFX", Sfx("in_row"));
        // Air rotations of 180 and 360 degrees map to the air_180 and air_360 rewards.
        var rotations = new[] { new AirScorer.ScoreByRotation { rotation = 180, rewardsId = "air_180" }, new AirScorer.ScoreByRotation { rotation = 360, rewardsId = "air_360" } };
        Set(go.GetComponent<AirScorer>(), "scoreBySeconds", 10, "scoresByRotation", rotations, "scoreFX", Fx("AirFX"), "rotationFX", Fx("RotationFX"), "scorer", scorer);
        Set(go.GetComponent<InventoryScorer>(), "rewardId", "inventory", "conditionId", "inventory_step", "scoreFX", Sfx("inventory"), "kayak", kayak);

        var character = Child(go.transform, "Character", typeof(Animator));
        // The Hull kills obstacles for the kayak. The Side reacts to hits through the near-miss
        // scorer, and the Nearby sphere reports to it.
        Add<ObstacleKiller>(go.transform, "Hull", typeof(BoxCollider)).kayakController = kayak;
        var side = Add<ObstacleSkipNearby>(go.transform, "Side", typeof(BoxCollider));
        side.nearbyScoer = near;
        side.hitSFX = Sfx("hit");
        side.hitFX = Fx("HitFX");
        Add<NearbyTrigger>(go.transform, "Nearby", typeof(SphereCollider)).scorer = near;

        kayak.config = Asset<KayakConfig>("KayakConfig");
        // In water, current force, alignment torques and a constant forward push act on the kayak.
        // The air config sets only paddle torques and lower drag.
        kayak.config.waterConfig = new KayakZoneConfig { currentForce = 8, alignToCurrentTorque = 2, alignToHorizontalTorque = 1, constantForwardForce = 4,
            paddleStartTorque = 1.5f, paddleStayTorque = 3, linearDrag = 1, angularDrag = 3 };
        kayak.config.airConfig = new KayakZoneConfig { paddleStartTorque = 0.5f, paddleStayTorque = 1, linearDrag = 0.1f, angularDrag = 0.5f };
        kayak.centerOfMass = new Vector3(0, -0.3f, 0);
        kayak.waterTrail = Add<ParticleSystem>(go.transform, "Trail");
        kayak.paddleSFX = Sfx("paddle");
        kayak.dieFX = Fx("DieFX", "Shake");
        kayak.characterBody = Add<Rigidbody>(character.transform, "Ragdoll", typeof(SphereCollider));
        kayak.rootAnimator = go.GetComponent<Animator>();
        kayak.characAnimator = character.GetComponent<Animator>();
        kayak.splashFxPrefab = Add<ParticleSystem>(assets, "Splash");
        kayak.splashFxLeft = Child(go.transform, "SplashLeft").transform;
        kayak.splashFxRight = Child(go.transform, "SplashRight").transform;
        kayak.splashFxMiddle = Fx("SplashFX");
        kayak.splashFxMiddleParent = Child(go.transform, "SplashMiddle").transform;
        // The die force pushes up 4 and back 6 in the kayak's terms.
        kayak.dieForce = new Vector3(0, 4, -6);
        return kayak;
    }

    KayakCamFollower CamFollower()
    {
        var cam = Add<KayakCamFollower>(assets, "CamFollower", typeof(Animator));
        Add<Camera>(cam.transform, "Main Camera");
        return Set(cam, "curve", new AnimationCurve(), "smoothTime", 0.3f, "maxSmoothSpeed", 200, "numberTilesAhead", 2, "tilesAheadRatio", 0.5f, "animator", cam.GetComponent<Animator>());
    }

    // A tile base: entry at its start, exit at its end turned by the bend, a zone, the river's water and ground.
    TileBase TileBaseOf(string name, int rotation)
    {
        var tile = Add<TileBase>(assets, name);
        tile.rotation = rotation;
        tile.scoreLenght = 10;
        tile.entry = Add<TileEntry>(tile.transform, "TileEntry");
        tile.exit = Add<TileExit>(tile.transform, "TileExit");
        // The exit sits TileLength ahead, turned by half the bend. For 30 degrees: (20 sin 15, 0,
        // 20 cos 15) ≈ (5.18, 0, 19.32), facing 30 degrees. Dividing by 2f keeps -30 at -15.
        tile.exit.transform.localPosition = Quaternion.Euler(0, rotation / 2f, 0) * new Vector3(0, 0, TileLength);
        tile.exit.transform.localRotation = Quaternion.Euler(0, rotation, 0);
        tile.zone = Add<TileZone>(tile.transform, "TileZone", typeof(BoxCollider));
        var water = Add<WaterCurrentZone>(tile.transform, "Water", typeof(BoxCollider));
        Add<WaterAnim>(tile.transform, "Surface", typeof(MeshRenderer));
        Add<WaterGround>(tile.transform, "Ground", typeof(BoxCollider));
        // The zone and water boxes are triggers, 12 wide, 4 high and 20 long, centered at z 10, so
        // they span the tile from its entry to z 20.
        foreach (var box in new[] { tile.zone.GetComponent<BoxCollider>(), water.GetComponent<BoxCollider>() })
        {
            box.isTrigger = true;
            box.center = new Vector3(0, 0, TileLength / 2);
            box.size = new Vector3(12, 4, TileLength);
        }
        return tile;
    }

    TileDef TileDefOf(string name, TileBase tileBase)
        => Set(Add<TileDef>(assets, name), "tileBase", tileBase);

    Pickup PickupOf(string name, string rewardsId)
    {
        var pickup = Add<Pickup>(assets, name, typeof(SphereCollider));
        pickup.rewardsId = rewardsId;
        pickup.pickupFX = Fx(name + "FX");
        // Set is needed for pickanimDuration, which public assignment does not reach here.
        return Set(pickup, "pickanimDuration", 0.2f);
    }

    RandomSpawnable Obstacle(string name, bool scoreNear)
    {
        // Every obstacle gets a box collider, an Obstacle whose scoreNear decides whether near
        // misses count, and ObstacleDisableOnKill.
        var obstacle = Add<RandomSpawnable>(assets, name, typeof(BoxCollider), typeof(Obstacle), typeof(ObstacleDisableOnKill));
        obstacle.GetComponent<Obstacle>().scoreNear = scoreNear;
        return obstacle;
    }

    static RandomSpawner Spawner(Transform parent, string name, Vector3 position, RandomSpawnerDef def, params RandomSpawnable[] pool)
    {
        var spawner = Add<RandomSpawner>(parent, name);
        spawner.transform.localPosition = position;
        spawner.spawnerDef = def;
        // With no pool arguments, the list is empty rather than null.
        spawner.spawnablePool = pool.Select(s => new SpawnablePoolElement { element = s }).ToList();
        return spawner;
    }

    static PickupSpawner PickupSpawnerOf(Transform parent, Pickup prefab, Vector3 position)
    {
        // Named after the prefab, for example "BubbleSpawner".
        var spawner = Add<PickupSpawner>(parent, prefab.name + "Spawner");
        spawner.transform.localPosition = position;
        spawner.pickupEnabled = true;
        return Set(spawner, "prefab", prefab);
    }

    static LevelSection Section(string name, int difficulty, params TileDef[] tiles)
    {
        var section = Asset<LevelSection>(name);
        section.difficulty = difficulty;
        section.tiles = tiles.Select(t => new TileSectionDef { tile = t }).ToList();
        return section;
    }

    static DifficultyZone Zone(int minSectionIndex, int difficulty, float gameSpeed)
        => new DifficultyZone { minSectionIndex = minSectionIndex, gameSpeed = gameSpeed, difficultiesPool = { new DifficultyPoolElement { element = difficulty } } };

    static LevelDef LevelOf(string name, LeaderboardAppId board, TileDef reviveTile, DifficultyZone[] zones, params LevelSection[] sections)
    {
        var level = Asset<LevelDef>(name);
        level.leaderboardId = board;
        level.reviveTile = reviveTile;
        // The revive tile is used once after a revive.
        level.reviveTileCount = 1;
        level.difficultyZones = zones.ToList();
        level.allSections = sections.ToList();
        return level;
    }

    // The level design tools, as they lie in the scene.
    void BuildSandbox()
    {
        var design = Add<TileDesign>(Sandbox.transform, "TileDesign");
        // TileDesign edits the calm tile, and its generated content goes under "Generated".
        design.tileBase = calm.tileBase;
        design.tileDef = calm;
        design.generatedRoot = Child(design.transform, "Generated");
        var group = Add<RandomSpawnerGroup>(Sandbox.transform, "SpawnerGroup");
        Spawner(group.transform, "Logs", Vector3.zero, new RandomSpawnerDef { spawnCountMin = 2, spawnCountMax = 4, size = new Vector3(6, 0, 6) }, log);
        var section = Add<SectionDesign>(Sandbox.transform, "SectionDesign");
        section.conf = Asset<SectionDesignConf>("SectionDesignConf");
        // SectionDesign starts and edits the first section of the main level, Easy.
        section.conf.editingSection = Level.allSections[0];
        section.gameController = Meta;
        section.startSection = Level.allSections[0];
        // Children named by index and tile, for example "0_Calm".
        Child(section.transform, "0_Calm");
        Child(section.transform, "1_Coins");
    }

    // ===== UI =====

    static UIIncrementableCounter Counter(Transform parent, string name, params Type[] others)
    {
        // The Text is added after the other components, then stored in the counter's private text
        // field.
        var counter = UiAdd<UIIncrementableCounter>(parent, name, others.Append(typeof(Text)).ToArray());
        return Set(counter, "text", counter.GetComponent<Text>());
    }

    static Text Label(Transform parent, string name, string text)
    {
        var label = UiAdd<Text>(parent, name);
        label.text = text;
        return label;
    }

    static UIPoppingText Popping(Transform parent, string name, string text, params Type[] others)
    {
        var popping = UiAdd<UIPoppingText>(parent, name, others.Append(typeof(Text)).ToArray());
        // The Text gets its starting text before being stored in the private text field.
        popping.GetComponent<Text>().text = text;
        return Set(popping, "text", popping.GetComponent<Text>());
    }

    static LocalizedText Localized(Transform parent, string name)
        => UiAdd<LocalizedText>(parent, name, typeof(Text));

    T Menu<T>(string name, bool hideOnBack) where T : UIMenuBase
    {
        // Every menu is a child of the UI root with its own Animator. hideOnBack is true only for
        // the popup menus.
        var menu = UiAdd<T>(UI.transform, name, typeof(Animator));
        return Set(menu, "animator", menu.GetComponent<Animator>(), "hideOnBack", hideOnBack);
    }

    void BuildUI(Transform root, LocalizationManager localization, KayakAudioManager audio)
    {
        // UI is assigned first because Menu parents each menu to UI.transform.
        UI = UiAdd<UIRootController>(root, "UI");
        var main = Menu<UIMainMenuController>("MainMenu", false);
        var ingame = Menu<UIInGame>("InGame", false);
        var pause = Menu<UIPause>("Pause", false);
        var gameOver = Menu<UIGameOver>("GameOver", false);
        var tuto = Menu<UITuto>("Tuto", false);
        var beta = Menu<UIBetaPopup>("BetaPopup", true);
        var settings = Menu<UISettings>("Settings", true);
        var help = Menu<UIHelp>("Help", true);
        var gameService = Menu<UIGameService>("GameService", true);
        var rate = Menu<UIRate>("Rate", true);
        var debug = Menu<UIDebug>("Debug", true);
        Set(UI, "metaGameController", Meta, "mainMenu", main, "ingame", ingame, "pause", pause, "gameOver", gameOver, "tuto", tuto,
            "betaPopup", beta, "currencyAnimator", UiAdd<Animator>(UI.transform, "Currency"), "debug", debug);

        Set(main, "help", help, "settings", settings, "gameService", gameService, "bestScoreValue", Counter(main.transform, "BestScore"),
            "coinsValue", Counter(main.transform, "Coins"), "gpgIcon", UiAdd<Image>(main.transform, "GooglePlayIcon"),
            "gamecenterIcon", UiAdd<Image>(main.transform, "GameCenterIcon"), "rateButton", UiAdd<Button>(main.transform, "RateButton"));

        // the in-game screen: counters, gauge, countdown, the pause button (top right) and the popping prefabs
        var combo = Counter(ingame.transform, "Combo", typeof(Animator));
        var coins = Counter(ingame.transform, "Coins", typeof(Animator));
        var gauge = UiAdd<UIIncrementableGauge>(ingame.transform, "ComboGauge");
        Set(gauge, "fill", UiAdd<Image>(gauge.transform, "Fill"), "levelText", UiAdd<Text>(gauge.transform, "ComboLevel"));
        var pauseButton = UiAdd<Button>(ingame.transform, "PauseButton").GetComponent<RectTransform>();
        // The pause button's center sits 50 pixels in from the top-right corner, and its 100 by
        // 100 size keeps it fully on screen. On a 1920 by 1080 screen, it is at (1870, 1030).
        pauseButton.position = new Vector3(Screen.width - 50, Screen.height - 50, 0);
        pauseButton.sizeDelta = new Vector2(100, 100);
        var prefabs = Ui(ingame.transform, "Prefabs").transform;
        // The popping templates stay inactive, so they never show and are left out of lists of
        // active objects.
        prefabs.gameObject.SetActive(false);
        // The air rotation popup carries an Image child that shows the sprites listed in
        // airRotationsImage.
        var air = Popping(prefabs, "AirRotation", "air");
        UiAdd<Image>(air.transform, "Image");
        Set(ingame, "scoreValue", Counter(ingame.transform, "Score"), "comboValue", combo, "currencyValue", coins, "comboGauge", gauge,
            "resumeCountdown", UiAdd<Text>(ingame.transform, "Countdown"), "poppingContainer", Ui(ingame.transform, "Popups").GetComponent<RectTransform>(),
            "poppingComboPrefab", Popping(prefabs, "ComboPop", "combo +").gameObject, "poppingTokenPrefab", Popping(prefabs, "CoinPop", "coin +").gameObject,
            "poppingScorePrefab", Popping(prefabs, "ScorePop", ""), "nearbyTextPrefab", Popping(prefabs, "NearPop", "near!", typeof(UIAlignToWorldPosition)).gameObject,
            "nearbySkipPrefab", Popping(prefabs, "SkipPop", "skip!", typeof(UIAlignToWorldPosition)).gameObject, "pickupInRowPrefab", Popping(prefabs, "InRowPop", ""),
            "nearbyTextDist", 2, "airRotationPrefab", air.transform, "maxComboScoreRef", Ui(ingame.transform, "MaxComboRef").GetComponent<RectTransform>(),
            "maxComboPrefab", Popping(prefabs, "MaxComboPop", "max combo!").gameObject, "prefabsCont", prefabs.gameObject,
            "currencyAnimator", coins.GetComponent<Animator>(), "comboAnimator", combo.GetComponent<Animator>(),
            "airRotationsImage", new List<UIInGame.AirRotationImage> { new UIInGame.AirRotationImage { sprite = BlankSprite("air_180"), rotation = 180 },
                new UIInGame.AirRotationImage { sprite = BlankSprite("air_360"), rotation = 360 } });

        Set(pause, "settings", settings);
        var revivePanel = Ui(gameOver.transform, "RevivePanel");
        Set(gameOver, "scoreValue", Counter(gameOver.transform, "Score"), "bestScoreValue", Counter(gameOver.transform, "BestScore"),
            "coinsEarnedValue", Counter(gameOver.transform, "CoinsEarned"), "revivePanel", revivePanel,
            "reviveCostText", UiAdd<Text>(revivePanel.transform, "ReviveCost"), "rate", rate);

        var popup = Ui(tuto.transform, "MessagePopup");
        // The tutorial message appears either as plain text or inside a popup, both localized. The
        // tap hints are plain labels.
        tuto.messageText = Localized(tuto.transform, "Message");
        tuto.messagePopup = popup;
        tuto.messagePopupText = Localized(popup.transform, "Text");
        tuto.tapLeft = Label(tuto.transform, "TapLeft", "<< tap").gameObject;
        tuto.tapRight = Label(tuto.transform, "TapRight", "tap >>").gameObject;
        tuto.image = UiAdd<Image>(tuto.transform, "Image");

        Label(beta.transform, "Text", "Thanks for testing the beta: here is a gift!");
        Label(help.transform, "Text", "Paddle left and right: arrow keys or the halves of the screen.");
        Label(rate.transform, "Text", "Enjoying the river? Rate the game!");

        var languages = UiAdd<ToggleGroup>(settings.transform, "Languages");
        // The language panel holds one toggle template with a localized label.
        var langPrefab = UiAdd<Toggle>(languages.transform, "LangToggle");
        Localized(langPrefab.transform, "Label");
        var sfx = UiAdd<Toggle>(settings.transform, "SFX");
        var music = UiAdd<Toggle>(settings.transform, "Music");
        // Both toggles start on, and changing either one calls the matching settings method.
        sfx.isOn = music.isOn = true;
        sfx.onValueChanged.AddListener(settings.ToggleSFX);
        music.onValueChanged.AddListener(settings.ToggleMusic);
        var creditsScore = Ui(settings.transform, "CreditsScore");
        // The settings menu also holds the language icon sprites, the credits score or its
        // placeholder, the version text and the conditions address.
        Set(settings, "localizationManager", localization, "audioManager", audio, "help", help, "sfxToggle", sfx, "musicToggle", music,
            "langPanel", languages, "langPrefab", langPrefab, "langIcon", UiAdd<Image>(settings.transform, "LangIcon"),
            "langSprites", new List<Sprite> { BlankSprite("en"), BlankSprite("fr") },
            "creditNoScoreCont", Label(settings.transform, "CreditsNoScore", "Play the credits!").gameObject, "creditScoreCont", creditsScore,
            "creditsScoreCounter", Counter(creditsScore.transform, "CreditsBest"), "versionTxt", UiAdd<Text>(settings.transform, "Version"),
            "conditions", "https://example.com/kayak/conditions");
    }
}
