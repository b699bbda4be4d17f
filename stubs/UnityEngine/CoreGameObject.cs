// Stand-in for UnityEngine.GameObject, Component, Behaviour and MonoBehaviour (Unity engine): components,
// activation with Unity's messages (Awake, OnEnable, OnDisable, OnDestroy), GetComponent family, Find,
// SendMessage, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        internal string rootScene;
        private Transform tr;

        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, false, components.Contains(typeof(RectTransform)))
        {
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool asTemplate, bool rect)
        {
            this.name = name;
            template = asTemplate;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            rootScene = SceneManagement.SceneManager.CreationScene;
            all.Add(this);
        }

        // The scene of the root object; children belong to their root's scene.
        internal string sceneName
        {
            get { return tr.parent == null ? rootScene : tr.root.gameObject.rootScene; }
            set { rootScene = value; }
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(sceneName); }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !template && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) PropagateActivation(activeInHierarchy);
        }

        internal void SetTemplate(bool value)
        {
            template = value;
            foreach (Transform c in tr.children) c.gameObject.SetTemplate(value);
        }

        // Runs Awake/OnEnable (or OnDisable) on this object and its active children, as Unity does.
        internal void PropagateActivation(bool active)
        {
            if (active && !activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active)
                {
                    if (!activeInHierarchy) return;
                    mb.Activate();
                }
                else mb.Deactivate();
            }
            foreach (Transform child in tr.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.PropagateActivation(active);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(tr is RectTransform))
            {
                RectTransform rt = new RectTransform();
                rt.go = this;
                rt.CopyFrom(tr);
                components[components.IndexOf(tr)] = rt;
                tr = rt;
                return rt;
            }
            foreach (RequireComponentAttribute r in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
                foreach (Type required in new[] { r.m_Type0, r.m_Type1 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
            Component c = AddComponentRaw(type);
            Serialization.FillDefaults(c, 0);
            if (activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (!(tr is RectTransform) && type.GetCustomAttributes(typeof(RequireComponentAttribute), true)
                .Any(a => ((RequireComponentAttribute)a).m_Type0 == typeof(RectTransform))) AddComponent(typeof(RectTransform));
            // A component whose only constructor has optional parameters (GrindNode) is made with their defaults.
            System.Reflection.ConstructorInfo ctor = type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .OrderBy(k => k.GetParameters().Length).First(k => k.GetParameters().All(p => p.IsOptional));
            Component c = (Component)ctor.Invoke(ctor.GetParameters().Select(p => p.DefaultValue).ToArray());
            c.go = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in Tree(includeInactive))
            {
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// Inactive objects on the way up are searched too. Unity's GetComponentInParent&lt;T&gt;()
        /// by default skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // This object and its descendants, depth first; inactive ones only when asked.
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !template) yield break;
            yield return this;
            foreach (Transform child in tr.children.ToArray())
                foreach (GameObject go in child.gameObject.Tree(includeInactive))
                    yield return go;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Messages.Call(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                string path = go.transform.Path();
                if (name.Contains("/") ? path == name.TrimStart('/') || path.EndsWith("/" + name) : go.name == name)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
                {
                    if (value) mb.Activate();
                    else mb.Deactivate();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabledFlag && !enableCalled)
            {
                enableCalled = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            // Disabling the component alone also stops its coroutines here. In Unity, coroutines
            // keep running until the GameObject is deactivated or the behaviour is destroyed.
            if (!go.activeInHierarchy || !enabledFlag) StopAllCoroutines();
            if (!enableCalled) return;
            enableCalled = false;
            Messages.Call(this, "OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            PlayerLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Runs(routine)) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.StartTimer(time, () =>
            {
                if (!destroyed && isActiveAndEnabled) Messages.Call(this, methodName);
            });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
