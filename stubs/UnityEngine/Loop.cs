// Stand-in for the game engine (UnityEngine API, 4.x style): frame loop, clock, coroutines, messages, scene registry. No renderer, no device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine in place of a device: the host program calls Step (one frame of
    /// FrameSeconds on a simulated clock) and feeds input through the Set*/Tap/Drag/PressKey calls.
    /// </summary>
    public static class Host
    {
        private const double TimeEpsilon = 1E-6;
        private const int DefaultWidth = 960;
        private const int DefaultHeight = 640;

        private static float frameSeconds = 1f / 30f;
        private static string prefsPath;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly ReadOnlyCollection<GameObject> objectsView = sceneObjects.AsReadOnly();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static double gameTime;
        internal static double realTime;
        internal static float timeScale = 1f;
        internal static int frameCount;
        internal static bool inEndOfFrame;
        internal static string pendingLevel;
        internal static int levelsLoaded;
        internal static string loadedLevelName = "";

        internal static int screenWidth = DefaultWidth;
        internal static int screenHeight = DefaultHeight;
        internal static Vector2 mouseTopLeft;
        internal static bool mouseDown;
        private static bool mouseDownLastFrame;
        internal static Vector2 pressPointTopLeft;
        internal static bool mouseReleasedThisFrame;
        internal static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();

        /// <summary>Length of one frame in unscaled seconds (default 1/30).</summary>
        public static float FrameSeconds
        {
            get => frameSeconds;
            set
            {
                if (!(value > 0f))
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "FrameSeconds must be positive.");
                }
                frameSeconds = value;
            }
        }

        /// <summary>Every Debug.Log line and host log line, in order.</summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>What GUI calls drew during the last OnGUI pass.</summary>
        public static List<string> GuiLines { get; } = new List<string>();

        /// <summary>Exceptions thrown by game code the engine called (each also logged).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>The live scene game objects (assets excluded).</summary>
        public static IReadOnlyList<GameObject> Objects => objectsView;

        /// <summary>Called by Application.LoadLevel with the scene name, after the old scene is gone.</summary>
        public static Action<string> SceneBuilder { get; set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The PlayerPrefs file; setting it loads the file (empty prefs when it does not exist).</summary>
        public static string PrefsPath
        {
            get => prefsPath;
            set
            {
                prefsPath = value;
                PlayerPrefs.LoadFrom(value);
            }
        }

        /// <summary>Runs exactly one frame.</summary>
        public static void Step()
        {
            frameCount++;
            realTime += frameSeconds;
            gameTime += (double)frameSeconds * timeScale;

            mouseReleasedThisFrame = mouseDownLastFrame && !mouseDown;
            if (mouseDown && !mouseDownLastFrame)
            {
                pressPointTopLeft = mouseTopLeft;
            }
            mouseDownLastFrame = mouseDown;

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.started && b.enabled)
                {
                    b.started = true;
                    Call(b, "Start", Type.EmptyTypes, null);
                }
            }
            // These loops send only Start, Update and OnGUI, whereas Unity also sends LateUpdate
            // after Update each frame.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.enabled)
                {
                    Call(b, "Update", Type.EmptyTypes, null);
                }
            }

            Physics.CheckTriggers();
            ResumeCoroutines(false);

            GuiLines.Clear();
            // OnGUI runs once per frame here, while Unity calls it once per GUI event, which is at
            // least a layout pass and a repaint pass each frame.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.enabled)
                {
                    Call(b, "OnGUI", Type.EmptyTypes, null);
                }
            }

            inEndOfFrame = true;
            try
            {
                ResumeCoroutines(true);
            }
            finally
            {
                inEndOfFrame = false;
            }

            RunPendingDestroys();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(level);
            }
            keysThisFrame.Clear();
        }

        /// <summary>Steps frames until that much unscaled time has passed, or Quit was requested.</summary>
        public static void Run(float seconds)
        {
            double end = realTime + seconds;
            while (!QuitRequested && realTime + TimeEpsilon < end)
            {
                Step();
            }
        }

        public static void SetScreen(int width, int height)
        {
            screenWidth = width;
            screenHeight = height;
        }

        /// <summary>Mouse position in top-left screen coordinates.</summary>
        public static void SetMouse(float x, float yFromTop)
        {
            mouseTopLeft = new Vector2(x, yFromTop);
        }

        public static void SetMouseButton(bool down)
        {
            mouseDown = down;
        }

        /// <summary>Move, press, one frame, release, one frame.</summary>
        public static void Tap(float x, float yFromTop)
        {
            SetMouse(x, yFromTop);
            SetMouseButton(true);
            Step();
            SetMouseButton(false);
            Step();
        }

        /// <summary>Press at the first point, move to the second over six frames, release.</summary>
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            const int moves = 6;
            SetMouse(x1, y1);
            SetMouseButton(true);
            Step();
            for (int i = 1; i <= moves; i++)
            {
                float t = i / (float)moves;
                SetMouse(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
                Step();
            }
            SetMouseButton(false);
            Step();
        }

        /// <summary>The key reads as down (GetKeyDown) during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            keysThisFrame.Add(key);
        }

        /// <summary>
        /// Destroys every object at once without messages and puts clocks, input, screen, logs,
        /// pending loads and in-memory PlayerPrefs (reloaded from PrefsPath) back to the start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Physics.ClearTriggers();
            Resources.ClearCache();
            GUI.ResetSkin();

            gameTime = 0;
            realTime = 0;
            timeScale = 1f;
            frameCount = 0;
            inEndOfFrame = false;
            pendingLevel = null;
            levelsLoaded = 0;
            loadedLevelName = "";
            screenWidth = DefaultWidth;
            screenHeight = DefaultHeight;
            mouseTopLeft = new Vector2(0f, 0f);
            mouseDown = false;
            mouseDownLastFrame = false;
            mouseReleasedThisFrame = false;
            pressPointTopLeft = new Vector2(0f, 0f);
            keysThisFrame.Clear();
            AudioListener.volume = 1f;
            Random.seed = 0;

            Log.Clear();
            GuiLines.Clear();
            Errors.Clear();
            QuitRequested = false;
            SceneBuilder = null;
            PlayerPrefs.LoadFrom(prefsPath);
        }

        // ---- messages -------------------------------------------------------------------------

        /// <summary>
        /// The method of that name and parameter list (none or one) on the type or its bases, any
        /// visibility; the most derived declaration wins. Cached per type.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            if (parameters.Length > 1)
            {
                throw new ArgumentException("Messages take at most one parameter.");
            }
            (Type, string, Type) key = (type, name, parameters.Length == 0 ? null : parameters[0]);
            if (methodCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, parameters, null);
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls the message if the behaviour has it; false when it has none.</summary>
        internal static bool Call(MonoBehaviour b, string name, Type[] parameters, object[] args)
        {
            MethodInfo method = FindMethod(b.GetType(), name, parameters);
            if (method == null)
            {
                return false;
            }
            Invoke(b, method, args);
            return true;
        }

        private static void Invoke(MonoBehaviour b, MethodInfo method, object[] args)
        {
            try
            {
                object result = method.Invoke(b, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                ReportError(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken)
            {
                return;
            }
            b.awoken = true;
            Call(b, "Awake", Type.EmptyTypes, null);
        }

        /// <summary>Logs "Exception: ..." like the engine and keeps the exception in Errors.</summary>
        internal static void ReportError(Exception e)
        {
            Errors.Add(e);
            string where = "";
            StackFrame[] frames = new StackTrace(e, false).GetFrames();
            if (frames != null)
            {
                MethodBase first = null;
                foreach (StackFrame frame in frames)
                {
                    MethodBase m = frame.GetMethod();
                    if (m == null || m.DeclaringType == null)
                    {
                        continue;
                    }
                    first = first ?? m;
                    Assembly a = m.DeclaringType.Assembly;
                    if (a != typeof(object).Assembly && a != typeof(Host).Assembly)
                    {
                        first = m;
                        break;
                    }
                }
                if (first != null)
                {
                    where = " (at " + first.DeclaringType.Name + "." + first.Name + ")";
                }
            }
            Log.Add("Exception: " + e.GetType().Name + ": " + e.Message + where);
        }

        // ---- coroutines -----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StartCoroutine needs a routine.");
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                ReportError(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                // A routine waiting on this one (yield return StartCoroutine(...)) goes on now.
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (!waiting.done && waiting.kind == Coroutine.WaitKind.Nested && ReferenceEquals(waiting.nested, co)
                        && !waiting.owner.destroyed)
                    {
                        Advance(waiting);
                    }
                }
                return;
            }
            object yielded = co.routine.Current;
            co.nested = null;
            if (yielded is WaitForSeconds wait)
            {
                co.kind = Coroutine.WaitKind.Seconds;
                co.readyTime = gameTime + wait.seconds;
                co.readyFrame = frameCount + 1;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.kind = Coroutine.WaitKind.EndOfFrame;
                co.readyFrame = inEndOfFrame ? frameCount + 1 : frameCount;
            }
            else if (yielded is Coroutine nested && !nested.done)
            {
                co.kind = Coroutine.WaitKind.Nested;
                co.nested = nested;
            }
            else
            {
                co.kind = Coroutine.WaitKind.NextFrame;
                co.readyFrame = frameCount + 1;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed)
                {
                    co.done = true;
                    continue;
                }
                bool ready;
                switch (co.kind)
                {
                    case Coroutine.WaitKind.EndOfFrame:
                        ready = endOfFrame && frameCount >= co.readyFrame;
                        break;
                    case Coroutine.WaitKind.Seconds:
                        ready = !endOfFrame && frameCount >= co.readyFrame && timeScale > 0f
                            && gameTime + TimeEpsilon >= co.readyTime;
                        break;
                    case Coroutine.WaitKind.Nested:
                        ready = !endOfFrame && co.nested.done;
                        break;
                    default:
                        ready = !endOfFrame && frameCount >= co.readyFrame;
                        break;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy, clone, find -------------------------------------------------------------

        internal static void QueueDestroy(Object obj, double atGameTime)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, atGameTime));
        }

        private static void RunPendingDestroys()
        {
            // OnDestroy may queue more destroys for this frame: go on until none is due.
            bool any = true;
            while (any)
            {
                any = false;
                foreach (KeyValuePair<Object, double> entry in pendingDestroys.ToArray())
                {
                    if (entry.Value < 0 || gameTime + TimeEpsilon >= entry.Value)
                    {
                        pendingDestroys.Remove(entry);
                        DestroyNow(entry.Key);
                        any = true;
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            return all;
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, into);
            }
        }

        /// <summary>Destroys now: OnDestroy on each behaviour, then the object (and children) is gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b && !b.destroyed && b.awoken)
                        {
                            Call(b, "OnDestroy", Type.EmptyTypes, null);
                        }
                    }
                }
                go.transform.parent = null;
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                }
                sceneObjects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    Debug.Log("Can't destroy Transform component of '" + component.name + "'.");
                    return;
                }
                if (component is MonoBehaviour b && b.awoken)
                {
                    Call(b, "OnDestroy", Type.EmptyTypes, null);
                }
                component.destroyed = true;
                if (!ReferenceEquals(component.owner, null))
                {
                    component.owner.components.Remove(component);
                }
                behaviours.RemoveAll(x => x.destroyed);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Live scene objects and their components that are of the type, in scene order.</summary>
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject;
            if (original is Component component)
            {
                sourceObject = component.owner;
            }
            if (sourceObject == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + " (Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = BuildClone(sourceObject, map);
            root.name = sourceObject.name + " (Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    Component to = (Component)pair.Value;
                    to.CopyFrom(from);
                    CopyScriptFields(from, to, map);
                }
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                root.transform.rotation = rotation.Value;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is MonoBehaviour b && !b.destroyed)
                {
                    Awake(b);
                }
            }
            return original is Component ? map[original] : root;
        }

        private static GameObject BuildClone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                map[c] = c is Transform ? clone.transform : clone.Attach(c.GetType(), false);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = BuildClone(child.gameObject, map);
                childClone.transform.parent = clone.transform;
            }
            return clone;
        }

        /// <summary>Copies the game script's own fields; references into the copied hierarchy follow the clone.</summary>
        private static void CopyScriptFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    // Every field of the script's own classes is copied here, private and
                    // non-serialized ones included, whereas Unity's Instantiate copies only
                    // serialized fields.
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType
                && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        // ---- level loading --------------------------------------------------------------------

        private static void LoadLevelNow(string name)
        {
            levelsLoaded++;
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && !go.keepOnLoad && ReferenceEquals(go.transform.parent, null))
                {
                    DestroyNow(go);
                }
            }
            List<MonoBehaviour> survivors = new List<MonoBehaviour>(behaviours);
            loadedLevelName = name;
            if (SceneBuilder != null)
            {
                try
                {
                    SceneBuilder(name);
                }
                catch (Exception e)
                {
                    ReportError(e);
                }
            }
            Log.Add("LoadLevel " + name);
            // OnLevelWasLoaded gets a running count of loads here, while Unity passes the build
            // index of the loaded scene.
            object[] args = { levelsLoaded };
            foreach (MonoBehaviour b in survivors)
            {
                if (!b.destroyed)
                {
                    Call(b, "OnLevelWasLoaded", new[] { typeof(int) }, args);
                }
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed)
                {
                    Call(b, "OnApplicationQuit", Type.EmptyTypes, null);
                }
            }
            PlayerPrefs.Save();
            QuitRequested = true;
            Log.Add("Quit");
        }
    }

    /// <summary>
    /// All values here come from the simulated clock that Host.Step advances by FrameSeconds. So
    /// unlike Unity, deltaTime is fixed and realtimeSinceStartup does not follow the wall clock.
    /// </summary>
    public static class Time
    {
        /// <summary>Scaled game time in seconds.</summary>
        public static float time => (float)Host.gameTime;

        public static float deltaTime => Host.FrameSeconds * Host.timeScale;

        /// <summary>Unscaled time since start in seconds.</summary>
        public static float realtimeSinceStartup => (float)Host.realTime;

        public static float timeScale
        {
            get => Host.timeScale;
            set => Host.timeScale = value < 0f ? 0f : value;
        }

        public static int frameCount => Host.frameCount;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Nested
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal WaitKind kind;
        internal int readyFrame;
        internal double readyTime;
        internal Coroutine nested;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
