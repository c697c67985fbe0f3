// example/: does Unity's part for the game. It builds the scene as Unity would load it (objects,
// prefabs and their inspector values; blank placeholders stand for art), runs frames and passes on
// the player's button presses, taps and drags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks.Movement;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// Each Frame advances the engine by this step, so Wait(1) runs 30 frames and Wait(0.5) runs
    /// 15.
    /// </summary>
    public const float frameTime = 1f / 30f;
    /// <summary>
    /// The camera starts here, and the camera tween moves it by fightCameraPos minus this, which is
    /// (0, 0, -16), to reach fightCameraPos.
    /// </summary>
    static readonly Vector3 menuCameraPos = new Vector3(0, 20, 8);
    static readonly Vector3 fightCameraPos = new Vector3(0, 20, -8);

    public GameObject root;
    public idleHeroGameManager manager;
    public UIController ui;
    public heroController hero;
    /// <summary>
    /// Button appends one entry per button it makes, and Press searches this list in that order. An
    /// entry holds the object, the handler name and string argument Press can match, and the action
    /// run on a click.
    /// </summary>
    public readonly List<(GameObject button, string handler, string arg, Action click)> buttons = new List<(GameObject, string, string, Action)>();

    /// <summary>Loads the scene as Unity would on start: a fresh engine, then Awake and the first frame.</summary>
    public static GameScene Build()
    {
        // Resetting the host and clearing both Instance values first keeps a new scene from
        // reusing the manager or config of a scene built before it.
        UnityHost.Reset();
        typeof(idleHeroGameManager).GetProperty("Instance").SetValue(null, null);
        GameConfig.Instance = null;
        var scene = new GameScene();
        // Create fills every field while root is inactive, so no component runs Awake before its
        // references are set. SetActive(true) then wakes everything, and Frame runs the first
        // frame.
        scene.Create();
        scene.root.SetActive(true);
        scene.Frame();
        return scene;
    }

    /// <summary>
    /// Walks the '/'-separated path from parent, reusing children that Find returns and creating
    /// the missing ones. The listed components go only on the last object. For example, Obj(root,
    /// "a/b", typeof(Image)) makes a and b and puts the Image on b. Calling it again on an existing
    /// path reuses the objects but adds the components once more.
    /// </summary>
    static GameObject Obj(GameObject parent, string path, params Type[] types)
    {
        var t = parent.transform;
        foreach (var part in path.Split('/'))
        {
            var next = t.Find(part);
            if (next == null)
            {
                // RectTransform is passed to the constructor for every new object on the path, in
                // place of the plain transform. That is why the last loop leaves it out of
                // AddComponent.
                next = new GameObject(part, types.Contains(typeof(RectTransform)) ? new[] { typeof(RectTransform) } : new Type[0]).transform;
                next.SetParent(t, false);
            }
            t = next;
        }
        foreach (var type in types.Where(type => type != typeof(RectTransform))) t.gameObject.AddComponent(type);
        return t.gameObject;
    }

    /// <summary>
    /// Only the last object of the path is deactivated. The objects leading to it stay active.
    /// </summary>
    static GameObject Hidden(GameObject parent, string path, params Type[] types)
    {
        var go = Obj(parent, path, types);
        go.SetActive(false);
        return go;
    }

    static T At<T>(GameObject go, Vector3 localPosition) where T : Component
    {
        go.transform.localPosition = localPosition;
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Builds every object and sets the inspector values that idleHeroGameManager and UIController
    /// read. The UI is created before the manager's fields are set because the manager is given ui.
    /// </summary>
    void Create()
    {
        root = new GameObject("scene");
        root.SetActive(false);
        // Prefab templates sit under this inactive holder, so they stay inactive in the hierarchy.
        var prefabs = Hidden(root, "prefabs");

        var managerObj = Obj(root, "gameManager", typeof(idleHeroGameManager), typeof(AudioSource), typeof(AudioListener));
        manager = managerObj.GetComponent<idleHeroGameManager>();
        Obj(root, "timer", typeof(stg3DTime));

        var cameraObj = Obj(root, "Main Camera", typeof(Camera), typeof(DOTweenAnimation));
        cameraObj.transform.localPosition = menuCameraPos;
        // Camera.main is set so that Point and Blocks convert between world and screen with this
        // camera.
        Camera.main = cameraObj.GetComponent<Camera>();
        var cameraMove = cameraObj.GetComponent<DOTweenAnimation>();
        // The tween moves the camera from the menu view to the fight view over 1.5 s, then calls
        // manager.finishedCameraFight.
        cameraMove.moveBy = fightCameraPos - menuCameraPos;
        cameraMove.duration = 1.5f;
        cameraMove.easeType = Ease.InOutSine;
        cameraMove.onComplete.AddListener(manager.finishedCameraFight);

        // The hunter the monsters come for, facing them down -z.
        var heroObj = Obj(root, "hero", typeof(heroController));
        // Turning 180° about y points the hunter's forward down -z, toward the spawn points at z =
        // -16.
        heroObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
        hero = heroObj.GetComponent<heroController>();
        // The held spear starts hidden. Describe reports "holding a spear" only while it is
        // active.
        hero.heldSpear = Hidden(heroObj, "spear");
        hero.spearPrefab = Obj(prefabs, "flyingSpear").transform;

        // Fifteen merge areas, five to a row, behind the hunter.
        var sceneGrp = Obj(root, "sceneGrp");
        // Index 0 is the look each area starts with. The same array becomes manager.areaMode.
        var areaModes = new[] { new Material("areaNormal"), new Material("areaSelected"), new Material("areaMergeable") };
        for (var i = 0; i < 15; i++)
        {
            var area = Obj(sceneGrp, "BaseTribeGrp/mergeArea/area" + i);
            // Five columns 2 apart and three rows 3 apart. For example, area 7 is column 2, row 1,
            // which puts it at (0, 0, 8). All areas span x -4..4 and z 5..11.
            area.transform.localPosition = new Vector3(-4 + 2 * (i % 5), 0, 5 + 3 * (i / 5));
            Obj(area, "areaOutline", typeof(SpriteRenderer));
            var bg = Obj(area, "areaBg", typeof(BoxCollider), typeof(MeshRenderer));
            // areaBg carries the collider and the mergeArea tag. Its renderer's material name is
            // what Describe prints as the area's state.
            bg.tag = "mergeArea";
            bg.GetComponent<BoxCollider>().size = new Vector3(1.8f, 0.2f, 1.8f);
            bg.GetComponent<MeshRenderer>().material = areaModes[0];
            // Describe counts the idleHuntHeroController models found under each area's heroGrp.
            Obj(area, "heroGrp");
        }

        var monsterSpawn = Obj(root, "monsterSpawenGrp");
        // Two spawn points sit in front of the hunter at z = -16.
        Obj(monsterSpawn, "spawnPosGrp/pos1").transform.localPosition = new Vector3(-4, 0, -16);
        Obj(monsterSpawn, "spawnPosGrp/pos2").transform.localPosition = new Vector3(4, 0, -16);

        var gameScenes = new GameObject[2];
        for (var i = 0; i < gameScenes.Length; i++)
        {
            gameScenes[i] = Obj(root, "gameScene" + i);
            Hidden(gameScenes[i], "wallBuilding/updateEffect", typeof(ParticleSystem), typeof(stgParticleSpecialDespawnHandle));
        }

        // Prefabs: a hero model per type and star level, the places of 1 to 5 models in an area,
        // a monster per enemy type and the effects.
        var heroPrefabs = new idleHeroGameManager.heroPrefabAttrib[4];
        for (var type = 0; type < heroPrefabs.Length; type++)
        {
            heroPrefabs[type] = new idleHeroGameManager.heroPrefabAttrib { heroPrefab = new GameObject[5] };
            // heroPrefab[level - 1] holds the model for that star level. For example, type 2 at 3
            // stars is heroPrefabs[2].heroPrefab[2], named hero2_3.
            for (var level = 1; level <= 5; level++) heroPrefabs[type].heroPrefab[level - 1] = HeroModel(prefabs, "hero" + type + "_" + level);
        }
        var heroPosAttribs = new idleHeroGameManager.heroPosAttrib[5];
        for (var n = 1; n <= 5; n++)
        {
            heroPosAttribs[n - 1] = new idleHeroGameManager.heroPosAttrib { heroPos = new GameObject[n] };
            for (var j = 0; j < n; j++)
            {
                // heroPosAttribs[n - 1] places n models evenly on a circle of radius 0.5, with one
                // model at the centre. For n = 4 the angles are 0°, 90°, 180° and 270°, giving
                // (0.5,0,0), (0,0,0.5), (-0.5,0,0) and (0,0,-0.5).
                var angle = 2 * Math.PI * j / n;
                heroPosAttribs[n - 1].heroPos[j] = Obj(prefabs, "heroPos" + n + "/" + j);
                heroPosAttribs[n - 1].heroPos[j].transform.localPosition = n == 1 ? Vector3.zero : new Vector3(0.5f * (float)Math.Cos(angle), 0, 0.5f * (float)Math.Sin(angle));
            }
        }

        var monsterPrefabs = new GameObject[3];
        for (var type = 0; type < monsterPrefabs.Length; type++)
        {
            // Loop index t is cast to ENEMY_TYPE, so the first three enum values get models. Only
            // t = 2 can turn, and atk is 10, 15 and 20 for t = 0, 1, 2.
            var m = Obj(prefabs, "monster" + type, typeof(Animator), typeof(NavMeshAgent), typeof(monsterController), typeof(idleHuntMonsterController));
            var mc = m.GetComponent<monsterController>();
            mc.attrib = new idleHeroGameManager.monsterAttrib
            {
                monsterType = ANIMALL_TYPE.PASSIVE, isCanTurn = type == 2, minAtkDistance = 1.5f, minWalkDistance = 2f,
                MaxWalkSpeed = 2f, MaxRunSpeed = 3f, MaxLife = 100, atk = 10 + 5 * type,
                walkingState = "walk", runingState = "run", closingAnimBoolPar = "isClosing", runingBoolPar = "isRunning",
            };
            mc.spawnTxtPos = Obj(m, "txtPos").transform;
            mc.spawnTxtPos.localPosition = new Vector3(0, 1.5f, 0);
            var hm = m.GetComponent<idleHuntMonsterController>();
            hm.enemyType = (ENEMY_TYPE)type;
            hm.boosCrown = Hidden(m, "crown");
            hm.navMeshAgent = m.GetComponent<NavMeshAgent>();
            monsterPrefabs[type] = m;
        }

        var normalTxt = Obj(prefabs, "dmgNormalTxt", typeof(TextMeshPro), typeof(stgNormaHitEffect));
        var criticalTxt = Obj(prefabs, "dmgCriticalTxt", typeof(TextMeshPro), typeof(stgNormaHitEffect));
        // Critical damage text is coloured red. Normal damage text keeps its default colour.
        criticalTxt.GetComponent<TextMeshPro>().color = Color.red;
        var heroUpdateEffect = Obj(prefabs, "heroUpdateEffect", typeof(ParticleSystem), typeof(stgNormaHitEffect));
        // The upgrade effect is set up as a particle effect rather than a hit text.
        heroUpdateEffect.GetComponent<stgNormaHitEffect>().isHitTxt = false;
        heroUpdateEffect.GetComponent<stgNormaHitEffect>().isParticle = true;
        var newAreaEffect = Obj(prefabs, "newAreaEffect", typeof(ParticleSystem), typeof(stgEffectCommonTimerPool));

        // The hunting squad: its behaviour tree's Leader Follow task leads three hero models.
        var squad = Obj(root, "heroSquad", typeof(BehaviorTree));
        // One leader and agent0 and agent1 make the three models that the Leader Follow task
        // moves.
        var follow = new LeaderFollow { FriendlyName = "Leader Follow" };
        follow.leader.Value = HeroModel(squad, "leader");
        follow.agents = Enumerable.Range(0, 2).Select(i => new SharedGameObject { Value = HeroModel(squad, "agent" + i) }).ToArray();
        squad.GetComponent<BehaviorTree>().tasks.Add(follow);
        squad.transform.localPosition = new Vector3(0, 0, 2);

        CreateUI(prefabs);

        var m0 = manager;
        m0.heroMainCamera = cameraObj.transform;
        m0.uiController = ui;
        m0.currHero = hero;
        m0.heroGrp = squad;
        // Both tables are read from the program's own directory. A missing file throws here, so
        // Build fails before the scene is activated.
        m0.monsterConfigData = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "monsterConfigData.csv")));
        m0.heroConfigData = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "heroConfigData.csv")));
        m0.monsterSpawenGrp = monsterSpawn;
        m0.sceneGrp = sceneGrp;
        m0.monsterDmgNormalTxtEffect = normalTxt.transform;
        m0.monsterDmgCriticalTxtEffect = criticalTxt.transform;
        m0.basePower = 3; m0.baseMaxPower = 9; m0.basePowerUpdatePercent = 0.05f;
        m0.heroBaseBlood = 200; m0.heroBaseBloodUpdateAdd = 20;
        m0.heroBaseSpearNum = 3; m0.heroBaseSpearNumUpdateAdd = 1;
        m0.heroBaseRunSpeed = 2; m0.heroBaseRunSpeedUpdatePercent = 0.1f;
        m0.baseFuryMaxValue = 60; m0.furyDurationTime = 3;
        m0.bgmController = managerObj.GetComponent<AudioSource>();
        m0.gameAudioListerner = managerObj.GetComponent<AudioListener>();
        m0.gameScenes = gameScenes;
        m0.monsterPrefabs = monsterPrefabs;
        m0.heroPrefabs = heroPrefabs;
        m0.heroPosAttribs = heroPosAttribs;
        // The first army config has only the Warrior. The second has three types with show rates
        // 30, 20 and 10.
        m0.heroArmyConfigs = new List<idleHeroGameManager.heroArmyConfig>
        {
            new idleHeroGameManager.heroArmyConfig { armyAttribs = new List<idleHeroGameManager.heroArmyAttrib> { Army(0, 1, 10, 40, "Warrior") } },
            new idleHeroGameManager.heroArmyConfig { armyAttribs = new List<idleHeroGameManager.heroArmyAttrib> { Army(1, 1, 8, 30, "Scout"), Army(2, 1, 12, 20, "Guard"), Army(3, 1, 14, 10, "Archer") } },
        };
        m0.coinBonusRate = new[] { 1f, 0.4f, 0.1f };
        m0.areaMode = areaModes;
        m0.PowerMultiNum = new[] { 2f, 1f, 0.5f };
        // There is one menu camera position, the same one the camera starts at.
        m0.mainMenuCameraPos = new[] { menuCameraPos };
        m0.heroUpdateEffect = heroUpdateEffect;
        m0.newAreaEffect = newAreaEffect;
        // Both levels are built by the same Level call, so they are identical.
        m0.levelConfigs = new[] { Level(), Level() };
    }

    /// <summary>
    /// Every army entry starts at heroLevel 1, whatever level is passed in.
    /// </summary>
    static idleHeroGameManager.heroArmyAttrib Army(int type, int level, float atk, float rate, string name) =>
        new idleHeroGameManager.heroArmyAttrib { heroType = type, level = level, Atk = atk, showRate = rate, name = name, heroLevel = 1 };

    /// <summary>Five sub-levels: two monsters each, and a boss after them in the fifth.</summary>
    static idleHeroGameManager.levelConfig Level()
    {
        // For s = 0..4, (ENEMY_TYPE)(s % 3) spawns after 1 s and a COIN_SKELETON after 3 s. For
        // example, s = 3 uses (ENEMY_TYPE)0. Only s = 4 adds a GRAY_SKELETON boss, after 5 s.
        var subs = new idleHeroGameManager.subLevelConfig[5];
        for (var s = 0; s < 5; s++)
        {
            subs[s] = new idleHeroGameManager.subLevelConfig
            {
                enemyConfigs = new[] { Enemy((ENEMY_TYPE)(s % 3), 1f, false), Enemy(ENEMY_TYPE.COIN_SKELETON, 3f, false) },
                bossEnemyConfigs = s == 4 ? new[] { Enemy(ENEMY_TYPE.GRAY_SKELETON, 5f, true) } : new idleHeroGameManager.enemyConfig[0],
            };
        }
        return new idleHeroGameManager.levelConfig { subLevelConfigs = subs };
    }

    static idleHeroGameManager.enemyConfig Enemy(ENEMY_TYPE type, float delay, bool boss) =>
        new idleHeroGameManager.enemyConfig { enemyType = type, spawnTimeDelay = delay, isBoss = boss };

    /// <summary>
    /// The fury effect and the no-put marker start hidden. Describe adds "can't put" while any
    /// model in an area has noPutEffect active.
    /// </summary>
    static GameObject HeroModel(GameObject parent, string name)
    {
        var model = Obj(parent, name, typeof(Animator), typeof(idleHuntHeroController));
        Hidden(model, "Stickman_01.c/furyEffect");
        var controller = model.GetComponent<idleHuntHeroController>();
        controller.heroAnimatior = model.GetComponent<Animator>();
        controller.noPutEffect = Hidden(model, "noPutEffect");
        return model;
    }

    /// <summary>
    /// Only buttons made here are in buttons, so only they can be found by name through Press.
    /// Positions are canvas pixels and each button is 300×150. The object is returned so a caller
    /// can start it hidden.
    /// </summary>
    GameObject Button(GameObject parent, string path, float x, float y, string handler, string arg, Action click)
    {
        var button = Obj(parent, path, typeof(RectTransform), typeof(Image));
        button.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)button.transform).sizeDelta = new Vector2(300, 150);
        buttons.Add((button, handler, arg, click));
        return button;
    }

    /// <summary>
    /// path is a prefix joined directly to each name, so it needs a trailing '/' for the labels to
    /// become children.
    /// </summary>
    static void Labels(GameObject parent, string path, params string[] names)
    {
        foreach (var name in names) Obj(parent, path + name, typeof(TextMeshProUGUI));
    }

    /// <summary>
    /// Makes star0..star4. Only the inner "star" of each is hidden, while the starN holders stay
    /// active.
    /// </summary>
    static void Stars(GameObject parent, string path)
    {
        for (var i = 0; i < 5; i++) Hidden(parent, path + "star" + i + "/star");
    }

    /// <summary>
    /// Reuses a DOTweenAnimation already on the object instead of adding a second one. loops = -1
    /// repeats without end.
    /// </summary>
    static DOTweenAnimation Anim(GameObject go, Vector3 moveBy, float duration, int loops, bool yoyo)
    {
        var a = go.GetComponent<DOTweenAnimation>() ?? go.AddComponent<DOTweenAnimation>();
        a.moveBy = moveBy; a.duration = duration; a.loops = loops; a.yoyo = yoyo;
        return a;
    }

    /// <summary>
    /// Everything the player can press or read sits under canvasGrp, which is the only tree
    /// DescribeUI walks.
    /// </summary>
    void CreateUI(GameObject prefabs)
    {
        var canvas = Obj(root, "canvasGrp", typeof(RectTransform), typeof(Canvas));
        ui = Obj(root, "uiController", typeof(UIController)).GetComponent<UIController>();
        ui.canvasGrp = canvas;
        ui.normalUpdateColor = Color.white;
        ui.disableUpdateColor = Color.gray;
        Obj(canvas, "coinTxtGrp/moneyNum", typeof(TextMeshProUGUI));

        // The fight HUD.
        var state = ui.gamestateGrp = Hidden(canvas, "gamestateGrp", typeof(RectTransform));
        Obj(state, "bloodGrp/progrssBg", typeof(EnergyBar));
        Obj(state, "bloodGrp/bloodText", typeof(TextMeshProUGUI));
        // The coin and diamond numbers bounce 10 px up and back, with two loops of 0.2 s.
        Anim(Obj(state, "coinTxtGrp/moneyNum", typeof(TextMeshProUGUI)), new Vector3(0, 10, 0), 0.2f, 2, true);
        Anim(Obj(state, "diamondTxtGrp/diamondNum", typeof(TextMeshProUGUI)), new Vector3(0, 10, 0), 0.2f, 2, true);
        Obj(state, "LvelNum", typeof(TextMeshProUGUI));
        Obj(state, "progressGrp/progrssBg", typeof(EnergyBar));
        Obj(state, "powerGrp/Des", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "点击屏幕攻击";
        // The arrow starts at x = -200 and yoyo-moves by +400 without end, so it sweeps between
        // -200 and 200 from the first frame.
        var arrow = Obj(state, "powerGrp/arrow", typeof(RectTransform));
        arrow.transform.localPosition = new Vector3(-200, 0, 0);
        Anim(arrow, new Vector3(400, 0, 0), 1f, -1, true).autoPlay = true;
        ((RectTransform)Obj(state, "powerGrp/red", typeof(RectTransform)).transform).sizeDelta = new Vector2(100, 40);
        ((RectTransform)Obj(state, "powerGrp/orange1", typeof(RectTransform)).transform).sizeDelta = new Vector2(50, 40);
        foreach (var label in new[] { "PerfectInfor", "GoodInfor", "MissInfor" }) Hidden(state, "powerGrp/" + label, typeof(stgEffectCommonTimer));
        Hidden(state, "powerGrp/powerIntervalMask");
        Hidden(state, "bossInfor", typeof(TextFx.TextFxUGUI), typeof(stgEffectCommonTimer)).GetComponent<stgEffectCommonTimer>().moveTime = 2f;
        ui.powerIcon = Obj(state, "powerIcon", typeof(Image));
        // The fill starts at 0. DescribeUI prints the fill of any image that is not full.
        ui.powerIcon.GetComponent<Image>().fillAmount = 0f;
        ui.furyBtn = Button(state, "furyBtn", 960, 300, "clickFuryBtn", null, ui.clickFuryBtn);
        Obj(ui.furyBtn, "furyBar", typeof(Image)).GetComponent<Image>().fillAmount = 0f;
        Anim(Obj(ui.furyBtn, "furyBar"), new Vector3(0, 5, 0), 0.3f, -1, true);
        Hidden(ui.furyBtn, "furyEffect");
        Hidden(ui.furyBtn, "hand");
        ui.scratchEffect = Hidden(state, "scratchEffect", typeof(stgEffectCommonTimer));
        ui.lowBloodEffect = Hidden(state, "lowBloodEffect");
        ui.aimIcon = Hidden(state, "aimIcon");
        ui.joystick = Obj(state, "joystick");
        ui.heroLifeTxt = Obj(state, "heroLifeTxt");
        ui.spearNumTxt = Obj(state, "spearNumTxt");
        ui.levleNumTxt = Obj(state, "levleNumTxt");
        ui.monsterBloodBar = Obj(state, "monsterBloodBar");
        ui.fightStateGrp = Hidden(canvas, "fightStateGrp");

        // The main menu, with the two tutorial overlays: a dim image with a hole over what to press.
        var menu = ui.mainMunGrp = Obj(canvas, "mainMunGrp", typeof(RectTransform));
        // getHeroButton carries "0" and getAreaButton carries "1". So "press clickUpdateBtn 1"
        // matches the area button, and each lambda calls clickUpdateBtn with its own index.
        foreach (var (name, index, x) in new[] { ("getHeroButton", 0, 300f), ("getAreaButton", 1, 780f) })
        {
            Button(menu, name, x, 200, "clickUpdateBtn", index.ToString(), () => ui.clickUpdateBtn(index));
            Hidden(menu, name + "/iconUpdateNotice");
            Obj(menu, name + "/moneyNum", typeof(TextMeshProUGUI));
        }
        Button(menu, "startButton", 540, 420, "startCurrGame", null, manager.startCurrGame);
        Button(menu, "settingButton", 980, 1820, "openSettingMenu", null, ui.openSettingMenu);
        Button(menu, "adventureButton", 100, 1820, "showAdventureMenuGrp", null, ui.showAdventureMenuGrp);
        Button(menu, "wallButton", 540, 640, "updateInkLevel", null, manager.updateInkLevel);
        Button(menu, "shopButton", 100, 1600, "openShop", null, () => { ui.shopMenuGrp.SetActive(true); ui.refreshGameStatusUI(); });
        // This hole is 300×150 at (300, 200), exactly the size and place of getHeroButton.
        Overlay(menu, "tutorialUpdateGrp", 300, 200, 300, 150);
        Overlay(menu, "tutorialMergeGrp", 540, 1100, 1000, 400);
        var info = Hidden(menu, "heroLevelInforGrp");
        // The level panel shakes 10 px sideways, with six 0.05 s yoyo loops.
        Anim(Obj(info, "levelBg"), new Vector3(10, 0, 0), 0.05f, 6, true);
        Labels(info, "levelBg/", "heroLevel", "heroAttack", "tip");
        Stars(info, "levelBg/");

        ui.shopMenuGrp = Hidden(canvas, "shopMenuGrp");
        Obj(ui.shopMenuGrp, "moneyNum", typeof(TextMeshProUGUI));
        Button(ui.shopMenuGrp, "closeButton", 980, 1700, "clickShopCloseMenu", null, ui.clickShopCloseMenu);

        ui.settingMenuObj = Hidden(canvas, "settingMenu");
        // Toggle finds these toggles by name + "Toggle", for example "music" finds musicToggle.
        ui.musicOptionBtn = Obj(ui.settingMenuObj, "musicToggle", typeof(Toggle));
        ui.soundOptionBtn = Obj(ui.settingMenuObj, "soundToggle", typeof(Toggle));
        Obj(ui.soundOptionBtn, "Background_on");
        ui.vibrateOptionBtn = Obj(ui.settingMenuObj, "vibrateToggle", typeof(Toggle));
        Button(ui.settingMenuObj, "closeButton", 980, 1700, "closeSettingMenu", null, () => ui.settingMenuObj.SetActive(false));

        ui.adventureMenuGrp = Hidden(canvas, "adventureMenuGrp");
        Button(ui.adventureMenuGrp, "closeButton", 980, 1700, "dismissAdventureMenuGrp", null, ui.dismissAdventureMenuGrp);

        // The result menu: the win reward reel, the lost panel and the sub-level markers.
        var result = ui.resultMenu = Hidden(canvas, "resultMenu");
        Obj(result, "levelProcessGrp/levelNumBg/levelTxt", typeof(Text));
        // There is one pass marker per sub-level, numbered 1 to 5, all hidden at first.
        for (var i = 1; i <= 5; i++) Hidden(result, "levelProcessGrp/levelNumSubBg" + i + "/passInforGrp");
        for (var i = 1; i <= 3; i++)
        {
            var score = Obj(result, "winGrp/scoreSlotGrp/slotBg/score" + i, typeof(TextMeshProUGUI));
            score.GetComponent<TextMeshProUGUI>().text = "x" + i;
            // The three scores sit 102.5 apart, at y 0, 102.5 and 205. Each moves by -307.5, which
            // is three spacings, every 0.3 s and then restarts, so the column scrolls like a reel.
            score.transform.localPosition = new Vector3(0, 102.5f * (i - 1), 0);
            Anim(score, new Vector3(0, -307.5f, 0), 0.3f, -1, false);
        }
        Anim(Obj(result, "winGrp/moneyNum", typeof(TextMeshProUGUI)), new Vector3(0, 20, 0), 0.3f, 2, true);
        // Continue starts hidden. Its click runs the money effect and then manager.nextLevel, in
        // that order.
        Button(result, "winGrp/continueButton", 540, 400, "uiAddMoneyEffect", null, () => { ui.uiAddMoneyEffect(); manager.nextLevel(); }).SetActive(false);
        Button(result, "looseGrp/restartButton", 300, 400, "restartLevel", null, manager.restartLevel);
        Button(result, "looseGrp/backButton", 780, 400, "backToMenuLevel", null, manager.backToMenuLevel);
        Button(result, "looseGrp/reviveButton", 540, 600, "reviveHero", null, manager.reviveHero);

        // The new hero menu: a question mark until the box is opened, then the hero and Claim.
        var army = Hidden(canvas, "newArmyMenu");
        Obj(army, "panel_bg/heroInforGrp/heroName", typeof(Text));
        Hidden(army, "panel_bg/heroInforGrp");
        Obj(army, "panel_bg/questionMark1");
        Button(army, "panel_bg/openButton", 540, 900, "getNewHero", null, ui.getNewHero);
        // Claim starts hidden. Its click claims the hero and then returns to the main menu.
        Button(army, "claimButton", 540, 400, "clickClaimHeroBtn", null, () => { ui.clickClaimHeroBtn(); ui.showMainMenu(); }).SetActive(false);
        Labels(army, "heroLevelInforGrp/levelBg/", "heroLevel", "heroAttack");
        Stars(army, "heroLevelInforGrp/levelBg/");
        Hidden(army, "reClaimButton");
        Obj(army, "Text (TMP)", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "新英雄";
        Obj(army, "titleBg");
        // This object hangs from root rather than the canvas, so DescribeUI never lists it.
        ui.newHeroCameraUI = Hidden(root, "newHeroCameraUI");
        Obj(ui.newHeroCameraUI, "newHeroArmyGrp");
    }

    /// <summary>
    /// Builds a hidden tutorial overlay: a Hole object with the given rect, and a 60% black dim
    /// child. Press reads the dim through Blocks.
    /// </summary>
    static void Overlay(GameObject parent, string name, float x, float y, float width, float height)
    {
        var hole = Hidden(parent, name, typeof(RectTransform), typeof(Hole));
        hole.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)hole.transform).sizeDelta = new Vector2(width, height);
        var dim = Obj(hole, "dim", typeof(RectTransform), typeof(HoleImage));
        // The dim is positioned with position rather than localPosition. It is centred on the
        // screen and sized to the whole screen.
        dim.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ((RectTransform)dim.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        dim.GetComponent<HoleImage>().color = new Color(0, 0, 0, 0.6f);
        dim.GetComponent<HoleImage>().material = new Material("UI-Default");
    }

    public void Frame() => UnityHost.RunFrame(frameTime);

    public void Wait(float seconds)
    {
        // Frames run until the elapsed time reaches seconds, less a small margin. For example,
        // Wait(0.1) runs 3 frames, and float drift near 0.1 cannot add a fourth. Wait(0) runs
        // none.
        for (var t = 0f; t < seconds - 1e-4f; t += frameTime) Frame();
    }
}
