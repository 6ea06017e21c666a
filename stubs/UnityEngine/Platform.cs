// Stand-in for Unity's platform services: Screen, Application, Debug, PlayerPrefs (one JSON file),
// JsonUtility (handed on to Newtonsoft.Json) and Resources (files beside the game assembly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait,
        LandscapeRight
    }

    public static class Screen
    {
        private static ScreenOrientation screenOrientation;

        public static int width { get; private set; }
        public static int height { get; private set; }

        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft;
        public static bool autorotateToLandscapeRight;

        static Screen() => Reset();

        /// <summary>A landscape orientation on a portrait screen swaps width and height, and back.</summary>
        public static ScreenOrientation orientation
        {
            get => screenOrientation;
            set
            {
                screenOrientation = value;
                if (value == ScreenOrientation.LandscapeRight != width > height)
                {
                    (width, height) = (height, width);
                }
            }
        }

        internal static void Reset()
        {
            // The screen starts at a fixed 750 by 1334 portrait size here, unlike Unity, where
            // width and height report the device's actual screen.
            width = 750;
            height = 1334;
            screenOrientation = ScreenOrientation.Portrait;
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>From LANG: zh is Chinese, en English, anything else Unknown.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                return lang.StartsWith("zh") ? SystemLanguage.Chinese : lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        /// <summary>The device's browser: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("open URL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);

        /// <summary>
        /// Nothing is drawn here, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    /// <summary>Kept in one JSON file, read at first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        public const string FileVariable = "PLAYERPREFS_FILE";

        private static Dictionary<string, object> values;

        private static string FilePath => Environment.GetEnvironmentVariable(FileVariable)
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
                    values = values ?? new Dictionary<string, object>();
                }
                return values;
            }
        }

        // Held as long and double, the types that the file reads back.
        public static void SetInt(string key, int value) => Values[key] = (long)value;
        public static void SetFloat(string key, float value) => Values[key] = (double)value;
        public static void SetString(string key, string value) => Values[key] = value;

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var value) && value is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var value) && value is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var value) && value is string s ? s : defaultValue;

        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));

        internal static void Unload() => values = null;
    }

    /// <summary>
    /// Public and [SerializeField] fields of [Serializable] types, no properties; enums as numbers;
    /// objects are filled without calling their constructors.
    /// </summary>
    public static class JsonUtility
    {
        private class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var contract = base.CreateObjectContract(type);
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The file of that path, any extension, under Resources beside the game assembly.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            // Only a TextAsset can come back, so asking for any other asset type gives null here,
            // unlike Unity, which loads assets of other types too.
            return files.Length == 0 ? null : new TextAsset { name = path, bytes = File.ReadAllBytes(files[0]) } as T;
        }
    }
}
