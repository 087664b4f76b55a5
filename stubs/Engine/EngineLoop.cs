// Stand-in for Unity's player loop: the lifecycle messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnGUI, OnDisable), coroutines, deferred destruction and scene loading. The host drives
// it through the few public members here (Frame, RegisterScene, PressKey, Reset).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done, endOfFrame;
        internal int frame;
        internal float resumeAt;
    }

    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static int deferDepth;
        static string pendingScene;

        /// <summary>Game time of one frame before the time scale, 1/60 s.</summary>
        public static float FrameLength = 1f / 60f;

        /// <summary>Set by Application.Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, System.Action builder) => scenes[name] = builder;

        /// <summary>The key counts as down during the next frame only.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        /// <summary>Ends every object, coroutine and timer, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pressed.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            GUI.labels.Clear();
            Advertisements.Advertisement.isInitialized = false;
            Social.Reset();
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame advances game time by exactly FrameLength times timeScale, whatever the
            // real time taken, while Unity measures it; at timeScale 0.5 a frame adds 1/120 s.
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down.Clear();
            Input.down.UnionWith(pressed);
            pressed.Clear();

            foreach (var b in behaviours.ToList())
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
            Each("Update");
            RunCoroutines(false);
            Each("LateUpdate");
            GUI.labels.Clear();
            Each("OnGUI");
            RunCoroutines(true);
            DestroyMarked();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (var g in objects.Where(o => o.transform.parent == null).ToList()) DestroyTree(g);
                using (DeferAwake()) scenes[scene]();
            }
        }

        internal static void LoadScene(string name) => pendingScene = name;

        static bool Live(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var b in behaviours.ToList())
            {
                if (Live(b) && b.started) Send(b, message);
            }
        }

        internal static object Send(Component c, string message)
        {
            MethodInfo method = null;
            for (var type = c.GetType(); method == null && type != null; type = type.BaseType)
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static System.IDisposable DeferAwake()
        {
            deferDepth++;
            return new Deferral();
        }

        sealed class Deferral : System.IDisposable
        {
            public void Dispose()
            {
                if (--deferDepth > 0) return;
                var list = deferred.ToList();
                deferred.Clear();
                foreach (var c in list.Where(c => !c.destroyed && c.gameObject.activeInHierarchy)) Wake(c);
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            if (deferDepth > 0) deferred.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (nowActive && deferDepth > 0) return;
            foreach (var c in g.components.ToList())
            {
                if (nowActive) Wake(c);
                else if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabled) Send(m, "OnDisable");
                    StopCoroutines(m);
                }
            }
            foreach (Transform child in g.transform)
            {
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (Object)owner)) c.done = true;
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
            catch (System.Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            // Any yielded value other than WaitForSeconds and WaitForEndOfFrame, a Coroutine
            // included, resumes on the next frame, while Unity waits for a yielded Coroutine to
            // finish.
            object current = c.routine.Current;
            c.frame = Time.frameCount;
            c.endOfFrame = current is WaitForEndOfFrame;
            c.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (c.done)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.endOfFrame != endOfFrame || (!endOfFrame && c.frame >= Time.frameCount)) continue;
                if (Time.time < c.resumeAt) continue;
                Step(c);
            }
        }

        static void DestroyMarked()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var o in list.Where(o => o))
                {
                    if (o is GameObject g) DestroyTree(g);
                    else if (o is Component c) DestroyComponent(c);
                    else o.destroyed = true;
                }
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Transform child in g.transform) DestroyTree(child.gameObject);
            foreach (var c in g.components.ToList()) DestroyComponent(c);
            g.transform.parent?.children.Remove(g.transform);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (Live(m)) Send(m, "OnDisable");
                StopCoroutines(m);
                behaviours.Remove(m);
            }
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            c.destroyed = true;
        }
    }
}
