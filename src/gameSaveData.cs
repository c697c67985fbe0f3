using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved game: money, level, upgrades, settings and the heroes in each area. ES3 stores it
/// under the manager's save key.
/// </summary>
public class gameSaveData : MonoBehaviour
{
    [System.Serializable]
    public class heroAreaAttribute
    {
        public int areaID;
        public int heroAreaLevel;//星级，也是区域里英雄的个数
        public int heroType;
        public int heroLv;
    }

    [System.Serializable]
    public class gameDataAttribute
    {
        public int gameMoney;
        public int gameDiamond;
        public int gameLevel;
        public int gameSubLevel;
        public int heroLevel;//已购买英雄的次数
        public int unlockedAreaNum;
        public List<heroAreaAttribute> heroAreaList;

        public bool isMusicOn;
        public bool isSoundOn;
        public bool isVibrateOn;
        public string currGameOffTime;

        public int bloodLevel;
        public int spearNumLevel;
        public int runSpeedLevel;
        public int spearPowerLevel;
        public int wallLevel;
    }

    public gameDataAttribute gameData;

    /// <summary>
    /// A fresh save: level 1-1, no hero bought yet, upgrades at level 1 (updateHerosStatus counts
    /// from 1), sound and vibration on, no offline time, and two unlocked areas so the first
    /// purchase has an empty area.
    /// </summary>
    public void initGameSaveData()
    {
        gameData = new gameDataAttribute();
        gameData.gameLevel = 1;
        gameData.gameSubLevel = 1;
        gameData.unlockedAreaNum = 2;
        gameData.heroAreaList = new List<heroAreaAttribute>();
        gameData.isMusicOn = true;
        gameData.isSoundOn = true;
        gameData.isVibrateOn = true;
        gameData.currGameOffTime = "";
        gameData.bloodLevel = 1;
        gameData.spearNumLevel = 1;
        gameData.runSpeedLevel = 1;
        gameData.spearPowerLevel = 1;
    }
}
