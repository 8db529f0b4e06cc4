// Stand-in for Unity's object model: Object (with its fake null), GameObject, Component, Behaviour, MonoBehaviour,
// Transform / RectTransform, Instantiate's serialized copy, and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? b && ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Plain reference equality in this stub; Unity's Object.Equals also reports a destroyed
        /// object as equal to null, as its == operator does.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // At the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj) EngineHost.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child is walked up to its root and the root is kept; Unity's DontDestroyOnLoad
            // only works on root GameObjects and warns when given a child.
            Transform t = target is Component c ? c.transform : ((GameObject)target).transform;
            while (t.parentT is not null) t = t.parentT;
            t.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Cloner.Clone(original, null, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Cloner.Clone(original, parent, false); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Find(type).Find(o => true); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Find(typeof(T)).ConvertAll(o => (T)o).ToArray(); }

        // Components (or GameObjects) of active objects only, in creation order.
        static List<Object> Find(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in EngineHost.objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>
        /// A plain field that accepts any string here; Unity's GameObject.tag setter throws when
        /// the tag is not defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy); } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            EngineHost.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            EngineHost.Refresh(this);
        }


        public static GameObject Find(string name)
        {
            // Only an exact name is matched in this stub; Unity's GameObject.Find also accepts a
            // path such as "a/b" that walks down the hierarchy.
            return EngineHost.objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) EngineHost.Sync(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) EngineHost.Sync(mb);
            }
        }
    }

    // Messages (Awake, OnEnable, Start, Update, ...) are found by name and run by EngineHost.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }


        public void Invoke(string methodName, float time) { EngineHost.invokes.Add((this, methodName, EngineHost.time + time)); }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentT is null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = parentT is null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentT is null ? m : parentT.localToWorldMatrix * m;
            }
        }

        // Built from the inverted parts, so that a zero scale maps to zero instead of infinity.
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 s = localScale;
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Inv(s.x), Inv(s.y), Inv(s.z)))
                    * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one)
                    * Matrix4x4.TRS(Vector3.zero - localPosition, Quaternion.identity, Vector3.one);
                return parentT is null ? m : m * parentT.worldToLocalMatrix;
            }
        }

        static float Inv(float f) { return f == 0 ? 0 : 1 / f; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            // No check is made against a new parent that is this transform or one of its
            // descendants; Unity refuses such a parent and logs an error, and here it would form a
            // cycle.
            if (ReferenceEquals(newParent, parentT)) return;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (parentT is not null) parentT.children.Remove(this);
            parentT = newParent;
            if (newParent is not null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
            }
            EngineHost.Refresh(gameObject);
        }
    }

    // Every GameObject's transform. The host lays the UI out with the pivot at the centre, so anchoredPosition is
    // the local x/y and rect is centred on it.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

    }

    // Instantiate: a new component of each type (field initializers run), then the serialized fields copied, with
    // references into the copied tree pointed at the copies.
    static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            EngineHost.defer++;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform, s = source.transform;
                t.SetParent(parent, false);
                if (worldPositionStays)
                {
                    t.position = s.position;
                    t.rotation = s.rotation;
                }
            }
            finally { EngineHost.defer--; }
            EngineHost.Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            RectTransform s = (RectTransform)source.transform, t = (RectTransform)copy.transform;
            map[source] = copy;
            map[s] = t;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            t.sizeDelta = s.sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in s.children) CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return copy;
        }

        // Public or [SerializeField], not [NonSerialized], not readonly, of a kind Unity serializes.
        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType, true))
                        list.Add(f);
            return fieldCache[type] = list;
        }

        static bool Serialized(Type t, bool container)
        {
            if (container && t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType(), false);
            if (container && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0], false);
            if (t.IsArray || t.IsGenericType) return false;
            // object: the value's own kind decides (a UnityEvent's argument).
            return t.IsValueType || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t) || SerializableClass(t);
        }

        static bool SerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (value is IList l && value.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in l) n.Add(Copy(e, map));
                return n;
            }
            // A null field of a serializable class type stays null in the copy; Unity's serializer
            // never keeps such a field null and gives the copy a new default instance instead.
            if (value == null || !SerializableClass(value.GetType())) return value;
            object copy;
            try { copy = Activator.CreateInstance(value.GetType(), true); }
            catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(value.GetType()); }
            CopyFields(value, copy, map);
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped; Unity's HeaderAttribute keeps it in a public header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The height is dropped; Unity's SpaceAttribute keeps it in a public height field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    /// <summary>
    /// The text is dropped; Unity's TooltipAttribute keeps it in a public tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// The old name is dropped; Unity's FormerlySerializedAsAttribute exposes it as oldName and its
    /// serializer uses it to read data saved under that name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
