// Stand-in for the Unity engine's services and plain components: Time, Input, Debug, PlayerPrefs
// (in memory), Application, Screen, Camera, Resources (reads the game's Resources folder), scene
// loading, renderers, audio and particles as plain data, the UI components and the event system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        internal static float fixedAccumulator;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            fixedAccumulator += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = fixedAccumulator = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    /// <summary>Button 0 is the pointer (mouse or first touch); the host sets it.</summary>
    public static class Input
    {
        internal static bool held, wasHeld;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && wasHeld && !held;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static Touch GetTouch(int index)
        {
            if (!held || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = mousePosition };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
            Host.Log.Add(message?.ToString());
        }

        /// <summary>
        /// This stub writes through Log with an "Error: " prefix, so the message lands as plain
        /// text, unlike Unity, which records an error entry.
        /// </summary>
        public static void LogError(object message) => Log("Error: " + message);

        /// <summary>An editor gizmo: nothing to draw here.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> data = new Dictionary<string, object>();
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value;
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>Set by the host to play another platform.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// A fixed string in this stub; Unity returns the identifier from the player settings.
        /// </summary>
        public static string identifier => "com.company.shooter";
        public static void Quit() { Host.Quitting = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// Only records the address in Host.OpenedUrl and logs it; Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrl = url; Debug.Log("Application.OpenURL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields fixed at 1080×1920 unless changed; in Unity they are read-only
        /// and follow the real window.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    /// <summary>An orthographic camera; Camera.main is the live one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// This takes the first live MainCamera-tagged object that has a Camera, without checking
        /// that the camera is enabled, as Unity does.
        /// </summary>
        public static Camera main => Host.LiveObjects.Where(go => go.CompareTag("MainCamera")).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        private Vector2 HalfSize => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfSize.x, c.y + (p.y / Screen.height * 2 - 1) * HalfSize.y, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / HalfSize.x / 2 + 0.5f, (p.y - c.y) / HalfSize.y / 2 + 0.5f, p.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    /// <summary>Loads from the game's Resources folder (copied beside the program): .wav clips and .prefab placeholders.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var asset)) return asset;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            if (file.EndsWith(".wav"))
                asset = new AudioClip { name = Path.GetFileName(path), length = WavLength(File.ReadAllBytes(file)) };
            else
                asset = LoadPrefab(Path.GetFileName(path), File.ReadAllLines(file));
            return cache[path] = asset;
        }

        /// <summary>A prefab placeholder names its components, one type name a line ('#' starts a comment).</summary>
        private static GameObject LoadPrefab(string name, string[] lines)
        {
            var go = new GameObject(name);
            Host.Prefab(go);
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == line && typeof(Component).IsAssignableFrom(t)));
            return go;
        }

        /// <summary>Seconds of sound in a PCM WAV file: the data chunk's size over the byte rate.</summary>
        private static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
                    return (float)BitConverter.ToInt32(wav, i + 4) / byteRate;
            return 0;
        }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public class Sprite : Object { }
    public class Material : Object { }
    public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; }
    public class MeshFilter : Component { public Mesh sharedMesh; }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum LineTextureMode { Stretch, Tile }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;
        public bool useWorldSpace = true, loop;
        public LineTextureMode textureMode;
        public int numCornerVertices;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] values) => Array.Copy(values, positions, Math.Min(values.Length, positions.Length));
    }

    /// <summary>A particle effect as plain data: Play marks it playing; it lasts duration seconds.</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule { public float duration; }
        public float duration = 5;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Returns a detached copy, so duration can't be changed through main, unlike Unity, whose
        /// MainModule writes through; set the duration field instead.
        /// </summary>
        public MainModule main => new MainModule { duration = duration };
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since nothing in this stub ends playback after the
        /// clip's length, whereas Unity clears it when a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are not written: loading one destroys the scene's objects (all but those kept) and runs the builder the host registered for it.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Host.sceneName };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    /// <summary>The host invokes onClick for a click.</summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            private Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Host.LiveObjects.Select(go => go.GetComponent<EventSystem>()).FirstOrDefault(e => e != null);
        /// <summary>Answers what the host set in Host.OverUI.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => Host.OverUI;
    }
}
