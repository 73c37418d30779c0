// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, Resources, SceneManager): what the game's scripts call, run headless by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, null, position, rotation.euler);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, null, null);

        /// <summary>Copies the object with its children and components, places it, then wakes the copy.</summary>
        static T Copy<T>(T original, Transform parent, Vector3? position, Vector3? euler) where T : Object
        {
            // Only a GameObject can be copied here: a Component passed as original fails this
            // cast, whereas Unity clones that component's object and returns the matching
            // component of the clone.
            GameObject copy = ((GameObject)(Object)original).Copy(parent, "(Clone)");
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.eulerAngles = euler.Value;
            }
            Engine.Wake(copy);
            return (T)(Object)copy;
        }

        /// <summary>
        /// A Component passed here fails the cast, while Unity's Destroy removes just that
        /// component; the timed overload below has the same limit.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add((GameObject)obj);
        public static void Destroy(Object obj, float seconds) => Engine.timedDestroys.Add(((GameObject)obj, Engine.time + seconds));
        /// <summary>
        /// A Component fails the cast here, though Unity takes one and keeps its object; this marks
        /// the root of whatever object is given.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).transform.root.gameObject.kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefab;
        public string tag = "Untagged";
        public int layer;
        public override string name { get; set; }
        public Transform transform { get; }

        /// <summary>A RectTransform among the types becomes the object's transform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            prefab = Engine.MakingPrefabs;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!prefab) Engine.roots.Add(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>OnDisable as an object goes out of the hierarchy; OnEnable, or a first Awake, as it comes back.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            if (!value && activeInHierarchy) Engine.Toggle(this, "OnDisable");
            active = value;
            if (value && activeInHierarchy)
            {
                Engine.Toggle(this, "OnEnable");
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!prefab && !Engine.loading && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        /// <summary>The first match in the order added; base classes count.</summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Depth first over this object and its active children.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>A name, or a path "A/B/C" whose first part is any active object; active objects only.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in Engine.All().Where(g => g.name == parts[0] && g.activeInHierarchy))
            {
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.active);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>Copies name, tag, layer, transform and each component's public fields, children too.</summary>
        internal GameObject Copy(Transform parent, string suffix)
        {
            var go = new GameObject(name + suffix, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = tag; go.layer = layer; go.active = active;
            go.transform.localPos = transform.localPos;
            go.transform.localEuler = transform.localEuler;
            if (transform is RectTransform rt) ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            foreach (Component c in components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    f.SetValue(copy, f.GetValue(c));
                copy.gameObject = go;
                go.components.Add(copy);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(go.transform, "");
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos, localEuler;

        public Transform parent { get => parentT; set => SetParent(value); }
        internal Transform root => parentT == null ? this : parentT.root;

        /// <summary>World position is the parent's position plus the local one.</summary>
        public Vector3 position
        {
            // The parent's rotation and scale play no part here, unlike Unity, so a child of a
            // turned parent keeps its offset along the world axes.
            get => parentT == null ? localPos : parentT.position + localPos;
            set => localPos = parentT == null ? value : value - parentT.position;
        }
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 eulerAngles
        {
            // Angles are summed per axis rather than composed as rotations as in Unity, which
            // agrees only when parent and child turn about the same single axis.
            get => Wrap(parentT == null ? localEuler : parentT.eulerAngles + localEuler);
            set => localEuler = parentT == null ? value : value - parentT.eulerAngles;
        }
        public Vector3 localEulerAngles { get => Wrap(localEuler); set => localEuler = value; }
        public Vector3 up
        {
            get => Quaternion.Euler(eulerAngles) * Vector3.up;
            set => eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI));
        }
        public Vector3 forward => Quaternion.Euler(eulerAngles) * new Vector3(0, 0, 1);

        static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));
        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a + 0f;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, euler = eulerAngles;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.prefab) Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
            }
        }

        /// <summary>Finds by name or path "a/b", inactive children included.</summary>
        public Transform FindChild(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now; the rest runs in the frames after.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Coroutine { owner = this, routine = routine });
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(co => co.owner == this);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; }
        public Sprite(string name, Rect rect) { this.name = name; this.rect = rect; }
    }

    /// <summary>Text assets are files under Resources beside the program; prefabs and art are what the host registers.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            if (Engine.Assets.TryGetValue(path, out Object asset)) return asset;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file));
        }
        public static Object Load(string path, Type type)
        {
            Object asset = Load(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static T[] LoadAll<T>(string folder) where T : Object =>
            Engine.Assets.Where(a => a.Key.StartsWith(folder + "/") && a.Value is T).OrderBy(a => a.Key).Select(a => (T)a.Value).ToArray();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string name) => Engine.pendingScene = name;
    }
}
