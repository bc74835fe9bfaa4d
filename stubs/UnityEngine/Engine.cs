// Stand-in for the Unity engine: the runtime. Engine is the host's handle on it (scenes, frames, input);
// Time, Input, Application, Screen, Debug and Resources are the engine statics the scripts read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

[assembly: UnityEngine.StandIn]

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> allObjects = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static List<string> sceneOrder = new List<string>();
        private static string pendingLevel;
        private static List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        private static float fixedAccumulator;
        internal static bool inFixedUpdate;

        /** Called once a frame after Update, for stand-ins that run on their own (GUI animations). */
        public static event Action Frames;

        /** Set by Application.Quit: the run ends with the frame, and later frames do nothing. */
        public static bool QuitRequested { get; internal set; }

        /** Starts afresh: no objects, no scenes, time at zero. */
        public static void Reset()
        {
            foreach (GameObject go in allObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            allObjects = new List<GameObject>();
            pendingDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            pendingLevel = null;
            pendingLoads.Clear();
            fixedAccumulator = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Clear();
            Application.loadedLevelName = "";
            Screen.fullScreen = false;
            QualitySettings.currentLevel = QualityLevel.Good;
            AudioListener.volume = 1;
            Physics.touching.Clear();
            Random.seed = 0;
        }

        /** Ends the run as the engine does on quit: OnApplicationQuit, then every object is destroyed. */
        public static void Shutdown()
        {
            foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationQuit");
            DestroyAll(SceneObjects().Where(g => g.transform.parent == null).ToArray());
        }

        /** Registers the builder that creates a scene's objects when the game loads it by name. */
        public static void RegisterScene(string name, Action builder)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = builder;
        }

        /** Marks an object as a prefab: it stays outside the scene and only its copies run. */
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        internal static bool building;

        /** Runs a builder as a scene load does: Awake and OnEnable come once all its objects and fields are set. */
        public static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (GameObject go in allObjects.Where(g => g.Live).ToArray())
                foreach (Component c in go.components.ToArray()) if (go.Live) Wake(c);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return allObjects.Where(g => g.InScene).ToArray();
        }

        internal static void RequestLevel(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            pendingLevel = name;
        }
        internal static bool LevelPending { get { return pendingLevel != null; } }
        internal static void RequestLevelAsync(string name, AsyncOperation op)
        {
            RequestLevel(name);
            pendingLoads.Add(op);
        }

        private static void LoadPendingLevel()
        {
            // The level still loads while the old scene is torn down: isLoadingLevel holds in its OnDisable.
            string name = pendingLevel;
            DestroyAll(SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray());
            pendingLevel = null;
            Application.loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            Build(scenes[name]);
            int index = sceneOrder.IndexOf(name);
            foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnLevelWasLoaded", index);
            foreach (AsyncOperation op in pendingLoads) op.done = true;
            pendingLoads.Clear();
        }

        /** Runs one frame of dt seconds of real time (scaled by Time.timeScale for game time). */
        public static void Frame(float dt = 1f / 30f)
        {
            if (QuitRequested) return;
            if (LevelPending && Time.frameCount == 0) LoadPendingLevel();
            Time.frameCount++;
            StartNew();
            Time.realtime += dt;
            Time.frameDelta = dt * Time.timeScale;
            Time.time += Time.frameDelta;
            fixedAccumulator += Time.frameDelta;
            int steps = 0;
            // At most 20 FixedUpdate steps run in one frame, and any time left over stays in the
            // accumulator for later frames; Unity bounds this catch-up instead by clamping the
            // frame's time to Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime && steps++ < 20)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedUpdate = true;
                foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                inFixedUpdate = false;
            }
            StartNew();
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => b.started)) Call(b, "Update");
            RunCoroutines(false);
            if (Frames != null) Frames();
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => b.started)) Call(b, "LateUpdate");
            Camera.CheckVisibility();
            RunCoroutines(true);
            foreach (Object o in pendingDestroy.Where(o => o.destroyAt <= Time.time).ToArray())
            {
                pendingDestroy.Remove(o);
                DestroyNow(o);
            }
            Input.EndFrame();
            if (LevelPending && !QuitRequested) LoadPendingLevel();
            if (QuitRequested) Shutdown();
        }

        /** Start comes before a behaviour's first FixedUpdate or Update. */
        private static void StartNew()
        {
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return allObjects.Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.awoken && !b.destroyed).ToArray();
        }

        // ---- lifecycle ----

        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken || c.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.Live) Call(b, "OnEnable");
        }

        /** Sends Awake/OnEnable or OnDisable to a hierarchy whose live state changed. */
        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            if (building) return;
            bool live = go.Live;
            if (live == wasLive) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
            {
                if (!t.gameObject.ActiveInHierarchy) continue;
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToArray())
                {
                    if (live) { if (!b.awoken) Wake(b); else if (b.enabled) Call(b, "OnEnable"); }
                    else if (b.awoken && b.enabled) { Call(b, "OnDisable"); StopCoroutines(b); }
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null) { DestroyAll(new[] { go }); return; }
            Component c = (Component)o;
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken)
            {
                if (c.gameObject.Live && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            StopCoroutines(c);
            c.gameObject.components.Remove(c);
        }

        /** Destroys hierarchies as Unity does: every OnDisable, then every OnDestroy, then the objects go. */
        private static void DestroyAll(IEnumerable<GameObject> roots)
        {
            GameObject[] all = roots.Where(g => !g.destroyed).SelectMany(g => g.transform.SelfAndDescendants()).Select(t => t.gameObject).ToArray();
            Behaviour[] behaviours = all.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awoken).ToArray();
            foreach (Behaviour b in behaviours.Where(b => b.enabled && b.gameObject.Live).ToArray()) Call(b, "OnDisable");
            foreach (Behaviour b in behaviours) Call(b, "OnDestroy");
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) { c.destroyed = true; StopCoroutines(c); }
                g.destroyed = true;
                if (g.transform.parent != null && !g.transform.parent.gameObject.destroyed) g.transform.parent.children.Remove(g.transform);
                allObjects.Remove(g);
            }
        }

        // ---- messages ----

        private static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methodCache[key] = found;
            return found;
        }

        /** Calls a message method by name if the component has it; starts it as a coroutine where it is one. */
        internal static bool Call(Component target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on.
                Debug.LogError(e.InnerException);
                return true;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, routine);
            return true;
        }

        internal static bool Deliver(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed) received |= Call(b, name, arg);
            return received;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void StopCoroutines(Component owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                // As in Unity, an exception ends the coroutine and is logged.
                Debug.LogError(e);
                more = false;
            }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            WaitForSeconds w = c.wait as WaitForSeconds;
            if (w != null) c.resumeTime = Time.time + w.seconds;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.Live) { coroutines.Remove(c); continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                object w = c.wait;
                bool ready;
                if (w is WaitForSeconds) ready = Time.time >= c.resumeTime;
                else if (w is WaitForEndOfFrame) ready = true;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else if (w is WWW) ready = c.frame < Time.frameCount && ((WWW)w).WaitDone();
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else ready = c.frame < Time.frameCount;
                if (ready) Step(c);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            Quaternion r = rotation ?? source.transform.rotation;
            copy.transform.localRotation = r.x == 0 && r.y == 0 && r.z == 0 && r.w == 0 ? Quaternion.identity : r;
            copy.transform.localScale = source.transform.localScale;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Transform) continue;
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            if (copy.Live)
                foreach (Transform t in copy.transform.SelfAndDescendants().Where(t => t.gameObject.Live).ToArray())
                    foreach (Component c in t.gameObject.components.ToArray()) Wake(c);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.Attach(copy.transform);
            }
            return copy;
        }

        private static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        /** The game's scripts copy their serialized fields; the stand-ins' own types copy all their state. */
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly.GetCustomAttributes(typeof(StandInAttribute), false).Length > 0;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (stub ? !f.IsInitOnly : Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            Object uo = value as Object;
            if (uo != null) { Object mapped; return map.TryGetValue(uo, out mapped) ? mapped : uo; }
            Array array = value as Array;
            if (array != null)
            {
                Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map), i);
                return a;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) l.Add(CopyValue(item, map));
                return l;
            }
            if (value.GetType().IsValueType || !value.GetType().IsSerializable || value is Delegate) return value;
            object copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    /** Marks an assembly as a stand-in: Instantiate copies all the state of its components. */
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class StandInAttribute : Attribute { }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
    }

    public static class Time
    {
        internal static float realtime, frameDelta, levelLoadTime;
        private static float fixedStep = 0.02f;
        internal static void Reset()
        {
            realtime = frameDelta = levelLoadTime = time = 0;
            frameCount = 0;
            timeScale = 1;
            fixedStep = 0.02f;
        }
        /// <summary>
        /// Inside FixedUpdate this still gives the whole frame's time, the same for every step,
        /// whereas Unity returns Time.fixedTime there, which moves on by one fixed step for each
        /// call.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get { return Engine.inFixedUpdate ? fixedStep : frameDelta; } }
        public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// This clock only moves by the dt passed to Frame, so a slow or stalled host does not
        /// advance it; Unity measures it from the real clock since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return realtime; } }
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
    }

    public enum KeyCode { None, Escape, F1, F2, F3, F4, F5, F6, F7, F8, F9 }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    /** Input is state the host sets for the next frame; down and up flags last one frame. */
    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static bool[] mouseDown = new bool[3], mouseUp = new bool[3], mouseHeld = new bool[3];
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear();
            mouseDown = new bool[3]; mouseUp = new bool[3]; mouseHeld = new bool[3];
            mousePosition = Vector3.zero;
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); axes.Clear();
            mouseDown = new bool[3]; mouseUp = new bool[3];
        }

        /** Host: a key goes down (held until released) for the next frame. */
        public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }
        public static void ReleaseKey(KeyCode key) { held.Remove(key); up.Add(key); }
        public static void PressMouse(int button) { mouseHeld[button] = true; mouseDown[button] = true; }
        public static void ReleaseMouse(int button) { mouseHeld[button] = false; mouseUp[button] = true; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static bool anyKey { get { return held.Count > 0 || mouseHeld.Any(b => b); } }
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// No touches ever occur here: touchCount is 0 and touches is empty, whereas Unity reports
        /// the screen's touches on touch devices.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        /// <summary>
        /// An axis the host has not set for the current frame reads 0, because EndFrame clears them
        /// all; Unity throws an ArgumentException for an axis name that is not defined in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
    }

    public static class Application
    {
        /// <summary>
        /// Always false here, unlike Unity, where it is true while the game runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isLoadingLevel { get { return Engine.LevelPending; } }
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) { Engine.RequestLevel(name); }
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLevelAsync(levelName, op);
            return op;
        }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1024 by 768 in this stub; Unity reports the real window or display
        /// size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static bool fullScreen { get; set; }
        /// <summary>
        /// lockCursor and showCursor only store the value here; in Unity they also lock or hide the
        /// real cursor.
        /// </summary>
        public static bool lockCursor { get; set; }
        public static bool showCursor { get; set; }
    }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

    public static class QualitySettings
    {
        /// <summary>
        /// Setting the level only stores it here; in Unity it also switches the rendering settings.
        /// </summary>
        public static QualityLevel currentLevel { get; set; }
    }

    public static class Debug
    {
        /** Every message logged, for the host and tests to read; LogToConsole also prints them. */
        public static readonly List<string> Messages = new List<string>();
        public static bool LogToConsole = true;
        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        private static void Write(string kind, object message)
        {
            string line = kind + message;
            Messages.Add(line);
            if (LogToConsole) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("[log] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        /// <summary>
        /// Both DrawLine overloads draw nothing here, where Unity shows the line in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    /** Editor drawing; the player draws no gizmos. */
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /** Loads from the Resources folder copied next to the program (src/Resources). */
    public static class Resources
    {
        internal static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, null); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type type = systemTypeInstance ?? (ext == ".png" || ext == ".jpg" ? typeof(Texture2D) : ext == ".ogv" || ext == ".mov" ? typeof(MovieTexture) : typeof(TextAsset));
            Object loaded;
            // No image or movie data is read: a texture comes back 0 by 0 and a movie texture
            // empty, where Unity loads the asset's contents; any requested type other than
            // TextAsset, MovieTexture or a Texture gives null.
            if (type == typeof(TextAsset)) loaded = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(MovieTexture)) loaded = new MovieTexture();
            else if (typeof(Texture).IsAssignableFrom(type)) loaded = new Texture2D(0, 0);
            else return null;
            loaded.name = Path.GetFileName(path);
            return loaded;
        }
    }
}
