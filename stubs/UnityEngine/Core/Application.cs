// Stand-in for Unity's Application and PlayerPrefs: the data folder (UNITY_PERSISTENT_DATA_PATH sets it), quitting,
// the last URL opened (no browser here), the log callback, and preferences saved as JSON in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, LogType type)
        {
            // The stack trace is always empty here, while Unity can pass one with each message.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "data") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            // This is the system's shared temp folder with no trailing separator, not an
            // app-specific cache folder as in Unity.
            get { return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar); }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // The platform is fixed to LinuxPlayer whatever the host system is.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static int loadedLevel
        {
            get { return 0; }
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            Debug.Log("LoadLevelAsync " + index + ": there are no scenes here");
            return new AsyncOperation();
        }

        public static string OpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURL = url;
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            FrameLoop.QuitRequested = true;
        }
    }

    /// <summary>
    /// This class has no isDone, progress or completed event, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Current
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }

        private static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Current.ints.Remove(key);
            Current.floats.Remove(key);
            Current.strings.Remove(key);
            values[key] = value;
            // Each set writes the file at once, where Unity writes preferences only on Save or
            // when the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(Current.ints, key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(Current.floats, key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(Current.strings, key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.ints.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Current.floats.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current.strings.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Current.ints.ContainsKey(key) || Current.floats.ContainsKey(key) || Current.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Current.ints.Remove(key);
            Current.floats.Remove(key);
            Current.strings.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}
