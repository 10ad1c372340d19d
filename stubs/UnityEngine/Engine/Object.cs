// Stand-in for Unity's Object and GameObject (not Unity): destroyed objects compare equal to null; Instantiate deep-copies.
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
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Unlike Unity, whose instance IDs are unique per object, this uses the runtime hash code,
        /// so two live objects can share an ID and compare equal in GetHashCode-keyed lookups.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override int GetHashCode() { return GetInstanceID(); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        static Object Clone(Object original, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return original.CloneAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Copier.CopyTree(go, map);
            copy.name = go.name + "(Clone)";
            place(copy.transform);
            Engine.Refresh(copy);
            return (Object)map[original];
        }

        internal virtual Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            c.name = name + "(Clone)";
            return c;
        }
    }

    public enum PrimitiveType { Cube = 3, Plane = 4, Quad = 5 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, dontDestroyOnLoad;
        bool _active = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Engine.buildingAsset;
            _transform = new Transform();
            _transform.go = this;
            this.components.Add(_transform);
            if (!asset) Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.Refresh(this);
        }

        internal void SetAsset(bool value)
        {
            asset = value;
            foreach (var c in transform.children) c.gameObject.SetAsset(value);
        }

        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.RefreshComponent(c);
            return c;
        }

        Component GetComponentOf(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Missing outside components (types of this UnityEngine assembly) are added blank, standing in for scene data.
        public Component GetComponent(Type type)
        {
            var c = GetComponentOf(type);
            if (c == null && !destroyed && type.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                c = AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, options, true); }
        void SendMessage(string methodName, object value, SendMessageOptions options, bool withArg)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToList())
                    if (!c.destroyed && Engine.CallMethod(c, methodName, true, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var all = Engine.roots.ToList().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject).ToList();
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy)
                ?? all.FirstOrDefault(g => g.name == name)
                ?? new GameObject(name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = Engine.roots.ToList().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject).ToList();
            var found = all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
            if (found != null) return found;
            // Unity returns null when no active object has the tag; here "MainCamera" falls back
            // to Camera.main and any other tag creates a new tagged root object.
            if (tag == "MainCamera") return Camera.main.gameObject;
            return new GameObject(tag) { tag = tag };
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity's primitives also get a MeshFilter, and a Plane or Quad gets a MeshCollider;
            // here every primitive gets only a MeshRenderer and a BoxCollider, flattened to the
            // shape for Plane and Quad.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            var box = go.AddComponent<BoxCollider>();
            if (type == PrimitiveType.Plane) box.size = new Vector3(10f, 0f, 10f);
            else if (type == PrimitiveType.Quad) box.size = new Vector3(1f, 1f, 0f);
            return go;
        }
    }

    // Field-by-field copy of a GameObject tree for Instantiate; references inside the tree point at the copies.
    static class Copier
    {
        internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = Build(src, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            return copy;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            bool was = Engine.buildingAsset; Engine.buildingAsset = true;
            var go = new GameObject(src.name);
            Engine.buildingAsset = was;
            go.tag = src.tag; go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go; map[src.transform] = go.transform;
            var t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            if (parent != null) { t.parentInternal = parent; parent.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                if (c is Behaviour b) ((Behaviour)nc).enabledInternal = b.enabled;
                go.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var ch in src.transform.children) Build(ch.gameObject, t, map, pairs);
            if (parent == null && !Engine.buildingAsset) { go.SetAsset(false); Engine.roots.Add(go); }
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unlike Unity's Instantiate, which copies only serialized fields, private
                    // fields without SerializeField are copied too.
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v;
                    if (TryCopy(f.GetValue(src), map, out v)) f.SetValue(dst, v);
                }
        }

        static bool TryCopy(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
            object m;
            if (v is Object) { if (map.TryGetValue(v, out m)) result = m; return true; }
            var type = v.GetType();
            if (type.IsValueType) return true;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e; TryCopy(arr.GetValue(i), map, out e); na.SetValue(e, i); }
                result = na; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) { object ne; TryCopy(e, map, out ne); nl.Add(ne); }
                result = nl; return true;
            }
            if (type.IsSerializable && type.Namespace?.StartsWith("System") != true && !typeof(Delegate).IsAssignableFrom(type))
            {
                // Unity serializes plain classes by value, so two fields sharing one instance get
                // separate copies; here shared instances stay shared in the clone, and a null
                // field stays null where Unity would create an empty instance.
                if (map.TryGetValue(v, out m)) { result = m; return true; }
                var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[v] = n;
                CopyFields(v, n, type, map);
                result = n; return true;
            }
            return false;
        }
    }
}
