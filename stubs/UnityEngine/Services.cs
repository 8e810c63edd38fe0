// Stand-in for the Unity engine's services and plain components: Debug (to standard output),
// PlayerPrefs (kept in a file in the working folder), Resources (text assets beside the assembly,
// blank placeholders for art and prefabs), Screen (1080x1920), Application, SystemInfo, Input,
// Camera, Canvas, CanvasGroup, Animator, ParticleSystem, audio, 2D physics data (nothing is
// simulated) and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Whether this is a development build; the host or a test may set it.</summary>
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => EngineLoop.LogException(e);
    }

    public static class PlayerPrefs
    {
        /// <summary>The file in the working folder that holds the values.</summary>
        public static string FilePath = "PlayerPrefs.prefs";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        private static void Set(string key, string typed)
        {
            Values[key] = typed;
            // Every set writes the whole file at once here; Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        private static string Get(string key, char type) =>
            Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;

        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        /// <summary>Forgets the values held in memory, so the next read comes from the file (as after a restart).</summary>
        public static void Reload() => values = null;
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class Texture : Object { public int width; public int height; }
    public class Texture2D : Texture { }
    public class Sprite : Object { public Texture2D texture; public Rect rect; }
    /// <summary>
    /// Always returns a new shader with the given name; Unity returns null when no shader has that
    /// name.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; }
        public Shader shader;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".csv", ".json", ".txt", ".bytes" };

        private static TextAsset LoadText(string path)
        {
            foreach (var ext in TextExtensions)
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// Unity returns null for a path with nothing under Resources; here only Component types
        /// and a missing text asset give null, and other types get a placeholder.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (EngineLoop.assets.TryGetValue(path, out var asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var text = LoadText(path);
                if (text != null || type == typeof(TextAsset)) return text;
                type = typeof(GameObject);
            }
            if (typeof(Component).IsAssignableFrom(type)) return null;
            // Art and prefabs are not here: a blank placeholder named after the path stands in.
            Object placeholder;
            if (type == typeof(GameObject))
                placeholder = EngineLoop.CreatePrefab(path);
            else
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = Path.GetFileName(path);
                EngineLoop.assets[path] = placeholder;
            }
            return placeholder;
        }

        /// <summary>
        /// Does nothing here; Unity unloads assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Resolution currentResolution => new Resolution { width = 1080, height = 1920 };
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXEditor, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        public static string identifier = "com.game.planebrick";
        public static string productName = "PlaneBrick";
        public static string version = "1.0.0";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = 60;
        /// <summary>The last URL asked to open (nothing is opened here).</summary>
        public static string LastOpenedURL;
        public static bool QuitRequested;
        public static void OpenURL(string url) => LastOpenedURL = url;
        /// <summary>
        /// Only sets a flag here; Unity closes the player.
        /// </summary>
        public static void Quit() => QuitRequested = true;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// A fixed string here; Unity returns an identifier for the device it runs on.
        /// </summary>
        public static string deviceUniqueIdentifier => "stand-in-device";
    }

    public enum KeyCode { None, Escape, Space, Return, Backspace }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineLoop.keysDown.Contains(key);
    }

    public class Camera : Behaviour
    {
        private static Camera _main;
        public bool orthographic = true;
        public float orthographicSize = 960;

        public static Camera main
        {
            get
            {
                // Creates a camera when none is cached; Unity returns null when no enabled camera
                // is tagged MainCamera.
                if (_main == null) _main = new GameObject("Main Camera").AddComponent<Camera>();
                return _main;
            }
        }

        /// <summary>An orthographic camera centred on the origin that shows the 1080x1920 screen.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // The camera's rotation is ignored here, unlike Unity.
            var p = position - transform.position;
            var halfHeight = orthographicSize;
            var halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(p.x / (2 * halfWidth) + 0.5f, p.y / (2 * halfHeight) + 0.5f, p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Ignores its arguments here; Unity sets the Animator's bool parameter.
        /// </summary>
        public void SetBool(string name, bool value) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float simulatedTime { get; private set; }
        public Color startColor { get; set; } = Color.white;
        private float simulationSpeed = 1f, emissionRate = 1f, shapeRadius = 1f;
        private Vector3 shapeScale = Vector3.one;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            // Only records time here; no particles are made and withChildren is ignored.
            simulatedTime = restart ? t : simulatedTime + t;
        }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public float rateOverTimeMultiplier { get => ps.emissionRate; set => ps.emissionRate = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays here, and isPlaying stays true until Stop or Pause, where Unity clears it
        /// when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>A contact, made by the test or host that plays the physics engine's part.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider2D>();
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collider2D collider { get; }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;
        /// <summary>Raised when a scene load is recorded; the scene's content is not made here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Unity loads the scene at the end of the frame and, in Single mode, destroys the current
        /// scene's objects; here the name changes and sceneLoaded fires at once, with nothing
        /// destroyed.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            active = default;
            sceneLoaded = null;
        }
    }
}
