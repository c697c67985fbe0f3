/*
 * Plays the main menu's eight player jobs through the scene that Play builds, and each test starts
 * from a deleted save so that money, areas and heroes begin at known values. The tests act only
 * through Execute commands (press, drag, toggle, pause, quit) and raw Input mouse steps. They then
 * read the save data, UI texts, the Describe text and the manager's hero list. Some jobs save with
 * "pause" or "quit" and call Play.Restart to check what the next start loads from the same file.
 * Each test ends with Play.NoScriptErrors, so an error logged by a game script anywhere in the job
 * fails it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main-menu jobs, J1-J8, played through example's scene.</summary>
public class MenuJobTests
{
    [Fact]
    public void J1_launch_shows_a_fresh_save_with_prices_coins_and_area_colours()
    {
        var s = Play.Fresh();
        // The config holds exactly three normal heroes at star 5, and a fresh start shows 100000
        // coins and a hero price of 1000.
        Assert.Equal(3, GameConfig.Instance.HeroConfigs.Count(h => h.Type == HERO_TYPE.NORMAL && h.StarLevel == 5));
        Assert.Equal("100000", s.Text("coinTxtGrp/moneyNum"));
        Assert.Equal("1000", s.Text("mainMunGrp/getHeroButton/moneyNum"));
        // The save starts with exactly one hero, in area 0, of type 0 at star 1 and level 1.
        var hero = Assert.Single(s.Data().heroAreaList);
        Assert.Equal((0, 1, 0, 1), (hero.areaID, hero.heroAreaLevel, hero.heroType, hero.heroLv));
        Assert.Contains("area0 open outline RGBA(0.76, 0.95, 0.38, 1.00) areaNormal hero type 0 star 1 lv 1 (1 models)", s.Describe());
        // Area 2 is past the open areas 0 and 1, so its outline stays gray.
        Assert.Contains("area2 locked outline gray", s.Describe());
        Play.NoScriptErrors();
    }

    [Fact]
    public void J2_buying_a_hero_shows_it_and_claiming_puts_it_in_the_first_empty_area()
    {
        var s = Play.Fresh();
        // "clickUpdateBtn 0" buys a hero and opens the box menu. 100000 minus the 1000 price
        // leaves 99000.
        s.Execute("press clickUpdateBtn 0");
        Assert.Equal(99000, s.Data().gameMoney);
        Assert.True(s.Ui("newArmyMenu").activeSelf);
        // Opening the box shows the Warrior's name, an attack of 10 and its first star, and it
        // puts a hero model under the new-hero camera.
        s.Execute("press getNewHero");
        Assert.Equal("Warrior", s.Text("newArmyMenu/panel_bg/heroInforGrp/heroName"));
        Assert.Equal("攻击力:<color=#ff5f5f>10", s.Text("newArmyMenu/heroLevelInforGrp/levelBg/heroAttack"));
        Assert.True(s.Ui("newArmyMenu/heroLevelInforGrp/levelBg/star0/star").activeSelf);
        Assert.NotNull(s.ui.newHeroCameraUI.GetComponentInChildren<idleHuntHeroController>());
        // Area 0 is taken, so the claimed hero goes to area 1 and the main menu comes back.
        s.Execute("press clickClaimHeroBtn");
        Assert.Equal(1, s.Data().heroAreaList.Last().areaID);
        Assert.True(s.ui.mainMunGrp.activeSelf);

        // No empty area is left: nothing is taken.
        s.Execute("press clickUpdateBtn 0");
        // With both open areas full, the second buy is refused: money stays at 99000 and heroLevel
        // stays at the 1 reached by the first buy.
        Assert.Equal(99000, s.Data().gameMoney);
        Assert.Equal(1, s.Data().heroLevel);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J3_unlocking_an_area_takes_its_price_and_lights_it()
    {
        var s = Play.Fresh();
        // "clickUpdateBtn 1" unlocks the next area. The open count goes from 2 to 3, the price
        // leaves 99000, and area 2's outline turns from gray to green.
        s.Execute("press clickUpdateBtn 1");
        Assert.Equal(3, s.Data().unlockedAreaNum);
        Assert.Equal(99000, s.Data().gameMoney);
        Assert.Contains("area2 open outline RGBA(0.76", s.Describe());
        Play.NoScriptErrors();
    }

    [Fact]
    public void J4_dragging_moves_merges_and_refuses_heroes()
    {
        var s = Play.Fresh();
        // A drag onto an empty open area moves the hero there, and area 0 is shown empty. The
        // single hero object stays active.
        s.Execute("drag area0 area1");
        Assert.Equal(1, s.Data().heroAreaList.Single().areaID);
        Assert.Contains("area0 open outline RGBA(0.76, 0.95, 0.38, 1.00) areaNormal empty", s.Describe());
        Assert.True(Assert.Single(s.manager.currHeroList).gameObject.activeInHierarchy);

        // A dragged hero held over a locked area stays where it was.
        s.Execute("drag area1 area7");
        Assert.Equal(1, s.Data().heroAreaList.Single().areaID);

        // The bought star-1 hero lands in area 0. Dragging it onto the equal star-1 hero in area 1
        // merges them into one entry at star 2 that shows two models. Distinct keeps a hero listed
        // twice from counting twice, and the list still holds two objects.
        s.BuyHero();
        s.Execute("drag area0 area1");
        var merged = s.Data().heroAreaList.Single();
        Assert.Equal((1, 2), (merged.areaID, merged.heroAreaLevel));
        Assert.Contains("area1 open outline RGBA(0.76, 0.95, 0.38, 1.00) areaNormal hero type 0 star 2 lv 1 (2 models)", s.Describe());
        Assert.Equal(2, s.manager.currHeroList.Distinct().Count(h => h.gameObject.activeInHierarchy && h.belongedToAreaID == 1));
        Assert.Equal(2, s.manager.currHeroList.Count);

        // Held over an unequal group: the level panel shakes and the group shows it can't go there.
        s.BuyHero();
        // The drag is stepped one frame at a time, so the hover state can be read before release.
        // A star-1 hero over the star-2 group is refused, and both entries remain after MouseUp.
        Input.MouseDown(s.Point("area0"));
        s.Frame();
        Input.MouseMove(s.Point("area1"));
        s.Frame();
        Assert.Contains("star 1 lv 1 (1 models, can't put)", s.Describe());
        Assert.True(s.Ui("mainMunGrp/heroLevelInforGrp/levelBg").GetComponent<DG.Tweening.DOTweenAnimation>().tween.IsPlaying());
        Input.MouseUp(s.Point("area1"));
        s.Frame();
        Assert.Equal(2, s.Data().heroAreaList.Count);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J5_settings_toggles_are_inverted_and_saved()
    {
        var s = Play.Fresh();
        // Toggling sound before the settings menu is open leaves the sound flag on.
        s.Execute("toggle sound");
        Assert.True(s.Data().isSoundOn);
        s.Execute("press openSettingMenu");
        // The toggles show the inverse of the saved flags: music is on, so its toggle reads off.
        Assert.False(s.ui.musicOptionBtn.GetComponent<Toggle>().isOn);
        s.Execute("toggle music");
        s.Execute("toggle sound");
        s.Execute("toggle vibrate");
        Assert.False(s.Data().isMusicOn);
        Assert.False(s.Data().isSoundOn);
        Assert.True(AudioListener.pause);
        Assert.False(s.manager.isPhoneVibrate);
        // "pause" saves. The restart must reapply the saved music flag to AudioListener.pause and
        // the vibrate flag to the manager.
        s.Execute("pause");
        s = Play.Restart();
        Assert.False(s.Data().isMusicOn);
        Assert.True(AudioListener.pause);
        Assert.False(s.manager.isPhoneVibrate);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J6_quitting_saves_and_the_next_start_loads_the_save()
    {
        var s = Play.Fresh();
        s.Execute("press clickUpdateBtn 1");
        s.Execute("drag area0 area2");
        // Quitting writes a save that holds the LeaveGameFlag key. The restart brings back the
        // money, the open area count, the hero moved to area 2 and a non-empty off time.
        s.Execute("quit");
        Assert.Contains("LeaveGameFlag", File.ReadAllText(ES3.filePath));

        s = Play.Restart();
        Assert.Equal(99000, s.Data().gameMoney);
        Assert.Equal(3, s.Data().unlockedAreaNum);
        Assert.Contains("area2 open outline RGBA(0.76, 0.95, 0.38, 1.00) areaNormal hero type 0 star 1 lv 1 (1 models)", s.Describe());
        Assert.NotEqual("", s.Data().currGameOffTime);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J7_tutorials_guide_the_first_purchase_and_the_first_merge()
    {
        var s = Play.Fresh();
        // Sub level 2 is saved and the game restarted so that the purchase tutorial shows. Its dim
        // layer is drawn with a stencil that skips only the hole.
        s.Data().gameSubLevel = 2;
        s.Execute("pause");
        s = Play.Restart();
        Assert.True(s.Ui("mainMunGrp/tutorialUpdateGrp").activeSelf);
        Assert.Contains("tutorialUpdateGrp/dim dim, drawn with Stencil Id:1 Op:Keep Comp:NotEqual", s.Describe());

        // Only the button under the hole takes a click.
        s.Execute("press getAreaButton");
        // The press on the area button, outside the hole, is ignored, so two areas stay open.
        Assert.Equal(2, s.Data().unlockedAreaNum);
        s.Execute("press getHeroButton");
        Assert.True(s.manager.isTutorialFinished(1));
        Assert.False(s.Ui("mainMunGrp/tutorialUpdateGrp").activeSelf);

        // After the first claim the merge tutorial shows. Merging area 1 into area 0 finishes
        // tutorial 0 and hides it.
        s.Execute("press getNewHero");
        s.Execute("press clickClaimHeroBtn");
        Assert.True(s.Ui("mainMunGrp/tutorialMergeGrp").activeSelf);
        s.Execute("drag area1 area0");
        Assert.True(s.manager.isTutorialFinished(0));
        Assert.False(s.Ui("mainMunGrp/tutorialMergeGrp").activeSelf);
        Play.NoScriptErrors();
    }

    [Fact]
    public void J8_small_menu_handlers()
    {
        var s = Play.Fresh();
        // The adventure group opens and closes. The shop shows the current 100000 coins, and
        // closing it brings the game-state group back.
        s.Execute("press showAdventureMenuGrp");
        Assert.True(s.ui.adventureMenuGrp.activeSelf);
        s.Execute("press dismissAdventureMenuGrp");
        Assert.False(s.ui.adventureMenuGrp.activeSelf);

        s.Execute("press openShop");
        Assert.Equal("100000", s.Text("shopMenuGrp/moneyNum"));
        s.Execute("press clickShopCloseMenu");
        Assert.False(s.ui.shopMenuGrp.activeSelf);
        Assert.True(s.ui.gamestateGrp.activeSelf);

        // With the argument false, showMoneyEffect still starts the coin text tween.
        s.Execute("press showMoneyEffect false");
        Assert.True(s.Ui("gamestateGrp/coinTxtGrp/moneyNum").GetComponent<DG.Tweening.DOTweenAnimation>().tween.IsPlaying());

        // closeHeroLevelInfor hides the level panel after a drag that ends on its own area.
        s.Execute("drag area0 area0");
        s.Execute("press closeHeroLevelInfor");
        Assert.False(s.Ui("mainMunGrp/heroLevelInforGrp").activeSelf);

        // The wall upgrade takes wallLevel from 0 to 1 and the ink wall from 14 to 14 × 1.04 =
        // 14.56 (checked to 3 decimals). It also plays the upgrade effect in the first scene.
        s.Execute("press updateInkLevel");
        Assert.Equal(1, s.Data().wallLevel);
        Assert.Equal(14f * 1.04f, s.manager.currInkWallNum, 3);
        Assert.True(s.manager.gameScenes[0].transform.Find("wallBuilding/updateEffect").GetComponent<ParticleSystem>().isPlaying);
        Play.NoScriptErrors();
    }
}
