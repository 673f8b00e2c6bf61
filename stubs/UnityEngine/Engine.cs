// Stand-in for Unity's engine core (engine not available here): the object registry, Unity's lifecycle order,
// the headless frame loop (fixed 1/60 s) and scene loading. Driven by UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex = -1;
            public bool loaded;   // counts for Find/AllObjects
            public bool ready;    // objects are active in hierarchy (false while the scene is being built)
        }

        internal sealed class Registration
        {
            public string name;
            public int buildIndex;
            public Type[][] roots;   // one entry a root object: its component types (the first names it)
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double at;
            public float repeat;
        }

        sealed class PendingDestroy
        {
            public Object obj;
            public double at;
        }

        internal static readonly List<Registration> registered = new List<Registration>();
        internal static SceneData activeScene, persistentScene;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int templateBuilding;   // > 0 while placeholder prefabs are being made

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<PendingDestroy> pendingDestroy = new List<PendingDestroy>();
        static Registration pendingLoad;
        static AsyncOperation pendingOp;
        static int pendingLoadFrame;
        static bool inFrame;

        static Engine() { NewScenes(); }

        static void NewScenes()
        {
            activeScene = new SceneData { name = "", loaded = true, ready = true };
            persistentScene = new SceneData { name = "DontDestroyOnLoad", loaded = true, ready = true };
        }

        internal static SceneData SceneForNewObjects { get { return templateBuilding > 0 ? null : activeScene; } }

        // ---------------- registry ----------------
        internal static void RegisterObject(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed) continue;
                SceneData s = go.RootScene;
                if (s != null && s.loaded) yield return go;
            }
        }

        internal static IEnumerable<GameObject> ObjectsOfScene(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.RootScene == scene) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject) || type == typeof(Object)) { yield return go; if (type == typeof(GameObject)) continue; }
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void MakePersistent(GameObject go)
        {
            // Here DontDestroyOnLoad on a child object makes its whole root hierarchy persistent.
            // Unity applies it only to root GameObjects, or components on them, and warns
            // otherwise.
            GameObject root = go.transform.root.gameObject;
            if (root.sceneData != null) root.sceneData = persistentScene;
        }

        // ---------------- components and activation ----------------
        internal static Component AddComponent(GameObject go, Type type, bool activate, bool require = true)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Host.AddLog("[Error] AddComponent: '" + type + "' is not a concrete Component type");
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            if (require) foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req, activate);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { Host.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e); return null; }
            c.Attach(go);
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (activate)
            {
                try { c.OnAttached(); } catch (Exception e) { Host.LogException(e); }
                if (go.activeInHierarchy) ActivateComponent(c);
            }
            return c;
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive && !now) Deactivate(go);
            else if (!wasActive && now) Activate(go);
        }

        static void ActivateComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        /// <summary>Awake (once) and OnEnable for every component of a newly active hierarchy, parents first.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) ActivateComponent(c);
            }
            foreach (Transform child in go.transform.ChildList())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        /// <summary>OnDisable for enabled scripts of a hierarchy that stopped being active; its coroutines stop.</summary>
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                StopCoroutinesOf(mb);
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Messages.Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.ChildList()) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) ActivateComponent(mb);
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        // ---------------- destruction ----------------
        internal static void QueueDestroy(Object obj, float t)
        {
            foreach (PendingDestroy p in pendingDestroy) if (ReferenceEquals(p.obj, obj)) return;
            pendingDestroy.Add(new PendingDestroy { obj = obj, at = Time.now + Math.Max(0f, t) });
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Host.AddLog("[Error] Destroying the transform component is not permitted.");
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.ChildList()) Collect(child.gameObject, list);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            List<GameObject> all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy");
            if (go.transform.parent != null) go.transform.SetParentRaw(null);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray()) Finish(c);
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Messages.Call(mb, "OnDisable");
                }
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
            }
            Finish(c);
            c.gameObject.components.Remove(c);
        }

        static void Finish(Component c)
        {
            if (c.destroyed) return;
            try { c.OnDetached(); } catch (Exception e) { Host.LogException(e); }
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutinesOf(mb);
                CancelInvoke(mb, null);
            }
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 1000; guard++)
            {
                List<PendingDestroy> due = pendingDestroy.FindAll(p => p.at <= Time.now + 1e-6);
                if (due.Count == 0) return;
                foreach (PendingDestroy p in due) pendingDestroy.Remove(p);
                foreach (PendingDestroy p in due) DestroyNow(p.obj);
            }
        }

        // ---------------- coroutines and invokes ----------------
        internal static void StopCoroutinesOf(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner == (object)mb) c.Stop();
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.now + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.now < inv.at - 1e-6) continue;
                if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
                if (!Messages.CallByName(inv.target, inv.method))
                    Host.AddLog("[Error] Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        static void RunCoroutines()
        {
            bool progressed = true;
            for (int pass = 0; progressed && pass < 100; pass++)
            {
                progressed = false;
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.done) continue;
                    if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                    if (co.lastStepFrame >= Time.frames || !co.CanResume()) continue;
                    co.Step();
                    progressed = true;
                }
            }
        }

        // ---------------- frame ----------------
        internal static void Step()
        {
            if (inFrame) return;
            inFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                RunStarts();
                // This frame step sends Update and LateUpdate but no FixedUpdate message. Unity
                // also sends FixedUpdate to scripts on its fixed timestep.
                RunMessage("Update");
                RunInvokes();
                RunCoroutines();
                EngineHooks.RaiseAfterUpdate(Time.deltaTime);
                RunMessage("LateUpdate");
                ProcessDestroys();
                ProcessLoad();
            }
            finally { inFrame = false; }
        }

        static bool InScene(MonoBehaviour mb) { return mb.gameObject.RootScene != null; }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled || !InScene(mb)) continue;
                    mb.started = true;
                    any = true;
                    if (Messages.Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
                if (!any) return;
            }
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !Messages.Has(mb.GetType(), message) || !mb.isActiveAndEnabled) continue;
                Messages.Call(mb, message);
            }
        }

        internal static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled && InScene(mb)) Messages.Call(mb, "OnApplicationPause", paused);
        }

        // ---------------- scenes ----------------
        internal static Registration FindRegistered(string name, int index)
        {
            foreach (Registration r in registered)
                if (name != null ? r.name == name : r.buildIndex == index) return r;
            return null;
        }

        internal static void Register(string name, Type[][] roots)
        {
            Registration r = FindRegistered(name, -1);
            if (r == null) registered.Add(r = new Registration { name = name, buildIndex = registered.Count });
            r.roots = roots ?? new Type[0][];
        }

        internal static void RequestLoad(Registration reg, string label, AsyncOperation op)
        {
            if (reg == null)
            {
                Host.AddLog("[Error] Scene '" + label + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // A synchronous load requested outside a frame happens at once here. Unity's
            // SceneManager.LoadScene completes only in the next frame.
            if (op == null && !inFrame) { LoadNow(reg); return; }
            // A newer load request replaces one still pending. The older operation is marked done
            // without its scene ever loading, whereas Unity queues such loads and carries out each
            // one.
            if (pendingOp != null) pendingOp.done = true;
            pendingLoad = reg;
            pendingOp = op;
            pendingLoadFrame = op == null ? Time.frames : Time.frames + 1;
        }

        static void ProcessLoad()
        {
            if (pendingLoad == null || Time.frames < pendingLoadFrame) return;
            Registration reg = pendingLoad;
            AsyncOperation op = pendingOp;
            pendingLoad = null;
            pendingOp = null;
            LoadNow(reg);
            if (op != null) op.done = true;
        }

        static void LoadNow(Registration reg)
        {
            SceneData old = activeScene;
            foreach (GameObject go in ObjectsOfScene(old))
                if (go.transform.parent == null && !go.destroyed) DestroyGameObject(go);
            old.loaded = false;
            EngineHooks.RaiseSceneUnloaded();
            SceneData s = new SceneData { name = reg.name, buildIndex = reg.buildIndex, loaded = true, ready = false };
            activeScene = s;
            Placeholders.BuildScene(s, reg.roots);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    try { c.OnDetached(); } catch (Exception e) { Host.LogException(e); }
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingLoad = null;
            pendingOp = null;
            templateBuilding = 0;
            NewScenes();
        }
    }
}
