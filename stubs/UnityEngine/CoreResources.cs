// Stand-in for UnityEngine.Resources and JsonUtility (Unity engine), and for Unity's serializer. Resources read
// src/Resources/<path>.json (copied beside the program): an asset file holds the fields of one ScriptableObject;
// a prefab file holds one GameObject node {name, tag, layer, active, position, rotation, scale, components:
// [{type, ...fields}], children: [...]} and loads as a template outside every scene that Instantiate clones.
// A field that references another asset holds its Resources path; "@a/b" references an object inside the
// same prefab. Art (Sprite, Material, AudioClip...) without a file is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object cached) && cached != null)
            {
                if (cached is GameObject prefab && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
                if (type.IsInstanceOfType(cached)) return cached;
            }
            string key = cached == null ? path : path + "|" + type.FullName;
            string file = Path.Combine(Root, path + ".json");
            Object result = null;
            if (File.Exists(file))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    result = FromElement(doc.RootElement, type, Path.GetFileName(path));
            }
            else if (Serialization.IsArt(type))
            {
                // A missing file for an art type yields a new blank object here, whereas Unity's
                // Resources.Load returns null when no asset exists at the path.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = Path.GetFileName(path);
            }
            if (result != null) cache[key] = result;
            if (result is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/')))
                .Where(o => o != null).ToArray();
        }

        internal static void Reset()
        {
            foreach (Object o in cache.Values) if (o is GameObject go) PlayerLoop.DestroyNow(go);
            cache.Clear();
        }

        private static Object FromElement(JsonElement e, Type type, string name)
        {
            if (e.TryGetProperty("components", out _) || e.TryGetProperty("children", out _))
            {
                return Prefabs.Build(e);
            }
            Type t = type;
            if (e.TryGetProperty("$type", out JsonElement typeName)) t = Serialization.FindType(typeName.GetString());
            if (t == null || t.IsAbstract || !typeof(Object).IsAssignableFrom(t) || t == typeof(Object)) return null;
            Object o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            Serialization.Fill(o, e, null);
            return o;
        }
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                Serialization.Fill(objectToOverwrite, doc.RootElement, null);
        }
    }

    // Builds prefab templates from JSON nodes, and fills unset scene-object fields with blank placeholders.
    public static class Prefabs
    {
        internal static GameObject Build(JsonElement node)
        {
            var pending = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = Create(node, null, pending);
            foreach (var p in pending) Serialization.Fill(p.Key, p.Value, root);
            foreach (var p in pending) FillPlaceholders(p.Key, p.Value);
            return root;
        }

        // Gives a scene object its serialized values as the scene file would: the child nodes in "children" are
        // built under it, the components in "components" are added beside it, then its fields are filled ("@path"
        // is relative to it).
        public static void Apply(Component target, JsonElement values)
        {
            var pending = new List<KeyValuePair<Component, JsonElement>>();
            if (values.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Component comp = target.gameObject.AddComponentRaw(Serialization.FindType(c.GetProperty("type").GetString()));
                    Serialization.FillDefaults(comp, 0);
                    pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            if (values.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Create(child, target.transform, pending);
            foreach (var p in pending) Serialization.Fill(p.Key, p.Value, target.gameObject);
            Serialization.Fill(target, values, target.gameObject);
            foreach (var p in pending) FillPlaceholders(p.Key, p.Value);
        }

        private static GameObject Create(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            string name = node.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
            bool rect = node.TryGetProperty("rect", out JsonElement r) && r.GetBoolean();
            GameObject go = new GameObject(name, true, rect);
            if (parent != null) go.transform.SetParentRaw(parent);
            if (node.TryGetProperty("active", out JsonElement a)) go.activeSelf = a.GetBoolean();
            if (node.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (node.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            Transform t = go.transform;
            if (node.TryGetProperty("position", out JsonElement pos)) t.localPosition = (Vector3)Serialization.Read(typeof(Vector3), pos, null);
            if (node.TryGetProperty("rotation", out JsonElement rot)) t.localRotation = Quaternion.Euler((Vector3)Serialization.Read(typeof(Vector3), rot, null));
            if (node.TryGetProperty("scale", out JsonElement scale)) t.localScale = (Vector3)Serialization.Read(typeof(Vector3), scale, null);
            if (node.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = Serialization.FindType(c.GetProperty("type").GetString());
                    if (type == null) throw new Exception("Unknown component type " + c.GetProperty("type").GetString());
                    Component comp = go.AddComponentRaw(type);
                    Serialization.FillDefaults(comp, 0);
                    if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.enabledFlag = en.GetBoolean();
                    pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Create(child, t, pending);
            return go;
        }

        private static void FillPlaceholders(Component c, JsonElement given)
        {
            FillPlaceholders(c, f => given.TryGetProperty(f.Name, out _));
        }

        // Gives every serialized Component or GameObject field that is unset and not named in `keep` a blank
        // placeholder: a child GameObject named after the field carrying that component, as the scene would;
        // an unset art field (AudioClip, Sprite, AudioMixer...) gets a blank one.
        public static void FillPlaceholders(Component c, Func<FieldInfo, bool> keep)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
            {
                if (keep(f) || f.GetCustomAttribute<HideInInspectorAttribute>() != null) continue;
                Type ft = f.FieldType;
                if (Serialization.IsArt(ft) && (f.GetValue(c) as Object) == null)
                {
                    Object art = (Object)Activator.CreateInstance(ft, true);
                    art.name = f.Name;
                    f.SetValue(c, art);
                    continue;
                }
                if (!(typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject))) continue;
                // An abstract type (TMP_Text, Collider, Renderer) gets its first concrete kind.
                if (ft.IsAbstract) ft = ft.Assembly.GetTypes().Where(x => !x.IsAbstract && ft.IsAssignableFrom(x)).OrderBy(x => x.Name).FirstOrDefault();
                if (ft == null) continue;
                if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) continue;
                if ((f.GetValue(c) as Object) != null) continue;
                // Unity itself creates no object for an unassigned reference field and leaves it
                // null, so this holder object exists only in this stub.
                GameObject holder = new GameObject(f.Name, c.gameObject.template, ft == typeof(RectTransform));
                holder.transform.SetParentRaw(c.transform);
                object value = holder;
                if (ft == typeof(Transform) || ft == typeof(RectTransform)) value = holder.transform;
                else if (ft != typeof(GameObject))
                {
                    // The game's own parts look for their animator and sound beside them.
                    if (ft.Assembly != typeof(Object).Assembly) { holder.AddComponent(typeof(Animator)); holder.AddComponent(typeof(AudioSource)); }
                    value = holder.AddComponent(ft);
                }
                f.SetValue(c, value);
                if (!c.gameObject.template && holder.activeInHierarchy) holder.PropagateActivation(true);
            }
        }
    }

    // What Unity's serializer does to objects: which fields it keeps, empty values for null fields, field copies
    // with references remapped, and reading fields from JSON.
    internal static class Serialization
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            Assembly stubs = typeof(Object).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name)))
            {
                t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null) break;
            }
            types[name] = t;
            return t;
        }

        public static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)
                && !typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object);
        }

        // Serialized instance fields: public or [SerializeField] ones.
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) yield break;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.GetCustomAttribute<SerializeFieldAttribute>() != null) yield return f;
                }
            }
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // Unity never leaves a serialized array, List, string, UnityEvent or [Serializable] class null.
        public static void FillDefaults(object o, int depth)
        {
            // The recursion stops past depth 3, so the fields of a class nested four levels down
            // stay null, whereas Unity's serializer fills nested classes down to ten levels.
            if (depth > 3) return;
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object v = Activator.CreateInstance(t, true);
                    FillDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        public static void CopyFields(object from, object to, Dictionary<object, object> remap)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value = Copy(f.GetValue(from), remap, 0);
                if (value != Skip) f.SetValue(to, value);
            }
        }

        // What the serializer does not keep: the copy keeps its own value.
        private static readonly object Skip = new object();

        private static object Copy(object value, Dictionary<object, object> remap, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return remap.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 6) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = Copy(array.GetValue(i), remap, depth + 1);
                    copy.SetValue(item == Skip ? null : item, i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object c = Copy(item, remap, depth + 1);
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            // Structs are returned unchanged, so an Object reference inside a serializable struct
            // keeps pointing into the original hierarchy, whereas Unity's Instantiate remaps such
            // references to the clones as well.
            if (t.IsValueType) return value;
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, remap);
                return copy;
            }
            return Skip;
        }

        public static void Fill(object target, JsonElement obj, GameObject prefabRoot)
        {
            if (obj.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (!obj.TryGetProperty(f.Name, out JsonElement e)) continue;
                f.SetValue(target, Read(f.FieldType, e, prefabRoot));
            }
        }

        public static object Read(Type t, JsonElement e, GameObject prefabRoot)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t == typeof(LayerMask))
            {
                if (e.ValueKind == JsonValueKind.Number) return (LayerMask)e.GetInt32();
                string[] names = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => x.GetString()).ToArray() : new[] { e.GetString() };
                return (LayerMask)LayerMask.GetMask(names);
            }
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color))
            {
                float[] v = e.ValueKind == JsonValueKind.Array
                    ? e.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray()
                    : new[] { "x", "y", "z", "w" }.Concat(new[] { "r", "g", "b", "a" })
                        .Where(k => e.TryGetProperty(k, out _)).Select(k => (float)e.GetProperty(k).GetDouble()).ToArray();
                float At(int i, float d) { return i < v.Length ? v[i] : d; }
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (t == typeof(Color)) return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
                return v.Length == 4 ? new Quaternion(v[0], v[1], v[2], v[3]) : Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
            }
            if (t.IsArray)
            {
                JsonElement[] items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().ToArray() : new JsonElement[0];
                Array array = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Read(t.GetElementType(), items[i], prefabRoot), i);
                return array;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type item = t.GetGenericArguments()[0];
                if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(item, x, prefabRoot));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t)) return ReadReference(t, e, prefabRoot);
            // This branch also reads classes without [Serializable] as long as they have a
            // parameterless constructor, which Unity's serializer would skip.
            if (t.IsValueType || IsSerializableClass(t) || t.GetConstructor(Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(t, true);
                FillDefaults(o, 0);
                // Every instance field of the nested value is read, including private fields
                // without [SerializeField], which Unity's serializer does not read.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out JsonElement fe))
                        f.SetValue(o, Read(f.FieldType, fe, prefabRoot));
                return o;
            }
            return null;
        }

        private static object ReadReference(Type t, JsonElement e, GameObject prefabRoot)
        {
            if (e.ValueKind == JsonValueKind.Object)
            {
                if (!IsArt(t) && !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
                Object inline = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
                Fill(inline, e, prefabRoot);
                if (e.TryGetProperty("name", out JsonElement n)) inline.name = n.GetString();
                return inline;
            }
            string path = e.GetString();
            if (string.IsNullOrEmpty(path)) return null;
            if (path.StartsWith("@"))
            {
                if (prefabRoot == null) return null;
                string sub = path.Substring(1).TrimStart('/');
                Transform target = sub.Length == 0 ? prefabRoot.transform : prefabRoot.transform.Find(sub);
                if (target == null) throw new Exception("No object " + path + " in prefab " + prefabRoot.name);
                if (t == typeof(GameObject)) return target.gameObject;
                return target.gameObject.Tree(true).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
            }
            return Resources.Load(path, t);
        }
    }
}
