// Engine stand-in: time, input, log, player prefs, resources, JSON, the Android bridge, scene loading,
// and Host, the small host-facing part with which a start program or a test plays Unity's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool Echo = true;
        public static bool QuitRequested;
        public const float FrameTime = 1f / 60f;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
        internal static Object Asset(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }

        /// Builds objects as a scene or prefab holds them: their fields are set before Awake runs.
        public static void Build(Action build)
        {
            Runtime.BeginBuild();
            try { build(); }
            finally { Runtime.EndBuild(); }
        }

        /// A prefab asset: it never wakes or updates, and Instantiate copies it into the scene.
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, false);
            go.prefabRoot = true;
            return go;
        }

        public static void LoadScene(string name) { SceneManager.Load(name); }

        public static void Step() { Step(FrameTime); }
        public static void Step(float dt)
        {
            Runtime.frame++;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            float scaled = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.frameDelta = scaled;
            Time.frameTime += scaled;
            Time.timeSinceLevelLoad += scaled;
            Runtime.RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5f)
            {
                Time.inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                Runtime.Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Runtime.RunStarts();
            Runtime.Broadcast("Update");
            Runtime.ResumeCoroutines();
            Runtime.Broadcast("LateUpdate");
            Runtime.EndOfFrame();
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// Forgets every object, the time and the input: a clean start for the next scene or test.
        public static void Reset()
        {
            Runtime.Clear();
            SceneManager.Clear();
            Time.Reset();
            Input.Reset();
            AudioListener.pause = false;
            Log.Clear();
            Exceptions.Clear();
            QuitRequested = false;
        }

        public static IEnumerable<GameObject> Objects() { return Runtime.LiveObjects(); }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.LiveObjects()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// Presses a button as a touch would: only when it can be clicked.
        public static bool PressButton(string name)
        {
            foreach (GameObject go in Runtime.LiveObjects())
                if (go.name == name && PressButton(go)) return true;
            return false;
        }

        public static bool PressButton(GameObject go)
        {
            UI.Button b = go.GetComponent<UI.Button>();
            if (b == null || !go.activeInHierarchy || !b.interactable || !b.enabled || !CanvasGroup.Clickable(go.transform)) return false;
            b.onClick.Invoke();
            return true;
        }

        public static bool SetToggle(string name, bool on)
        {
            GameObject go = Find(name);
            UI.Toggle t = go == null ? null : go.GetComponent<UI.Toggle>();
            if (t == null) return false;
            t.isOn = on;
            return true;
        }

        public static bool SendMessage(string objectName, string method, string arg)
        {
            foreach (GameObject go in Runtime.LiveObjects())
                if (go.name == objectName && Runtime.SendMessage(go, method, arg)) return true;
            return false;
        }

        public static void SetPersistentDataPath(string path) { Application.dataPathValue = path; PlayerPrefs.Unload(); }

        internal static void Write(string line)
        {
            Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }
    }

    public static class Time
    {
        internal static float frameDelta, frameTime, fixedTimeValue;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float time { get { return inFixedStep ? fixedTimeValue : frameTime; } }
        public static float fixedTime { get { return fixedTimeValue; } internal set { fixedTimeValue = value; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset()
        {
            frameDelta = frameTime = fixedTimeValue = 0;
            timeScale = 1; frameCount = 0; realtimeSinceStartup = 0; timeSinceLevelLoad = 0;
        }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        /// Host side: a key (or mouse button, KeyCode.Mouse0) goes down or up before the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXEditor = 0, Android = 11 }

    public static class Application
    {
        internal static string dataPathValue;
        /// <summary>
        /// Always Android in this stub, whatever it runs on, unlike Unity, which reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate = -1;
        public static string persistentDataPath
        {
            get
            {
                if (dataPathValue == null)
                {
                    dataPathValue = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BattleSimulator");
                }
                Directory.CreateDirectory(dataPathValue);
                return dataPathValue;
            }
        }
        /// <summary>
        /// In this stub it only logs and sets the flag that ends Host.Run, unlike a Unity player,
        /// which shuts down.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            Host.QuitRequested = true;
        }
    }

    public static class QualitySettings { public static int vSyncCount = 1; }
    /// <summary>
    /// Fixed at 1920 by 1080 and writable in this stub, unlike Unity, where these read the real
    /// screen size.
    /// </summary>
    public static class Screen { public static int width = 1920; public static int height = 1080; }

    public static class Debug
    {
        public static void Log(object message) { Host.Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.Write("[Error] " + message); }
        public static void LogException(Exception exception)
        {
            Host.Exceptions.Add(exception);
            Host.Write("[Exception] " + exception);
        }
        public static void Break() { Host.Write("[Break]"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        internal static void Unload() { values = null; }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set writes the whole file at once in this stub, unlike Unity, which keeps
            // changes in memory until Save or a normal quit.
            Save();
        }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object asset = Host.Asset(path);
            if (asset != null && type.IsInstanceOfType(asset)) return asset;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Enums are written as their names through the string converter, unlike Unity's
        /// JsonUtility, which writes them as numbers.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return (T)JsonSerializer.Deserialize(json, typeof(T), options); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            object read = JsonSerializer.Deserialize(json, objectToOverwrite.GetType(), options);
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                foreach (FieldInfo f in objectToOverwrite.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (doc.RootElement.TryGetProperty(f.Name, out _)) f.SetValue(objectToOverwrite, f.GetValue(read));
            }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string javaName;
        internal AndroidJavaObject(string name, bool quiet) { javaName = name; }

        T Answer<T>(string member, object[] args)
        {
            Debug.Log("[Android] " + javaName + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(javaName + "." + member, true);
            return default(T);
        }
        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName, null); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
        /// <summary>
        /// Does nothing in this stub, whereas Unity releases the Java reference here.
        /// </summary>
        public void Dispose() { }
        public override string ToString() { return javaName; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    // Inspector attributes: they only describe fields to the editor.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    /// <summary>
    /// The bounds are ignored in this stub, unlike Unity, whose RangeAttribute keeps them in min
    /// and max.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active;
        static string pending;
        static AsyncOperation pendingOperation;

        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { pending = sceneName; pendingOperation = null; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingOperation = new AsyncOperation();
            pending = sceneName;
            return pendingOperation;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            if (pendingOperation != null && pendingOperation.progress < 0.9f)
            {
                // In this stub an async load only advances progress by 0.3 a frame up to 0.9 and
                // then loads: 0.3, 0.6, 0.9, then the scene on the fourth frame; in Unity progress
                // follows the actual loading.
                pendingOperation.progress = Mathf.Min(0.9f, pendingOperation.progress + 0.3f);
                return;
            }
            string name = pending;
            AsyncOperation op = pendingOperation;
            pending = null;
            pendingOperation = null;
            Load(name);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        internal static void Load(string name)
        {
            Action build;
            if (!Host.scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Runtime.UnloadScene();
            active = name;
            Time.timeSinceLevelLoad = 0;
            Debug.Log("[Scene] " + name);
            Host.Build(build);
            Runtime.RunStarts();
        }

        internal static void Clear() { active = null; pending = null; pendingOperation = null; }
    }

}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
