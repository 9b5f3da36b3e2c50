// Stand-in for the Unity engine's player loop (not the real engine): Awake at first activation,
// Start before the first Update, Update and OnGUI each frame, coroutines and Invoke on scaled time,
// trigger overlaps, Destroy at the end of the frame and Instantiate. A host (example/) builds the
// scene in code and calls Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Collider> colliders = new List<Collider>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Where Debug.Log, OpenURL and vibration lines go.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Exceptions thrown by the game's scripts, logged and counted as the engine does.</summary>
        public static int Errors;

        /// <summary>Drops the whole scene and starts a fresh one over the given PlayerPrefs file.</summary>
        public static void Reset(string prefsPath, int? seed = null)
        {
            foreach (var g in objects) g.destroyed = true;
            foreach (var b in behaviours) b.destroyed = true;
            objects = new List<GameObject>(); behaviours = new List<MonoBehaviour>(); colliders = new List<Collider>();
            coroutines = new List<Coroutine>(); invokes = new List<(MonoBehaviour, string, float)>();
            destroys = new List<(Object, float)>(); touching = new HashSet<(Collider, Collider)>();
            Errors = 0;
            Time.Reset();
            Input.EndFrame();
            Physics.Reset();
            DG.Tweening.DOTween.Clear();
            Random.InitState(seed ?? Environment.TickCount);
            PlayerPrefs.Open(prefsPath);
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }
        public static IEnumerable<GameObject> AllObjects { get { return Live(); } }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static void Added(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy) Awake(mb);
            }
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        internal static void ActivationChanged(GameObject g, bool wasActive)
        {
            if (!wasActive && g.activeInHierarchy) Wake(g);
            else if (wasActive && !g.activeInHierarchy)
                coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var mb in g.comps.OfType<MonoBehaviour>().ToList()) Awake(mb);
            foreach (Transform child in g.transform) Wake(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[(t, name)] = m;
        }

        /// <summary>Calls a message method if the component has one; an exception is logged, as the engine does.</summary>
        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e)
        {
            Errors++;
            Output("[exception] " + e);
        }

        /// <summary>One frame of dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Triggers();
            var live = behaviours.Where(b => !b.destroyed && b.awoken).ToList();
            foreach (var b in live)
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            // No FixedUpdate or LateUpdate is sent anywhere in this loop. Unity calls LateUpdate
            // after Update every frame and FixedUpdate on a fixed timestep.
            foreach (var b in live) if (b.started && Runs(b)) Send(b, "Update");
            RunCoroutines();
            RunInvokes();
            DG.Tweening.DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var b in live) if (b.started && Runs(b)) Send(b, "OnGUI");
            RunDestroys();
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Runs frames at fps for the given seconds of real time.</summary>
        public static void Run(float seconds, int fps = 60)
        {
            int frames = (int)Math.Round(seconds * fps);
            for (int i = 0; i < frames; i++) Step(1f / fps);
        }

        /// <summary>The app goes to the background and quits: pause, quit, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            // Only OnApplicationPause(true) is sent before the prefs are saved. Unity also sends
            // OnApplicationQuit and tears the scene down with OnDisable and OnDestroy when the app
            // quits.
            foreach (var b in behaviours.Where(b => !b.destroyed && b.awoken).ToList()) Send(b, "OnApplicationPause", true);
            PlayerPrefs.Save();
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (routine == null || c.root == routine))) c.done = true;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.waitFor != null ? c.waitFor.done : Time.time >= c.resumeAt) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            c.waitFor = null;
            c.resumeAt = 0;
            while (c.stack.Count > 0)
            {
                bool moved;
                try { moved = c.stack.Peek().MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                object y = c.stack.Peek().Current;
                // yield null, and any yielded value that is not a WaitForSeconds, Coroutine or
                // IEnumerator, waits until Time.time has moved past the yield. Unity resumes yield
                // null on the next frame whatever the time scale.
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (y is Coroutine other) c.waitFor = other;
                else if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                else c.resumeAt = Time.time + 1e-6f;
                return;
            }
            c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            var due = invokes.Where(i => Time.time >= i.at).ToList();
            invokes.RemoveAll(i => Time.time >= i.at);
            foreach (var i in due) if (!i.owner.destroyed) Send(i.owner, i.method);
        }

        // ---- Destroy

        internal static void Destroy(Object o, float delay)
        {
            if (o is null) return;
            destroys.Add((o, Time.time + delay));
        }

        static void RunDestroys()
        {
            // Destroyed behaviours get no OnDisable or OnDestroy here, unlike Unity. A destroyed
            // GameObject's children are only flagged, through MarkDestroyed, without any message.
            var due = destroys.Where(d => Time.time >= d.at).ToList();
            destroys.RemoveAll(d => Time.time >= d.at);
            foreach (var d in due)
            {
                if (d.obj is GameObject g) Kill(g);
                else if (d.obj is Component c) { c.destroyed = true; c.gameObject.comps.Remove(c); }
                else d.obj.destroyed = true;
            }
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (Transform child in g.transform) MarkDestroyed(child.gameObject);
        }

        // ---- physics: trigger enter between box bounds, one side a trigger, one side with a Rigidbody

        static void Triggers()
        {
            // Only OnTriggerEnter is ever sent. A pair that stops overlapping just drops out of
            // touching, and touching pairs get no OnTriggerExit or OnTriggerStay as in Unity.
            // Non-trigger contacts raise no OnCollisionEnter.
            var on = colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
            var bodies = on.Where(c => c.GetComponentInParent<Rigidbody>() != null).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in bodies)
                foreach (var b in on)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger)) continue;
                    if (Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Contains(key) || !a.Overlaps(b)) continue;
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    Enter(a, b);
                    Enter(b, a);
                }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (var mb in self.gameObject.comps.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.enabled && self.enabled) Send(mb, "OnTriggerEnter", other);
        }

        // ---- Instantiate

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            if (src == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (var c in map.Values.OfType<Component>()) c.OnCloned();
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Added(c);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name unchanged. Unity's Instantiate gives the root clone
            // a "(Clone)" suffix.
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.layer = src.layer; g.tag = src.tag; g.active = src.active;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            g.transform.localEulerAngles = src.transform.localEulerAngles;
            if (src.transform is RectTransform r) ((RectTransform)g.transform).sizeDelta = r.sizeDelta;
            map[src] = g; map[src.transform] = g.transform;
            foreach (var c in src.comps.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.comps.Add(n); map[c] = n;
            }
            foreach (Transform child in src.transform) CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        /// <summary>
        /// Copies what the engine serializes: every field of its own components, and the public or
        /// [SerializeField] fields of scripts. References into the copied hierarchy point at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Remap only swaps engine objects and copies arrays and generic lists. Any
                    // other field value, such as an instance of a nested serializable class or a
                    // dictionary, ends up shared with the original. Unity gives the clone its own
                    // copy of serializable classes and leaves unserializable fields at their
                    // initial values. Public readonly fields are copied here too, and Unity does
                    // not serialize those.
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return v;
        }
    }
}
