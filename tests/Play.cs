using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts example's scene as a player would and reads what the player sees.</summary>
static class Play
{
    /// <summary>A first start: no save file yet.</summary>
    public static GameScene Fresh()
    {
        ES3.filePath = Path.Combine(Path.GetTempPath(), "idlehero-tests.es3");
        File.Delete(ES3.filePath);
        return Restart();
    }

    /// <summary>Starts the game again on the same save file.</summary>
    public static GameScene Restart()
    {
        UnityHost.log = TextWriter.Null;
        UnityEngine.Random.InitState(7);
        return GameScene.Build();
    }

    public static gameSaveData.gameDataAttribute Data(this GameScene s) => s.manager.gameStutasData.gameData;

    public static GameObject Ui(this GameScene s, string path) => s.ui.canvasGrp.transform.Find(path).gameObject;

    public static string Text(this GameScene s, string path)
    {
        var go = s.Ui(path);
        return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
    }

    public static float ArrowX(this GameScene s) => s.Ui("gamestateGrp/powerGrp/arrow").transform.localPosition.x;

    /// <summary>Waits for the timing arrow to be where `when` wants it, then taps.</summary>
    public static void TapWhen(this GameScene s, Func<float, bool> when)
    {
        for (var i = 0; i < 200 && !when(s.ArrowX()); i++) s.Frame();
        s.Execute("tap");
    }

    /// <summary>Buys a hero, opens the box and claims it.</summary>
    public static void BuyHero(this GameScene s)
    {
        s.Execute("press clickUpdateBtn 0");
        s.Execute("press getNewHero");
        s.Execute("press clickClaimHeroBtn");
    }

    public static void StartFight(this GameScene s)
    {
        s.Execute("press startCurrGame");
        s.Wait(2f);
    }

    /// <summary>Taps Perfect until the level is won or `seconds` have passed.</summary>
    public static void FightToWin(this GameScene s, float seconds = 30f)
    {
        for (var t = 0f; t < seconds && !s.manager.isWaitingForResult; t += 0.8f)
        {
            s.TapWhen(x => Math.Abs(x) < 40);
            s.Wait(0.7f);
        }
    }

    /// <summary>The scripts of type T on active objects, pooled copies included.</summary>
    public static T[] Shown<T>() where T : Behaviour => UnityHost.behaviours.OfType<T>().Where(b => b.gameObject.activeInHierarchy).ToArray();

    public static void NoScriptErrors() => Assert.Empty(UnityHost.errors);
}
