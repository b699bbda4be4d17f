// Stand-in for UnityEngine.SceneManagement, Application and PlayerPrefs (Unity engine). A scene is a name and
// the objects created while it was loading: no scene file is read; the host builds what a scene must hold in
// SceneManager.sceneLoaded. PlayerPrefs live in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        // Set by Quit; the host ends when it sees it.
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                // Unity picks a fixed folder per platform; here the folder is read from the
                // GAME_DATA_PATH environment variable on every access, and falls back to userdata
                // under the current working directory when that variable is unset or empty.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(path) ? "userdata" : path);
            }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Unity hands the URL to the system browser; this stub only writes it to the console.
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                // The path is worked out again on every access, so changing GAME_DATA_PATH makes
                // the next call read the file in the new folder and drop any values not yet
                // written by Save.
                if (values == null || loadedFrom != FilePath) Reload();
                return values;
            }
        }

        // Reads the prefs file again (a new start of the program).
        public static void Reload()
        {
            loadedFrom = FilePath;
            values = File.Exists(loadedFrom)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                : new Dictionary<string, JsonElement>();
        }

        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetFloat(string key, float value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; private set; }

        public Scene(string name) { this.name = name; }

        public bool IsValid() { return name != null && SceneManager.loaded.Contains(name); }
        public bool isLoaded { get { return IsValid(); } }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";
        // The first scene: the boot objects the host builds live here.
        public const string BootScene = "_preload";
        internal static readonly List<string> loaded = new List<string> { BootScene };
        private static string active = BootScene;
        private static string loading;
        private static readonly List<Action> pending = new List<Action>();

        // Raised while a scene loads: objects created by its handlers belong to that scene.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static string CreationScene { get { return loading ?? active; } }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static Scene GetSceneByName(string name) { return new Scene(loaded.Contains(name) ? name : null); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene.name)) return false;
            active = scene.name;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new SceneOperation();
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (string s in loaded.ToArray()) DestroyScene(s);
                    loaded.Clear();
                    PlayerLoop.DestroyPending();
                    Time.timeSinceLevelLoad = 0;
                }
                loaded.Add(sceneName);
                if (mode == LoadSceneMode.Single) active = sceneName;
                loading = sceneName;
                try { sceneLoaded?.Invoke(new Scene(sceneName), mode); }
                finally { loading = null; }
                op.Finish();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new SceneOperation();
            pending.Add(() =>
            {
                DestroyScene(sceneName);
                loaded.Remove(sceneName);
                if (active == sceneName) active = loaded.FirstOrDefault() ?? BootScene;
                op.Finish();
            });
            return op;
        }

        private static void DestroyScene(string sceneName)
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null && !go.template && go.rootScene == sceneName) Object.Destroy(go);
        }

        // Loads finish at the start of the frame after they were asked for.
        internal static void ProcessLoads()
        {
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now) PlayerLoop.Guard(a);
        }

        internal static void Reset()
        {
            pending.Clear();
            loaded.Clear();
            loaded.Add(BootScene);
            active = BootScene;
            loading = null;
        }

        private class SceneOperation : AsyncOperation
        {
            public void Finish() { SetDone(); }
        }
    }
}
