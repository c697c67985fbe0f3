/*
 * Serializable record for one monster configuration row, which GameConfig.Init has ParseCsvUtil
 * add to MonsterConfigs. Each private field backs a read-write property of the same name; IsBoss
 * is stored as an int rather than a bool, and OriScale is the only floating-point value.
 */
using UnityEngine;

[System.Serializable]
public class MonsterConfig
{
    string prefabName;
    string name;
    ENEMY_TYPE enemyType;
    int startHealth;
    int baseAttkNum;
    int baseDizzyTime;
    int isBoss;
    int oriSpeed;
    int oriAccelration;
    float oriScale;

    public string PrefabName { get => prefabName; set => prefabName = value; }
    public string Name { get => name; set => name = value; }
    public ENEMY_TYPE EnemyType { get => enemyType; set => enemyType = value; }
    public int StartHealth { get => startHealth; set => startHealth = value; }
    public int BaseAttkNum { get => baseAttkNum; set => baseAttkNum = value; }
    public int BaseDizzyTime { get => baseDizzyTime; set => baseDizzyTime = value; }
    public int IsBoss { get => isBoss; set => isBoss = value; }
    public int OriSpeed { get => oriSpeed; set => oriSpeed = value; }
    public int OriAccelration { get => oriAccelration; set => oriAccelration = value; }
    public float OriScale { get => oriScale; set => oriScale = value; }
    
}
