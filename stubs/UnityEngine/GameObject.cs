// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components, active state, messages and lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneData sceneData;   // only meaningful on roots; null = template (prefab) space
        bool m_Active = true;
        readonly Transform m_Transform;

        public GameObject(string name) : this(name, Engine.SceneForNewObjects) { }

        internal GameObject(string name, Engine.SceneData scene)
        {
            this.name = name;
            sceneData = scene;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            components.Add(m_Transform);
            Engine.RegisterObject(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// This stub stores any int, while Unity refuses a layer outside 0 to 31 and logs an error.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_Active) return false;
                Transform p = m_Transform.parent;
                if (p != null) return p.gameObject.activeInHierarchy;
                return sceneData != null && sceneData.ready;
            }
        }

        internal Engine.SceneData RootScene
        {
            get { return m_Transform.root.gameObject.sceneData; }
        }

        internal void SetActiveRaw(bool value) { m_Active = value; }

        public void SetActive(bool value)
        {
            // On a destroyed object this stub returns without any effect, while Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (destroyed || m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.HierarchyChanged(this, was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            // A destroyed object gets null back here and nothing is added, while Unity throws
            // MissingReferenceException instead of returning.
            if (destroyed) return null;
            return Engine.AddComponent(this, componentType, true);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T self = GetComponent<T>();
            if (self != null) return self;
            foreach (Transform child in m_Transform.ChildList())
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform child in m_Transform.ChildList())
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Host.AddLog("[Error] SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }
}
