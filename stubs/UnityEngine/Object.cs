// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours,
// scriptable objects and coroutines. Only the members the project's scripts and its example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.QueueDestroy(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return Serialization.Clone(go) as T;
            if (original is Component c)
            {
                var clone = Serialization.Clone(c.gameObject);
                return clone.GetComponents<Component>()[Array.IndexOf(c.gameObject.GetComponents<Component>(), c)] as T;
            }
            // Any other Object, such as a ScriptableObject, throws here, unlike Unity, which can
            // clone any Object.
            throw new ArgumentException("Instantiate takes a GameObject or a Component");
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.m_GameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public int layer
        {
            get { return m_Layer; }
            set
            {
                if (value < 0 || value > 31)
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                else
                    m_Layer = value;
            }
        }

        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Host.Sync(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = AddComponentUninitialized(type);
            Serialization.InitFields(component, 0);
            if (component is Behaviour b) Host.Sync(b);
            return component;
        }

        internal Component AddComponentUninitialized(Type type)
        {
            if (type == typeof(RectTransform)) { EnsureRectTransform(); return transform; }
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            // UI components live on a RectTransform.
            if (component is EventSystems.UIBehaviour || component is Canvas) EnsureRectTransform();
            components.Add(component);
            return component;
        }

        /// <summary>Replaces the plain Transform with a RectTransform, keeping the hierarchy.</summary>
        internal void EnsureRectTransform()
        {
            if (transform is RectTransform) return;
            var old = transform;
            var rt = new RectTransform { m_GameObject = this };
            rt.m_Parent = old.m_Parent;
            if (rt.m_Parent != null) rt.m_Parent.m_Children[rt.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children = old.m_Children;
            foreach (var child in rt.m_Children) child.m_Parent = rt;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            components[0] = transform = rt;
            rt.localPosition = old.localPosition;
        }

        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Inactive objects are left out unless asked for.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t) Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    /// <summary>
    /// A component the player loop calls: Awake, OnEnable, Start, Update, OnDisable and OnDestroy,
    /// found by name whatever their access.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, onEnabled, started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Host.Sync(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs the routine up to its first yield at once, then on the frames it asks for.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }

        internal void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal bool done;
        int resumeFrame;
        float resumeRealtime;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        internal bool Ready => Time.frameCount >= resumeFrame && Time.realtimeSinceStartup >= resumeRealtime;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            resumeFrame = Time.frameCount + 1;
            // Any other yielded value, including a Coroutine or an IEnumerator, only waits one
            // frame, unlike Unity, which waits for a yielded coroutine to finish.
            if (routine.Current is WaitForSecondsRealtime wait)
                resumeRealtime = Time.realtimeSinceStartup + wait.waitTime;
        }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            // No Awake or OnEnable is called on the new instance here, unlike Unity, which sends
            // both to a newly created ScriptableObject.
            Serialization.InitFields(instance, 0);
            return instance;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        /// <summary>
        /// The line counts are dropped in this stub, unlike Unity, which keeps them in the
        /// attribute's minLines and maxLines.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    /// <summary>
    /// The engine's serialization as far as the scripts see it: serialized fields are public or
    /// [SerializeField] ones of serializable types; new components and assets get empty lists,
    /// arrays, strings and [Serializable] objects; Instantiate copies serialized fields.
    /// </summary>
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField)))
                        if (IsSerializable(f.FieldType)) fields.Add(f);
            return fieldCache[type] = fields.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        public static void InitFields(object target, int depth)
        {
            // Nested [Serializable] objects are only filled down to depth 7 here, whereas Unity's
            // serializer goes down to its depth limit of 10.
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t);
                    InitFields(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        public static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CloneTree(original, null, map, pairs);
            clone.name = original.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            Host.Sync(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = new GameObject(original.name) { m_Active = original.activeSelf };
            clone.layer = original.layer;
            if (original.transform is RectTransform) clone.EnsureRectTransform();
            if (parent != null) clone.transform.Attach(parent);
            map[original] = clone;
            foreach (var c in original.components)
            {
                var copy = c is Transform ? clone.transform : clone.AddComponentUninitialized(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in original.transform) CloneTree(child.gameObject, clone.transform, map, pairs);
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>References into the original point to the clone's own objects.</summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!type.IsValueType && !IsSerializableClass(type)) return null;
            var result = type.IsValueType ? value : Activator.CreateInstance(type);
            CopyFields(value, result, map);
            return result;
        }
    }
}
