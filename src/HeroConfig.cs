/*
 * Serializable record for one hero configuration row; GameConfig.GetHeroConfig matches rows on
 * HeroLevel, StarLevel and the integer value of Type. Each private field backs a read-write
 * property of the same name, and all start as zero or null until set.
 */
using UnityEngine;

[System.Serializable]
public class HeroConfig
{
    string prefabName;
    string name;
    HERO_TYPE type;
    int heroLevel;
    int starLevel;
    int heroAttack;
    int price;
    int recyclingPrice;
    int showRate;
    int id;

    public string PrefabName { get => prefabName; set => prefabName = value; }
    public string Name { get => name; set => name = value; }
    public HERO_TYPE Type { get => type; set => type = value; }
    public int HeroLevel { get => heroLevel; set => heroLevel = value; }
    public int StarLevel { get => starLevel; set => starLevel = value; }
    public int HeroAttack { get => heroAttack; set => heroAttack = value; }
    public int Price { get => price; set => price = value; }
    public int RecyclingPrice { get => recyclingPrice; set => recyclingPrice = value; }
    public int Id { get => id; set => id = value; }
    public int ShowRate { get => showRate; set => showRate = value; }
}
