// Stand-in for the Unity player: keeps the live objects, wakes and runs their behaviours frame by
// frame (Awake, OnEnable, Start, Update, coroutines, OnGUI), clones hierarchies, destroys objects at
// the end of the frame, calling OnDestroy, and loads scenes through the builder that the start
// program hands it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;

        internal static int frame;
        internal static double time;

        /// <summary>Builds the named scene's objects; set by the start program.</summary>
        public static Action<string> sceneBuilder;
        public static string activeScene;
        public static bool quit;

        /// <summary>A prefab: an object outside the scene whose behaviours never run; clones of it do.</summary>
        public static GameObject Asset(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static void LoadScene(string name) { pendingScene = name; }

        /// <summary>Runs one frame of the game.</summary>
        public static void Step()
        {
            frame++;
            time += Time.deltaTime;
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
                if (Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Only Start, Update and OnGUI run here. LateUpdate and FixedUpdate, which Unity calls
            // every frame, are never called.
            foreach (MonoBehaviour b in live)
                if (Runs(b) && b.started)
                    Call(b, "Update");
            foreach (GameObject go in SceneObjects())
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                    source.Tick(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours())
                foreach (Coroutine co in b.coroutines.ToList())
                    co.Step();
            // OnGUI is called once per frame here. Unity calls it once per GUI event, which is
            // usually at least twice a frame (layout and repaint).
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b) && b.started)
                    Call(b, "OnGUI");
            EndOfFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quit; i++)
                Step();
        }

        public static void Seconds(float seconds) { Frames((int)Math.Round(seconds / Time.deltaTime)); }

        /// <summary>Destroys every object and puts the engine's state back as at start, for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            activeScene = null;
            quit = false;
            frame = 0;
            time = 0;
            Input.Reset();
            Random.InitState(0);
            PlayerPrefs.Reload();
            Debug.logs.Clear();
            AudioCenter.played.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        }

        static void EndOfFrame()
        {
            Input.EndFrame();
            foreach (KeyValuePair<Object, double> due in destroyQueue.Where(d => d.Value <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(due);
                DestroyNow(due.Key);
            }
            if (pendingScene == null)
                return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                DestroyNow(go);
            activeScene = name;
            sceneBuilder(name);
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().Where(b => b.awoken)).ToList();
        }

        public static List<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.IsAsset).ToList();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            methods[key] = found;
            return found;
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length > 0)
                return;
            try
            {
                // The return value is dropped, so a message written as an IEnumerator, such as
                // Start, never runs its body here. Unity runs an IEnumerator Start as a coroutine.
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Component NewComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            FillSerialized(c, 0);
            go.components.Add(c);
            return c;
        }

        internal static void WakeComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
                Call(b, "OnEnable");
        }

        internal static void Wake(GameObject go)
        {
            if (go.IsAsset)
                return;
            foreach (Component c in go.components.ToList())
                if (go.activeInHierarchy)
                    WakeComponent(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeInHierarchy)
                    Wake(child.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
                b.StopAllCoroutines();
            foreach (Transform child in go.transform.children.ToList())
                Sleep(child.gameObject);
        }

        // Unity's serializer leaves no serialized list, array, string or [Serializable] class null.
        static void FillSerialized(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Player).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField));
                    if (!serialized || f.GetValue(target) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(target, string.Empty);
                    else if (ft.IsArray)
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft)
                             && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < 6)
                    {
                        object value = Activator.CreateInstance(ft);
                        FillSerialized(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
                destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                // Only coroutines are stopped before OnDestroy here. Unity also calls OnDisable on
                // each enabled, active behaviour that is being destroyed.
                Sleep(go);
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && b.awoken)
                        Call(b, "OnDestroy");
                    c.destroyed = true;
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                (c as MonoBehaviour)?.StopAllCoroutines();
                // A component destroyed on its own gets neither OnDisable nor OnDestroy here.
                // Unity calls both on a MonoBehaviour that has woken.
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // Instantiate: copies the hierarchy; references to the original's own objects point at the copies.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            if (parent != null)
                copy.transform.SetParent(parent, worldPositionStays);
            if (copy.activeInHierarchy)
                Wake(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                if (t != typeof(MonoBehaviour))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is UnityEventBase e)
                return e.Remapped(map);
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a [Serializable] class, is shared with
            // the original here. Unity's Instantiate gives the clone its own copy of such
            // serialized values.
            return value;
        }
    }
}
