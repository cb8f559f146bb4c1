// Stand-in for the Unity player loop (engine not available here): scene registry, life cycle, frames, coroutines, Invoke, messages, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // NotSerialized/Serializable flags mark what a Unity-style copy keeps

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static List<Action> posted = new List<Action>();
        static bool deferred;

        class InvokeEntry { public MonoBehaviour target; public string name; public float time, rate; public bool cancelled; }

        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> AllObjects { get { return objects.ToArray(); } }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            posted.Clear();
            deferred = false;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.ResetCache();
            Resources.Reset();
            Physics.ResetState();
        }

        public static void LoadScene(Action build)
        {
            deferred = true;
            try { build(); }
            finally { deferred = false; }
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour mb in Behaviours(go)) Refresh(mb);
        }

        public static void MakePrefab(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
            }
        }

        public static void Post(Action a) { posted.Add(a); }

        public static void SetAcceleration(Vector3 a) { Input.accelerationValue = a; }
        public static void Touch(Vector2 pos) { Input.HostTouch(pos); }
        public static void Release() { Input.HostRelease(); }
        public static void PressKey(KeyCode k) { Input.pendingKeys.Add(k); }

        public static void Run(float seconds)
        {
            double end = Time.realtime + seconds - 1e-6;
            while (Time.realtime < end) Step();
        }

        // One frame of the player loop.
        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            List<Action> actions = posted;
            posted = new List<Action>();
            foreach (Action a in actions) Protect(a);

            RunStarts();
            // The fixed steps catch up to the scaled clock without limit, so one long frame runs
            // many of them, whereas Unity caps the catch-up with Time.maximumDeltaTime.
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-6)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Protect(() => Physics.Simulate(Time.fixedDeltaTime));
                RunCoroutines(1);
                Time.inFixedStep = false;
            }
            CallAll("Update");
            RunCoroutines(0);
            RunInvokes();
            CallAll("LateUpdate");
            RunCoroutines(2);
            RunDestroys();
            Input.EndFrame();
        }

        // ---- registry and life cycle ----

        internal static void Register(GameObject go) { objects.Add(go); }

        static MonoBehaviour[] Behaviours(GameObject go) { return go.components.OfType<MonoBehaviour>().ToArray(); }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledValue && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
        }

        // Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            GameObject go = mb.gameObject;
            bool active = go.inScene && go.activeInHierarchy;
            if (!mb.awoken)
            {
                if (deferred || !active) return;
                mb.awoken = true;
                CallLifeCycle(mb, "Awake");
                if (mb.destroyed) return;
            }
            if (active && mb.enabledValue && !mb.onEnabled)
            {
                mb.onEnabled = true;
                if (!mb.started && !mb.startPending) { mb.startPending = true; pendingStarts.Add(mb); }
                CallLifeCycle(mb, "OnEnable");
            }
            else if ((!active || !mb.enabledValue) && mb.onEnabled)
            {
                mb.onEnabled = false;
                CallLifeCycle(mb, "OnDisable");
            }
            if (!go.activeInHierarchy) StopCoroutines(mb, c => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                foreach (MonoBehaviour mb in Behaviours(t.gameObject)) Refresh(mb);
        }

        static void RunStarts()
        {
            MonoBehaviour[] list = pendingStarts.ToArray();
            pendingStarts.Clear();
            foreach (MonoBehaviour mb in list)
            {
                mb.startPending = false;
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                CallLifeCycle(mb, "Start");
            }
        }

        static void CallAll(string method)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in Behaviours(go))
                    if (mb.started && Live(mb)) CallLifeCycle(mb, method);
            }
        }

        static void CallLifeCycle(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            object result = Invoke(mb, m, null);
            if (result is IEnumerator e) StartCoroutine(mb, e, null);
        }

        // ---- reflection with a per-type cache ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        // The overload a message with this argument goes to: one taking the argument, else a parameterless one.
        static MethodInfo PickMethod(Type type, string name, object arg, out bool passArg)
        {
            MethodInfo[] ms = FindMethods(type, name);
            MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 &&
                (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
            MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (arg != null && one != null) { passArg = true; return one; }
            if (none != null) { passArg = false; return none; }
            passArg = true;
            return one ?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static void Protect(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Calls a method by name (private too); returns what it returned, or null when there is none.
        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = PickMethod(mb.GetType(), name, arg, out bool passArg);
            if (m == null)
            {
                Debug.LogError("Method " + name + " not found on " + mb.GetType().Name);
                return null;
            }
            return Invoke(mb, m, passArg ? arg : null);
        }

        // SendMessage to one object: every behaviour with the method; IEnumerator results run as coroutines.
        internal static bool Deliver(GameObject go, string name, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                if (mb.destroyed) continue;
                MethodInfo m = PickMethod(mb.GetType(), name, arg, out bool passArg);
                if (m == null) continue;
                any = true;
                if (Invoke(mb, m, passArg ? arg : null) is IEnumerator e) StartCoroutine(mb, e, null);
            }
            return any;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.gameObject.activeInHierarchy || !mb.gameObject.inScene)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)mb && !co.done && match(co)) co.done = true;
        }

        // Runs the routine up to its next yield; a yielded IEnumerator runs nested at once.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                return;
            }
        }

        // phase 0: after Update, 1: after a fixed step, 2: end of frame
        static bool Ready(Coroutine co, int phase)
        {
            object w = co.waitFor;
            // Only the after-Update pass resumes anything, so WaitForFixedUpdate and
            // WaitForEndOfFrame act as a plain one-frame wait here, whereas Unity resumes them
            // after the physics step and at frame end; passes 1 and 2 only drop coroutines whose
            // owner was destroyed or deactivated.
            if (phase != 0 || Time.frameCount <= co.waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil;
            if (w is Coroutine other) return other.done;
            PropertyInfo isDone = w?.GetType().GetProperty("isDone", typeof(bool));
            return isDone == null || (bool)isDone.GetValue(w);   // e.g. WWW: until done
        }

        static void RunCoroutines(int phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            invokes.Add(new InvokeEntry { target = mb, name = name, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (e.target == (object)mb && (name == null || e.name == name)) e.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                while (!e.cancelled && Time.time >= e.time)
                {
                    if (e.target.destroyed) { e.cancelled = true; break; }
                    if (e.rate > 0) e.time += e.rate; else e.cancelled = true;
                    // The method is chosen as for a message with no argument, so a one-parameter
                    // method can run with null or its default value, whereas Unity's Invoke calls
                    // only methods without parameters.
                    CallMethod(e.target, e.name, null);
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.Value <= Time.time).ToList();
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform[] tree = go.GetComponentsInChildren<Transform>(true);
                foreach (Transform t in tree)
                    foreach (MonoBehaviour mb in Behaviours(t.gameObject))
                        if (mb.onEnabled) { mb.onEnabled = false; CallLifeCycle(mb, "OnDisable"); }
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
                go.transform.SetParentRaw(null);
                foreach (Transform t in tree)
                {
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; CallLifeCycle(mb, "OnDisable"); }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) CallLifeCycle(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return original.ShallowCopy();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyObject(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            root.transform.localPosition = position ?? srcGo.transform.position;
            root.transform.localRotation = rotation ?? srcGo.transform.rotation;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            if (!deferred) RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name) { layer = src.layer };
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (parent != null) dst.transform.SetParentRaw(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = dst;
                dst.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.children.ToArray())
                CopyObject(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
                        f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map, depth));
            if (src is Behaviour b) ((Behaviour)dst).enabledValue = b.enabledValue;
        }

        // Like a serialized copy: engine objects remapped into the clone, arrays/lists and [Serializable]
        // classes copied, other references kept as the new instance's constructor made them.
        static object CopyValue(object v, object current, Dictionary<object, object> map, int depth)
        {
            // A null stays null, even for a field of a [Serializable] class that Unity's
            // serializer would fill with a fresh instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (a.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), null, map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) nl.Add(CopyValue(item, null, map, depth + 1));
                return nl;
            }
            if (depth < 8 && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            // A reference Unity would not serialize, such as a Dictionary, keeps the value the new
            // instance's constructor gave it, or is shared with the original when that value is
            // null, whereas Unity keeps the constructor's value, null included.
            return current ?? v;
        }
    }
}
