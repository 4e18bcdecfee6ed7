// Plain stand-in for the engine (UnityEngine): the host's handle — objects, levels, templates and the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // Everything alive, in creation order.
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();

        static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> s_Templates = new Dictionary<string, Object>();
        static string s_PendingLevel;
        static readonly List<string> s_PendingAdditive = new List<string>();
        static readonly List<AsyncOperation> s_PendingLoads = new List<AsyncOperation>();
        static int s_BuildDepth;
        static readonly List<Component> s_Unwoken = new List<Component>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();

        static partial void BeginInputFrame();
        static partial void StepPhysics();
        static partial void PollNetwork();
        static partial void BeginGUIPass();
        static partial void EndGUIPass();
        static partial void ResetIo();
        static partial void ResetPhysics();
        static partial void ResetNetwork();

        public static string LevelName { get; private set; } = "";

        // Root objects of the level (not templates), in creation order.
        public static IList<GameObject> Roots
        {
            get
            {
                var roots = new List<GameObject>();
                foreach (GameObject g in s_GameObjects)
                    if (Object.IsAlive(g) && !g.m_Template && (object)g.transform.parent == null)
                        roots.Add(g);
                return roots;
            }
        }

        // Every component (all kinds) not destroyed and not in a template, in creation order;
        // components of inactive objects are included (check gameObject.active).
        public static IList<Component> LiveBehaviours
        {
            get
            {
                var live = new List<Component>();
                foreach (Component c in s_Components)
                    if (Object.IsAlive(c) && !c.gameObject.m_Template)
                        live.Add(c);
                return live;
            }
        }

        public static void RegisterLevel(string name, Action build)
        {
            s_Levels[name] = build;
        }

        // Resources.Load(name) returns it. A GameObject template is kept inactive and out of the
        // level; make it inside Build so that nothing wakes it before this.
        public static void RegisterTemplate(string name, Object template)
        {
            s_Templates[name] = template;
            GameObject go = template as GameObject;
            if ((object)go == null && template is Component)
                go = ((Component)template).gameObject;
            if ((object)go == null)
                return;
            foreach (GameObject g in GameObject.Hierarchy(go))
            {
                g.m_Template = true;
                if (g.m_Active)
                {
                    g.m_Active = false;
                    Sleep(g);
                }
            }
        }

        internal static Object FindTemplate(string name)
        {
            Object t;
            return s_Templates.TryGetValue(name, out t) ? t : null;
        }

        // As a loaded scene: what build makes is woken when it returns (Awake all, then OnEnable).
        public static void Build(Action build)
        {
            s_BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                s_BuildDepth--;
            }
            if (s_BuildDepth == 0)
            {
                Component[] made = s_Unwoken.ToArray();
                s_Unwoken.Clear();
                Wake(made);
            }
        }

        // An asset whose fields init sets before its Awake and OnEnable.
        public static T CreateAsset<T>(Action<T> init) where T : ScriptableObject
        {
            // Unlike ScriptableObject.CreateInstance in Unity, which runs Awake before the caller
            // can touch any field, the instance is made without Awake, so init sees it first.
            var asset = (T)ScriptableObject.CreateAsleep(typeof(T));
            if (init != null)
                init(asset);
            WakeAsset(asset);
            return asset;
        }

        public static void LoadLevelNow(string name)
        {
            Action build;
            if (!s_Levels.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in Roots)
                if (!root.m_KeepOnLoad)
                    DestroyNow(root);
            LevelName = name;
            Build(build);
        }

        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            if (!s_Levels.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                op.m_Done = true;
                return op;
            }
            if (additive)
                s_PendingAdditive.Add(name);
            else
                s_PendingLevel = name;
            s_PendingLoads.Add(op);
            return op;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 50);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Frame()
        {
            Time.s_Frame++;
            // Game time moves by a fixed 0.02 seconds times timeScale each frame, however much
            // real time passes; in Unity a frame's step follows the real length of the frame.
            Time.s_Time += 0.02 * Time.timeScale;

            AsyncOperation[] loads = s_PendingLoads.ToArray();
            s_PendingLoads.Clear();
            if (s_PendingLevel != null)
            {
                string name = s_PendingLevel;
                s_PendingLevel = null;
                LoadLevelNow(name);
            }
            foreach (string name in s_PendingAdditive.ToArray())
            {
                s_PendingAdditive.Remove(name);
                Build(s_Levels[name]);
            }
            foreach (AsyncOperation op in loads)
                op.m_Done = true;
            PollNetwork();
            BeginInputFrame();
            RunStarts();
            // FixedUpdate and physics run exactly once per frame while timeScale is above zero,
            // and fixedDeltaTime does not change how often; Unity runs as many fixed steps as fit
            // the game time that has passed, which can be none or several in one frame.
            if (Time.timeScale > 0)
            {
                Time.s_InFixedStep = true;
                try
                {
                    Dispatch("FixedUpdate");
                    StepPhysics();
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            Dispatch("Update");
            StepCoroutines();
            StepInvokes();
            Dispatch("LateUpdate");
            BeginGUIPass();
            // OnGUI is sent once per frame in this stub, while Unity calls it at least twice per
            // frame, for layout and for repaint, and again for each input event.
            Dispatch("OnGUI");
            EndGUIPass();

            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // Start, before the first Update, for each behaviour that is live and enabled.
        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (Component c in s_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb == null || mb.m_Started || !mb.m_EnableSent || mb.m_DestroyQueued || mb.gameObject.m_DestroyQueued)
                        continue;
                    mb.m_Started = true;
                    any = true;
                    Messages.Send(mb, "Start");
                }
                if (!any)
                    break;
            }
        }

        static void Dispatch(string message)
        {
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && mb.m_EnableSent && mb.m_Started && !mb.m_Destroyed)
                    Messages.Send(mb, message);
            }
        }

        static bool CanWake(Component c)
        {
            return Object.IsAlive(c) && c.gameObject.m_Active && !c.gameObject.m_Template;
        }

        // True while a level (or a template) is being built: its scripts are loaded as a scene is.
        internal static bool Building { get { return s_BuildDepth > 0; } }

        // Awake (once) for each component on an active object, then OnEnable for each enabled one.
        // Inside Build this waits until the build returns.
        internal static void Wake(IList<Component> list)
        {
            if (s_BuildDepth > 0)
            {
                s_Unwoken.AddRange(list);
                return;
            }
            foreach (Component c in list)
                if (!c.m_Awoken && CanWake(c))
                {
                    c.m_Awoken = true;
                    if (c is MonoBehaviour)
                        Messages.Send(c, "Awake");
                }
            foreach (Component c in list)
                if (c.m_Awoken && !c.m_EnableSent && CanWake(c) && (!(c is Behaviour) || ((Behaviour)c).m_Enabled))
                {
                    c.m_EnableSent = true;
                    if (c is MonoBehaviour)
                        Messages.Send(c, "OnEnable");
                }
        }

        // The object was deactivated: OnDisable, and its coroutines stop.
        internal static void Sleep(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_EnableSent)
                {
                    c.m_EnableSent = false;
                    if (c is MonoBehaviour)
                        Messages.Send(c, "OnDisable");
                }
                if (c is MonoBehaviour)
                    StopCoroutines((MonoBehaviour)c, null);
            }
        }

        internal static void WakeAsset(ScriptableObject so)
        {
            if (!so.m_Awoken)
            {
                so.m_Awoken = true;
                Messages.Send(so, "Awake");
            }
            if (!so.m_EnableSent && Object.IsAlive(so))
            {
                so.m_EnableSent = true;
                Messages.Send(so, "OnEnable");
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!Object.IsAlive(o) || o.m_DestroyQueued)
                return;
            o.m_DestroyQueued = true;
            s_DestroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o))
                return;
            if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (o is GameObject)
            {
                var go = (GameObject)o;
                List<GameObject> all = GameObject.Hierarchy(go);
                var comps = new List<Component>();
                foreach (GameObject g in all)
                    comps.AddRange(g.m_Components);
                foreach (Component c in comps)
                    Disable(c);
                foreach (Component c in comps)
                    if (c.m_Awoken && c is MonoBehaviour)
                        Messages.Send(c, "OnDestroy");
                foreach (Component c in comps)
                    c.m_Destroyed = true;
                foreach (GameObject g in all)
                    g.m_Destroyed = true;
                go.transform.SetParentRaw(null);
                s_Components.RemoveAll(c => c.m_Destroyed);
                s_GameObjects.RemoveAll(g => g.m_Destroyed);
                Forget();
            }
            else if (o is Component)
            {
                var c = (Component)o;
                Disable(c);
                if (c.m_Awoken && c is MonoBehaviour)
                    Messages.Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                s_Components.Remove(c);
                Forget();
            }
            else if (o is ScriptableObject)
            {
                var so = (ScriptableObject)o;
                if (so.m_EnableSent)
                {
                    so.m_EnableSent = false;
                    Messages.Send(so, "OnDisable");
                }
                Messages.Send(so, "OnDestroy");
                so.m_Destroyed = true;
                s_Assets.Remove(so);
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        static void Disable(Component c)
        {
            if (!c.m_EnableSent)
                return;
            c.m_EnableSent = false;
            if (c is MonoBehaviour)
                Messages.Send(c, "OnDisable");
        }

        // Coroutines and invokes of destroyed behaviours stop.
        static void Forget()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!Object.IsAlive(co.m_Owner))
                    Stop(co);
            s_Invokes.RemoveAll(i => !Object.IsAlive(i.owner));
        }

        // Forgets every object, level, template, timer and queue; the other parts reset theirs.
        public static void Reset()
        {
            foreach (GameObject g in s_GameObjects)
                g.m_Destroyed = true;
            foreach (Component c in s_Components)
                c.m_Destroyed = true;
            foreach (ScriptableObject so in s_Assets)
                so.m_Destroyed = true;
            foreach (Coroutine co in s_Coroutines)
                co.m_Done = true;
            s_GameObjects.Clear();
            s_Components.Clear();
            s_Assets.Clear();
            s_Levels.Clear();
            s_Templates.Clear();
            s_PendingLevel = null;
            s_PendingAdditive.Clear();
            s_PendingLoads.Clear();
            s_BuildDepth = 0;
            s_Unwoken.Clear();
            s_DestroyQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            LevelName = "";
            Time.s_Frame = 0;
            Time.s_Time = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            ResetIo();
            ResetPhysics();
            ResetNetwork();
        }
    }
}
