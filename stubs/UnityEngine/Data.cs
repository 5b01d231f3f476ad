// Stand-in for the Unity engine, not the engine itself: PlayerPrefs in a plain JSON file, and
// Resources that hold the assets the host registers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string file = "playerprefs.json";
        private static readonly JsonSerializerOptions indented = new JsonSerializerOptions { WriteIndented = true };
        private static Dictionary<string, string> values;

        /// <summary>
        /// Host: the file the values are kept in, so that a later run sees what an earlier one
        /// saved.
        /// </summary>
        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values = null;
            }
        }

        // Each value is kept as its type's letter, a colon and the value.
        private static Dictionary<string, string> Values
        {
            get { return values ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Get(key, "s") ?? string.Empty;
        }

        public static int GetInt(string key)
        {
            return int.TryParse(Get(key, "i"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        public static float GetFloat(string key)
        {
            return float.TryParse(Get(key, "f"), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s", value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out string value) && value.StartsWith(type + ":") ? value.Substring(2) : null;
        }

        private static void Set(string key, string type, string value)
        {
            Values[key] = type + ":" + value;
            Save();
        }

        private static void Save()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(values, indented));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static bool building;

        /// <summary>
        /// Host: registers an asset, such as a clip, under a path.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        /// <summary>
        /// Host: registers a prefab. Every object that build makes is an asset: none of its
        /// components wakes, starts or updates; only copies made by Instantiate live in the scene.
        /// </summary>
        public static void Register(string path, Func<GameObject> build)
        {
            building = true;
            try
            {
                assets[path] = build();
            }
            finally
            {
                building = false;
            }
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(assets.GetValueOrDefault(path));
        }

        // Nothing is held that could be freed.
        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>
    /// Done from the frame after the request; the asset is null when nothing is registered under
    /// the path.
    /// </summary>
    public class ResourceRequest
    {
        private readonly int requestFrame = Time.frameCount;

        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; }

        public bool isDone
        {
            get { return Time.frameCount > requestFrame; }
        }

        public float progress
        {
            get { return isDone ? 1 : 0; }
        }

        public bool allowSceneActivation { get; set; } = true;
    }
}
