// Stand-in for Unity's object model: Object identity and deferred Destroy, GameObject activation,
// components, Instantiate that clones a hierarchy and re-points its inner references, and the
// transform tree (world position = parent's position + localPosition).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull == bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which applies it to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Clone(original, null, position);

        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Clone(original, parent, parent.position + original.transform.localPosition);

        static GameObject Clone(GameObject source, Transform parent, Vector3 position)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            using (EngineLoop.DeferAwake())
            {
                clone = CloneTree(source, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                }
                // Unity appends "(Clone)" with no space, so names built here differ from Unity's
                // by that space.
                clone.name = source.name + " (Clone)";
                clone.transform.SetParent(parent, false);
                clone.transform.position = position;
            }
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
            clone.activeSelf = source.activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = clone.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (var type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.Name == "parentValue" || (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)) continue;
                    field.SetValue(to, Repoint(field.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Only Object references and arrays or generic lists of reference elements are rebuilt;
        /// any other reference value, including arrays and lists of value types and plain class
        /// instances, is shared between original and clone, whereas Unity's Instantiate gives the
        /// clone its own copies of serialized data.
        /// </summary>
        static object Repoint(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
            if (value is System.Array array && !array.GetType().GetElementType().IsValueType)
            {
                var copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Repoint(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && !value.GetType().GetGenericArguments()[0].IsValueType)
            {
                var copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Repoint(item, map));
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params System.Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            EngineLoop.objects.Add(this);
            foreach (var type in components ?? new System.Type[0])
            {
                if (type != null && type != typeof(RectTransform)) AddComponent(type);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf
        {
            get => activeSelfValue;
            internal set => activeSelfValue = value;
        }
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) EngineLoop.ActivationChanged(this, !was);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(System.Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(System.Type type)
        {
            var c = (Component)System.Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Added(c);
            return c;
        }

        /// <summary>
        /// Matches the exact name only; Unity also accepts a path with "/" separators.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour m && m.awoken) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// The parent's rotation and scale are ignored, unlike Unity, where world position is
        /// transformed through them.
        /// </summary>
        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }

        public Quaternion rotation => new Quaternion { eulerAngles = eulerAngles };

        /// <summary>
        /// Built from the z angle alone and ignoring any parent, whereas Unity rotates
        /// Vector3.right by the full world rotation.
        /// </summary>
        public Vector3 right
        {
            get
            {
                double a = eulerAngles.z / Mathf.Rad2Deg;
                return new Vector3((float)System.Math.Cos(a), (float)System.Math.Sin(a), 0);
            }
        }

        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, anchoredPosition;
        public Vector2 sizeDelta;

        /// <summary>
        /// Always at 0,0 with size equal to sizeDelta; in Unity the rect's position depends on the
        /// pivot and its size also depends on the anchors.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }
}
