// The stand-in's host side (not Unity API): frame loop, lifecycle, messages, cloning and contacts, driven by the example host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum ContactPhase { Enter, Stay, Exit }

    public static partial class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pendingDestroys = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(GameObject a, GameObject b, bool trigger)> contacts = new List<(GameObject, GameObject, bool)>();
        static int suspend;

        static partial void ResetServices();
        static partial void BeginGuiPass();
        static partial void EndGuiPass();

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if ((object)go.transform.m_Parent == null) DestroyNow(go);
            objects.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            contacts.Clear();
            suspend = 0;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            ResetServices();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Input.BeginFrame();
            StartPending();
            // Runs one FixedUpdate and one Rigidbody step per frame, sized by Time.deltaTime, and
            // none when timeScale is 0. Unity instead runs FixedUpdate on a fixed timestep, zero
            // or several times a frame, and sends its stay messages on each physics step.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                foreach (Component c in LiveComponents()) if (c is Rigidbody rb) rb.Integrate(Time.deltaTime);
                contacts.RemoveAll(p => !p.a || !p.b);
                foreach (var p in contacts.ToArray()) Contact(p.a, p.b, p.trigger, ContactPhase.Stay);
            }
            Broadcast("Update");
            ResumeCoroutines(false);
            BeginGuiPass();
            // Calls OnGUI once a frame, while Unity calls it at least twice a frame, for layout
            // and for repaint, plus once for each input event.
            Broadcast("OnGUI");
            EndGuiPass();
            ResumeCoroutines(true);
            while (pendingDestroys.Count > 0)
            {
                Object[] list = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Input.EndFrame();
            Time.Advance();
        }

        // Start, before a component's first step or contact.
        static void StartPending()
        {
            foreach (Component c in LiveComponents())
                if (c is MonoBehaviour && c.onEnabled && !c.started && !c.destroyed)
                {
                    c.started = true;
                    Send(c, "Start");
                }
        }

        // Live active object by name, or whose path of names ends with the given "A/B/C".
        public static GameObject Find(string nameOrPath)
        {
            foreach (GameObject go in Hierarchy())
            {
                if (!go.activeInHierarchy) continue;
                string path = go.m_Name;
                for (Transform p = go.transform.m_Parent; (object)p != null; p = p.m_Parent) path = p.gameObject.m_Name + "/" + path;
                if (go.m_Name == nameOrPath || path == nameOrPath || path.EndsWith("/" + nameOrPath)) return go;
            }
            return null;
        }

        public static void Contact(GameObject a, GameObject b, bool trigger, ContactPhase phase)
        {
            if (phase == ContactPhase.Enter && !contacts.Contains((a, b, trigger))) contacts.Add((a, b, trigger));
            if (phase == ContactPhase.Exit) contacts.Remove((a, b, trigger));
            Collider ca = a ? a.GetComponent<Collider>() : null, cb = b ? b.GetComponent<Collider>() : null;
            if (!a || !b || !a.activeInHierarchy || !b.activeInHierarchy) return;
            if ((ca != null && !ca.enabled) || (cb != null && !cb.enabled)) return;
            StartPending();
            ContactSide(a, ca, b, cb, trigger, phase);
            ContactSide(b, cb, a, ca, trigger, phase);
        }

        static void ContactSide(GameObject self, Collider mine, GameObject other, Collider theirs, bool trigger, ContactPhase phase)
        {
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? theirs : new Collision(theirs, other.transform.position);
            SendAll(self, method, arg);
            Rigidbody body = mine != null ? mine.attachedRigidbody : null;
            if (body != null && body.gameObject != self) SendAll(body.gameObject, method, arg);
        }

        static void SendAll(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Send(c, method, arg);
        }

        // ---- hierarchy and lifecycle ----

        internal static IEnumerable<GameObject> Hierarchy()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects) if ((object)go.transform.m_Parent == null) Walk(go, list);
            return list;
        }
        static void Walk(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children) Walk(child.gameObject, list);
        }

        internal static List<Component> LiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in Hierarchy()) if (go.activeInHierarchy) list.AddRange(go.components);
            return list;
        }

        static void Broadcast(string method)
        {
            foreach (Component c in LiveComponents())
                if (c is MonoBehaviour && c.started && c.onEnabled && !c.destroyed) Send(c, method);
        }

        internal static Component Create(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            return c;
        }

        // Awake (once) and OnEnable/OnDisable so that every component of the subtree matches its active state.
        internal static void Sync(GameObject go, Component only = null)
        {
            if (suspend > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (only != null && c != (object)only) continue;
                if (c.destroyed || c.m_GameObject != go) continue;
                if (!c.awoken && go.activeInHierarchy)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour) Send(c, "Awake");
                }
                bool want = c.awoken && !c.dying && !c.destroyed && c.m_Enabled && go.activeInHierarchy;
                if (c is MonoBehaviour && want != c.onEnabled)
                {
                    c.onEnabled = want;
                    Send(c, want ? "OnEnable" : "OnDisable");
                }
                if (c is MonoBehaviour stopped && !go.activeInHierarchy) stopped.StopAllCoroutines();
            }
            if (only != null) return;
            foreach (Transform child in go.transform.children.ToArray()) Sync(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj || obj.dying) return;
            obj.dying = true;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                Sync(go);
                List<GameObject> tree = new List<GameObject>();
                Walk(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                if ((object)go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (comp != null && !(comp is Transform))
            {
                Sync(comp.m_GameObject, comp);
                if (comp is MonoBehaviour mb) mb.StopAllCoroutines();
                if (comp.awoken && comp is MonoBehaviour) Send(comp, "OnDestroy");
                comp.m_GameObject.components.Remove(comp);
                comp.destroyed = true;
            }
            else if (comp == null) obj.destroyed = true;
            if (!obj.destroyed) obj.dying = false;
        }

        // ---- messages (by reflection, private included) ----

        static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue(type, out var cache)) methods[type] = cache = new Dictionary<string, MethodInfo>();
            if (cache.TryGetValue(name, out var found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return cache[name] = found;
        }

        // Calls the message if the component has it; an exception is logged.
        internal static bool Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---- coroutines ----

        internal static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            try { co.done = !co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); co.done = true; }
            co.endOfFrame = !co.done && co.routine.Current is WaitForEndOfFrame;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.endOfFrame != endOfFrame || (!endOfFrame && co.steppedFrame == Time.frameCount)) continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- Instantiate: clone a hierarchy and its serialized fields, then run its lifecycle ----

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspend++;
            GameObject root;
            try
            {
                root = CloneTree(src, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
                root.m_Name = src.m_Name + "(Clone)";
                Transform t = root.transform;
                if ((object)parent == null || worldStays)
                {
                    t.localPosition = src.transform.position;
                    t.localRotation = src.transform.rotation;
                    t.localScale = src.transform.lossyScale;
                    t.SetParent(parent, true);
                }
                else t.SetParent(parent, false);
            }
            finally { suspend--; }
            Sync(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component copy = c is Transform ? go.AddComponent(c.GetType()) : Create(c.GetType(), go);
                if (!(c is Transform)) go.components.Add(copy);
                copy.m_Enabled = c.m_Enabled;
                map[c] = copy;
            }
            go.transform.CopyLocals(src.transform);
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static object New(Type t)
        {
            bool plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return plain ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || !Serializable(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        static bool Serializable(Type t)
        {
            // Lets every value type pass, where Unity keeps only primitives, enums, its own
            // structs and structs marked [Serializable].
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            // Jagged arrays and lists of lists pass this check, though Unity does not serialize
            // nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !t.IsGenericType;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // Copies a struct as a whole, so a list or an object reference inside it is shared
            // with the original and is not remapped to the clone, unlike Unity, which serializes
            // the struct's fields.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            // A serialized event comes back empty here, without the persistent listeners that
            // Unity's Instantiate copies.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType(), true);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map, depth));
                return copy;
            }
            if (depth > 7) return null;
            object inst = New(v.GetType());
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }

        // Unity's serializer never leaves a serialized event, list, array or [Serializable] class null.
        internal static void FillDefaults(object obj, int depth)
        {
            // Stops past depth 7, and deeper values copy as null here, while Unity's serializer
            // allows 10 levels.
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t.IsAbstract) continue;
                    v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                    f.SetValue(obj, v);
                }
                if (!(v is Events.UnityEventBase) && !(v is IList)) FillDefaults(v, depth + 1);
            }
        }
    }
}
