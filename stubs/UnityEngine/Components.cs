// Stand-in for the Unity engine (not rebuilt): camera, textures, meshes, renderers, animator, GUI,
// WWW and the Android bridge, with only the members the scripts call. They hold what is set on
// them; nothing is drawn. The Android bridge prints each call and returns nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    // A perspective camera on a 1920x1080 screen; "main" is the one on the object tagged MainCamera.
    public class Camera : Component {
        public float fieldOfView = 60;
        public static Camera main => Engine.All().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.camera).FirstOrDefault(c => c != null);

        float halfHeight(float depth) => depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            float h = halfHeight(p.z), w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = halfHeight(local.z), w = h * Screen.width / Screen.height;
            return new Vector3((local.x / w + 1) / 2 * Screen.width, (local.y / h + 1) / 2 * Screen.height, local.z);
        }
    }

    public class Canvas : Component { }

    public class Texture2D : Object {
        public int width, height;
        Color[] pixels;
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixel(int x, int y, Color color) {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }
        /// <summary>
        /// Coordinates out of range are always clamped to the edge here; Unity clamps or repeats
        /// according to the texture's wrap mode, whose default is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void Apply() { }
        public override string ToString() => $"Texture2D {width}x{height}, {pixels.Count(c => c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1)} white pixels";
    }

    public class Sprite : Object {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "", texture = texture, rect = rect };
        public override string ToString() => texture != null ? "Sprite of " + texture : "Sprite " + name;
    }

    public class Mesh : Object {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public override string ToString() => $"Mesh {vertices?.Length} vertices, {triangles?.Length} indices";
    }

    public class Shader : Object {
        /// <summary>
        /// Any name gives a new shader in this stub, unlike Unity, where a name with no matching
        /// shader gives null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object {
        public Shader shader;
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Material(Shader shader) { this.shader = shader; }
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default(Vector4);
        public override string ToString() => "Material " + shader?.name + " " + string.Join(", ", vectors.Select(v => v.Key + "=" + v.Value));
    }

    public class MeshRenderer : Component {
        public Material sharedMaterial;
    }

    public class LineRenderer : Component {
        public Material material;
        public Color startColor, endColor;
        public float startWidth, endWidth;
        Vector3[] positions = new Vector3[0];
        public int positionCount => positions.Length;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public override string ToString() => $"LineRenderer {positions.Length} points: " + string.Join(" ", positions);
    }

    // Keeps bool parameters; there are no clips.
    public class Animator : Component {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A parameter never set reads as false with no message; Unity logs a warning for a
        /// parameter the controller does not define.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public override string ToString() => "Animator " + string.Join(", ", bools.Select(b => b.Key + "=" + b.Value));
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI {
        public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
    }

    // Button(label) is true once after the host has pressed that label.
    public static class GUILayout {
        static readonly HashSet<string> pressed = new HashSet<string>();
        public static void Press(string label) => pressed.Add(label);
        public static bool Button(string text) => pressed.Remove(text);
    }

    // A real HTTP GET in the background.
    public class WWW {
        static readonly HttpClient client = new HttpClient();
        public string text, error;
        public volatile bool isDone;
        public WWW(string url) {
            Task.Run(async () => {
                try {
                    HttpResponseMessage response = await client.GetAsync(url);
                    response.EnsureSuccessStatusCode();
                    text = await response.Content.ReadAsStringAsync();
                } catch (Exception e) {
                    error = e.Message;
                }
                isDone = true;
            });
        }
    }

    public class AndroidJavaObject {
        protected string name;
        public AndroidJavaObject(string name) { this.name = name; }
        public void Call(string methodName, params object[] args) => Debug.Log(name + "." + methodName + "(" + string.Join(", ", args) + ")");
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
        public T Get<T>(string fieldName) => default(T);
        /// <summary>
        /// Asking for an AndroidJavaObject gives a new object named after the field, so later calls
        /// on it print under that name; Unity reads the Java static field instead.
        /// </summary>
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
