// Stands in for Unity's player loop: scenes, the lifecycle calls, coroutines, cloning and the frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Behaviour> Behaviours = new List<Behaviour>();
        static List<Coroutine> _coroutines = new List<Coroutine>();
        static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static string _pendingScene;

        /// <summary>True while a scene or a clone is put together: nothing wakes until it is whole.</summary>
        internal static bool Building;

        public static IEnumerable<GameObject> AllObjects => Objects.ToArray();

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        internal static void RequestScene(string name)
        {
            if (_scenes.ContainsKey(name))
                _pendingScene = name;
            else
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not one of the registered scenes");
        }

        /// <summary>Destroys what DontDestroyOnLoad did not keep, builds the scene, then wakes its active objects.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep)
                    go.DestroyNow();
            }
            int first = Objects.Count;
            Building = true;
            _scenes[name]();
            Building = false;
            foreach (GameObject go in Objects.Skip(first).ToArray())
            {
                if (go.transform.parent == null && go.activeSelf)
                    go.Activate(true);
            }
        }

        /// <summary>Runs one frame: Start, physics, Update, coroutines, OnGUI, then a requested scene load.</summary>
        public static void Frame(float seconds)
        {
            Time.Advance(seconds);
            Behaviours.RemoveAll(b => b.destroyed);
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (b.Call("Start") is IEnumerator routine)
                        ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
            Physics2D.Simulate(Time.deltaTime);
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                    b.Call("Update");
            }
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c.done && c.frame < Time.frameCount && c.ready())
                    Step(c);
            }
            _coroutines.RemoveAll(c => c.done);
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                    b.Call("OnGUI");
            }
            Input.EndFrame();
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Runs frames of the given length until the given time has passed.</summary>
        public static void Run(float seconds, float frame = 1 / 30f)
        {
            for (float t = 0; t < seconds - 0.0001f; t += frame)
                Frame(frame);
        }

        /// <summary>Destroys every object, kept ones too, as Unity does when the player quits.</summary>
        public static void Shutdown()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null)
                    go.DestroyNow();
            }
        }

        internal static object Call(Behaviour target, string name, object[] args)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                _methods[(type, name)] = method;
            }
            if (method == null || method.GetParameters().Length != args.Length)
                return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines)
            {
                if (c.owner == (object)owner)
                    c.done = true;
            }
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            c.frame = Time.frameCount;
            switch (c.routine.Current)
            {
                case WaitForSeconds wait:
                    float until = Time.time + wait.seconds;
                    c.ready = () => Time.time >= until;
                    break;
                case Coroutine inner:
                    c.ready = () => inner.done;
                    break;
                case IEnumerator nested:
                    Coroutine child = StartCoroutine(c.owner, nested);
                    c.ready = () => child == null || child.done;
                    break;
                case WWW www:
                    c.ready = () => www.isDone;
                    break;
                default:
                    c.ready = () => true;
                    break;
            }
        }

        /// <summary>
        /// Copies an object's tree. Serialized fields are copied, and references to parts of the
        /// original tree point at the copy's own parts.
        /// </summary>
        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool building = Building;
            Building = true;
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c)
                    CopyFields(c, (Component)pair.Value, map);
            }
            Building = building;
            copy.name = source.name + "(Clone)";
            place?.Invoke(copy.transform);
            if (!building && copy.activeInHierarchy)
                copy.Activate(true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { activeFlag = source.activeSelf };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                map[c] = c is RectTransform ? copy.AddComponent<RectTransform>()
                    : c is Transform ? copy.transform
                    : copy.AddComponent(c.GetType());
            }
            copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(engine || f.IsPublic) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
                return mapped;
            if (value is Array array && !array.GetType().GetElementType().IsValueType)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
