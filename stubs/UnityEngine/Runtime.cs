// Engine stand-in: the player loop (messages, coroutines, destroy at the end of the frame) and the
// serializer's part (RequireComponent, never-null serialized fields, Instantiate's deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.Root == routine) Runtime.Stop(c);
        }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) Runtime.Stop(c); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal bool done;
        internal float resumeAt;
        internal object waitFor;
        internal int steppedFrame;
    }

    internal static class Runtime
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> delayed = new List<KeyValuePair<float, Object>>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> enabledCalled = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static int building;
        static readonly List<GameObject> builtObjects = new List<GameObject>();
        internal static int frame;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building > 0) builtObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.IsPrefab) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabledValue)) yield return c;
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.IsPrefab) foreach (Component c in go.components) { c.destroyed = true; go.destroyed = true; }
            objects.Clear(); running.Clear(); toDestroy.Clear(); delayed.Clear();
            awoken.Clear(); enabledCalled.Clear(); started.Clear(); builtObjects.Clear();
            building = 0;
        }

        // Messages ---------------------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> cache;
            if (!methods.TryGetValue(type, out cache)) methods[type] = cache = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (cache.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            cache[name] = found;
            return found;
        }

        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            Invoke(c, m, arg);
        }

        static void Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                object result = m.Invoke(c, args);
                // Any message whose method returns IEnumerator starts a coroutine here, Awake and
                // Update included, while Unity does not run Awake or Update as coroutines.
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }

        internal static bool SendMessage(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), name);
                if (m == null) continue;
                any = true;
                Invoke(c, m, arg);
            }
            return any;
        }

        // Components -------------------------------------------------------------------------
        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            Serializer.FillDefaults(c);
            go.components.Add(c);
            if (!go.IsPrefab && !builtObjects.Contains(go) && go.activeInHierarchy) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (awoken.Add(c)) Call(c, "Awake");
            if (!c.destroyed && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledValue) && enabledCalled.Add(c)) Call(c, "OnEnable");
        }

        static void Sleep(Component c)
        {
            if (enabledCalled.Remove(c)) Call(c, "OnDisable");
        }

        internal static void WakeHierarchy(GameObject root)
        {
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray()) Wake(c);
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.IsPrefab || builtObjects.Contains(go.transform.root.gameObject) && building > 0) return;
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (active)
                {
                    if (!t.gameObject.activeInHierarchy) continue;
                    foreach (Component c in t.gameObject.components.ToArray()) Wake(c);
                }
                else
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        Sleep(c);
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.owner == null || b.owner.IsPrefab || !b.owner.activeInHierarchy || !awoken.Contains(b)) return;
            if (b.enabledValue) { if (enabledCalled.Add(b)) Call(b, "OnEnable"); }
            else Sleep(b);
        }

        internal static void BeginBuild() { building++; }
        internal static void EndBuild()
        {
            if (--building > 0) return;
            GameObject[] built = builtObjects.ToArray();
            builtObjects.Clear();
            foreach (GameObject go in built)
            {
                if (go.destroyed || go.IsPrefab || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) Wake(c);
            }
        }

        // Destroy ----------------------------------------------------------------------------
        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0) delayed.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Destroying a Transform does nothing here and gives no message, while Unity logs an error
        /// that a Transform cannot be destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (Transform t in go.transform.SelfAndDescendants())
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (awoken.Remove(c)) Call(c, "OnDestroy");
                        c.destroyed = true;
                        Forget(c);
                    }
                    t.gameObject.destroyed = true;
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                Sleep(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (awoken.Remove(c)) Call(c, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
                Forget(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            enabledCalled.Remove(c);
            started.Remove(c);
            if (c is MonoBehaviour mb) foreach (Coroutine co in mb.coroutines.ToArray()) Stop(co);
        }

        internal static void EndOfFrame()
        {
            for (int i = delayed.Count - 1; i >= 0; i--)
            {
                if (delayed[i].Key <= Time.time)
                {
                    Object o = delayed[i].Value;
                    delayed.RemoveAt(i);
                    if (!toDestroy.Contains(o)) toDestroy.Add(o);
                }
            }
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            objects.RemoveAll(go => go.destroyed);
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.IsPrefab || go.transform.parentTransform != null || go.keepOnLoad) continue;
                DestroyNow(go);
            }
            objects.RemoveAll(go => go.destroyed);
        }

        // Loop -------------------------------------------------------------------------------
        static List<Component> Behaviours()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.IsPrefab) continue;
                foreach (Component c in go.components)
                    if (!c.destroyed && (!(c is Behaviour b) || b.enabledValue) && awoken.Contains(c)) list.Add(c);
            }
            return list;
        }

        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in Behaviours())
                    if (!c.destroyed && c.owner.activeInHierarchy && started.Add(c)) { any = true; Call(c, "Start"); }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (Component c in Behaviours())
                if (!c.destroyed && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledValue) && started.Contains(c)) Call(c, message);
        }

        // Coroutines -------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, Root = routine };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            running.Remove(co);
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = frame;
            co.waitFor = null;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else co.resumeAt = 0;
                co.waitFor = y;
                return;
            }
            if (!co.done) Stop(co);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            // Any other yielded value, null included, resumes on the next ResumeCoroutines call.
            // Unity's WaitForEndOfFrame and WaitForFixedUpdate resume at the end of the frame or
            // after a physics step instead.
            return true;
        }

        internal static void ResumeCoroutines()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.steppedFrame == frame) continue;
                if (Ready(co)) Step(co);
            }
        }
    }

    // Serialization rules: which fields Unity keeps, never-null defaults, and Instantiate's copy.
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool EngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (EngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        static bool SerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t));
        }

        static object New(Type t)
        {
            return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool ListType(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            IEnumerable<FieldInfo> fields = target is Component ? SerializedFields(target.GetType()) : PlainFields(target.GetType());
            foreach (FieldInfo f in fields)
            {
                if (f.GetValue(target) != null || EngineType(f.DeclaringType) && target is Component) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (ListType(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (SerializableClass(t))
                {
                    object v = New(t);
                    FillDefaults(v, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }

        static IEnumerable<FieldInfo> PlainFields(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
        }

        internal static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && !HasReferences(t)) return value;
            // Delegate fields are copied here and retargeted to the cloned objects found in map.
            // Unity does not serialize delegates, so a Unity clone keeps the field's initial value
            // instead.
            if (value is Delegate d) return CopyDelegate(d, map);
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), map, depth), i);
                return dst;
            }
            if (ListType(t))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src) dst.Add(Copy(item, map, depth));
                return dst;
            }
            if (depth > 7) return null;
            if (value is Events.UnityEventBase ev) return ev.CopyWith(x => (Delegate)Copy(x, map, depth));
            if (SerializableClass(t) || t.IsValueType)
            {
                object dst = t.IsValueType ? value : New(t);
                foreach (FieldInfo f in PlainFields(t)) f.SetValue(dst, Copy(f.GetValue(value), map, depth + 1));
                return dst;
            }
            // A field of a type none of the cases above handles comes out null in the clone, and
            // FillDefaults leaves it null. Unity does not serialize such a field, so its clone
            // keeps what the new component's field initializer set.
            return null;
        }

        static bool HasReferences(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) { if (!f.FieldType.IsValueType || HasReferences(f.FieldType)) return true; }
            return false;
        }

        static Delegate CopyDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                Object target = single.Target as Object;
                Object mapped;
                Delegate copy = target != null && map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(single.GetType(), mapped, single.Method) : single;
                result = Delegate.Combine(result, copy);
            }
            return result;
        }

        internal static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, 0));
            if (src is Behaviour sb) ((Behaviour)dst).enabledValue = sb.enabledValue;
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Copies every field, serialized or not. Unity's Instantiate of an object that is
                // neither a GameObject nor a Component copies only serialized fields.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (FieldInfo f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.DeclaringType != typeof(Object)) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Serializer.CopyComponent(p.Key, p.Value, map);
                Serializer.FillDefaults(p.Value);
            }
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, !placed ? false : true);
            if (placed) { rt.position = position; rt.rotation = rotation; }
            else if (parent == null) { rt.localPosition = source.transform.position; rt.localRotation = source.transform.rotation; }
            foreach (Transform t in rt.SelfAndDescendants()) Runtime.Register(t.gameObject);
            if (Runtime.building == 0) Runtime.WakeHierarchy(root);
            Object result;
            map.TryGetValue(original, out result);
            return result;
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = dst;
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject cc = CloneObject(child.gameObject, map, pairs);
                cc.transform.parentTransform = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }
    }
}
