/*
 * Drives the fight side of the game end to end. Each test takes a fresh GameScene from Play.Fresh,
 * starts the fight or sends commands through Execute ("tap", "press <name>", "drag <from> <to>"),
 * moves time on with Wait, Frame or TapWhen, then reads state from s.manager, s.ui, s.Data() and
 * named UI paths. The waits pin down the game's timers, such as 1.5 s to the second spawn and a
 * reload shorter than 0.8 s, so a changed timer means changed waits here. Every test ends with
 * Play.NoScriptErrors as its last check.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The fight jobs, J10-J18, played through example's scene.</summary>
public class FightJobTests
{
    /// <summary>
    /// Needs at least one monster in currMonsterList, so tests call it only after StartFight has
    /// put the first one there.
    /// </summary>
    static monsterController FirstMonster(GameScene s) => s.manager.currMonsterList[0].GetComponent<monsterController>();

    [Fact]
    public void J10_starting_a_fight_moves_the_camera_and_shows_the_fight_ui()
    {
        // The checks follow StartFight with no Wait, so all of them must hold in that same step;
        // the Vector3 check uses the stub's Equals, which accepts a difference shorter than 1e-5.
        var s = Play.Fresh();
        s.StartFight();
        Assert.Equal(new Vector3(0, 20, -8), s.manager.heroMainCamera.position);
        Assert.True(s.manager.isCameraToFightPos);
        Assert.False(s.ui.mainMunGrp.activeSelf);
        Assert.Equal("关卡 1-1", s.Text("gamestateGrp/LvelNum"));
        Assert.Equal("200/200", s.Text("gamestateGrp/bloodGrp/bloodText"));
        Assert.True(s.manager.bgmController.isPlaying);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J11_each_enemy_comes_on_its_timer_and_the_boss_is_bigger_slower_and_tougher()
    {
        var s = Play.Fresh();
        s.Wait(5f);
        Assert.Empty(s.manager.currMonsterList);
        s.StartFight();
        var first = Assert.Single(s.manager.currMonsterList);
        Assert.Equal(-16f, first.oriBurnPos.z);
        Assert.InRange(first.oriBurnPos.x, -4f, 4f);
        // The progress bar is expected at 0.5 after the first spawn and at 1 after the second, 1.5
        // s later, so it is full once the second monster is out.
        Assert.Equal(0.5f, s.Ui("gamestateGrp/progressGrp/progrssBg").GetComponent<EnergyBar>().ValueF);
        s.Wait(1.5f);
        Assert.Equal(2, s.manager.currMonsterList.Count);
        Assert.Equal(1f, s.Ui("gamestateGrp/progressGrp/progrssBg").GetComponent<EnergyBar>().ValueF);

        // Walking in, each monster turns about its vertical axis to face the hunter.
        s.Wait(1.5f);
        foreach (var m in s.manager.currMonsterList)
        {
            var toHunter = s.manager.currHero.transform.position - m.transform.position;
            toHunter.y = 0;
            // y is zeroed, so only the turn about the vertical axis is checked; a gap of 0.02
            // between unit vectors is about 1.15 degrees.
            Assert.InRange((m.transform.forward - toHunter.normalized).magnitude, 0f, 0.02f);
        }

        // The sub-level is set to 5 and "pause" is sent before Play.Restart; the boss checks below
        // rely on the restarted scene having one boss out by 3.5 s.
        s.Data().gameSubLevel = 5;
        s.Execute("pause");
        s = Play.Restart();
        s.StartFight();
        s.Wait(3.5f);
        var boss = s.manager.currMonsterList.Single(m => m.isBoss);
        // 1.1 × 1.3 = 1.43, compared to three decimal places; Single throws unless exactly one
        // monster is a boss.
        Assert.Equal(1.1f * 1.3f, boss.transform.localScale.x, 3);
        Assert.Equal(1.5f, boss.navMeshAgent.speed);
        Assert.Equal(120f, boss.currentHealth);
        Assert.True(boss.boosCrown.activeSelf);
        Assert.Equal(0, s.Ui("gamestateGrp/bossInfor").GetComponent<TextFx.TextFxUGUI>().AnimationManager.playingAnimation);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J12_a_tap_scores_the_arrow_and_every_hero_hits_the_nearest_monster()
    {
        var s = Play.Fresh();
        s.StartFight();
        var monster = FirstMonster(s);
        // A tap while the arrow is within 40 of centre counts as Perfect and shows the critical
        // text; Single also requires that no other damage text is showing.
        s.TapWhen(x => Math.Abs(x) < 40);
        Assert.True(s.Ui("gamestateGrp/powerGrp/PerfectInfor").activeSelf);
        Assert.Equal(20f, monster.attrib.currLife);
        var text = Play.Shown<TextMeshPro>().Single();
        Assert.Equal("20.00", text.text);
        Assert.Equal("dmgCriticalTxt(Clone)", text.name);

        // A tap while reloading does nothing.
        s.Execute("tap");
        Assert.Equal(20f, monster.attrib.currLife);
        // After 0.8 s the reload must be over and the arrow tween running again.
        s.Wait(0.8f);
        Assert.False(s.manager.isReloading);
        Assert.True(s.Ui("gamestateGrp/powerGrp/arrow").GetComponent<DOTweenAnimation>().tween.IsPlaying());

        s.TapWhen(x => x >= 50 && x < 100);
        Assert.True(s.Ui("gamestateGrp/powerGrp/GoodInfor").activeSelf);
        // The Perfect text may still be shown here (J18 sees it gone only by 1.1 s), so the Good
        // hit's text is picked by the normal prefab's clone name; a position from 50 up to 100
        // gives Good and 10.00.
        Assert.Equal("10.00", Play.Shown<TextMeshPro>().Single(t => t.name == "dmgNormalTxt(Clone)").text);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J13_a_monster_flees_when_hit_closes_in_attacks_and_dies()
    {
        var s = Play.Fresh();
        s.StartFight();
        var monster = FirstMonster(s);
        // A position below -100 lies outside both bands used in J12, yet the monster must still
        // start fleeing.
        s.TapWhen(x => x < -100);
        Assert.True(monster.isFleeing);
        while (!monster.isFleedWait) s.Frame();
        var z = monster.transform.position.z;

        // From the flee to the first attack no frame moves it farther than its run speed allows
        // (a move's ease starts at twice its mean speed).
        var last = monster.transform.position;
        // Ends at the first frame in which the hunter's life drops below 200, or after 600 frames,
        // so the checks that follow see the first attack.
        for (var i = 0; i < 600 && s.manager.attrib.currLife == 200f; i++)
        {
            s.Frame();
            if (i == 15) Assert.True(monster.transform.position.z < z);
            Assert.InRange(Vector3.Distance(last, monster.transform.position), 0f, 2f * monster.attrib.MaxRunSpeed * GameScene.frameTime);
            last = monster.transform.position;
        }
        Assert.Contains(200f - s.manager.attrib.currLife, new[] { 10f, 15f });
        Assert.True(s.ui.scratchEffect.activeSelf);
        Assert.True(s.Ui("gamestateGrp/bloodGrp/progrssBg").GetComponent<EnergyBar>().ValueF < 1f);

        s.FightToWin();
        Assert.Empty(s.manager.currMonsterList);
        Assert.False(monster.gameObject.activeSelf);
        Assert.True(monster.GetComponent<Animator>().GetBool("isDead"));
        Play.NoScriptErrors();
    }

    [Fact]
    public void J14_fury_fills_from_damage_and_drains_while_the_squad_runs_at_double_speed()
    {
        var s = Play.Fresh();
        s.StartFight();
        s.TapWhen(x => Math.Abs(x) < 40);
        s.Execute("press clickFuryBtn");
        // One Perfect hit does not fill fury, so the button must not start it.
        Assert.False(s.manager.isFuryStart);

        // Up to ten more Perfect taps, 0.7 s apart, stop once fury reaches 60; at 60 the bar's
        // fillAmount must be exactly 1, so 60 is full.
        for (var i = 0; i < 10 && s.manager.currentFuryValue < 60f; i++)
        {
            s.Wait(0.7f);
            s.TapWhen(x => Math.Abs(x) < 40);
        }
        Assert.True(s.Ui("gamestateGrp/furyBtn/hand").activeSelf);
        Assert.Equal(1f, s.Ui("gamestateGrp/furyBtn/furyBar").GetComponent<Image>().fillAmount);

        s.Execute("press clickFuryBtn");
        var leader = s.manager.heroGrp.transform.Find("leader");
        Assert.True(s.manager.isFuryStart);
        Assert.True(leader.Find("Stickman_01.c/furyEffect").gameObject.activeSelf);
        Assert.Equal(2f, leader.GetComponent<Animator>().speed);
        s.Wait(1.5f);
        // Fury falls from 60 to 30 in 1.5 s, 20 a second, so it is empty after 3 s; the next wait
        // brings the total to 3.1 s, just past that.
        Assert.Equal(30f, s.manager.currentFuryValue, 0);
        s.Wait(1.6f);
        Assert.False(s.manager.isFuryStart);
        Assert.False(s.Ui("gamestateGrp/furyBtn/furyEffect").activeSelf);
        Assert.Equal(1f, leader.GetComponent<Animator>().speed);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J15_the_last_death_wins_pays_the_reel_and_moves_to_the_next_sub_level()
    {
        var s = Play.Fresh();
        s.StartFight();
        s.FightToWin();
        Assert.True(s.manager.currLevelSucceed);
        Assert.True(s.manager.currHeroList[0].heroAnimatior.GetBool("isVictory"));
        s.Wait(2.1f);
        Assert.True(s.Ui("resultMenu/winGrp").activeSelf);
        // Fury stands at 60 after the win, yet the fury button on the result screen must not start
        // it.
        Assert.Equal(60f, s.manager.currentFuryValue);
        s.Execute("press clickFuryBtn");
        Assert.False(s.manager.isFuryStart);
        Assert.True(s.Ui("resultMenu/levelProcessGrp/levelNumSubBg1/passInforGrp").activeSelf);
        s.Wait(2.1f);
        var paid = s.ui.currUIResultMoney;
        Assert.Contains(paid, new[] { 100, 200, 300 });
        Assert.Equal("+" + paid, s.Text("resultMenu/winGrp/moneyNum"));

        s.Execute("press continueButton");
        // A fresh save holds 100000 money, so the total is that plus the pay; sub-level 1-1 moves
        // on to 1-2 and the victory flag is cleared for the menu.
        Assert.Equal(100000 + paid, s.Data().gameMoney);
        Assert.Equal((1, 2), (s.Data().gameLevel, s.Data().gameSubLevel));
        Assert.True(s.ui.mainMunGrp.activeSelf);
        Assert.False(s.manager.currHeroList[0].heroAnimatior.GetBool("isVictory"));
        Play.NoScriptErrors();
    }

    [Fact]
    public void J16_the_hunter_at_no_life_loses_and_the_level_can_be_restarted_left_or_revived()
    {
        var s = Play.Fresh();
        s.StartFight();
        // 40 s without a tap lets the monsters wear the hunter's 200 life down to 0.
        s.Wait(40f);
        Assert.Equal(0f, s.manager.attrib.currLife);
        Assert.True(s.Ui("resultMenu/looseGrp").activeSelf);
        Assert.True(s.ui.lowBloodEffect.activeSelf);

        s.Execute("press restartLevel");
        Assert.True(s.ui.gamestateGrp.activeSelf);
        Assert.Equal(200f, s.manager.attrib.currLife);
        s.Wait(1.1f);
        Assert.Single(s.manager.currMonsterList);

        s.Wait(40f);
        s.Execute("press backToMenuLevel");
        Assert.True(s.ui.mainMunGrp.activeSelf);
        Assert.False(s.manager.isGameStarted);
        Assert.Empty(s.manager.currMonsterList);

        s.StartFight();
        s.Wait(40f);
        s.Execute("press reviveHero");
        Assert.Equal(200f, s.manager.attrib.currLife);
        Assert.False(s.ui.resultMenu.activeSelf);
        Assert.True(s.manager.isGameStarted);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J17_hunter_controls_charge_show_throw_and_run()
    {
        var s = Play.Fresh();
        s.StartFight();
        var power = s.ui.powerIcon.GetComponent<Image>();
        s.Execute("press startRaisePower");
        // Charging turns the icon yellow by 0.6 s and green by 2.2 s, when the bar is full and
        // shot speed reaches 9; stopping the charge empties the bar.
        s.Wait(0.6f);
        Assert.Equal(Color.yellow, power.color);
        s.Wait(1.6f);
        Assert.Equal(Color.green, power.color);
        Assert.Equal(1f, power.fillAmount);
        Assert.Equal(9f, s.hero.currShotSpeed);
        s.Execute("press stopRaisePower");
        Assert.Equal(0f, power.fillAmount);

        s.Execute("press heroShowSpear");
        Assert.True(s.hero.heldSpear.activeSelf);
        var monster = FirstMonster(s);
        s.Execute("press heroShotSpear");
        // One throw leaves 2 spears, and that spear must remove the monster within 2.5 s.
        Assert.Equal(2, s.manager.attrib.currSpearNum);
        s.Wait(2.5f);
        Assert.False(monster.gameObject.activeSelf);

        // No spear left: nothing is thrown.
        s.manager.attrib.currSpearNum = 0;
        s.Execute("press heroShotSpear");
        Assert.Equal(0, s.manager.attrib.currSpearNum);

        // Positions are checked to within 0.2; from z -2 after 1 s forward, 0.5 s back brings the
        // hunter to -1, about 2 a second toward +z.
        s.Execute("press heroRunforwardStart");
        s.Wait(1f);
        s.Execute("press heroRunforwardStop");
        Assert.Equal(-2f, s.hero.transform.position.z, 0.2f);
        s.Execute("press heroRunbackStart");
        s.Wait(0.5f);
        s.Execute("press heroRunbackStop");
        Assert.Equal(-1f, s.hero.transform.position.z, 0.2f);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J18_effects_play_and_go_away_on_their_timers()
    {
        var s = Play.Fresh();
        // Upgrade button 1 shows one area effect on mergeArea/area2, gone again within 0.6 s.
        s.Execute("press clickUpdateBtn 1");
        var areaEffect = Play.Shown<stgEffectCommonTimerPool>().Single();
        Assert.Equal(s.manager.sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area2").position, areaEffect.transform.position);
        s.Wait(0.6f);
        Assert.False(areaEffect.gameObject.activeSelf);

        s.BuyHero();
        // After a hero is bought, dragging area0 onto area1 plays a hit effect that is gone within
        // 1.1 s.
        s.Execute("drag area0 area1");
        var mergeEffect = Play.Shown<stgNormaHitEffect>().Single();
        Assert.True(mergeEffect.GetComponent<ParticleSystem>().isPlaying);
        s.Wait(1.1f);
        Assert.False(mergeEffect.gameObject.activeSelf);

        s.Execute("press updateInkLevel");
        s.Wait(2f);
        Assert.True(s.manager.gameScenes[0].transform.Find("wallBuilding/updateEffect").GetComponent<ParticleSystem>().isPlaying);

        s.StartFight();
        s.TapWhen(x => Math.Abs(x) < 40);
        var text = Play.Shown<TextMeshPro>().Single();
        // The damage text rises over its first 0.5 s and is hidden by 1.1 s; the Perfect label is
        // already hidden at 0.5 s.
        var y = text.transform.position.y;
        s.Wait(0.5f);
        Assert.True(text.transform.position.y > y);
        Assert.False(s.Ui("gamestateGrp/powerGrp/PerfectInfor").activeSelf);
        s.Wait(0.6f);
        Assert.False(text.gameObject.activeSelf);
        Play.NoScriptErrors();
    }
}
