// Stand-in for Unity's player loop (not Unity): frame loop, lifecycle calls by reflection, coroutines, levels, prefab/scene registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Output = Console.WriteLine;
        public static string DeviceLanguage = "ko";
        public static string DeviceAccount = "player@example.com";
        public static string CurrentScene { get; private set; }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Func<Object>> prefabs = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly HashSet<string> pendingClicks = new HashSet<string>(), clicks = new HashSet<string>();
        static string pendingLevel;
        internal static bool buildingAsset;
        internal static int frame;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string name, Func<Object> build) { prefabs[name] = build; }
        public static void Click(string guiText) { pendingClicks.Add(guiText); }
        public static List<GameObject> Roots() { return roots.Where(r => r != null).ToList(); }

        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear(); coroutines.Clear(); pendingDestroy.Clear(); scenes.Clear(); prefabs.Clear();
            pendingClicks.Clear(); clicks.Clear(); pendingLevel = null; CurrentScene = null; frame = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Random.Reset();
        }

        // Builds a registered prefab or other asset (outside the scene, no lifecycle calls); null when not registered.
        internal static Object BuildPrefab(string name)
        {
            Func<Object> build;
            if (!prefabs.TryGetValue(name, out build)) return null;
            bool was = buildingAsset; buildingAsset = true;
            try { return build(); } finally { buildingAsset = was; }
        }

        internal static void Log(string line) { if (Output != null) Output(line); }

        /// <summary>
        /// No FixedUpdate is ever called in this stub, unlike Unity, whose player loop also calls
        /// FixedUpdate on physics steps.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.Advance();
            Input.BeginFrame();
            clicks.Clear(); clicks.UnionWith(pendingClicks); pendingClicks.Clear();

            var live = Behaviours();
            foreach (var b in live) if (Runs(b) && !b.started) { b.started = true; CallMethod(b, "Start"); }
            foreach (var b in live) if (Runs(b) && b.started) CallMethod(b, "Update");
            ResumeCoroutines(false);
            foreach (var b in Behaviours()) if (Runs(b) && b.started) CallMethod(b, "LateUpdate");
            DoDestroys();
            // OnGUI runs once per frame here; Unity calls it once per GUI event, usually several
            // times a frame (for example for layout and for repaint).
            foreach (var b in Behaviours()) if (Runs(b)) CallMethod(b, "OnGUI");
            clicks.Clear();
            ResumeCoroutines(true);
            DoDestroys();
            if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; DoLoadLevel(l); }
        }

        internal static bool GuiClicked(string text) { return text != null && clicks.Remove(text); }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var r in roots.ToList()) Collect(r, list);
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (var t in go.transform.children.ToList()) Collect(t.gameObject, list);
        }

        // ---- levels ----
        internal static void LoadLevel(string name) { pendingLevel = name; }

        static void DoLoadLevel(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var r in roots.ToList()) if (!r.dontDestroyOnLoad) DestroyNow(r);
            CurrentScene = scenes.Keys.First(k => k.Equals(name, StringComparison.OrdinalIgnoreCase));
            Log("scene: " + CurrentScene);
            build();
        }

        // ---- destroy ----
        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            pendingDestroy.Add(obj);
        }

        static void DoDestroys()
        {
            var due = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                foreach (var c in go.components.ToList()) Disable(c);
                foreach (var t in go.transform.children.ToList()) DestroyNow(t.gameObject);
                foreach (var c in go.components.ToList()) { if (c.awoken) CallMethod(c, "OnDestroy"); c.destroyed = true; }
                go.destroyed = true;
                go.transform.Detach();
            }
            else if (comp is Transform) Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
            else if (comp != null)
            {
                Disable(comp);
                if (comp.awoken) CallMethod(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c.onEnabled) { c.onEnabled = false; CallMethod(c, "OnDisable"); }
        }

        // ---- activation: Awake / OnEnable / OnDisable as active state changes ----
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToList()) RefreshComponent(c);
            foreach (var t in go.transform.children.ToList()) Refresh(t.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed) return;
            bool act = c.gameObject.activeInHierarchy;
            if (act && !c.awoken) { c.awoken = true; CallMethod(c, "Awake"); }
            act = c.gameObject.activeInHierarchy;
            var b = c as Behaviour;
            bool run = act && (b == null || b.enabled);
            if (run && !c.onEnabled) { c.onEnabled = true; CallMethod(c, "OnEnable"); }
            else if (!run && c.onEnabled) { c.onEnabled = false; CallMethod(c, "OnDisable"); }
            if (!act) foreach (var co in coroutines) if (co.owner == c) co.stopped = true;
        }

        // ---- reflection calls ----
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool allowParam)
        {
            string key = type.FullName + ":" + name + ":" + allowParam;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && (x.GetParameters().Length == 0 || (allowParam && x.GetParameters().Length == 1)))
                    .OrderByDescending(x => x.GetParameters().Length).ToList();
                m = found.FirstOrDefault();
            }
            methods[key] = m;
            return m;
        }

        // Calls a script method by name (only MonoBehaviours get messages); an IEnumerator result runs as a coroutine.
        internal static bool CallMethod(Component c, string name, bool withArg = false, object arg = null)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return false;
            var m = FindMethod(c.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
                }
                var r = m.Invoke(c, args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        // ---- coroutines ----
        internal static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.stopped || c.stack.Count == 0)
                {
                    c.done = true;
                    if (!c.stopped) foreach (var w in coroutines.ToList()) if (w.waitFor == c && !w.done) Step(w);
                    return;
                }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.stopped = true; c.done = true; return; }
                if (c.stopped) { c.done = true; return; }
                if (!moved) { c.stack.Pop(); continue; }
                var y = top.Current;
                c.waitFrame = frame; c.resumeTime = 0; c.endOfFrame = false; c.waitFor = null;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine child) { if (child.done) continue; c.waitFor = child; }
                else if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.stopped || c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.stopped = c.done = true; continue; }
                if (c.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && c.waitFrame >= frame) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (Time.time + 1e-4f < c.resumeTime) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
