// Stand-in for the Unity engine (UnityEngine.dll): a plain in-memory object tree with the members the
// game's scripts call. No rendering, physics or native code; EngineLoop runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            return name;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Object u ? this == u : o == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            GameObject copy = Cloner.Clone(src, parent);
            if (original is Component oc)
            {
                return (T)(Object)copy.GetComponent(oc.GetType());
            }
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                EngineLoop.s_ToDestroy.Add(go);
            }
            else if (obj is Component c)
            {
                c.DestroyComponent();
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in EngineLoop.s_Roots.ToArray())
            {
                foreach (Component c in root.GetComponentsInChildren<Component>())
                {
                    if (c is T t)
                    {
                        return t;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_InScene;
        bool m_Active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_InScene = inScene;
            m_Components.Add(new Transform { m_GameObject = this });
            if (inScene)
            {
                EngineLoop.s_Roots.Add(this);
            }
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;

        public bool activeInHierarchy
        {
            get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy)
            {
                EngineLoop.OnActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c;
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                // A RectTransform takes the place of the plain Transform, as in the engine.
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var rt = new RectTransform { m_GameObject = this };
                    transform.MoveTo(rt);
                    m_Components[0] = rt;
                }
                return transform;
            }
            c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InScene && activeInHierarchy)
            {
                EngineLoop.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return transform.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeSelf)
            {
                return;
            }
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.m_Children)
            {
                Collect(child, list, includeInactive);
            }
        }

        internal void DestroyComponent()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (this is MonoBehaviour mb && mb.m_Awoken)
            {
                EngineLoop.Send(mb, "OnDestroy");
            }
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            m_Coroutines.RemoveAll(c => c.m_Root == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            m_Coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            m_Coroutines.Clear();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Add(this);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
            {
                return;
            }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                EngineLoop.s_Roots.Remove(go);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            else if (go.m_InScene)
            {
                EngineLoop.s_Roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool inScene = p == null ? go.m_InScene : p.gameObject.m_InScene;
            if (inScene && !go.m_InScene)
            {
                EngineLoop.EnterScene(go);
            }
            else if (go.m_InScene && was != go.activeInHierarchy)
            {
                EngineLoop.OnActiveChanged(go, !was);
            }
        }

        internal void MoveTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.m_Parent = m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = other;
            }
            foreach (Transform c in m_Children)
            {
                c.m_Parent = other;
                other.m_Children.Add(c);
            }
            m_Children.Clear();
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return p - position;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    // Copies a hierarchy for Instantiate: serialized fields of the project's components, every field of the
    // engine's own, with references inside the hierarchy pointed at the copies.
    static class Cloner
    {
        internal static GameObject Clone(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, parent, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                    (pair.Value as UI.Toggle)?.Rejoin();
                }
            }
            if (copy.m_InScene && copy.activeInHierarchy)
            {
                EngineLoop.WakeTree(copy);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            bool inScene = parent == null || parent.gameObject.m_InScene;
            var go = new GameObject(src.name, false) { tag = src.tag };
            go.SetActive(src.activeSelf);
            go.m_InScene = inScene;
            map[src] = go;
            if (src.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                CopyTree(child.gameObject, go.transform, map);
            }
            if (parent != null)
            {
                parent.m_Children.Add(go.transform);
                SetParentField(go.transform, parent);
            }
            else if (inScene)
            {
                EngineLoop.s_Roots.Add(go);
            }
            return go;
        }

        static readonly FieldInfo s_ParentField = typeof(Transform).GetField("m_Parent", BindingFlags.NonPublic | BindingFlags.Instance);

        static void SetParentField(Transform t, Transform p)
        {
            s_ParentField.SetValue(t, p);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(src.GetType());
            if (src is Behaviour b)
            {
                ((Behaviour)dst).m_Enabled = b.m_Enabled;
            }
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (!engine && !IsSerialized(f) || f.IsInitOnly && !engine)
                {
                    continue;
                }
                object v = f.GetValue(src);
                if (v is Events.UnityEventBase)
                {
                    continue;
                }
                if (f.IsInitOnly && v is IList)
                {
                    var target = (IList)f.GetValue(dst);
                    target.Clear();
                    foreach (object o in (IList)v)
                    {
                        target.Add(Map(o, map));
                    }
                    continue;
                }
                f.SetValue(dst, MapValue(v, map));
            }
        }

        static object Map(object o, Dictionary<Object, Object> map)
        {
            return o is Object u && !ReferenceEquals(u, null) && map.TryGetValue(u, out Object m) ? m : o;
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Map(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in list)
                {
                    copy.Add(Map(o, map));
                }
                return copy;
            }
            return Map(v, map);
        }
    }
}
