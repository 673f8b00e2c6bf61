// Stand-in for Unity's UnityEngine.Component (engine not available here): a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }

        internal void Attach(GameObject go) { m_GameObject = go; }

        /// <summary>Stand-in hook: called right after the component joins its GameObject (for clones: after their fields are copied).</summary>
        protected internal virtual void OnAttached() { }

        /// <summary>Stand-in hook: called when the component (or its GameObject) is destroyed.</summary>
        protected internal virtual void OnDetached() { }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
    }
}
