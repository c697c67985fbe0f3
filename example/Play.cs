// example/: the player's commands (one a line) and the `screen` view of what the player sees.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>Carries out one line of the player's; false once the player quits.</summary>
    public bool Execute(string line)
    {
        // Splitting drops repeated spaces. An empty line or a line starting with # is skipped and
        // reading goes on.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            return Run(words);
        }
        catch (Exception e)
        {
            // As Unity's console: the error is shown and the game goes on.
            UnityHost.errors.Add((e.InnerException ?? e).ToString());
            // method.Invoke in Press wraps a handler's exception, so the inner exception is logged
            // when there is one.
            UnityHost.log.WriteLine("Exception: " + (e.InnerException ?? e).Message);
            return true;
        }
    }

    /// <summary>
    /// Returns false only for quit. A missing argument throws here and Execute logs it.
    /// </summary>
    bool Run(string[] words)
    {
        switch (words[0])
        {
            case "press": Press(words[1], words.Length > 2 ? words[2] : null); break;
            case "toggle": Toggle(words[1]); break;
            // With no point given, tap hits the middle of the screen.
            case "tap": Tap(words.Length > 1 ? Point(words[1]) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0)); break;
            case "drag": Drag(Point(words[1]), Point(words[2])); break;
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "screen": UnityHost.log.Write(Describe()); break;
            case "pause": UnityHost.SendToAll("OnApplicationPause", true); break;
            case "quit": UnityHost.SendToAll("OnApplicationQuit"); return false;
            default: UnityHost.log.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    /// <summary>A screen point: "x,y" in pixels, or "area3" for the middle of that merge area.</summary>
    public Vector3 Point(string text)
    {
        // "areaN" is turned into the screen point of that area's world position, seen through
        // Camera.main.
        if (text.StartsWith("area")) return Camera.main.WorldToScreenPoint(manager.sceneGrp.transform.Find("BaseTribeGrp/mergeArea/" + text).position);
        // For example, "540,200" gives (540, 200, 0). Fewer than two numbers throws.
        var xy = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(xy[0], xy[1], 0);
    }

    /// <summary>
    /// Down and up each get their own frame, so the game sees the press and the release on separate
    /// frames.
    /// </summary>
    public void Tap(Vector3 at)
    {
        Input.MouseDown(at);
        Frame();
        Input.MouseUp(at);
        Frame();
    }

    /// <summary>
    /// The pointer jumps straight from one point to the other in a single frame, with no positions
    /// in between.
    /// </summary>
    public void Drag(Vector3 from, Vector3 to)
    {
        Input.MouseDown(from);
        Frame();
        Input.MouseMove(to);
        Frame();
        Input.MouseUp(to);
        Frame();
    }

    /// <summary>
    /// Presses a button by its name or its handler's (with the handler's argument); a button has
    /// to be on screen and not under a tutorial's dim image. A handler with no button of its own
    /// is called as a Unity event would call it.
    /// </summary>
    public void Press(string name, string arg = null)
    {
        // The first registered match wins. "press closeButton" always finds the shop's close
        // button, and "press clickUpdateBtn" with no argument finds getHeroButton.
        var found = buttons.FirstOrDefault(b => b.button.name == name || (b.handler == name && (arg == null || b.arg == arg)));
        if (found.button != null)
        {
            if (!found.button.activeInHierarchy) { UnityHost.log.WriteLine(name + ": that button is not on screen"); return; }
            // GetComponentsInChildren skips inactive objects by default, so only overlays being
            // shown can block.
            var blocker = root.GetComponentsInChildren<HoleImage>().FirstOrDefault(image => Blocks(image, found.button.transform.position));
            // The dim's parent is the overlay that Overlay named, such as tutorialUpdateGrp.
            if (blocker != null) { UnityHost.log.WriteLine(name + ": the tutorial overlay " + blocker.transform.parent.name + " is in the way"); return; }
            found.click();
        }
        else
        {
            // Handlers with no button are looked up on UIController first and on the manager
            // otherwise. The one string argument is converted to the first parameter's type with
            // the invariant culture.
            object target = typeof(UIController).GetMethod(name) != null ? ui : manager;
            var method = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
            if (method == null) { UnityHost.log.WriteLine("no button or handler named " + name); return; }
            var parameters = method.GetParameters();
            method.Invoke(target, parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) });
        }
        // A frame follows only a click or call that went ahead. A refused press returns before it.
        Frame();
    }

    /// <summary>Clicks a settings toggle, which has to be on screen as a button has.</summary>
    public void Toggle(string name)
    {
        var toggle = ui.settingMenuObj.transform.Find(name + "Toggle");
        if (toggle == null || !toggle.gameObject.activeInHierarchy) { UnityHost.log.WriteLine(name + ": that toggle is not on screen"); return; }
        // Flipping isOn is what a click on a Toggle does.
        toggle.GetComponent<Toggle>().isOn ^= true;
        Frame();
    }

    /// <summary>As a UI raycast: the image takes the click unless a Mask above it lets it through.</summary>
    static bool Blocks(HoleImage image, Vector2 point)
    {
        // Walks from the dim up through its ancestors. A Mask that rejects the point lets the
        // click through. Otherwise the dim takes the click wherever its rect contains the point,
        // which is the whole screen.
        for (var t = image.transform; t != null; t = t.parent)
        {
            var mask = t.GetComponent<Mask>();
            if (mask != null && !mask.IsRaycastLocationValid(point, Camera.main)) return false;
        }
        return RectTransformUtility.RectangleContainsScreenPoint(image.rectTransform, point, Camera.main);
    }

    /// <summary>What the player sees: the UI that is shown, the areas, the hunter and the monsters.</summary>
    public string Describe()
    {
        var s = new StringBuilder("--- screen ---\n");
        DescribeUI(ui.canvasGrp.transform, "", s);
        var data = manager.gameStutasData.gameData;
        // AudioListener.pause is static, so "sound off" holds for the whole game.
        s.Append($"camera {manager.heroMainCamera.position}  music {(manager.bgmController.isPlaying ? "playing" : "paused")}  sound {(AudioListener.pause ? "off" : "on")}  vibrate {(manager.isPhoneVibrate ? "on" : "off")}\n");
        for (var i = 0; i < manager.maxMergeAreaNum; i++)
        {
            var area = manager.sceneGrp.transform.Find("BaseTribeGrp/mergeArea/area" + i);
            var heroes = area.Find("heroGrp").GetComponentsInChildren<idleHuntHeroController>();
            var held = data.heroAreaList.FirstOrDefault(h => h.areaID == i);
            // Areas with an index below unlockedAreaNum show as open. The hero shown comes from
            // the saved heroAreaList, not from the models.
            s.Append($"area{i} {(i < data.unlockedAreaNum ? "open" : "locked")} outline {area.Find("areaOutline").GetComponent<SpriteRenderer>().color} {area.Find("areaBg").GetComponent<MeshRenderer>().material.name}");
            s.Append(held == null ? $" empty" : $" hero type {held.heroType} star {held.heroAreaLevel} lv {held.heroLv}");
            s.Append(heroes.Length > 0 ? $" ({heroes.Length} models{(heroes.Any(h => h.noPutEffect.activeSelf) ? ", can't put" : "")})\n" : "\n");
        }
        var a = manager.attrib;
        s.Append($"hunter life {a.currLife}/{a.MaxLife} spears {a.currSpearNum}/{a.MaxSpearNum} at {hero.transform.position} shot speed {hero.currShotSpeed:F2}{(hero.heldSpear.activeSelf ? " holding a spear" : "")}\n");
        s.Append($"fight {(manager.isGameStarted ? "on" : "off")}  fury {manager.currentFuryValue:F0}/{manager.baseFuryMaxValue}{(manager.isFuryStart ? " FURY" : "")}  squad speed {manager.heroGrp.GetComponentInChildren<Animator>().speed}\n");
        foreach (var m in manager.currMonsterList)
        {
            s.Append($"monster {m.enemyType}{(m.isBoss ? " BOSS" : "")} life {m.currentHealth} at {m.transform.position} scale {m.transform.localScale.x:F2}\n");
        }
        return s.ToString();
    }

    /// <summary>
    /// Recurses over active children only; an inactive object hides its whole subtree. A line is
    /// written when the object has something to report or has no active descendants. For example,
    /// coinTxtGrp is skipped but coinTxtGrp/moneyNum is listed.
    /// </summary>
    static void DescribeUI(Transform t, string path, StringBuilder s)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf) continue;
            var p = path + child.name;
            var shown = child.GetComponentsInChildren<Transform>().Length - 1;
            var parts = new StringBuilder();
            var text = child.GetComponent<TMP_Text>()?.text ?? child.GetComponent<Text>()?.text;
            // Rich-text tags are removed so only the visible words are printed.
            if (!string.IsNullOrEmpty(text)) parts.Append(" \"" + Regex.Replace(text, "<[^>]+>", "") + "\"");
            var bar = child.GetComponent<EnergyBar>();
            if (bar != null) parts.Append($" bar {bar.ValueF:F2} of {bar.valueMax}");
            var image = child.GetComponent<Image>();
            if (image is HoleImage hole) parts.Append(" dim, drawn with " + hole.materialForRendering.name);
            else if (image != null && image.fillAmount != 1f) parts.Append($" fill {image.fillAmount:F2} {image.color}");
            else if (image != null && image.color != Color.white) parts.Append(" " + image.color);
            var toggle = child.GetComponent<Toggle>();
            if (toggle != null) parts.Append(toggle.isOn ? " checked" : " unchecked");
            // Positions are printed only for the arrow and the scores, whose tweens move what the
            // player reads.
            if (child.GetComponent<DOTweenAnimation>() != null && (child.name == "arrow" || child.name.StartsWith("score"))) parts.Append(" at " + child.localPosition);
            if (parts.Length > 0 || shown == 0) s.Append("  " + p + parts + "\n");
            DescribeUI(child, p + "/", s);
        }
    }
}
