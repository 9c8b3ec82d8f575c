// Stand-in for the Unity engine (not rebuilt): objects, components, the transform hierarchy and
// MonoBehaviour, with only the members the scripts call. A destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// Takes effect at once here, while Unity delays destruction until the end of the current
        /// frame; this stub also calls neither OnDisable nor OnDestroy on the destroyed components,
        /// both of which Unity calls.
        /// </summary>
        public static void Destroy(Object o) {
            if (o is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            } else if (o is GameObject g && !g.destroyed) {
                g.transform.parent = null;
                Transform.roots.Remove(g.transform);
                foreach (GameObject d in Engine.Tree(g)) {
                    d.destroyed = true;
                    d.components.ForEach(x => x.destroyed = true);
                }
            }
        }

        // Only prefab views are instantiated: each copy is built anew from the view.
        public static Object Instantiate(Object original) => Resources.Build(((GameObject)original).prefabView);
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal string prefabView;
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components) {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Transform.roots.Add(transform);
            foreach (Type t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        // A prefab asset: not in the scene until instantiated.
        internal GameObject(string name, string view) { this.name = name; prefabView = view; }

        public Camera camera => GetComponent<Camera>();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Send(c, "Awake");
            if (activeInHierarchy) Engine.Send(c, "OnEnable");
            return c;
        }
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        /// <summary>
        /// Matches the whole name only, while Unity's GameObject.Find also accepts a hierarchy path
        /// of names joined by slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activate(this, !was);
        }

        // Reaches private methods too; the arguments are converted to the parameter types.
        public void SendMessage(string methodName, params object[] args) {
            foreach (Component c in components.ToArray()) Engine.Send(c, methodName, args);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public override string ToString() => gameObject.name + " (" + GetType().Name + ")";
    }

    public enum Space { World, Self }

    public class Transform : Component {
        internal static List<Transform> roots = new List<Transform>();
        internal List<Transform> children = new List<Transform>();
        Transform mParent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        List<Transform> siblings => mParent != null ? mParent.children : roots;

        // Keeps the world position and rotation, as Unity does.
        public Transform parent {
            get { return mParent; }
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                siblings.Remove(this);
                mParent = value;
                siblings.Add(this);
                position = p;
                rotation = r;
            }
        }
        public Vector3 position {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        public Vector3 TransformPoint(Vector3 p) {
            p = localPosition + localRotation * Vector3.Scale(localScale, p);
            return mParent == null ? p : mParent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (mParent != null) p = mParent.InverseTransformPoint(p);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            if (relativeTo == Space.World) rotation = Quaternion.Euler(eulers) * rotation;
            else localRotation = localRotation * Quaternion.Euler(eulers);
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public Transform GetChild(int index) => children[index];
        public void SetAsLastSibling() {
            siblings.Remove(this);
            siblings.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component {
        internal bool started;

        /// <summary>
        /// Returns nothing here, while Unity's StartCoroutine returns a Coroutine that can be
        /// yielded or passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public void StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public void StartCoroutine(string methodName, object value) {
            object[] args = value == null ? new object[0] : new[] { value };
            Engine.StartRoutine(this, (IEnumerator)Engine.Method(GetType(), methodName, args.Length).Invoke(this, args), methodName);
        }
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
