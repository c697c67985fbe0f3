// Stand-ins for the asset-store libraries the game calls. Own code, written from the game's calls:
// - ES3 (Easy Save): a working replacement that keeps keys in one JSON file.
// - DarkTonic.CoreGameKit.PoolBoss: a working pool of inactive copies.
// - TMPro TextMeshPro/TextMeshProUGUI, BehaviorDesigner (BehaviorTree, LeaderFollow),
//   TextFx.TextFxUGUI and EnergyBar: plain holders of what they are given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>Keeps each key's value in the JSON file at filePath (ES3_FILE in the environment sets it).</summary>
public static class ES3
{
    public static string filePath = Environment.GetEnvironmentVariable("ES3_FILE") ?? "SaveFile.es3";
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    static JsonObject Read() => File.Exists(filePath) ? (JsonObject)JsonNode.Parse(File.ReadAllText(filePath)) : new JsonObject();

    // A component keeps only its own public fields; it loads as a new component on a new object.
    static IEnumerable<FieldInfo> OwnFields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.DeclaringType.Assembly.Equals(typeof(ES3).Assembly));

    public static bool KeyExists(string key) => Read().ContainsKey(key);

    public static void Save<T>(string key, T value)
    {
        var all = Read();
        if (value is Component)
        {
            var node = new JsonObject();
            foreach (var f in OwnFields(typeof(T))) node[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(value), f.FieldType, options);
            all[key] = node;
        }
        else all[key] = JsonSerializer.SerializeToNode(value, options);
        File.WriteAllText(filePath, all.ToJsonString());
    }

    public static T Load<T>(string key)
    {
        var node = Read()[key] ?? throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\"");
        if (!typeof(Component).IsAssignableFrom(typeof(T))) return node.Deserialize<T>(options);
        var c = new GameObject(key).AddComponent(typeof(T));
        foreach (var f in OwnFields(typeof(T)))
        {
            if (node[f.Name] != null) f.SetValue(c, node[f.Name].Deserialize(f.FieldType, options));
        }
        return (T)(object)c;
    }
}

/// <summary>The outside end of a progress bar: it holds its value and maximum.</summary>
public class EnergyBar : MonoBehaviour
{
    public int valueMax = 100;
    public float ValueF;
    public void SetValueMax(int max) => valueMax = max;
}

namespace DarkTonic.CoreGameKit
{
    public static class PoolBoss
    {
        internal static Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new List<Transform>();
            var item = pool.FirstOrDefault(t => !t.gameObject.activeSelf);
            if (item == null)
            {
                item = UnityEngine.Object.Instantiate(prefab, position, rotation, parent);
                pool.Add(item);
                return item;
            }
            item.parent = parent;
            item.position = position;
            item.rotation = rotation;
            item.gameObject.SetActive(true);
            return item;
        }

        public static void Despawn(Transform item)
        {
            item.gameObject.SetActive(false);
            item.parent = null;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace TextFx
{
    public class TextFxAnimationManager
    {
        public int playingAnimation = -1;
        public void PlayAnimation(int index) => playingAnimation = index;
    }

    public class TextFxUGUI : UnityEngine.UI.Text
    {
        public TextFxAnimationManager AnimationManager = new TextFxAnimationManager();
    }
}

namespace BehaviorDesigner.Runtime
{
    public class SharedGameObject
    {
        public GameObject Value;
    }

    public class BehaviorTree : MonoBehaviour
    {
        public List<Tasks.Task> tasks = new List<Tasks.Task>();
        public Tasks.Task FindTaskWithName(string name) => tasks.FirstOrDefault(t => t.FriendlyName == name);
        public T FindTask<T>() where T : Tasks.Task => tasks.OfType<T>().FirstOrDefault();
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public class Task
    {
        public string FriendlyName = "";
    }
}

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public class LeaderFollow : Task
    {
        public SharedGameObject leader = new SharedGameObject();
        public SharedGameObject[] agents = new SharedGameObject[0];
    }
}
