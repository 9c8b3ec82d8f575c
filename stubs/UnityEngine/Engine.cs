// Stand-in for the Unity engine (not rebuilt): the frame loop, coroutines, time, input, screen,
// application and resources, with only the members the scripts call. Engine is the stand-in's own
// runner: Step() plays one frame, Run(seconds) plays frames for that long, in real time when
// realTime is set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
    public static class Engine {
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public int frame; }
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Empties the scene and restarts the clock.
        public static void Reset() {
            foreach (Transform t in Transform.roots.ToArray()) Object.Destroy(t.gameObject);
            routines.Clear();
            invokes.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Application.hasQuit = false;
            Input.SetMouseButton(false);
            Input.EndFrame();
        }

        public static IEnumerable<GameObject> All() => Transform.roots.ToArray().SelectMany(t => Tree(t.gameObject));
        public static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        public static bool realTime;

        public static void Run(float seconds) {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Application.hasQuit; i--) {
                Step();
                if (realTime) Thread.Sleep((int)(Time.deltaTime * 1000));
            }
        }

        // Start before a component's first Update, then Update, coroutines, Invoke and OnGUI.
        public static void Step() {
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            List<MonoBehaviour> live = All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            Func<MonoBehaviour, bool> running = b => !b.destroyed && b.gameObject.activeInHierarchy;
            foreach (MonoBehaviour b in live.Where(b => !b.started)) if (running(b)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in live) if (running(b)) Send(b, "Update");
            foreach (Routine r in routines.ToArray()) {
                if (r.owner.destroyed) routines.Remove(r);
                else if (r.frame < Time.frameCount && routines.Contains(r) && Ready(r.body.Current)) Resume(r);
            }
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList()) {
                invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
            foreach (MonoBehaviour b in live) if (running(b)) Send(b, "OnGUI");
            Input.EndFrame();
        }

        static bool Ready(object wait) => wait is WaitForSeconds w ? Time.time >= w.until : !(wait is WWW www) || www.isDone;

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name) {
            Routine r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r) {
            r.frame = Time.frameCount;
            bool more = false;
            try { more = r.body.MoveNext(); } catch (Exception e) { Console.WriteLine("Exception: " + e); }
            if (!more) routines.Remove(r);
        }

        // Enabling or disabling an object reaches every active object below it; disabling stops
        // their coroutines.
        internal static void Activate(GameObject g, bool enable) {
            foreach (Component c in g.components.ToArray()) {
                if (!(c is MonoBehaviour b)) continue;
                Send(b, enable ? "OnEnable" : "OnDisable");
                if (!enable) routines.RemoveAll(r => r.owner == b);
            }
            foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.activeSelf) Activate(t.gameObject, enable);
        }

        internal static MethodInfo Method(Type type, string name, int argc) {
            if (!methods.TryGetValue((type, name, argc), out MethodInfo m)) {
                m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                methods[(type, name, argc)] = m;
            }
            return m;
        }

        // Calls the method when the component has it, as Unity's messages do; an exception is
        // printed and the frame goes on.
        public static void Send(Component c, string name, params object[] args) {
            MethodInfo m = Method(c.GetType(), name, args.Length);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            try {
                m.Invoke(c, args.Select((a, i) => a is IConvertible && ps[i].ParameterType != typeof(object)
                    ? Convert.ChangeType(a, ps[i].ParameterType, CultureInfo.InvariantCulture) : a).ToArray());
            } catch (TargetInvocationException e) {
                Console.WriteLine("Exception: " + e.InnerException);
            }
        }
    }

    public class WaitForSeconds {
        internal float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public static class Time {
        /// <summary>
        /// Fixed at 1/60 s here, where Unity measures each frame; so Run(1) plays 60 frames.
        /// </summary>
        public static float deltaTime = 1 / 60f;
        public static float time;
        public static int frameCount;
    }

    public struct Touch {
        public Vector2 position, deltaPosition;
    }

    // The pointer is moved and pressed by the host; "Mouse X"/"Mouse Y" are its movement in the
    // frame, at Unity's default sensitivity 0.1.
    public static class Input {
        public static Vector3 mousePosition;
        static Vector3 lastPosition;
        static bool held, down, up;
        static float axisX, axisY;

        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default(Touch);
        /// <summary>
        /// The button index is ignored: all buttons report the one state the host sets, where Unity
        /// tells left, right and middle apart.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButtonUp(int button) => up;
        /// <summary>
        /// An unknown axis name gives 0 here; Unity throws an ArgumentException for an axis it has
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? axisX : axisName == "Mouse Y" ? axisY : 0;

        public static void SetMouseButton(bool pressed) {
            if (pressed != held) {
                if (pressed) down = true; else up = true;
            }
            held = pressed;
        }
        internal static void BeginFrame() {
            axisX = (mousePosition.x - lastPosition.x) * 0.1f;
            axisY = (mousePosition.y - lastPosition.y) * 0.1f;
            lastPosition = mousePosition;
        }
        internal static void EndFrame() { down = up = false; }
    }

    public static class Screen {
        public static int width = 1920, height = 1080;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum SystemLanguage { Chinese, English }

    public static class Application {
        public static bool hasQuit;
        /// <summary>
        /// Platform and language are fixed values here, where Unity reports the running device.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistentData")).FullName;
        public static void Quit() {
            Debug.Log("Application.Quit");
            // Unlike Unity, the process keeps running: hasQuit only stops Engine.Run and the
            // host's input loop.
            hasQuit = true;
        }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class TextAsset : Object {
        public string text;
    }

    // Loads from the Resources folder next to the program: text files as TextAsset, PNGs as blank
    // sprites named after their file, prefab views (.prefab) as prefabs.
    public static class Resources {
        static string root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) {
            string dir = Path.GetDirectoryName(Path.Combine(root, path)), name = Path.GetFileName(path);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            return file == null ? null : LoadFile(file);
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static T[] LoadAll<T>(string path) where T : Object {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile).OfType<T>().ToArray();
        }

        static Object LoadFile(string file) {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file)) {
                // A PNG always loads as an empty sprite here, so Load<Texture2D> on one gives
                // null; Unity can load it as a Texture2D.
                case ".png": return new Sprite { name = name };
                case ".prefab": return new GameObject(name, File.ReadAllText(file));
                default: return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        // A view: one object a line, two spaces of indent a child level, "Name: Component, Component".
        internal static GameObject Build(string view) {
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in view.Split('\n').Where(l => l.Trim().Length > 0)) {
                int level = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(':');
                GameObject g = new GameObject(parts[0].Trim(), typeof(RectTransform));
                if (level > 0) g.transform.parent = levels[level - 1].transform;
                if (parts.Length > 1) foreach (string type in parts[1].Split(',')) g.AddComponent(FindType(type.Trim()));
                levels.RemoveRange(level, levels.Count - level);
                levels.Add(g);
            }
            return levels[0];
        }

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name)).First(t => t != null);
    }
}
