/*
 * Runs an idle merge-and-defend game as a scene singleton that owns the persistent save record,
 * the level and hero tables set in the Inspector, and the lists of spawned heroes and monsters.
 * Start loads the save through ES3, or creates one, and spawns each saved hero group into its
 * merge area. creatLevel then schedules timed monster spawns for the current level and sub-level.
 * Every frame, Update passes touch or mouse input to HandleTouch. In the menu that lets the player
 * drag a hero group between areas to move or merge it, and in a fight a tap retargets heroes and
 * starts a shot. The save is written on pause and on quit.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using TMPro;

using System;

using DarkTonic.CoreGameKit;
/// <summary>
/// MAX_TYPE comes after the real values, so its integer value (4) equals their count.
/// </summary>
public enum HERO_TYPE
{
    NORMAL,
    TINY,
    HARD,
    RANGE,
    MAX_TYPE,
}
/// <summary>
/// MAX_TYPE comes last, so its integer value (7) is the number of scene themes before it.
/// </summary>
public enum SCENE_TYPE
{
    NORMAL,
    DESERT,
    SNOWFIELD,
    FIRE,
    ISLAND,
    HILL,
    JELLY,
    MAX_TYPE,
}

//环境：1-沙漠 2-雪原 3-火焰森林 4-沙洲 5-高地 6-果冻
public enum LEVEL_TYPE
{
    /// <summary>
    /// BOSS is declared after MAX_TYPE, so it takes the value 4 and lies outside the 0 to 2 range
    /// that MAX_TYPE (3) counts.
    /// </summary>
    GOBLIN = 0,
    SCELETON,
    MAGENTA,
    MAX_TYPE,
    BOSS,

}

/// <summary>
/// showLevelMonster casts enemyType to int to index monsterPrefabs, so every value used in a config
/// needs a prefab at that index; BOSS_0 follows MAXTYPE and is 4.
/// </summary>
public enum ENEMY_TYPE
{
    BLUE_SKELRTON = 0,
    COIN_SKELETON,
    GRAY_SKELETON,
    MAXTYPE,
    BOSS_0,
}

/// <summary>
/// MAX_TYPE is 4 here, with PASSIVE counted as a regular entry.
/// </summary>
public enum ANIMALL_TYPE
{
    CHICKEN,
    RABBIT_BROWN,
    RABBIT_WHITE,
    PASSIVE,
    MAX_TYPE,

}

public enum BLOCK_TYPE
{
    REGULAR,//规则形变
    IRREGULAR, //不规则形变
    MAX_TYPE,
}

public enum COIN_NUM_TYPE
{
    COIN_SMALL,
    COIN_NORMAL,
    COIN_LARGE,
    MAX_TYPE,
}

/// <summary>
/// 控制者：数据管理， 资源管理， 游戏逻辑处理
/// </summary>
public class idleHeroGameManager : MonoBehaviour
{
    /// <summary>
    /// Live stats of the player hero; updateHerosStatus refills every field except type from the
    /// upgrade levels in the save data each time a level is built.
    /// </summary>
    [System.Serializable]
    public class heroAttrib
    {
        public HERO_TYPE type;
        public int MaxSpearNum;//	弹夹容量
        public float MaxLife;//HP，持久
        public float currLife;//HP，持久
        public int currSpearNum;
        public float runSpeed;
        public float currShotSpeed;//抛矛速度，射程
    }

    [System.Serializable]
    public class monsterAttrib
    {
        public ANIMALL_TYPE monsterType;
        public bool isCanJump;
        public bool isCanTurn;
        public bool isMoving;
        public bool isJumping;
        public bool isTurning;

        public float minAtkDistance;
        public float minWalkDistance;

        public float MaxWalkSpeed;
        public float MaxRunSpeed; //逃跑速度
        public float MaxJumpHight;
        public float MaxLife;//HP，持久

        public float currLife;//HP，持久
        public float currWalkSpeed;
        public float currRunSpeed; //逃跑速度


        public string walkingState;//	走
        public string runingState;//跑
        public string closingAnimBoolPar;//闭眼表情
        public string runingBoolPar;//跑位动画
        public float atk;//攻击力
    }

    [System.Serializable]
    public class spearAttrib
    {
        public float baseAttack;//基础攻击力
        public float MaxAttack;//攻击力上限
        public float currAttack;
        public float MaxSpeed;//	抛矛速度
        public float currSpeed;//	抛矛速度
    }

    [System.Serializable]
    public class heroSkinConfig
    {
        public GameObject prefab;
        public int unLockMoney;
    }

    /// <summary>
    /// One timed spawn: creatLevel starts a timer of spawnTimeDelay for it, and when it fires
    /// showLevelMonster spawns monsterPrefabs[(int)enemyType]; isBoss makes that monster larger and
    /// slower, with double health.
    /// </summary>
    [System.Serializable]
    public class enemyConfig
    {
        public ENEMY_TYPE enemyType;
        public float spawnTimeDelay;
        public bool isBoss;
    }

    /// <summary>
    /// creatLevel reads this as levelConfigs[gameLevel - 1].subLevelConfigs[gameSubLevel - 1], and
    /// nextLevel cycles gameSubLevel through 1 to 5, so every level needs five entries for all
    /// sub-levels to be reachable.
    /// </summary>
    [System.Serializable]
    public class subLevelConfig
    {
        public LEVEL_TYPE levelType;
        public SCENE_TYPE sceneType;
        public enemyConfig[] enemyConfigs;//怪物静态配置数据，后面可能会有动态配置数据
        public enemyConfig[] bossEnemyConfigs;//Boss静态配置数据
    }

    [System.Serializable]
    public class levelConfig
    {
       public subLevelConfig[] subLevelConfigs; 

    }

    /// <summary>
    /// Assigned in Awake by the first manager to wake; updateHerosStatus and showLevelResult reach
    /// shared fields through it.
    /// </summary>
    public static idleHeroGameManager Instance { get; private set; }//Singleton

    //数据管理

    //游戏全局属性
    public float baseFullPowerTime = 2f;
    public float baseMinPitchPower = 3f;//初始蓄力值必须高于3，否则抛起的音效显得死板

    /// <summary>
    /// Appears only in log messages in this class; loads and saves pass just gameDataTag as the ES3
    /// key.
    /// </summary>
    private string gameDataFile = "idleheroBigHunterMergeTribeGameDataFile202012.es3";
    /// <summary>
    /// Key under which the whole gameSaveData object is stored; loadGame creates fresh data when
    /// this key is missing.
    /// </summary>
    private string gameDataTag = "idleheroBigHunterMergeTribeGameData202012";
    /// <summary>
    /// Overwritten with each timestamp that saveCurrentTimeToString produces.
    /// </summary>
    private string gameCurrentTimeStr = "2017";
    public bool isPhoneVibrate = true;



    public double heroCash;
    public int heroDiamond;
    public Transform heroMainCamera;
    /// <summary>
    /// Captured from the camera in Start, before any camera tween moves it.
    /// </summary>
    public Vector3 heroMainCameraOriPos;

    public UIController uiController;


    //npc和情景贴图配置
    public heroController currHero;

    public float baseHeroAttack = 50f;
    public int maxUpdateLevel = 100;

    public GameObject heroGrp;

    public TextAsset monsterConfigData;
    public TextAsset heroConfigData;

    /// <summary>
    /// Monsters alive in the current fight. showLevelMonster adds each spawn, and creatLevel and
    /// showResultMenu despawn and clear all of them; getNearestMonster and judgeAllMonsterDeath
    /// read it.
    /// </summary>
    public List<idleHuntMonsterController> currMonsterList;

    /// <summary>
    /// Every spawned hero controller across all merge areas, kept in step with the pooled objects
    /// by each spawn and despawn in creatAreaHeros, HandleTouch and addNewHero; unlike
    /// currMonsterList, Start does not create it.
    /// </summary>
    public List<idleHuntHeroController> currHeroList;

    public float heroRandomRadius = 1f;

    public float heroMaxLifeNum = 500f;

    public GameObject monsterSpawenGrp;

    //战场
    public GameObject sceneGrp;
    public GameObject currScene;

    //道具管理
    public List<Transform> spearList;

    public Transform monsterDmgNormalTxtEffect;
    public Transform monsterDmgCriticalTxtEffect;
    public GameObject rabbitConinBlastPrefab;
    public GameObject[] diamondBlastPrefab;



    //heroAttrib
    public float basePower;
    public float baseMaxPower;
    public float currFullPowrTime;
    public float currMaxPower;

    public float basePowerUpdatePercent;

    public int heroBaseBlood;
    public int heroBaseBloodUpdateAdd;


    public int heroBaseSpearNum;
    public int heroBaseSpearNumUpdateAdd;

    public float heroBaseRunSpeed;
    public float heroBaseRunSpeedUpdatePercent;

    public bool isGameStarted = false;
    public bool currLevelSucceed = false;
    public bool isRevived = false;


    /// <summary>
    /// Persistent game state: either the component that creatGameData adds to this object or the
    /// object ES3 loads. Its gameData holds money, levels, the unlocked area count and
    /// heroAreaList, the per-area hero group records that HandleTouch edits.
    /// </summary>
    public gameSaveData gameStutasData;

    /// <summary>
    /// When currGameOffTime already holds a value, saveGame replaces it only while this is true.
    /// </summary>
    public bool haveGotOfflineGoldNow = false;

    public heroAttrib attrib;

    public heroSkinConfig[] heroSkinConfigs;


    /// <summary>
    /// Indexed as levelConfigs[gameLevel - 1]; loadGame, nextLevel, backToMenuLevel and
    /// restartLevel reset gameLevel to 1 when it exceeds this length.
    /// </summary>
    public levelConfig[] levelConfigs;

    //levelAttrib
    public int levelConstantBonus;
    public int levelAdsBonus;
    public int levelUpBase;
    public int levelUpAdd;

    public float levelTreasureReward;
    /// <summary>
    /// Reset to 0 by creatLevel and paid out by getLevelReward, multiplied by levelAdsBonus when
    /// the ad bonus applies.
    /// </summary>
    public int levelCurrReward;//通关奖励
    public int levelFailMinReward;

    /// <summary>
    /// Fury meter range; countFury drains currentFuryValue by a fixed fraction of this every 0.1 s.
    /// </summary>
    public float baseFuryMaxValue;
    public float currentFuryValue = 0;

    public int furySpearBonusMaxNum;
    public int furySpearBonusCurrNum = 0;

    public bool isFuryStart;
    /// <summary>
    /// Seconds that countFury takes to drain a full meter.
    /// </summary>
    public float furyDurationTime;

    public bool levelDelayFinished=false;

    public AudioSource bgmController;
    public AudioListener gameAudioListerner;
    public AudioClip bgmFightScene;

    public Transform mapCenter;
    public GameObject wallBrickModle;
    public float drawMinRadius;
    public GameObject wallPrefab;
    public GameObject wallCrashEffectPrefab;
    public GameObject heroUpdateEffectPrefab;

    public GameObject boosCrownEffectPrefab;

    /// <summary>
    /// Recomputed from baseInkWallNum and wallLevel in updateInkLevel, which sets currMaxInkNum to
    /// the same value.
    /// </summary>
    public float currInkWallNum;
    public float currMaxInkNum;

    public GameObject currAttackMonster;


    public GameObject[] monsterPrefabs;
    /// <summary>
    /// Indexed as heroPrefabs[heroType].heroPrefab[heroAreaLevel - 1], one prefab per type and star
    /// level; a group of star level L spawns L copies of that prefab.
    /// </summary>
    public heroPrefabAttrib[] heroPrefabs;

    /// <summary>
    /// heroPosAttribs[L - 1].heroPos[i] gives the local slot of the i-th hero in a group of L
    /// heroes, so entry L - 1 needs at least L positions.
    /// </summary>
    public heroPosAttrib[] heroPosAttribs;

    /// <summary>
    /// Pool for getNewHero: every armyAttribs entry across all configs takes part in a single draw
    /// weighted by showRate.
    /// </summary>
    public List<heroArmyConfig> heroArmyConfigs;
    /// <summary>
    /// Scratch list rebuilt on each getNewHero call.
    /// </summary>
    public List<heroArmyAttrib> heroBuyRandomList;
    public float[] coinBonusRate;

    public GameObject[] gameScenes;

    public float baseInkWallNum = 14f;
    public float baseWallInkCost = 1f;

    public int baseCoinNum = 100;

    [System.Serializable]
    public class heroPrefabAttrib
    {          
        public GameObject[] heroPrefab;
    }

    [System.Serializable]
    public class heroPosAttrib
    {
        public GameObject[] heroPos;
    }

    /// <summary>
    /// A purchasable hero: heroType picks the prefab row, level is both the star level and the
    /// number of copies addNewHero spawns, and showRate is its weight in getNewHero's draw.
    /// </summary>
    [System.Serializable]
    public class heroArmyAttrib          // 添加多个角色
    {
        public int heroType;
        public int level;
        public float Atk;
        public float showRate;

        public string name;
        //游戏中运算使用的数据
        public int heroLevel;
    }

    [System.Serializable]
    public class heroArmyConfig
    {
        public List<heroArmyAttrib> armyAttribs;
    }

    /// <summary>
    /// Set by showLevelResult to block a second result and further shots; only creatLevel clears
    /// it.
    /// </summary>
    public bool isWaitingForResult;
    private Ray ray;
    private bool isHit;
    private Vector3 VIEW_PORT_LEFT_BOTTOM;//屏幕视口的左下坐标，这个一般为(0,0)
    private Vector3 VIEW_PORT_RIGHT_TOP;//屏幕视口的右上坐标，这个一般为(Screen.width, Screen.height)
    private Vector3 clampPos;//鼠标单击屏幕的坐标

    private Vector3 lastWallHitPos = new Vector3(999,999,999);
    private Quaternion wallRot = Quaternion.identity;


    /// <summary>
    /// Scratch data for getNearestMonster: monster distances to one area, sorted so the first entry
    /// is the nearest.
    /// </summary>
    public List<float> rabbitRunDistList;

    /// <summary>
    /// Maps each of those distances back to its monster; a tiny per-index offset keeps the keys
    /// distinct.
    /// </summary>
    public Dictionary<float, idleHuntMonsterController> rabbitRunDistDic;

    /// <summary>
    /// Number of merge area slots. The scene needs children area0 through area(maxMergeAreaNum - 1)
    /// under BaseTribeGrp/mergeArea, and area IDs index nearestMonstersArray, which Start sizes to
    /// this count.
    /// </summary>
    public int maxMergeAreaNum = 15;

    /// <summary>
    /// Maps the timer ID returned by stg3DTime's AddTimer to the enemyConfig that timer should
    /// spawn; creatLevel fills it and showLevelMonster reads it.
    /// </summary>
    public Dictionary<int, enemyConfig> levelShowMonsterAtrribDic;

    /// <summary>
    /// Area floor materials: index 0 is the plain look, 1 marks the area under the finger, and 2
    /// marks areas holding a group that the dragged one can merge with.
    /// </summary>
    public Material[] areaMode;
    public float[] PowerMultiNum;
    public float currPowerMultiNum;

    public Vector3[] mainMenuCameraPos;

    /// <summary>
    /// Save record of the group being dragged in the menu, or null when none is held; set on touch
    /// Began and cleared on Ended.
    /// </summary>
    public gameSaveData.heroAreaAttribute currHeroMoveAtrrib;
    /// <summary>
    /// The heroGrp transform of the picked area, moved under the finger while dragging and snapped
    /// back to local zero on release.
    /// </summary>
    public Transform currHeroMoveGrp;
    /// <summary>
    /// Index of the merge area the pointer was last over; Ended drops the held group there.
    /// </summary>
    public int currHeroLocateAreaIndex;
    public idleHuntHeroController[] currHeroControllerArray;


    /// <summary>
    /// Set by finishedCameraFight; a tap fires only when this and isGameStarted are true and
    /// isReloading is false.
    /// </summary>
    public bool isCameraToFightPos;

    //skill

    public bool isStartShot;
    public bool isReloading;
    public float reloadInterval = 0.2f;


    /// <summary>
    /// Nearest living monster for each area, indexed by area ID and refreshed by getNearestMonster.
    /// </summary>
    public GameObject[] nearestMonstersArray;

    public GameObject heroUpdateEffect;
    public GameObject newAreaEffect;
    /// <summary>
    /// Shared between addNewHero and the tween callback showNewHeroPutEffect, which reads it when
    /// the drop animation ends.
    /// </summary>
    private int lastNewHeroPutAreaID;

    // Use this for initialization

    void Awake()
    {
        // Only the first manager to wake becomes Instance and initializes GameConfig; a later one
        // leaves both untouched.
        if (Instance == null)
        {
            Instance = this;
            //初始化配表
            GameConfig.Init(Instance);
        }

    }

    /// <summary>
    /// Builds runtime state in dependency order. loadGame must fill gameStutasData before
    /// creatLevel reads gameLevel and gameSubLevel, and currMonsterList and
    /// levelShowMonsterAtrribDic must exist before creatLevel clears and fills them.
    /// </summary>
    void Start()
    {
        //加载配置表

        Debug.Log(monsterConfigData.text);

        spearList = new List<Transform>();
        currMonsterList = new List<idleHuntMonsterController>();
        heroMainCameraOriPos = heroMainCamera.position;

        //数据初始化或读取存档
        currFullPowrTime = baseFullPowerTime;
        currLevelSucceed = false;
        isRevived = false;
        // Either loads the save and spawns the saved groups, or creates fresh data with one
        // starter group.
        loadGame();

        // Keeps the device screen from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        VIEW_PORT_LEFT_BOTTOM = new Vector3(0.0f, 0.0f, 0.0f);
        // The screen size is read once here; touch clamping later uses these bounds.
        VIEW_PORT_RIGHT_TOP = new Vector3(Screen.width, Screen.height, 0.0f);
        clampPos = Vector3.zero;

        currAttackMonster = null;
        rabbitRunDistDic = new Dictionary<float, idleHuntMonsterController>();
        rabbitRunDistList = new List<float>();
        levelShowMonsterAtrribDic = new Dictionary<int, enemyConfig>();

        nearestMonstersArray = new GameObject[maxMergeAreaNum];
        heroBuyRandomList = new List<heroArmyAttrib>();

        // Builds the fight for the saved level but leaves the game in menu mode until
        // startCurrGame.
        creatLevel(gameStutasData.gameData.gameLevel);
        setMainMenuCameraPos();
        isGameStarted = false;
        uiController.showMainMenu();
    }

    /// <summary>
    /// Index 0 of mainMenuCameraPos is the menu camera spot; nextLevel and backToMenuLevel return
    /// the camera here.
    /// </summary>
    public void setMainMenuCameraPos()
    {
        heroMainCamera.position = mainMenuCameraPos[0];
    }

    /// <summary>
    /// Marks the camera as having reached the fight view, which unlocks shooting taps in
    /// HandleTouch.
    /// </summary>
    public void finishedCameraFight()
    {
        isCameraToFightPos = true;
        uiController.showFightStartMenu();
    }

    /// <summary>
    /// Upgrade levels start at 1, so each formula gives the base value at level 1. With
    /// heroBaseBlood 100, heroBaseBloodUpdateAdd 20 and bloodLevel 3, MaxLife is 100 + 2 × 20 = 140
    /// and currLife is refilled to it; spear count grows the same way.
    /// </summary>
    public void updateHerosStatus()
    {
        //重置数据
        attrib.currShotSpeed = Instance.basePower;
        attrib.MaxLife = Instance.heroBaseBlood + (Instance.gameStutasData.gameData.bloodLevel - 1) * Instance.heroBaseBloodUpdateAdd;
        attrib.currLife = attrib.MaxLife;


        attrib.MaxSpearNum = Instance.heroBaseSpearNum + (Instance.gameStutasData.gameData.spearNumLevel - 1) * Instance.heroBaseSpearNumUpdateAdd;
        attrib.currSpearNum = attrib.MaxSpearNum;

        // Speed grows by a percentage of the base per level: base 5, percent 0.1 and runSpeedLevel
        // 3 give 5 + 5 × 2 × 0.1 = 6.
        attrib.runSpeed = Instance.heroBaseRunSpeed + Instance.heroBaseRunSpeed * (Instance.gameStutasData.gameData.runSpeedLevel - 1) * Instance.heroBaseRunSpeedUpdatePercent;

        // Maximum throw power grows the same way: baseMaxPower 10, percent 0.2 and level 4 give 10
        // × (1 + 3 × 0.2) = 16.
        Instance.currMaxPower = Instance.baseMaxPower * (1 + (Instance.gameStutasData.gameData.spearPowerLevel - 1) * Instance.basePowerUpdatePercent);

        Debug.Log("updateHerosStatus");
        startRefreshUI();
    }

    /// <summary>
    /// Returns every hero to the slot position recorded when it was spawned, undoing any movement
    /// from the last fight.
    /// </summary>
    public void resetHeroPos()
    {
        for (int i = 0; i < currHeroList.Count; i++)
        {
            currHeroList[i].transform.localPosition = (currHeroList[i].oriLocalPostion);
        }
    }

    /// <summary>
    /// Rebuilds the merge board from gameData. It first tints each area outline by whether its
    /// index is below unlockedAreaNum, then spawns the hero objects for each heroAreaList record.
    /// isInit adds the starter record first; only the load path refreshes the UI afterwards.
    /// </summary>
    public void creatAreaHeros(bool isInit)
    {


        Transform currAreaHero = null;
        for (int i = 0; i < maxMergeAreaNum; i++)
        {
            if (i < gameStutasData.gameData.unlockedAreaNum)
            {
                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/areaOutline").gameObject.GetComponent<SpriteRenderer>().color = new Color(0.76f, 0.95f, 0.38f, 1f);
            }
            else
            {
                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/areaOutline").gameObject.GetComponent<SpriteRenderer>().color = Color.gray;
            }
        }

        if (isInit)
        {
            // Starter group: one hero of star level 1, type 0 and hero level 1, in area 0.
            gameSaveData.heroAreaAttribute firstHeroArea = new gameSaveData.heroAreaAttribute();

            firstHeroArea.areaID = 0;
            firstHeroArea.heroAreaLevel = 1;
            firstHeroArea.heroType = 0;
            firstHeroArea.heroLv = 1;
            gameStutasData.gameData.heroAreaList.Add(firstHeroArea);


            if (gameStutasData.gameData.heroAreaList.Count > 0)
            {
                for (int item = 0; item < gameStutasData.gameData.heroAreaList.Count; item++)
                {
                    // A record of star level L spawns L copies of heroPrefabs[type].heroPrefab[L -
                    // 1] under its area's heroGrp, each at slot i of heroPosAttribs[L - 1]; a
                    // level 3 record in area 4 gives three heroes under area4/heroGrp.
                    for (int i = 0; i < gameStutasData.gameData.heroAreaList[item].heroAreaLevel; i++)
                    {
                        currAreaHero = PoolBoss.Spawn(heroPrefabs[gameStutasData.gameData.heroAreaList[item].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].transform,
                            heroPrefabs[gameStutasData.gameData.heroAreaList[item].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].transform.position,
                            heroPrefabs[gameStutasData.gameData.heroAreaList[item].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].transform.rotation,
                            sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[item].areaID.ToString() + "/heroGrp"));

                        currAreaHero.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = heroPosAttribs[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].heroPos[i].transform.localPosition;
                        // belongedToAreaID lets getNearestMonster give each hero the target chosen
                        // for its area.
                        currAreaHero.gameObject.GetComponent<idleHuntHeroController>().belongedToAreaID = gameStutasData.gameData.heroAreaList[item].areaID;
                        currHeroList.Add(currAreaHero.gameObject.GetComponent<idleHuntHeroController>());
                    }
                }
            }
        }
        else
        {

            if (gameStutasData.gameData.heroAreaList.Count > 0)
            {
                for (int item = 0; item < gameStutasData.gameData.heroAreaList.Count; item++)
                {
                    for (int i = 0; i < gameStutasData.gameData.heroAreaList[item].heroAreaLevel; i++)
                    {
                        currAreaHero = PoolBoss.Spawn(heroPrefabs[gameStutasData.gameData.heroAreaList[item].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].transform,
                            heroPrefabs[gameStutasData.gameData.heroAreaList[item].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].transform.position,
                           heroPrefabs[gameStutasData.gameData.heroAreaList[item].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].transform.rotation,
                           sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[item].areaID.ToString() + "/heroGrp"));

                        currAreaHero.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = heroPosAttribs[gameStutasData.gameData.heroAreaList[item].heroAreaLevel - 1].heroPos[i].transform.localPosition;
                        currAreaHero.gameObject.GetComponent<idleHuntHeroController>().belongedToAreaID = gameStutasData.gameData.heroAreaList[item].areaID;
                        currHeroList.Add(currAreaHero.gameObject.GetComponent<idleHuntHeroController>());
                    }
                }
            }

            //Hero数据属性刷新
            startRefreshUI();
        }
    }

    /// <summary>
    /// Runs when no save key exists. It attaches a new gameSaveData component to this object, sets
    /// the starting money from GlobeConfig.InitCoin and builds the starter group; the other hero
    /// stats are filled when Start calls creatLevel, which runs updateHerosStatus.
    /// </summary>
    public void creatGameData()
    {
        print("Can't load from file " + gameDataFile + " file does not exist, then init all game data.");
        //数据初始化
        gameStutasData = this.gameObject.AddComponent<gameSaveData>();
        gameStutasData.initGameSaveData();
        gameStutasData.gameData.gameMoney = GameConfig.Instance.GlobeConfig.InitCoin;
        attrib.currLife = heroMaxLifeNum;

        //区域生成根据数据表来添加
        creatAreaHeros(true);
    }

    /// <summary>
    /// Loads the whole save object stored under gameDataTag. A saved gameLevel beyond the
    /// configured levels restarts at 1, so creatLevel does not index past the end of levelConfigs.
    /// </summary>
    public void loadGame()
    {
        if (!ES3.KeyExists(gameDataTag))
        {
            creatGameData();
            return;
        }
        Debug.Log("gameDataFile====" + gameDataFile);
        //读取存档数据
        gameStutasData = ES3.Load<gameSaveData>(gameDataTag);
        Debug.Log("ES3.Load====" + JsonUtility.ToJson(gameStutasData.gameData));
        if (gameStutasData.gameData.gameLevel > levelConfigs.Length)
        {
            gameStutasData.gameData.gameLevel = 1;
        }
        //读取后根据数据表来添加
        creatAreaHeros(false);

        // Passes the saved music, sound and vibration flags, each inverted, to the UI controller's
        // option handlers.
        uiController.musicOptionClick(!gameStutasData.gameData.isMusicOn);
        uiController.soundEffectOptionClick(!gameStutasData.gameData.isSoundOn);
        uiController.vibrateOptionClick(!gameStutasData.gameData.isVibrateOn);
        // Recomputes hero stats from the loaded upgrade levels.
        updateHerosStatus();

    }

    /// <summary>
    /// Does nothing before gameStutasData exists. The offline timestamp is written when none is
    /// stored yet, or when one is stored and haveGotOfflineGoldNow is true, so an earlier leave
    /// time survives later saves until offline gold is collected. The whole object is then saved
    /// under gameDataTag.
    /// </summary>
    public void saveGame()
    {
        if (gameStutasData != null)
        {
            if (gameStutasData.gameData.currGameOffTime != "")
            {
                //存在的情况下不修改离线时间）
                if (haveGotOfflineGoldNow)
                {
                    gameStutasData.gameData.currGameOffTime = saveCurrentTimeToString();
                }
            }
            else
            {
                gameStutasData.gameData.currGameOffTime = saveCurrentTimeToString();
            }

            //数据存储
            Debug.Log("ES3.Save===="+ JsonUtility.ToJson(gameStutasData.gameData));
            ES3.Save<gameSaveData>(gameDataTag, gameStutasData);

        }
    }

    //存储当前时间
    private string saveCurrentTimeToString()
    {
        // Stores and returns DateTime.Now.ToBinary() as text, a 64-bit value that encodes both the
        // ticks and the DateTime kind.
        return gameCurrentTimeStr = System.DateTime.Now.ToBinary().ToString();
        //使用DateTime.FromBinary()反序列化字符串以获取DateTime实例，该实例与我们将要保存的实例相同
    }

    /// <summary>
    /// On quit, saves a LeaveGameFlag marker and then the game data.
    /// </summary>
    private void OnApplicationQuit()
    {
        ES3.Save("LeaveGameFlag", true);
        saveGame();
    }

    void OnApplicationFocus(bool isFocus)//监听程序切换至后台，当离开游戏界面和回到游戏界面调用。
    {
    }

    /// <summary>
    /// Saves the same way as on quit, but only when the app enters pause; resuming saves nothing.
    /// </summary>
    void OnApplicationPause(bool isPause)//监听游戏闪出或关闭，暂停时和回到游戏时调用。
    {
        if (isPause)
        {
            ES3.Save("LeaveGameFlag", true);
            saveGame();
        }
    }

    #region 关卡基础配置
    public void startRefreshUI()
    {
        uiController.refreshGameStatusUI();
    }

    /// <summary>
    /// Ignored while a result is pending. Otherwise it retargets every hero at its area's nearest
    /// monster before asking the UI for the power multiplier.
    /// </summary>
    public void getPowerMultiNumShot()
    {
        if(isWaitingForResult)
        {
            return;
        }

        isStartShot = true;
        getNearestMonster();
        uiController.getPowerMultiNum();
    }

    /// <summary>
    /// Per-frame input dispatch. Real touches go straight to HandleTouch; with no touches, mouse
    /// button 0 stands in as finger 10. On the press frame GetMouseButton is also true, so that
    /// frame delivers Began and then Moved; the release frame sends only Ended.
    /// </summary>
    public void drawDenfenseWall()
    {
        foreach (Touch t in Input.touches)
        {
            HandleTouch(t.fingerId, t.position, t.phase);
        }

        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Began);
            }
            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Ended);
            }
        }
    }


    /// <summary>
    /// Phase-driven handler for both the fight and the menu board. Began fires a shot during a
    /// fight, or in the main menu picks up the hero group in the tapped area. Moved drags that
    /// group and shows merge feedback, and Ended drops it to move or merge. currHeroMoveAtrrib and
    /// currHeroMoveGrp carry the held group from one phase to the next.
    /// </summary>
    void HandleTouch(int touchFingerId, Vector3 touch, TouchPhase touchPhase)
    {
        switch (touchPhase)
        {
            case TouchPhase.Began:
                // A shot needs a running game, the camera at the fight view and no reload in
                // progress; otherwise the tap picks a board area, but only while the main menu is
                // visible.
                if (isGameStarted && isCameraToFightPos && !isReloading)
                {
                    getPowerMultiNumShot();
                }
                else if (uiController.mainMunGrp.activeSelf)
                {
                    // Clamps the touch to the screen rectangle measured in Start before casting
                    // the ray.
                    clampPos.x = Mathf.Clamp(touch.x, VIEW_PORT_LEFT_BOTTOM.x, VIEW_PORT_RIGHT_TOP.x);
                    clampPos.y = Mathf.Clamp(touch.y, VIEW_PORT_LEFT_BOTTOM.y, VIEW_PORT_RIGHT_TOP.y);
                    ray = Camera.main.ScreenPointToRay(clampPos);
                    Debug.DrawRay(ray.origin, ray.direction * 10, Color.red);
                    RaycastHit hitFingerPrint;
                    isHit = Physics.Raycast(ray, out hitFingerPrint);
                    // Only colliders tagged mergeArea count. The collider's parent is the area
                    // node named areaN, and its heroGrp child is found from there.
                    if (isHit && hitFingerPrint.collider.tag == "mergeArea")
                    {
                        // Areas without a hero cannot be picked up.
                        if (hitFingerPrint.collider.transform.parent.Find("heroGrp").gameObject.GetComponentInChildren<idleHuntHeroController>() != null)
                        {
                            currHeroMoveGrp = hitFingerPrint.collider.transform.parent.Find("heroGrp");
                            // Kills any running tween and resets the position before lifting, so
                            // repeated taps do not stack the 0.5 rise.
                            currHeroMoveGrp.DOKill();
                            currHeroMoveGrp.localPosition = Vector3.zero;
                            currHeroMoveGrp.DOLocalMoveY(0.5f, 0.2f).SetRelative().SetEase(Ease.Linear);
                            // Strips the first four characters, the area prefix, from the parent
                            // name, so area12 becomes 12.
                            int levelAreaIndex = int.Parse(hitFingerPrint.collider.transform.parent.name.Remove(0, 4));
                            currHeroLocateAreaIndex = levelAreaIndex;
                            // Finds the save record for the picked area and shows its level info.
                            for (int i = 0; i < gameStutasData.gameData.heroAreaList.Count; i++)
                            {
                                if (gameStutasData.gameData.heroAreaList[i].areaID == levelAreaIndex)
                                {
                                    currHeroMoveAtrrib = gameStutasData.gameData.heroAreaList[i];
                                    uiController.showHeroLevelInfor(currHeroMoveAtrrib, currHeroMoveGrp);
                                    break;
                                }
                            }
                            // Every other area whose record matches the picked one in star level,
                            // type and hero level is marked as a merge candidate with areaMode[2],
                            // and the rest are reset; the picked area gets areaMode[1].
                            for (int i = 0; i < gameStutasData.gameData.heroAreaList.Count; i++)
                            {
                                if (gameStutasData.gameData.heroAreaList[i].areaID != currHeroMoveAtrrib.areaID)
                                {
                                    if (gameStutasData.gameData.heroAreaList[i].heroAreaLevel == currHeroMoveAtrrib.heroAreaLevel &&
                                        gameStutasData.gameData.heroAreaList[i].heroType == currHeroMoveAtrrib.heroType &&
                                        gameStutasData.gameData.heroAreaList[i].heroLv == currHeroMoveAtrrib.heroLv)
                                    {
                                        sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[2];
                                    }
                                    else
                                    {
                                        sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                                    }
                                }
                            }
                            hitFingerPrint.collider.gameObject.GetComponent<MeshRenderer>().material = areaMode[1];
                        }
                    }
                }
                break;
            case TouchPhase.Moved:
                // Dragging is handled only outside a fight.
                if (!isGameStarted)
                {
                    clampPos.x = Mathf.Clamp(touch.x, VIEW_PORT_LEFT_BOTTOM.x, VIEW_PORT_RIGHT_TOP.x);
                    clampPos.y = Mathf.Clamp(touch.y, VIEW_PORT_LEFT_BOTTOM.y, VIEW_PORT_RIGHT_TOP.y);
                    ray = Camera.main.ScreenPointToRay(clampPos);
                    Debug.DrawRay(ray.origin, ray.direction * 10, Color.red);
                    RaycastHit hitFingerPrint;
                    isHit = Physics.Raycast(ray, out hitFingerPrint);
                    if (isHit && hitFingerPrint.collider.tag == "mergeArea")
                    {
                        int levelAreaIndex = int.Parse(hitFingerPrint.collider.transform.parent.name.Remove(0, 4));
                        // Locked areas are ignored, and the last valid area index is kept.
                        if(levelAreaIndex >= gameStutasData.gameData.unlockedAreaNum)
                        {
                            return;
                        }
                        currHeroLocateAreaIndex = levelAreaIndex;
                        if (currHeroMoveAtrrib != null && currHeroMoveGrp != null && levelAreaIndex < gameStutasData.gameData.unlockedAreaNum)
                        {
                            Transform currTargetHeroGrp = null;
                            currHeroMoveGrp.DOKill();
                            // Over its own area the group simply stays lifted. Over another area
                            // it is placed at that area's heroGrp x and z, at world height 0.5.
                            if (levelAreaIndex == currHeroMoveAtrrib.areaID)
                            {
                                currHeroMoveGrp.localPosition = new Vector3(0f, 0.5f, 0f);
                            }
                            else
                            {
                                currTargetHeroGrp = hitFingerPrint.collider.transform.parent.Find("heroGrp");
                                currHeroMoveGrp.position = new Vector3(currTargetHeroGrp.position.x, 0.5f, currTargetHeroGrp.position.z);
                            }

                            // Resets all unlocked floors, then marks the hovered one.
                            for (int i = 0; i < gameStutasData.gameData.unlockedAreaNum; i++)
                            {
                                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                            }
                            hitFingerPrint.collider.gameObject.GetComponent<MeshRenderer>().material = areaMode[1];

                            for (int i = 0; i < gameStutasData.gameData.heroAreaList.Count; i++)
                            {
                                if (gameStutasData.gameData.heroAreaList[i].areaID != currHeroMoveAtrrib.areaID)
                                {
                                    bool isNextHeroLvInConfigs = true;
                                    // Above star level 4 a merge raises hero level instead of star
                                    // level, so a candidate is marked only if HeroConfigs has an
                                    // entry for this type and star level at heroLv + 1. A type 1,
                                    // star 5 group at hero level 2 needs an entry with Type 1,
                                    // StarLevel 5 and HeroLevel 3.
                                    if (currHeroMoveAtrrib.heroAreaLevel > 4)
                                    {
                                        isNextHeroLvInConfigs = GameConfig.Instance.HeroConfigs.Exists(h => (int)h.Type == currHeroMoveAtrrib.heroType && h.StarLevel == currHeroMoveAtrrib.heroAreaLevel && h.HeroLevel == currHeroMoveAtrrib.heroLv + 1);
                                    }
                                    if (gameStutasData.gameData.heroAreaList[i].heroAreaLevel == currHeroMoveAtrrib.heroAreaLevel &&
                                        gameStutasData.gameData.heroAreaList[i].heroType == currHeroMoveAtrrib.heroType &&
                                        gameStutasData.gameData.heroAreaList[i].heroLv == currHeroMoveAtrrib.heroLv && isNextHeroLvInConfigs)
                                    {
                                        sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[2];
                                    }
                                }
                            }
                            // While the group hovers elsewhere, its own area loses its highlight.
                            if (levelAreaIndex != currHeroMoveAtrrib.areaID)
                            {
                                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + currHeroMoveAtrrib.areaID.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                            }

                            uiController.showHeroLevelInfor(currHeroMoveAtrrib, currHeroMoveGrp);

                            // Heroes in the hovered area, compared with the heroes in the held
                            // group.
                            idleHuntHeroController[] currHeroControllerGrpHeros = sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + currHeroLocateAreaIndex.ToString() + "/heroGrp").gameObject.GetComponentsInChildren<idleHuntHeroController>();
                            currHeroControllerArray = currHeroMoveGrp.gameObject.GetComponentsInChildren<idleHuntHeroController>();
                            // Drop feedback: if the hovered area holds a group of another type or
                            // star level, the info panel shakes as rejected and the held heroes
                            // show the no-put effect. An empty area, the group's own area or a
                            // matching group clears that effect.
                            if (currHeroControllerGrpHeros.Length > 0)
                            {
                                for (int i = 0; i < gameStutasData.gameData.heroAreaList.Count; i++)
                                {
                                    if (gameStutasData.gameData.heroAreaList[i].areaID == currHeroLocateAreaIndex)
                                    {
                                        if (currHeroLocateAreaIndex != currHeroMoveAtrrib.areaID)
                                        {
                                            if (gameStutasData.gameData.heroAreaList[i].heroType != currHeroMoveAtrrib.heroType ||
                                                gameStutasData.gameData.heroAreaList[i].heroAreaLevel != currHeroMoveAtrrib.heroAreaLevel)
                                            {
                                                //不能放
                                                uiController.heroLevelInforShockEffect(false);
                                                for (int k = 0; k < currHeroControllerArray.Length; k++)
                                                {
                                                    currHeroControllerArray[k].showNoPutEffect();
                                                }
                                                break;
                                            }
                                        }
                                        uiController.heroLevelInforShockEffect(true);
                                        for (int k = 0; k < currHeroControllerArray.Length; k++)
                                        {
                                            currHeroControllerArray[k].finishNoPutEffect();
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                uiController.heroLevelInforShockEffect(true);
                                for (int k = 0; k < currHeroControllerArray.Length; k++)
                                {
                                    currHeroControllerArray[k].finishNoPutEffect();
                                }
                            }
                        }
                    }
                }
                break;

            case TouchPhase.Canceled:
                break;

            case TouchPhase.Ended:
                // Releases are acted on only outside a fight.
                if (isGameStarted)
                {

                }
                else
                {
                    // Needs a held group and an unlocked drop area; every release in menu mode
                    // also refreshes the status UI at the end.
                    if (currHeroMoveAtrrib != null && currHeroMoveGrp != null && currHeroLocateAreaIndex < gameStutasData.gameData.unlockedAreaNum)
                    {
                        idleHuntHeroController currHeroControllerGrpHeros = sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + currHeroLocateAreaIndex.ToString() + "/heroGrp").gameObject.GetComponentInChildren<idleHuntHeroController>();
                        idleHuntHeroController[] currHeroControllerGrpHerosArray = currHeroMoveGrp.gameObject.GetComponentsInChildren<idleHuntHeroController>();

                        currHeroMoveGrp.DOKill();
                        // The held transform goes back to its own area; if the group moves, its
                        // heroes are respawned in the target and these originals are despawned.
                        currHeroMoveGrp.localPosition = Vector3.zero;

                        uiController.closeHeroLevelInfor();

                        //放下特效
                        uiController.heroLevelInforShockEffect(true);
                        for (int i = 0; i < currHeroControllerGrpHerosArray.Length; i++)
                        {
                            currHeroControllerGrpHerosArray[i].finishNoPutEffect();
                        }
                        // Empty target: the group moves. L new heroes spawn in the target area
                        // from the group's prefab, the save record's areaID switches to the
                        // target, and the heroes in the original heroGrp are despawned and removed
                        // from currHeroList.
                        if (currHeroControllerGrpHeros == null)
                        {
                            for (int i = 0; i < gameStutasData.gameData.unlockedAreaNum; i++)
                            {
                                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                                if (i == currHeroLocateAreaIndex)
                                {
                                    Transform heroGrpMark;
                                    for (int j = 0; j < currHeroMoveAtrrib.heroAreaLevel; j++)
                                    {
                                        heroGrpMark = PoolBoss.Spawn(heroPrefabs[currHeroMoveAtrrib.heroType].heroPrefab[currHeroMoveAtrrib.heroAreaLevel - 1].transform, heroPrefabs[currHeroMoveAtrrib.heroType].heroPrefab[currHeroMoveAtrrib.heroAreaLevel - 1].transform.position,
                                            heroPrefabs[currHeroMoveAtrrib.heroType].heroPrefab[currHeroMoveAtrrib.heroAreaLevel - 1].transform.rotation,
                                            sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/heroGrp"));
                                        heroGrpMark.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = heroPosAttribs[currHeroMoveAtrrib.heroAreaLevel - 1].heroPos[j].transform.localPosition;
                                        heroGrpMark.gameObject.GetComponent<idleHuntHeroController>().belongedToAreaID = i;
                                        // Gives the spawned hero the same fixed scale used for
                                        // merged and newly bought heroes.
                                        heroGrpMark.localScale = new Vector3(30f / 10.5f, 0.2f, 30f / 10.5f);
                                        currHeroList.Add(heroGrpMark.gameObject.GetComponent<idleHuntHeroController>());
                                    }

                                    // Updates the record in place, so heroAreaList keeps a single
                                    // entry for the moved group.
                                    if (gameStutasData.gameData.heroAreaList.Contains(currHeroMoveAtrrib))
                                    {
                                        currHeroMoveAtrrib.areaID = i;
                                    }

                                    currHeroControllerArray = currHeroMoveGrp.GetComponentsInChildren<idleHuntHeroController>();
                                    if (currHeroControllerArray.Length > 0)
                                    {
                                        for (int j = 0; j < currHeroControllerArray.Length; j++)
                                        {
                                            PoolBoss.Despawn(currHeroControllerArray[j].transform);
                                            currHeroList.Remove(currHeroControllerArray[j]);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Occupied target: the loop looks for the target area's record with
                            // the same type and hero level. Dropping on the group's own area
                            // breaks out at the first record, so nothing changes.
                            bool finishedHeroMerge = false;
                            for (int i = 0; i < gameStutasData.gameData.heroAreaList.Count; i++)
                            {

                                if (gameStutasData.gameData.heroAreaList[i].areaID == currHeroLocateAreaIndex && currHeroLocateAreaIndex != currHeroMoveAtrrib.areaID && gameStutasData.gameData.heroAreaList[i].heroType == currHeroMoveAtrrib.heroType && gameStutasData.gameData.heroAreaList[i].heroLv == currHeroMoveAtrrib.heroLv)
                                {
                                    // Up to star level 4, equal groups merge by star level, and
                                    // two star-L groups become one star-(L + 1) group. Two star-2
                                    // groups of type 0 yield three copies of
                                    // heroPrefabs[0].heroPrefab[2] in the target area.
                                    if (gameStutasData.gameData.heroAreaList[i].heroAreaLevel <= 4)
                                    {
                                        if (gameStutasData.gameData.heroAreaList[i].heroAreaLevel == currHeroMoveAtrrib.heroAreaLevel)
                                        {
                                            currHeroControllerArray = sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/heroGrp").gameObject.GetComponentsInChildren<idleHuntHeroController>();
                                            if (currHeroControllerArray.Length > 0)
                                            {
                                                for (int j = 0; j < currHeroControllerArray.Length; j++)
                                                {
                                                    PoolBoss.Despawn(currHeroControllerArray[j].transform);

                                                    if (currHeroList.Contains(currHeroControllerArray[j]))
                                                    {
                                                        currHeroList.Remove(currHeroControllerArray[j]);
                                                    }
                                                }
                                            }

                                            // The target record absorbs the merge; the dragged
                                            // record is removed after the loop.
                                            gameStutasData.gameData.heroAreaList[i].heroAreaLevel++;
                                            gameStutasData.gameData.heroAreaList[i].areaID = currHeroLocateAreaIndex;
                                            // The first successful merge completes tutorial step 0
                                            // and hides its overlay.
                                            if (!isTutorialFinished(0))
                                            {
                                                tutorialSetFinished(0);
                                                uiController.mainMunGrp.transform.Find("tutorialMergeGrp").gameObject.SetActive(false);
                                            }
                                            PoolBoss.Spawn(heroUpdateEffect.transform, sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString()).position, heroUpdateEffect.transform.rotation, null);

                                            // Spawns the new, larger group, using the raised star
                                            // level for the prefab, the hero count and the slot
                                            // table.
                                            for (int j = 0; j < gameStutasData.gameData.heroAreaList[i].heroAreaLevel; j++)
                                            {
                                                Transform currMergedHero = PoolBoss.Spawn(heroPrefabs[gameStutasData.gameData.heroAreaList[i].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].transform,
                                                    heroPrefabs[gameStutasData.gameData.heroAreaList[i].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].transform.position,
                                                    heroPrefabs[gameStutasData.gameData.heroAreaList[i].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].transform.rotation,
                                                    sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/heroGrp"));
                                                currMergedHero.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = heroPosAttribs[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].heroPos[j].transform.localPosition;
                                                currMergedHero.gameObject.GetComponent<idleHuntHeroController>().belongedToAreaID = currHeroLocateAreaIndex;
                                                currMergedHero.localScale = new Vector3(30f / 10.5f, 0.2f, 30f / 10.5f);
                                                currHeroList.Add(currMergedHero.gameObject.GetComponent<idleHuntHeroController>());
                                            }

                                            // Despawns the dragged group's heroes from the source
                                            // area.
                                            currHeroControllerArray = currHeroMoveGrp.GetComponentsInChildren<idleHuntHeroController>();
                                            if (currHeroControllerArray.Length > 0)
                                            {
                                                for (int j = 0; j < currHeroControllerArray.Length; j++)
                                                {
                                                    PoolBoss.Despawn(currHeroControllerArray[j].transform);

                                                    if (currHeroList.Contains(currHeroControllerArray[j]))
                                                    {
                                                        currHeroList.Remove(currHeroControllerArray[j]);
                                                    }
                                                }
                                            }

                                            finishedHeroMerge = true;
                                            sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];

                                            break;
                                        }
                                        else
                                        {
                                            //不能放
                                            for (int j = 0; j < gameStutasData.gameData.unlockedAreaNum; j++)
                                            {
                                                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + j.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                                            }
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // From star level 5 on, equal groups merge only if
                                        // HeroConfigs has the next hero level. The result keeps
                                        // its star level and hero count and gains one hero level,
                                        // so two star-5 groups at hero level 1 become one star-5
                                        // group at hero level 2 with five heroes.
                                        bool isNextHeroLvInConfigs = GameConfig.Instance.HeroConfigs.Exists(h => (int)h.Type == currHeroMoveAtrrib.heroType && h.StarLevel == currHeroMoveAtrrib.heroAreaLevel && h.HeroLevel == currHeroMoveAtrrib.heroLv + 1);
                                        if (gameStutasData.gameData.heroAreaList[i].heroAreaLevel == currHeroMoveAtrrib.heroAreaLevel
                                            && isNextHeroLvInConfigs)
                                        {
                                            currHeroControllerArray = sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/heroGrp").gameObject.GetComponentsInChildren<idleHuntHeroController>();

                                            if (currHeroControllerArray.Length > 0)
                                            {
                                                for (int j = 0; j < currHeroControllerArray.Length; j++)
                                                {
                                                    PoolBoss.Despawn(currHeroControllerArray[j].transform);

                                                    if (currHeroList.Contains(currHeroControllerArray[j]))
                                                    {
                                                        currHeroList.Remove(currHeroControllerArray[j]);
                                                    }
                                                }
                                            }


                                            // The merged group keeps its star level and gains one
                                            // hero level.
                                            gameStutasData.gameData.heroAreaList[i].heroLv++;
                                            gameStutasData.gameData.heroAreaList[i].areaID = currHeroLocateAreaIndex;
                                            if (!isTutorialFinished(0))
                                            {
                                                tutorialSetFinished(0);
                                                uiController.mainMunGrp.transform.Find("tutorialMergeGrp").gameObject.SetActive(false);
                                            }
                                            PoolBoss.Spawn(heroUpdateEffect.transform, sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString()).position, heroUpdateEffect.transform.rotation, null);
                                            for (int j = 0; j < gameStutasData.gameData.heroAreaList[i].heroAreaLevel; j++)
                                            {
                                                Transform currMergedHero = PoolBoss.Spawn(heroPrefabs[gameStutasData.gameData.heroAreaList[i].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].transform,
                                                    heroPrefabs[gameStutasData.gameData.heroAreaList[i].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].transform.position,
                                                    heroPrefabs[gameStutasData.gameData.heroAreaList[i].heroType].heroPrefab[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].transform.rotation,
                                                    sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/heroGrp"));
                                                currMergedHero.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = heroPosAttribs[gameStutasData.gameData.heroAreaList[i].heroAreaLevel - 1].heroPos[j].transform.localPosition;
                                                currMergedHero.gameObject.GetComponent<idleHuntHeroController>().belongedToAreaID = currHeroLocateAreaIndex;
                                                currMergedHero.localScale = new Vector3(30f / 10.5f, 0.2f, 30f / 10.5f);
                                                currHeroList.Add(currMergedHero.gameObject.GetComponent<idleHuntHeroController>());
                                            }

                                            currHeroControllerArray = currHeroMoveGrp.GetComponentsInChildren<idleHuntHeroController>();
                                            if (currHeroControllerArray.Length > 0)
                                            {
                                                for (int j = 0; j < currHeroControllerArray.Length; j++)
                                                {
                                                    PoolBoss.Despawn(currHeroControllerArray[j].transform);

                                                    if (currHeroList.Contains(currHeroControllerArray[j]))
                                                    {
                                                        currHeroList.Remove(currHeroControllerArray[j]);
                                                    }
                                                }
                                            }

                                            finishedHeroMerge = true;
                                            sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[i].areaID.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];

                                            break;
                                        }
                                        else
                                        {
                                            //不能放
                                            for (int j = 0; j < gameStutasData.gameData.unlockedAreaNum; j++)
                                            {
                                                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + j.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                                            }
                                            break;
                                        }
                                    }

                                }
                                else if (currHeroLocateAreaIndex == currHeroMoveAtrrib.areaID)
                                {
                                    //不能放
                                    break;
                                }
                            }
                            //合并结束后删除原始Hero
                            if (gameStutasData.gameData.heroAreaList.Contains(currHeroMoveAtrrib))
                            {
                                // A completed merge folds the dragged group into the target
                                // record, so the dragged record leaves the save list; a rejected
                                // drop leaves it in place.
                                if (finishedHeroMerge)
                                {
                                    gameStutasData.gameData.heroAreaList.Remove(currHeroMoveAtrrib);
                                }
                            }

                            if (gameStutasData.gameData.heroAreaList.Contains(currHeroMoveAtrrib))
                            {
                                if (finishedHeroMerge)
                                {
                                    gameStutasData.gameData.heroAreaList.Remove(currHeroMoveAtrrib);
                                }
                            }

                            //还原原始区域颜色
                            for (int j = 0; j < gameStutasData.gameData.unlockedAreaNum; j++)
                            {
                                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + j.ToString() + "/areaBg").gameObject.GetComponent<MeshRenderer>().material = areaMode[0];
                            }
                        }

                        // Clears the held group so the next Began starts fresh.
                        currHeroMoveAtrrib = null;
                        currHeroMoveGrp = null;
                    }

                    uiController.refreshGameStatusUI();
                }
                break;



            default:
                break;
        }
    }

    /// <summary>
    /// Gives each hero the living monster nearest to its area. Outside a fight, or with no
    /// monsters, it returns and leaves earlier targets in place.
    /// </summary>
    public void getNearestMonster()
    {
        if (!isGameStarted)
        {
            return;
        }

        if (currMonsterList.Count <= 0)
        {
            return;
        }

        rabbitRunDistDic.Clear();
        rabbitRunDistList.Clear();

        // Cleared first, so an area without a hero record is left with no target.
        for (int i = 0; i < nearestMonstersArray.Length; i++)
        {
            nearestMonstersArray[i] = null;
        }
        for (int j = 0; j < gameStutasData.gameData.heroAreaList.Count; j++)
        {
            rabbitRunDistDic.Clear();
            rabbitRunDistList.Clear();

            float rabbitRunDist = 0f;
            idleHuntMonsterController firstAttackRabbitMark;

            //用字典存储敌人和当前区域的距离
            for (int i = 0; i < currMonsterList.Count; i++)
            {
                // The distance from monster i to the area node, plus 0.000001 × i, so equal
                // distances still give distinct keys. Two monsters both 3.0 away become 3.0 and
                // 3.000001, and monster 0 wins.
                rabbitRunDist = Vector3.Distance(currMonsterList[i].transform.position, sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + gameStutasData.gameData.heroAreaList[j].areaID.ToString()).position) + 0.000001f * i;
                if (!rabbitRunDistDic.ContainsKey(rabbitRunDist))
                {
                    rabbitRunDistDic.Add(rabbitRunDist, currMonsterList[i]);
                }

                if (!rabbitRunDistList.Contains(rabbitRunDist))
                {
                    rabbitRunDistList.Add(rabbitRunDist);
                }
            }

            // After sorting, entry 0 is the smallest distance, and its monster becomes the area's
            // target.
            rabbitRunDistList.Sort();
            rabbitRunDistDic.TryGetValue(rabbitRunDistList[0], out firstAttackRabbitMark);
            // The area ID is used as an index into nearestMonstersArray, which has maxMergeAreaNum
            // slots, one for each area.
            nearestMonstersArray[gameStutasData.gameData.heroAreaList[j].areaID] = firstAttackRabbitMark.gameObject;
        }


        // Each hero takes the target of the area it belongs to.
        for (int j = 0; j < currHeroList.Count; j++)
        {
            currHeroList[j].currHeroAtkMonster = nearestMonstersArray[currHeroList[j].belongedToAreaID];
        }
    }

    #endregion

    #region 全局基础配置
    /// <summary>
    /// Returns false when the step has never been saved.
    /// </summary>
    public bool isTutorialFinished(int step)
    {
        bool result = false;
        if (ES3.KeyExists("tutorialFinished" + step.ToString()))
        {
            result = ES3.Load<bool>("tutorialFinished" + step.ToString());
        }
        return result;
    }

    public void tutorialSetFinished(int step)
    {
        ES3.Save("tutorialFinished" + step.ToString(), true);
    }

    /// <summary>
    /// Timer callback: levelShowID must be an ID stored by creatLevel, since that ID selects the
    /// enemyConfig to spawn.
    /// </summary>
    public void showLevelMonster(int levelShowID)
    {
        enemyConfig levelShowMonsterAtrrib;
        levelShowMonsterAtrribDic.TryGetValue(levelShowID, out levelShowMonsterAtrrib);


        Vector3 vec1 = monsterSpawenGrp.transform.Find("spawnPosGrp/pos1").position;
        Vector3 vec2 = monsterSpawenGrp.transform.Find("spawnPosGrp/pos2").position;
        Vector3 pos;
        // The spawn point is a random point on the segment from pos1 to pos2; s = 0.25 lies a
        // quarter of the way from pos1.
        float s = UnityEngine.Random.Range(0f, 1f);

        pos = vec1 + (vec2 - vec1) * s;

        Transform monsterMark = PoolBoss.Spawn(monsterPrefabs[(int)levelShowMonsterAtrrib.enemyType].transform, pos,
                    monsterPrefabs[(int)levelShowMonsterAtrrib.enemyType].transform.rotation, null);

        monsterMark.gameObject.GetComponent<idleHuntMonsterController>().oriBurnPos = pos;
        monsterMark.gameObject.GetComponent<idleHuntMonsterController>().startMoveToBarrior();

        if (monsterMark != null)
        {
            // Bosses get 1.3× scale, a crown, 0.75× agent speed, double current health, the isBoss
            // flag and the boss banner animation.
            if (levelShowMonsterAtrrib.isBoss)
            {
                monsterMark.localScale *= 1.3f;
                monsterMark.gameObject.GetComponent<idleHuntMonsterController>().boosCrown.SetActive(true);
                monsterMark.gameObject.GetComponent<idleHuntMonsterController>().navMeshAgent.speed *= 0.75f;
                monsterMark.gameObject.GetComponent<idleHuntMonsterController>().currentHealth *= 2;
                monsterMark.gameObject.GetComponent<idleHuntMonsterController>().isBoss = true;
                uiController.gamestateGrp.transform.Find("bossInfor").gameObject.SetActive(true);
                uiController.gamestateGrp.transform.Find("bossInfor").gameObject.GetComponent<TextFx.TextFxUGUI>().AnimationManager.PlayAnimation(0);
            }

            // Registering the monster makes it visible to judgeAllMonsterDeath and
            // getNearestMonster.
            currMonsterList.Add(monsterMark.gameObject.GetComponent<idleHuntMonsterController>());
        }
        uiController.refreshGameStatusUI();
    }
    // Update is called once per frame
    void Update()
    {
        // Input is polled every frame through drawDenfenseWall.
        drawDenfenseWall();
    }

    #endregion

    #region 道具升级
    //添加游戏中金币的刷新
    public void gameAddMoney(int coinValue, bool isDiamond)
    {
        // Changes the in-memory save data only; nothing is written to disk until the next
        // saveGame.
        if (isDiamond)
        {
            gameStutasData.gameData.gameDiamond += coinValue;
            return;
        }
        gameStutasData.gameData.gameMoney += coinValue;
    }

    #endregion


    #region 战场
    /// <summary>
    /// Resets per-level flags and rewards, recomputes hero stats, despawns leftover monsters and
    /// cancels every pending timer, so spawns from an earlier level cannot fire into the new one.
    /// It then shows only the scene for gameData.gameLevel and starts one timer for each enemy and
    /// boss config of the current sub-level.
    /// </summary>
    public void creatLevel(int level)
    {

        levelDelayFinished = false;
        isWaitingForResult = false;
        currLevelSucceed = false;
        isRevived = false;
        levelTreasureReward = 0;
        levelCurrReward = 0;
        updateHerosStatus();


        //清理怪物
        for (int i = 0; i < currMonsterList.Count; i++)
        {
            PoolBoss.Despawn(currMonsterList[i].transform);
        }
        currMonsterList.Clear();

        //清理任务
        stg3DTime.time.clearAllTimers();

        //创建场景
        for (int i = 0; i < gameScenes.Length; i++)
        {
            // Scene i is active only when i equals gameLevel - 1, so level 2 shows gameScenes[1].
            if (i == gameStutasData.gameData.gameLevel - 1)
            {
                gameScenes[i].SetActive(true);
            }
            else
            {
                gameScenes[i].SetActive(false);
            }

        }





        int levelShowID;
        for (int i = 0; i < levelConfigs[gameStutasData.gameData.gameLevel - 1].subLevelConfigs[gameStutasData.gameData.gameSubLevel - 1].enemyConfigs.Length; i++)
        {
            // Each timer's returned ID is mapped to its config, and showLevelMonster receives that
            // ID when the timer fires. With enemy delays of 1 and 3 and a boss at 10, three timers
            // run, and judgeAllMonsterDeath stays false until all three have fired and their
            // monsters are gone.
            levelShowID = stg3DTime.time.AddTimer(levelConfigs[gameStutasData.gameData.gameLevel - 1].subLevelConfigs[gameStutasData.gameData.gameSubLevel - 1].enemyConfigs[i].spawnTimeDelay, 1, showLevelMonster);
            levelShowMonsterAtrribDic.Add(levelShowID, levelConfigs[gameStutasData.gameData.gameLevel - 1].subLevelConfigs[gameStutasData.gameData.gameSubLevel - 1].enemyConfigs[i]);
        }

        for (int i = 0; i < levelConfigs[gameStutasData.gameData.gameLevel - 1].subLevelConfigs[gameStutasData.gameData.gameSubLevel - 1].bossEnemyConfigs.Length; i++)
        {
            levelShowID = stg3DTime.time.AddTimer(levelConfigs[gameStutasData.gameData.gameLevel - 1].subLevelConfigs[gameStutasData.gameData.gameSubLevel - 1].bossEnemyConfigs[i].spawnTimeDelay, 1, showLevelMonster);
            levelShowMonsterAtrribDic.Add(levelShowID, levelConfigs[gameStutasData.gameData.gameLevel - 1].subLevelConfigs[gameStutasData.gameData.gameSubLevel - 1].bossEnemyConfigs[i]);

        }
    }

    /// <summary>
    /// Raises wallLevel, restarts the upgrade particles (Stop then Play, so a running effect starts
    /// over) and recomputes the wall ink.
    /// </summary>
    public void updateInkLevel()
    {
        gameStutasData.gameData.wallLevel++;
        this.gameScenes[gameStutasData.gameData.gameLevel - 1].transform.Find("wallBuilding/updateEffect").gameObject.SetActive(true);
        this.gameScenes[gameStutasData.gameData.gameLevel - 1].transform.Find("wallBuilding/updateEffect").gameObject.GetComponent<ParticleSystem>().Stop();
        this.gameScenes[gameStutasData.gameData.gameLevel - 1].transform.Find("wallBuilding/updateEffect").gameObject.GetComponent<ParticleSystem>().Play();

        // Ink grows by 4% of the base per wall level: base 14 and wallLevel 5 give 14 × (1000 +
        // 200) / 1000 = 16.8.
        currInkWallNum = baseInkWallNum * (1000f + gameStutasData.gameData.wallLevel * 40f) / 1000f;

        currMaxInkNum = currInkWallNum;
    }

    /// <summary>
    /// Unlocks one more area, re-tints all outlines and plays the new-area effect on the area at
    /// index unlockedAreaNum - 1; going from 3 to 4 unlocks area3.
    /// </summary>
    public void buyMoreArea()
    {
        gameStutasData.gameData.unlockedAreaNum++;

        for (int i = 0; i < maxMergeAreaNum; i++)
        {
            if (i < gameStutasData.gameData.unlockedAreaNum)
            {
                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/areaOutline").gameObject.GetComponent<SpriteRenderer>().color = new Color(0.76f, 0.95f, 0.38f, 1f);
                if (i == gameStutasData.gameData.unlockedAreaNum - 1)
                {
                    PoolBoss.Spawn(newAreaEffect.transform, sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString()).position, newAreaEffect.transform.rotation, null);
                }
            }
            else
            {
                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/areaOutline").gameObject.GetComponent<SpriteRenderer>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Weighted random pick over every armyAttribs entry. Each step draws a value between 0 and the
    /// remaining total, and picks entry i if the draw is below its showRate; otherwise that weight
    /// is removed from the total. The overall chance of entry i is showRate_i / total, so with
    /// rates 1 and 3 entry 0 is picked a quarter of the time. If nothing is picked, index 0 is
    /// used; while gameData.heroLevel is 1, the result is replaced by the first entry of the first
    /// config.
    /// </summary>
    public heroArmyAttrib getNewHero()
    {
        heroArmyAttrib heroAttrib = null;
        heroBuyRandomList.Clear();

        float rate = 0f;
        int currGetIndex = 0;
        for (int i = 0; i < heroArmyConfigs.Count; i++)
        {
            for (int j = 0; j < heroArmyConfigs[i].armyAttribs.Count; j++)
            {
                rate += heroArmyConfigs[i].armyAttribs[j].showRate;
                heroBuyRandomList.Add(heroArmyConfigs[i].armyAttribs[j]);
            }
        }

        for (int i = 0; i < heroBuyRandomList.Count; i++)
        {
            if (UnityEngine.Random.Range(0, rate) < heroBuyRandomList[i].showRate)
            {
                currGetIndex = i;
                break;
            }
            else
            {
                rate -= heroBuyRandomList[i].showRate;
            }
        }

        heroAttrib = heroBuyRandomList[currGetIndex];
        if (gameStutasData.gameData.heroLevel == 1)
        {
            heroAttrib = heroArmyConfigs[0].armyAttribs[0];
        }

        //刚开始购买的第一个英雄固定是第0个英雄

        return heroAttrib;
    }

    /// <summary>
    /// Puts a bought group into the first unlocked area without a hero. Call it only when
    /// isHasEmptyArea is true, since otherwise lastNewHeroPutAreaID keeps its old value. It spawns
    /// heroAttrib.level heroes and saves a record with that star level at hero level 1.
    /// </summary>
    public void addNewHero(heroArmyAttrib heroAttrib)
    {
        Transform currNewHero;
        for (int i = 0; i < maxMergeAreaNum; i++)
        {
            if (i < gameStutasData.gameData.unlockedAreaNum)
            {
                if (sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/heroGrp").gameObject.GetComponentInChildren<idleHuntHeroController>() == null)
                {
                    lastNewHeroPutAreaID = i;
                    break;
                }
            }
        }

        currNewHero = null;
        for (int i = 0; i < heroAttrib.level; i++)
        {
            currNewHero = PoolBoss.Spawn(heroPrefabs[heroAttrib.heroType].heroPrefab[heroAttrib.level - 1].transform, heroPrefabs[heroAttrib.heroType].heroPrefab[heroAttrib.level - 1].transform.position,
                heroPrefabs[heroAttrib.heroType].heroPrefab[heroAttrib.level - 1].transform.rotation,
                sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + lastNewHeroPutAreaID.ToString() + "/heroGrp"));
            currNewHero.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = heroPosAttribs[heroAttrib.level - 1].heroPos[i].transform.localPosition;
            currNewHero.gameObject.GetComponent<idleHuntHeroController>().belongedToAreaID = lastNewHeroPutAreaID;
            currNewHero.localScale = new Vector3(30f / 10.5f, 0.2f, 30f / 10.5f);
            currHeroList.Add(currNewHero.gameObject.GetComponent<idleHuntHeroController>());
        }

        gameSaveData.heroAreaAttribute currLatestHero = new gameSaveData.heroAreaAttribute();
        currLatestHero.areaID = lastNewHeroPutAreaID;
        currLatestHero.heroLv = 1;
        currLatestHero.heroAreaLevel = heroAttrib.level;
        currLatestHero.heroType = heroAttrib.heroType;

        gameStutasData.gameData.heroAreaList.Add(currLatestHero);


        // Drop animation: the area's heroGrp is raised one unit, then after 0.4 s falls to local y
        // 0 over 0.3 s. The completion callback plays the effect at whatever lastNewHeroPutAreaID
        // holds at that moment.
        Vector3 oriPos = sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + lastNewHeroPutAreaID.ToString() + "/heroGrp").localPosition;
        sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + lastNewHeroPutAreaID.ToString() + "/heroGrp").localPosition = new Vector3(oriPos.x, oriPos.y + 1f, oriPos.z);
        sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + lastNewHeroPutAreaID.ToString() + "/heroGrp").DOLocalMoveY(0f, 0.3f).SetEase(Ease.InExpo).SetDelay(0.4f).OnComplete(showNewHeroPutEffect);
    }
    public void showNewHeroPutEffect()
    {
        PoolBoss.Spawn(heroUpdateEffect.transform, sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + lastNewHeroPutAreaID.ToString()).position, heroUpdateEffect.transform.rotation, null);
    }
    /// <summary>
    /// Raises heroLevel before opening the buy menu; getNewHero hands out the fixed first hero only
    /// while heroLevel is 1.
    /// </summary>
    public void buyMoreHeros()
    {
        
        gameStutasData.gameData.heroLevel++;
        uiController.showGetArmyMenu();
    }

    /// <summary>
    /// The same scan as addNewHero: true when any unlocked area's heroGrp has no hero controller.
    /// </summary>
    public bool isHasEmptyArea()
    {
        bool result = false;

        for (int i = 0; i < maxMergeAreaNum; i++)
        {
            if (i < gameStutasData.gameData.unlockedAreaNum)
            {
                if (sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i.ToString() + "/heroGrp").gameObject.GetComponentInChildren<idleHuntHeroController>() == null)
                {
                    result = true;
                    break;
                }
            }

        }

        return result;
    }

    public void finishLevelDelay()
    {
        levelDelayFinished = true;
    }

    #endregion

    /// <summary>
    /// Begins the fight by playing the camera's DOTweenAnimation; shots stay blocked until
    /// finishedCameraFight sets isCameraToFightPos.
    /// </summary>
    public void startCurrGame()
    {
        isGameStarted = true;
        this.heroMainCamera.gameObject.GetComponent<DOTweenAnimation>().DOPlay();
        uiController.mainMunGrp.SetActive(false);
    }

    /// <summary>
    /// Five sub-levels per level: sub-level 5 rolls over to sub-level 1 of the next level, and
    /// passing the last configured level wraps to level 1. With two levels configured, level 2
    /// sub-level 5 leads to level 1 sub-level 1.
    /// </summary>
    public void nextLevel()
    {
        gameStutasData.gameData.gameSubLevel++;
        if (gameStutasData.gameData.gameSubLevel > 5)
        {
            gameStutasData.gameData.gameSubLevel = 1;
            gameStutasData.gameData.gameLevel++;
        }

        if (gameStutasData.gameData.gameLevel > levelConfigs.Length)
        {
            gameStutasData.gameData.gameLevel = 1;
        }

        // Rebuilds the level in menu state; the camera tween is restarted and then paused, so it
        // waits at its start for the next startCurrGame.
        setMainMenuCameraPos();
        resetHeroPos();
        creatLevel(gameStutasData.gameData.gameLevel);
        isGameStarted = false;
        isCameraToFightPos = false;
        isReloading = false;
        uiController.resetUI();
        uiController.showMainMenu();
        this.heroMainCamera.gameObject.GetComponent<DOTweenAnimation>().DORestart();
        this.heroMainCamera.gameObject.GetComponent<DOTweenAnimation>().DOPause();

        for (int i = 0; i < currHeroList.Count; i++)
        {
            currHeroList[i].victoryStop();
        }
    }


    /// <summary>
    /// Rebuilds the current level without advancing and returns to the main menu with the camera
    /// tween rewound.
    /// </summary>
    public void backToMenuLevel()
    {
        if (gameStutasData.gameData.gameLevel > levelConfigs.Length)
        {
            gameStutasData.gameData.gameLevel = 1;
        }

        stg3DTime.time.clearAllTimers();
        resetHeroPos();
        creatLevel(gameStutasData.gameData.gameLevel);
        setMainMenuCameraPos();
        isGameStarted = false;
        isCameraToFightPos = false;
        uiController.resetUI();
        uiController.showMainMenu();
        this.heroMainCamera.gameObject.GetComponent<DOTweenAnimation>().DORestart();
        this.heroMainCamera.gameObject.GetComponent<DOTweenAnimation>().DOPause();
    }

    /// <summary>
    /// Rebuilds the current level and goes straight to the fight-start menu with both camera flags
    /// already set, without playing the camera tween.
    /// </summary>
    public void restartLevel()
    {
        if (gameStutasData.gameData.gameLevel > levelConfigs.Length)
        {
            gameStutasData.gameData.gameLevel = 1;
        }

        resetHeroPos();
        creatLevel(gameStutasData.gameData.gameLevel);

        isGameStarted = true;
        isCameraToFightPos = true;
        uiController.resetUI();
        uiController.showFightStartMenu();
    }

    /// <summary>
    /// Brings the hero back in the same fight; the aim icon is shown, centred and hidden again, so
    /// it ends up hidden at the centre.
    /// </summary>
    public void reviveHero()
    {
        isRevived = true;
        currHero.heroRecovery();
        isGameStarted = true;
        uiController.resultMenu.SetActive(false);
        uiController.gamestateGrp.SetActive(false);
        uiController.aimIcon.SetActive(true);
        uiController.aimIcon.transform.localPosition = Vector3.zero;
        uiController.aimIcon.SetActive(false);
        uiController.lowBloodEffect.SetActive(false);
        uiController.refreshGameStatusUI();
    }

    public void heroShowSpear()
    {


        currHero.showSpear();
    }

    public void heroRunbackStart()
    {
        currHero.backwardStart();
    }

    public void heroRunbackStop()
    {
        currHero.backwardStop();
    }

    public void heroRunforwardStart()
    {
        currHero.forwardStart();
    }

    public void heroRunforwardStop()
    {
        currHero.forwardStop();
    }

    /// <summary>
    /// Spear throws are ignored while fury is active.
    /// </summary>
    public void heroShotSpear()
    {
        if (!isFuryStart)
        {
            currHero.shotSpear();
        }
    }


    /// <summary>
    /// Acts once per fight: a pending result or an open result menu makes later calls return. The
    /// result menu appears after 2 s, and on success the heroes start their victory animation
    /// first; isWaitingForResult stays set until creatLevel.
    /// </summary>
    public void showLevelResult(bool isSucceed)
    {
        if (isWaitingForResult || uiController.resultMenu.activeSelf)
        {
            return;
        }
        currLevelSucceed = isSucceed;
        isWaitingForResult = true;
        // Drops any earlier scheduled showResultMenu, so only this one runs.
        CancelInvoke("showResultMenu");
        currAttackMonster = null;
        if (currLevelSucceed)
        {
            Instance.allHuntsVictory();
            Invoke("showResultMenu", 2f);
        }
        else
        {
            Invoke("showResultMenu", 2f);
        }
    }

    /// <summary>
    /// Called by name through Invoke from showLevelResult; it ends the fight and despawns the
    /// remaining monsters before showing the result.
    /// </summary>
    public void showResultMenu()
    {
        //清理所有怪物


        isGameStarted = false;
        for (int i = 0; i < currMonsterList.Count; i++)
        {
            PoolBoss.Despawn(currMonsterList[i].transform);
        }
        currMonsterList.Clear();
        uiController.showBattleResultMenu(currLevelSucceed);
    }



    /// <summary>
    /// True only when no monsters are alive and no timer is pending, so the wait before the first
    /// spawn does not count as a clear.
    /// </summary>
    public bool judgeAllMonsterDeath()
    {
        bool result = false;
        if (currMonsterList.Count <= 0 && stg3DTime.time.getTimersCount() <= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// True when currHeroList is empty.
    /// </summary>
    public bool judgeAllHeroDeath()
    {
        bool result = false;
        if (currHeroList.Count <= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns GlobeConfig.DrawConsume for any index.
    /// </summary>
    public int currLevelUpMoney(int index)
    {
        return GameConfig.Instance.GlobeConfig.DrawConsume;
    }

    public void addTreasureLevelReward(float hitMoney)
    {
        levelTreasureReward += hitMoney;
    }

    //一关结束直接存储levelCurrReward值
    public void getLevelReward(bool isAdsBonus)
    {
        // Pays levelCurrReward multiplied by 1, or by levelAdsBonus when the ad bonus applies; a
        // reward of 200 with a bonus of 3 pays 600 coins.
        int gameLevelReward = 1;
        if (isAdsBonus)
        {
            gameLevelReward = levelAdsBonus;
        }


        gameAddMoney(levelCurrReward * gameLevelReward, false);
        uiController.refreshGameStatusUI();
    }

    #region 猎人小队

    public void allHuntsRun()
    {
    }

    public void leaderRun()
    {
    }

    public void leaderStop()
    {
    }

    public void allHuntsStop()
    {
    }

    /// <summary>
    /// Clears the shared attack target and starts each hero's victory animation.
    /// </summary>
    public void allHuntsVictory()
    {
        currAttackMonster = null;
        for (int i = 0; i < currHeroList.Count; i++)
        {
            currHeroList[i].victoryStart();
        }
    }

    /// <summary>
    /// Reads the LeaderFollow task from heroGrp's behavior tree. If a task named Leader Follow
    /// exists, the leader and each agent get their furyEffect child shown and their animator speed
    /// set to 2. countFury then starts draining the meter every 0.1 s.
    /// </summary>
    public void allHuntsFuryStart()
    {
        if (heroGrp.GetComponent<BehaviorTree>().FindTaskWithName("Leader Follow") != null)
        {
            if (heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().leader.Value != null)
            {
                heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().leader.Value.transform.Find("Stickman_01.c/furyEffect").gameObject.SetActive(true);
                heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().leader.Value.GetComponent<idleHuntHeroController>().heroAnimatior.speed = 2f;
            }

            if (heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents.Length > 0)
            {
                for (int i = 0; i < heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents.Length; i++)
                {
                    heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents[i].Value.transform.Find("Stickman_01.c/furyEffect").gameObject.SetActive(true);
                    heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents[i].Value.GetComponent<idleHuntHeroController>().heroAnimatior.speed = 2f;
                }
            }
        }

        InvokeRepeating("countFury", 0.1f, 0.1f);
    }

    /// <summary>
    /// Each 0.1 s tick removes baseFuryMaxValue / (furyDurationTime / 0.1). With 100 and 5 s that
    /// is 2 per tick, so a full meter empties in 50 ticks; at 0 the value clamps and the repeat
    /// stops.
    /// </summary>
    public void countFury()
    {
        currentFuryValue -= (baseFuryMaxValue / (furyDurationTime / 0.1f));
        if (currentFuryValue <= 0)
        {
            currentFuryValue = 0;
            CancelInvoke("countFury");
        }
        uiController.refreshGameStatusUI();
    }

    /// <summary>
    /// Undoes allHuntsFuryStart on the same leader and agents: hides furyEffect and sets the
    /// animator speed back to 1.
    /// </summary>
    public void allHuntsFuryStop()
    {
        if(heroGrp.GetComponent<BehaviorTree>().FindTaskWithName("Leader Follow")!=null)
        {
            if (heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().leader.Value != null)
            {
                heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().leader.Value.transform.Find("Stickman_01.c/furyEffect").gameObject.SetActive(false);
                heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().leader.Value.GetComponent<idleHuntHeroController>().heroAnimatior.speed = 1f;
            }

            if (heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents.Length > 0)
            {
                for (int i = 0; i < heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents.Length; i++)
                {
                    heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents[i].Value.transform.Find("Stickman_01.c/furyEffect").gameObject.SetActive(false);
                    heroGrp.GetComponent<BehaviorTree>().FindTask<BehaviorDesigner.Runtime.Tasks.Movement.LeaderFollow>().agents[i].Value.GetComponent<idleHuntHeroController>().heroAnimatior.speed = 1f;
                }
            }
        }
    }
    #endregion
}
