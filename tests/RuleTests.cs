/*
 * Checks the rules that the menu jobs rest on, one narrow case per test: monster table parsing,
 * timer ids and counts, fresh save defaults, hero config lookup and top-star merges, purchase and
 * area caps, timing bands, the reward reel, fury, fight results and level order. Most tests start
 * from Play.Fresh and set save fields or manager state directly before calling one method, so each
 * check is independent of the menu path. The theories put values on both sides of each edge.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void A_malformed_table_row_is_a_clear_error()
    {
        const string header = "PrefabName,Name,EnemyType,StartHealth,BaseAttkNum,BaseDizzyTime,IsBoss,OriSpeed,OriAccelration,OriScale\n";
        var list = new List<MonsterConfig>();
        var e = Assert.Throws<CustomException>(() => ParseCsvUtil.ParseMonsterConfig(new TextAsset(header + "a,b,BLUE_SKELRTON,40,10\n"), list));
        Assert.Contains("第2行", e.GetError());
        e = Assert.Throws<CustomException>(() => ParseCsvUtil.ParseMonsterConfig(new TextAsset(header + "a,b,NO_SUCH_TYPE,40,10,1,0,2,8,1\n"), list));
        Assert.Contains("EnemyType=\"NO_SUCH_TYPE\"", e.GetError());
        // An unknown enum name is quoted in the error, and a header without the needed columns
        // throws. A valid row followed by a blank line yields exactly one config, GRAY_SKELETON at
        // scale 1.1.
        Assert.Throws<CustomException>(() => ParseCsvUtil.ParseMonsterConfig(new TextAsset("Speed\n1\n"), list));
        ParseCsvUtil.ParseMonsterConfig(new TextAsset(header + "a,b,GRAY_SKELETON,60,15,1,0,2,8,1.1\n\n"), list);
        Assert.Equal((ENEMY_TYPE.GRAY_SKELETON, 1.1f), (list.Single().EnemyType, list.Single().OriScale));
    }

    [Fact]
    public void Timer_ids_never_repeat_and_a_timer_leaves_the_count_before_its_last_call()
    {
        var s = Play.Fresh();
        var timers = stg3DTime.time;
        // A fresh scene already runs two timers. After clearing, the next id is still 3, so ids
        // keep counting past cleared timers, and the following one is 4.
        Assert.Equal(2, timers.getTimersCount());
        timers.clearAllTimers();
        var counts = new List<int>();
        var id = timers.AddTimer(0.1f, 2, _ => counts.Add(timers.getTimersCount()));
        Assert.Equal(3, id);
        s.Wait(1f);
        // The timer waits while isGameStarted is false: a full second passes with no call.
        Assert.Empty(counts);

        s.manager.isGameStarted = true;
        s.Wait(0.5f);
        // The counts 1 and then 0 show that the timer is removed before its second and last call
        // runs.
        Assert.Equal(new[] { 1, 0 }, counts);
        Assert.Equal(4, timers.AddTimer(1f, 1, _ => { }));
    }

    [Fact]
    public void A_fresh_save_starts_at_level_1_1_with_two_open_areas()
    {
        // The save component is built alone, without a scene, so only initGameSaveData sets these
        // defaults.
        var save = new GameObject("save").AddComponent<gameSaveData>();
        save.initGameSaveData();
        var d = save.gameData;
        Assert.Equal((1, 1, 0, 2, 0), (d.gameLevel, d.gameSubLevel, d.heroLevel, d.unlockedAreaNum, d.wallLevel));
        Assert.Equal((1, 1, 1, 1), (d.bloodLevel, d.spearNumLevel, d.runSpeedLevel, d.spearPowerLevel));
        Assert.True(d.isMusicOn && d.isSoundOn && d.isVibrateOn);
        Assert.Equal("", d.currGameOffTime);
        Assert.Empty(d.heroAreaList);
    }

    [Fact]
    public void A_missing_hero_row_throws_and_a_merge_above_star_4_needs_the_next_hero_level()
    {
        var s = Play.Fresh();
        // There is no config row for type 1 at star 5, level 3, so the lookup throws.
        Assert.Throws<CustomException>(() => GameConfig.Instance.GetHeroConfig(new gameSaveData.heroAreaAttribute { heroType = 1, heroAreaLevel = 5, heroLv = 3 }));

        var areas = s.Data().heroAreaList;
        areas.Clear();
        s.Data().unlockedAreaNum = 4;
        // Two pairs of star-5 heroes are saved and reloaded. The type 0 pair merges into one hero
        // at level 2. The type 1 pair stays two heroes, because level 3 has no row.
        areas.Add(new gameSaveData.heroAreaAttribute { areaID = 0, heroType = 0, heroAreaLevel = 5, heroLv = 1 });
        areas.Add(new gameSaveData.heroAreaAttribute { areaID = 1, heroType = 0, heroAreaLevel = 5, heroLv = 1 });
        areas.Add(new gameSaveData.heroAreaAttribute { areaID = 2, heroType = 1, heroAreaLevel = 5, heroLv = 2 });
        areas.Add(new gameSaveData.heroAreaAttribute { areaID = 3, heroType = 1, heroAreaLevel = 5, heroLv = 2 });
        s.Execute("pause");
        s = Play.Restart();
        s.Execute("drag area0 area1");
        Assert.Equal(2, s.Data().heroAreaList.Single(h => h.heroType == 0).heroLv);
        s.Execute("drag area2 area3");
        Assert.Equal(2, s.Data().heroAreaList.Count(h => h.heroType == 1));
        Play.NoScriptErrors();
    }

    [Fact]
    public void Nothing_is_bought_short_of_money_nor_an_area_past_the_cap()
    {
        var s = Play.Fresh();
        // 999 coins is one short of the 1000 price, so neither the buy nor the unlock changes
        // anything.
        s.Data().gameMoney = 999;
        s.Execute("press clickUpdateBtn 0");
        s.Execute("press clickUpdateBtn 1");
        Assert.Equal((999, 0, 2), (s.Data().gameMoney, s.Data().heroLevel, s.Data().unlockedAreaNum));

        s.Data().gameMoney = 100000;
        // At maxMergeAreaNum, 15, the unlock is refused and the money is kept.
        s.Data().unlockedAreaNum = s.manager.maxMergeAreaNum;
        s.Execute("press clickUpdateBtn 1");
        Assert.Equal((100000, 15), (s.Data().gameMoney, s.Data().unlockedAreaNum));
    }

    [Theory]
    [InlineData(49.9f, 2f)]
    [InlineData(50f, 1f)]
    [InlineData(-50f, 1f)]
    [InlineData(99.9f, 1f)]
    [InlineData(100f, 0.5f)]
    [InlineData(-100f, 0.5f)]
    public void The_timing_bands_meet_at_their_edges(float arrowX, float multiplier)
    {
        var s = Play.Fresh();
        ((RectTransform)s.Ui("gamestateGrp/powerGrp/arrow").transform).anchoredPosition = new Vector2(arrowX, 0);
        s.ui.getPowerMultiNum();
        Assert.Equal(multiplier, s.manager.currPowerMultiNum);
    }

    [Theory]
    [InlineData(1f, 1f, 1f, 300, "score3")]
    [InlineData(1f, 1f, 0f, 200, "score2")]
    [InlineData(1f, 0f, 0f, 100, "score1")]
    public void The_reward_reel_stops_on_the_tier_the_roll_falls_in(float rate0, float rate1, float rate2, int paid, string centred)
    {
        var s = Play.Fresh();
        s.manager.coinBonusRate = new[] { rate0, rate1, rate2 };
        s.ui.getScoreMultiResult();
        Assert.Equal(paid, s.ui.currUIResultMoney);
        Assert.Equal(Vector3.zero, s.Ui("resultMenu/winGrp/scoreSlotGrp/slotBg/" + centred).transform.localPosition);
    }

    [Fact]
    public void Fury_is_capped_and_not_filled_while_it_runs()
    {
        var s = Play.Fresh();
        s.StartFight();
        var monster = s.manager.currMonsterList[0].GetComponent<monsterController>();
        // A 1000-damage hit fills fury only to the cap of 60. Once isFuryStart is set, a further
        // hit leaves the value at 10.
        monster.reduceMonsterLife(1000f);
        Assert.Equal(60f, s.manager.currentFuryValue);
        s.Wait(2f);
        s.manager.currentFuryValue = 10f;
        s.manager.isFuryStart = true;
        s.manager.currMonsterList[0].GetComponent<monsterController>().reduceMonsterLife(5f);
        Assert.Equal(10f, s.manager.currentFuryValue);
    }

    [Fact]
    public void Only_the_first_result_of_a_fight_counts()
    {
        var s = Play.Fresh();
        s.StartFight();
        // The loss reported after the win is ignored, so after 2.1 seconds only the win group
        // shows.
        s.manager.showLevelResult(true);
        s.manager.showLevelResult(false);
        s.Wait(2.1f);
        Assert.True(s.Ui("resultMenu/winGrp").activeSelf);
        Assert.False(s.Ui("resultMenu/looseGrp").activeSelf);
    }

    [Theory]
    [InlineData(1, 4, 1, 5)]
    [InlineData(1, 5, 2, 1)]
    [InlineData(2, 5, 1, 1)]
    public void Sub_levels_run_one_to_five_and_the_last_level_wraps(int level, int subLevel, int nextLevel, int nextSubLevel)
    {
        var s = Play.Fresh();
        s.Data().gameLevel = level;
        s.Data().gameSubLevel = subLevel;
        s.manager.nextLevel();
        Assert.Equal((nextLevel, nextSubLevel), (s.Data().gameLevel, s.Data().gameSubLevel));
        Assert.True(s.manager.gameScenes[nextLevel - 1].activeSelf);
    }
}
