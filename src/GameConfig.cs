/*
 * Holds the monster and hero configuration as one shared instance. Init builds it once from the
 * game manager's CSV data, filling both lists through ParseCsvUtil and giving GlobeConfig its
 * defaults. GetHeroConfig then finds a hero row by hero level, star level and type. Init must run
 * before Instance or GetHeroConfig is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
public class GameConfig
{
    public static GameConfig Instance;
    List<MonsterConfig> monsterConfigs = null;
    List<HeroConfig> heroConfigs = null;

    GlobeConfig globeConfig;

    public List<MonsterConfig> MonsterConfigs { get => monsterConfigs; set => monsterConfigs = value; }
    public List<HeroConfig> HeroConfigs { get => heroConfigs; set => heroConfigs = value; }
    public GlobeConfig GlobeConfig { get => globeConfig; set => globeConfig = value; }

    public static void Init(idleHeroGameManager gameMgr) {
        // Later calls keep the first instance and never parse the data again.
        if (Instance == null) {
            Instance = new GameConfig();
            Instance.MonsterConfigs = new List<MonsterConfig>();
            Instance.heroConfigs = new List<HeroConfig>();
            Instance.GlobeConfig = new GlobeConfig();
            ParseCsvUtil.ParseMonsterConfig(gameMgr.monsterConfigData, Instance.MonsterConfigs);
            ParseCsvUtil.ParseHeroConfig(gameMgr.heroConfigData, Instance.heroConfigs);
        }

    }

    public HeroConfig GetHeroConfig(gameSaveData.heroAreaAttribute heroAreaAttribute)
    {
        // Returns the first row matching all three keys, so a later duplicate row is never
        // reached; no match throws instead of returning null.
        var heroConfig = heroConfigs.FirstOrDefault(o => o.HeroLevel == heroAreaAttribute.heroLv &&
        o.StarLevel == heroAreaAttribute.heroAreaLevel &&
        (int)o.Type == heroAreaAttribute.heroType);

        if (heroConfig == null)
        {
            throw new CustomException("未找到英雄配置StarLevel="+ heroAreaAttribute.heroAreaLevel +" heroType="
                + heroAreaAttribute.heroType.ToString() + " heroLevel=" + heroAreaAttribute.heroLv);
        }

        return heroConfig;
    }
}
