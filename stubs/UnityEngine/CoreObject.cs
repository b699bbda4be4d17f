// Stand-in for UnityEngine.Object and ScriptableObject (Unity engine): destroyed objects compare equal to null,
// Instantiate clones a GameObject hierarchy with its components and remaps references inside it,
// Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;
        internal bool destroyPending;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objectName ?? ""; }
            set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null, null);
        }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj.destroyPending = true;
            PlayerLoop.destroyQueue.Add(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            if (t <= 0) { Destroy(obj); return; }
            PlayerLoop.StartTimer(t, () => Destroy(obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Any object is moved together with its whole root hierarchy, whereas Unity applies
            // DontDestroyOnLoad only to root GameObjects or components on them and only warns for
            // others.
            go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoadName;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Live(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Live(typeof(T)).Cast<T>().ToArray();
        }

        // Live components (or GameObjects) of a type on objects active in a scene.
        private static IEnumerable<Object> Live(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in GameObject.all.ToArray())
                    if (!go.destroyed && go.activeInHierarchy) yield return go;
                yield break;
            }
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so, 0);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }

    // Clones objects as Unity's Instantiate does: serialized fields are copied, references inside the
    // cloned hierarchy point at the clones, everything else (assets, outside objects) is shared.
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map = new Dictionary<object, object>();
                Serialization.CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                Object art = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, art, new Dictionary<object, object>());
                // A cloned object that is neither a GameObject nor a Component keeps the
                // original's name here, whereas Unity's Instantiate appends "(Clone)" to every
                // clone.
                art.name = original.name;
                return art;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var remap = new Dictionary<object, object>();
            GameObject clone = CreateTree(source, remap);
            clone.name = source.name + "(Clone)";
            foreach (var pair in remap.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    Serialization.CopyFields(c, pair.Value, remap);
            Transform t = clone.transform;
            if (parent != null)
            {
                t.SetParentRaw(parent);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            else
            {
                clone.sceneName = SceneManagement.SceneManager.CreationScene;
                if (position.HasValue) t.localPosition = position.Value;
                if (rotation.HasValue) t.localRotation = rotation.Value;
            }
            clone.SetTemplate(false);
            if (clone.activeInHierarchy) clone.PropagateActivation(true);
            return original is GameObject ? (Object)clone : (Object)remap[original];
        }

        private static GameObject CreateTree(GameObject source, Dictionary<object, object> remap)
        {
            GameObject go = new GameObject(source.name, true, source.transform is RectTransform);
            go.template = true;
            go.activeSelf = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            remap[source] = go;
            Transform st = source.transform, gt = go.transform;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            if (st is RectTransform sr && gt is RectTransform gr)
            {
                gr.anchoredPosition = sr.anchoredPosition;
                gr.sizeDelta = sr.sizeDelta;
            }
            remap[st] = gt;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                remap[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CreateTree(child.gameObject, remap);
                cc.transform.SetParentRaw(gt);
            }
            return go;
        }
    }
}
