// Stand-in for Unity's Object.Instantiate (engine not available here): clones a whole hierarchy with new component
// instances (so field initializers run), copies serialized fields, and points references into the cloned hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Engine.templateBuilding++;
            GameObject clone;
            try { clone = CloneTree(src, null, map, pairs); }
            finally { Engine.templateBuilding--; }
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                if (p.Value is Transform) continue;
                try { p.Value.OnAttached(); } catch (Exception e) { Host.LogException(e); }
            }
            clone.name = src.name + "(Clone)";

            Transform ct = clone.transform, st = src.transform;
            if (parent != null)
            {
                ct.SetParentRaw(parent);
                if (worldSpace)
                {
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                }
            }
            else
            {
                clone.sceneData = Engine.activeScene;
                ct.localPosition = st.position;
                ct.localRotation = st.rotation;
            }
            if (position.HasValue) ct.position = position.Value;
            if (rotation.HasValue) ct.rotation = rotation.Value;
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, (Engine.SceneData)null);
            go.SetActiveRaw(src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (parent != null) t.SetParentRaw(parent);
            map[s] = t;
            foreach (Component c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                Component nc = Engine.AddComponent(go, c.GetType(), false, false);
                if (nc == null) continue;
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in s.ChildList())
                if (!child.destroyed) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            try { copy = (Object)Activator.CreateInstance(original.GetType(), true); }
            catch (MissingMethodException) { copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType()); }
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), t.GetElementType(), map, depth), i);
                return copy;
            }
            if (v is IList list && SerializedFields.ElementType(t) != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyValue(e, SerializedFields.ElementType(t), map, depth));
                return copy;
            }
            // Nested values of plain serializable classes are copied only down to depth 7 and come
            // back as null beyond that. Unity's serializer allows up to ten levels.
            if (depth >= 7 || !SerializedFields.IsSerializableClass(t)) return null;
            object inst;
            try { inst = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { inst = RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }
}
