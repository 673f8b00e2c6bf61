// Stand-in for the missing Unity scene and prefab files (engine not available here). When the stand-in builds a scene
// root, a prefab placeholder or a Resources prefab, every serialized reference that is null gets a blank placeholder:
//  - prefab references (field name contains "prefab", or the field sits under an inspector [Header] whose text contains
//    "prefab", or its type is a popup window: type name starts or ends with "Popup") get a detached template object,
//    outside every scene (not found, not updated), carrying that component; templates are filled the same way; a field
//    `xPrefab` declared as a base class carries the game type named X (PascalCase of x) when that type derives from it;
//    a prefab also carries the engine parts its script fetches for itself or takes triggers with (OwnEngineParts; a frame
//    animation among them has 64 blank frames, as an asset array); a prefab named in Resources/PrefabSettings.csv carries
//    the script and settings its row gives (PrefabSettings);
//    the prefab of a button script (it declares an OnClick… handler; not a popup window) also carries a BoxCollider2D;
//    a prefab holds a blank UISprite under each name its script looks up (FindInChild("Sprite (BG)"));
//    what only the prefab file would tell is plain data in Resources/: PrefabColliders.csv sizes the BoxCollider2D of the
//    prefab so named (prefab,width,height,offset_x), PrefabChildren.csv adds the children a prefab holds under one of its
//    script's fields (prefab script,parent field,child name,child script,its prefab fields as field=script;...);
//  - a game component type already present in the scope (the scene being built, or the prefab's own hierarchy) is linked;
//    references to a type spawned from prefabs (and to the holder's own class) stay null: they are run-time state, but a
//    prefab's effect (a block's swamp mark) is a part of it, made as the effect's own prefab is;
//    a prefab never refers to a scene-wide manager (a type on a scene root object): stays null;
//  - Transform / GameObject fields of scene roots named `xParent` alike share one blank object (the scene's layer), but
//    a HUD script's (UI_…) own parent holds its own art;
//  - other Component / GameObject references get a blank child object (named after the field) carrying that type (a
//    UILocalize also gets the UILabel it localizes; a Transform holds 10 blank child sprites and a UISprite one, the
//    art that a scene keeps under them; a GameObject of a prefab is itself a blank sprite, the prefab's art);
//  - asset references (AudioClip, Font, ...) get a blank asset; asset arrays/lists get 64 blank assets;
//  - arrays of components/GameObjects get 8 blank children (the code indexes them without a loop); lists of them stay empty,
//    but a prefab's list of sprites holds one blank sprite (its art: a glow);
//  - [Serializable] class fields get a new instance (filled too); null arrays/lists become empty; strings stay as they are.
// Depth is limited to 4. Stand-in library components only get their own [SerializeField] fields filled. Components added
// by code at run time are never filled (as in Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 4, AssetCount = 64, ObjectArrayCount = 8, ArtChildCount = 10;
        static readonly Assembly Stubs = typeof(Object).Assembly;
        static readonly HashSet<Type> spawnedTypes = new HashSet<Type>();
        static readonly Queue<KeyValuePair<GameObject, int>> templates = new Queue<KeyValuePair<GameObject, int>>();
        static readonly string[] Messages = { "Awake", "Start", "Update", "LateUpdate", "OnEnable", "OnDisable", "OnDestroy" };

        sealed class Scope
        {
            public Engine.SceneData scene;
            public GameObject prefabRoot;
            public readonly Dictionary<string, object> parents = new Dictionary<string, object>();
        }

        internal static void Reset() { spawnedTypes.Clear(); templates.Clear(); }

        /// <summary>Creates the scene's root objects, fills them (prefab references first), then activates them.</summary>
        internal static void BuildScene(Engine.SceneData s, Type[][] roots)
        {
            List<GameObject> made = new List<GameObject>();
            foreach (Type[] types in roots)
            {
                if (types.Length == 0) continue;
                GameObject go = new GameObject(types[0].Name, s);
                foreach (Type t in types)
                    if (go.GetComponent(t) == null) Engine.AddComponent(go, t, true);
                made.Add(go);
            }
            // An NGUI scene keeps its UI under the "UI Root" object, whose scale (2 / screen height) makes the world
            // unit the screen's half height: the roots listed after a UIRoot are its children.
            Transform uiRoot = null;
            foreach (GameObject go in made)
            {
                if (uiRoot != null) go.transform.SetParentRaw(uiRoot);
                else if (go.GetComponent(typeof(UIRoot)) != null) uiRoot = go.transform;
            }
            Scope scope = new Scope { scene = s };
            foreach (GameObject go in made) FillObject(go, scope, 0, true);
            foreach (GameObject go in made) FillObject(go, scope, 0, false);
            FillTemplates(s);
            s.ready = true;
            foreach (GameObject go in made)
                if (!go.destroyed && go.activeInHierarchy) Engine.Activate(go);
        }

        /// <summary>A Resources prefab with no file: a template carrying the script named like the path's last segment.</summary>
        internal static GameObject MakeResourcePrefab(Type script, string name)
        {
            GameObject tpl = MakeTemplate(script, name, 1);
            FillTemplates(Engine.activeScene);
            return tpl;
        }

        static void FillTemplates(Engine.SceneData s)
        {
            while (templates.Count > 0)
            {
                KeyValuePair<GameObject, int> t = templates.Dequeue();
                if (t.Value >= MaxDepth) continue;
                Scope scope = new Scope { scene = s, prefabRoot = t.Key };
                FillObject(t.Key, scope, t.Value, true);
                FillObject(t.Key, scope, t.Value, false);
                AddDataChildren(t.Key, scope, t.Value);
            }
        }

        /// <summary>The children that PrefabChildren.csv names for a prefab carrying that script, each under the object of the
        /// script's field, carrying its script with the prefabs given, then filled like the prefab.</summary>
        static void AddDataChildren(GameObject tpl, Scope scope, int depth)
        {
            foreach (string[] r in Rows("PrefabChildren"))
            {
                Component owner = Array.Find(tpl.components.ToArray(), c => c.GetType().Name == r[0]);
                if (owner == null) continue;
                GameObject child = new GameObject(r[2], (Engine.SceneData)null);
                child.transform.SetParentRaw(((Component)owner.GetType().GetField(r[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner)).transform);
                Component script = Engine.AddComponent(child, Resources.FindScript(r[3]), true);
                foreach (string p in r[4].Split(';'))
                {
                    string[] kv = p.Split('=');
                    FieldInfo f = script.GetType().GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    Type t = Resources.FindScript(kv[1]);
                    GameObject prefab = MakeTemplate(t, f.Name, depth + 1);
                    f.SetValue(script, f.FieldType == typeof(GameObject) ? prefab : (object)prefab.GetComponent(t));
                }
                FillObject(child, scope, depth + 1, true);
                FillObject(child, scope, depth + 1, false);
            }
        }

        /// <summary>The rows of a CSV file in Resources/ after its header, fields trimmed.</summary>
        static List<string[]> Rows(string file)
        {
            List<string[]> rows = new List<string[]>();
            TextAsset asset = Resources.Load<TextAsset>(file);
            if (asset == null) return rows;
            string[] lines = asset.text.Replace("\r", "").Split('\n');
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].Trim() != "") rows.Add(Array.ConvertAll(lines[i].Split(','), x => x.Trim()));
            return rows;
        }

        static GameObject MakeTemplate(Type t, string name, int depth)
        {
            GameObject tpl = new GameObject(name, (Engine.SceneData)null);
            if (t != typeof(GameObject) && t != typeof(Transform))
            {
                Engine.AddComponent(tpl, t, true);
                if (IsGameType(t)) spawnedTypes.Add(t);
                foreach (Type p in OwnEngineParts(t))
                {
                    if (tpl.GetComponent(p) != null) continue;
                    Component part = Engine.AddComponent(tpl, p, true);
                    if (part is UI2DSpriteAnimation frames) frames.frameCount = AssetCount;
                }
                if (IsButton(t) && tpl.GetComponent(typeof(Collider2D)) == null) Engine.AddComponent(tpl, typeof(BoxCollider2D), true);
                foreach (string child in LookedUpChildren(t))
                {
                    GameObject sprite = new GameObject(child, (Engine.SceneData)null);
                    sprite.transform.SetParentRaw(tpl.transform);
                    Engine.AddComponent(sprite, typeof(UISprite), true);
                }
                foreach (string[] r in Rows("PrefabColliders"))
                    if (r[0] == name)
                    {
                        BoxCollider2D box = (BoxCollider2D)tpl.GetComponent(typeof(BoxCollider2D));
                        box.size = new Vector2(float.Parse(r[1], CultureInfo.InvariantCulture), float.Parse(r[2], CultureInfo.InvariantCulture));
                        box.offset = new Vector2(float.Parse(r[3], CultureInfo.InvariantCulture), 0f);
                    }
            }
            templates.Enqueue(new KeyValuePair<GameObject, int>(tpl, depth));
            return tpl;
        }

        static void FillObject(GameObject go, Scope scope, int depth, bool prefabPass)
        {
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform) && !c.destroyed) FillFields(c, c.GetType(), go, scope, depth, prefabPass);
        }

        static void FillFields(object target, Type ownerType, GameObject owner, Scope scope, int depth, bool prefabPass)
        {
            string header = null;
            Type declaring = null;
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                if (f.DeclaringType != declaring) { declaring = f.DeclaringType; header = null; }
                HeaderAttribute h = f.GetCustomAttribute<HeaderAttribute>();
                if (h != null) header = h.header;
                if (f.DeclaringType.Assembly == Stubs && !f.IsDefined(typeof(SerializeField), false)) continue;
                bool prefab = IsPrefabField(f, header);
                if (prefab != prefabPass) continue;
                try { FillField(target, f, ownerType, owner, scope, depth, prefab); }
                catch (Exception e) { Host.LogException(e); }
            }
        }

        static bool IsPrefabField(FieldInfo f, string header)
        {
            Type t = SerializedFields.ElementType(f.FieldType) ?? f.FieldType;
            if (!IsSceneRef(t)) return false;
            if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return true;
            if (header != null && header.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return true;
            return IsGameType(t) && (t.Name.StartsWith("Popup", StringComparison.Ordinal) || t.Name.EndsWith("Popup", StringComparison.Ordinal));
        }

        static bool IsGameType(Type t) { return t.Assembly != Stubs; }

        /// <summary>The engine parts a game script's prefab carries: the Rigidbody2D / BoxCollider2D / TrailRenderer / Animator /
        /// frame animation it fetches for itself (a plain field of that type, its own or a base class's), and a trigger collider if it
        /// takes OnTriggerEnter2D.</summary>
        static readonly Type[] OwnParts = { typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(TrailRenderer), typeof(Animator), typeof(UI2DSpriteAnimation) };

        static List<Type> OwnEngineParts(Type t)
        {
            List<Type> found = new List<Type>();
            if (!IsGameType(t)) return found;
            for (Type b = t; b != null && IsGameType(b); b = b.BaseType)
            {
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Array.IndexOf(OwnParts, f.FieldType) >= 0 && !f.IsDefined(typeof(SerializeField), false)
                        && !found.Contains(f.FieldType)) found.Add(f.FieldType);
                if (b.GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null
                    && !found.Contains(typeof(BoxCollider2D))) found.Add(typeof(BoxCollider2D));
            }
            return found;
        }

        /// <summary>The names a game script (or its game base class) passes as a constant to FindInChild: in its methods' IL,
        /// an ldstr right before the call.</summary>
        static List<string> LookedUpChildren(Type t)
        {
            List<string> names = new List<string>();
            for (Type b = t; b != null && IsGameType(b); b = b.BaseType)
                foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    byte[] il = m.GetMethodBody()?.GetILAsByteArray();
                    for (int i = 0; il != null && i + 10 <= il.Length; i++)
                    {
                        // ldstr <string token 0x70......>, then call / callvirt <method token>.
                        if (il[i] != 0x72 || il[i + 4] != 0x70 || (il[i + 5] != 0x28 && il[i + 5] != 0x6F)) continue;
                        if (b.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6), b.GetGenericArguments(), null).Name == "FindInChild")
                            names.Add(b.Module.ResolveString(BitConverter.ToInt32(il, i + 1)));
                    }
                }
            return names;
        }

        /// <summary>A game script that takes taps (declares an OnClick… handler) and is not a popup window: its prefab is an
        /// NGUI button, which needs a collider to be touched.</summary>
        static bool IsButton(Type t)
        {
            if (!IsGameType(t) || t.Name.StartsWith("Popup", StringComparison.Ordinal) || t.Name.EndsWith("Popup", StringComparison.Ordinal)) return false;
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name.StartsWith("OnClick", StringComparison.Ordinal)) return true;
            return false;
        }

        /// <summary>A prefab field `xPrefab` declared as a base class holds the prefab of the game type named X (PascalCase
        /// of x) when that type derives from the declared one, as the prefab's script would be; otherwise the declared type.</summary>
        static Type PrefabType(FieldInfo f, Type declared)
        {
            Type script = PrefabSettings.Script(f, declared);
            if (script != null) return script;
            const string Suffix = "Prefab";
            string n = f.Name.TrimStart('_');
            if (!n.EndsWith(Suffix, StringComparison.Ordinal) || n.Length == Suffix.Length || declared == typeof(GameObject)) return declared;
            string x = n.Substring(0, n.Length - Suffix.Length);
            if (x.StartsWith("m_", StringComparison.Ordinal)) x = x.Substring(2);
            if (x.Length == 0) return declared;
            string pascal = char.ToUpperInvariant(x[0]) + x.Substring(1);
            foreach (Assembly a in new[] { f.DeclaringType.Assembly, declared.Assembly })
                foreach (Type t in a.GetTypes())
                    if (t.Name == pascal && t != declared && !t.IsAbstract && declared.IsAssignableFrom(t)) return t;
            return declared;
        }

        static bool IsSceneRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        static bool IsAsset(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !IsSceneRef(t) && !t.IsAbstract && t != typeof(Object)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static void FillField(object target, FieldInfo f, Type ownerType, GameObject owner, Scope scope, int depth, bool prefab)
        {
            Type ft = f.FieldType;
            object val = f.GetValue(target);
            Type et = SerializedFields.ElementType(ft);
            if (et != null)
            {
                int count = val == null ? 0 : ((ICollection)val).Count;
                if (count > 0) return;
                int n = IsAsset(et) ? AssetCount : ft.IsArray && IsSceneRef(et) ? ObjectArrayCount : scope.prefabRoot != null && et == typeof(UISprite) ? 1 : 0;
                List<object> items = new List<object>();
                for (int i = 0; i < n; i++)
                {
                    object item = IsAsset(et) ? MakeAsset(et, f.Name + i) : MakeRef(prefab ? PrefabType(f, et) : et, f.Name + i, ownerType, owner, scope, depth, prefab);
                    if (item == null) { items.Clear(); break; }
                    items.Add(item);
                }
                if (items.Count == 0 && val != null) return;
                IList coll;
                if (ft.IsArray) coll = Array.CreateInstance(et, items.Count);
                else coll = (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < items.Count; i++)
                {
                    if (ft.IsArray) coll[i] = items[i];
                    else coll.Add(items[i]);
                }
                f.SetValue(target, coll);
                return;
            }
            if (ft == typeof(string) || ft.IsValueType) return;
            if (val != null)
            {
                if (!(val is Object) && SerializedFields.IsSerializableClass(val.GetType()) && depth < MaxDepth && !prefab)
                    FillFields(val, ownerType, owner, scope, depth + 1, false);
                return;
            }
            if (IsSceneRef(ft))
            {
                f.SetValue(target, MakeRef(prefab ? PrefabType(f, ft) : ft, f.Name, ownerType, owner, scope, depth, prefab));
                if (prefab) PrefabSettings.Apply(f, f.GetValue(target) as Component);
            }
            else if (IsAsset(ft)) f.SetValue(target, MakeAsset(ft, f.Name));
            else if (SerializedFields.IsSerializableClass(ft) && depth < MaxDepth)
            {
                object inst;
                try { inst = Activator.CreateInstance(ft, true); }
                catch (MissingMethodException) { inst = RuntimeHelpers.GetUninitializedObject(ft); }
                f.SetValue(target, inst);
                FillFields(inst, ownerType, owner, scope, depth + 1, false);
            }
        }

        static Object MakeAsset(Type t, string name)
        {
            Object a = (Object)Activator.CreateInstance(t, true);
            a.name = name;
            return a;
        }

        static object MakeRef(Type t, string name, Type ownerType, GameObject owner, Scope scope, int depth, bool prefab)
        {
            bool isGo = t == typeof(GameObject);
            if (!isGo && (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) return null;
            if (prefab)
            {
                GameObject tpl = MakeTemplate(t, name, depth + 1);
                return isGo ? tpl : (object)tpl.GetComponent(t);
            }
            if (!isGo && t != typeof(Transform) && IsGameType(t))
            {
                if (ownerType != null && (t.IsAssignableFrom(ownerType) || ownerType.IsAssignableFrom(t))) return null;
                Component existing = FindInScope(t, scope);
                if (existing != null) return existing;
                if (IsSpawned(t))
                {
                    if (scope.prefabRoot == null || !t.Name.EndsWith("Effect", StringComparison.Ordinal)) return null;
                    GameObject part = MakeTemplate(t, name, depth + 1);
                    part.transform.SetParentRaw(owner.transform);
                    return part.GetComponent(t);
                }
                if (scope.prefabRoot != null && OnSceneRoot(t, scope.scene)) return null;
            }
            if (depth >= MaxDepth) return null;
            // A parent object named alike in several scene scripts (blockParent, popupParent) is the scene's one layer.
            bool layer = depth == 0 && scope.prefabRoot == null && (isGo || t == typeof(Transform)) && name.EndsWith("Parent")
                && !ownerType.Name.StartsWith("UI_", StringComparison.Ordinal);
            object shared;
            if (layer && scope.parents.TryGetValue(name, out shared))
                return isGo ? ((Transform)shared).gameObject : shared;
            GameObject child = new GameObject(name, (Engine.SceneData)null);
            if (layer) scope.parents[name] = child.transform;
            child.transform.SetParentRaw(owner.transform);
            object result = isGo ? child : t == typeof(Transform) ? child.transform : (object)Engine.AddComponent(child, t, true);
            if (typeof(UILocalize).IsAssignableFrom(t) && child.GetComponent(typeof(UIWidget)) == null)
                Engine.AddComponent(child, typeof(UILabel), true);
            // The art a scene holds under a parent or a sprite (icons, glows): blank child sprites.
            int art = t == typeof(Transform) ? ArtChildCount : t == typeof(UISprite) ? 1 : 0;
            // A prefab's GameObject parts are its art (an animated frame, a mark): a blank sprite.
            if (isGo && scope.prefabRoot != null) Engine.AddComponent(child, typeof(UISprite), true);
            for (int i = 0; i < art; i++)
            {
                GameObject sprite = new GameObject(name + " " + i, (Engine.SceneData)null);
                sprite.transform.SetParentRaw(child.transform);
                Engine.AddComponent(sprite, typeof(UISprite), true);
            }
            FillObject(child, scope, depth + 1, true);
            FillObject(child, scope, depth + 1, false);
            return result;
        }

        /// <summary>A type carried by a prefab placeholder, or a subclass of one that has behaviour of its own.</summary>
        static bool IsSpawned(Type t)
        {
            foreach (Type p in spawnedTypes)
                if (t == p || (t.IsSubclassOf(p) && DeclaresMessages(p))) return true;
            return false;
        }

        static bool DeclaresMessages(Type t)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (Array.IndexOf(Messages, m.Name) >= 0) return true;
            return false;
        }

        static Component FindInScope(Type t, Scope scope)
        {
            if (scope.prefabRoot != null) return FindBelow(scope.prefabRoot, t);
            foreach (GameObject go in Engine.ObjectsOfScene(scope.scene))
            {
                Component c = go.GetComponent(t);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>Whether a root object of the scene (a scene-wide manager) carries this type.</summary>
        static bool OnSceneRoot(Type t, Engine.SceneData scene)
        {
            foreach (GameObject go in Engine.ObjectsOfScene(scene))
                if (IsSceneTop(go) && go.GetComponent(t) != null) return true;
            return false;
        }

        /// <summary>A root object, or one of the roots held by the scene's UI Root.</summary>
        static bool IsSceneTop(GameObject go)
        {
            Transform p = go.transform.parent;
            return p == null || (p.parent == null && p.GetComponent(typeof(UIRoot)) != null);
        }

        static Component FindBelow(GameObject go, Type t)
        {
            Component c = go.GetComponent(t);
            if (c != null) return c;
            foreach (Transform child in go.transform.ChildList())
            {
                c = FindBelow(child.gameObject, t);
                if (c != null) return c;
            }
            return null;
        }
    }
}
