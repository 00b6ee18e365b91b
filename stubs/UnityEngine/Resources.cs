// Stand-in for Unity's asset loading, player preferences, application, log and time (UnityEngine).
// Resources.Load reads the JSON files of the Resources folder shipped with the build: a ScriptableObject
// asset's values fill its [SerializeField] fields, a sprite named there becomes a blank placeholder Sprite,
// and a prefab is {"name": ..., "components": [engine component type names]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new AssetConverter() } });

        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? (T)JToken.Parse(File.ReadAllText(file)).ToObject(typeof(T), Serializer) : null;
        }

        private class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (objectType == typeof(Sprite))
                {
                    return new Sprite { name = (string)token };
                }
                if (objectType == typeof(TextAsset))
                {
                    return new TextAsset { text = token.ToString() };
                }
                if (objectType == typeof(GameObject))
                {
                    var prefab = new GameObject((string)token["name"]);
                    GameObject.scene.Remove(prefab);
                    foreach (var typeName in token["components"].Values<string>())
                    {
                        prefab.AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + typeName));
                    }
                    return prefab;
                }
                var asset = (Object)Activator.CreateInstance(objectType, true);
                foreach (var property in ((JObject)token).Properties())
                {
                    var field = objectType.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    field.SetValue(asset, property.Value.ToObject(field.FieldType, serializer));
                }
                return asset;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class PlayerPrefs
    {
        private static readonly string File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        private static readonly Dictionary<string, string> Values = System.IO.File.Exists(File)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var value) ? value : defaultValue;
        /// <summary>
        /// Values reach the file only through Save here; Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(Values[key]) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
        }
    }

    public static class Application
    {
        /// <summary>
        /// Points into the program's own folder, where Unity uses a data folder chosen by the
        /// platform.
        /// </summary>
        public static string persistentDataPath => Path.Combine(AppContext.BaseDirectory, "PlayerData");

        /// <summary>
        /// Only prints the URL here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opened URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public class WWW
    {
        public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);
    }
}
