// Stand-in for UnityEngine.GameObject (Unity is not here): the scene's objects, activation, components and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool asset;
        bool m_Active = true;

        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                    AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
            all.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || destroyed)
                    return false;
                Transform parent = transform.parent;
                return parent == null ? !asset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            Changed(was);
        }

        internal void Changed(bool wasActive)
        {
            if (!wasActive && activeInHierarchy)
                Activate(this);
            else if (wasActive && !activeInHierarchy)
                Deactivate(this);
        }

        internal Component Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            if (c is Behaviour)
                EngineHost.behaviours.Add((Behaviour)c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            var b = c as Behaviour;
            if (b != null && activeInHierarchy)
            {
                b.awoken = true;
                EngineHost.Send(b, "Awake");
                if (b.enabled && !b.live && activeInHierarchy)
                {
                    b.live = true;
                    EngineHost.Send(b, "OnEnable");
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        internal static List<Behaviour> Behaviours(GameObject root)
        {
            var list = new List<Behaviour>();
            foreach (Component c in root.components)
            {
                if (c is Behaviour)
                    list.Add((Behaviour)c);
            }
            foreach (Transform child in root.transform.children.ToArray())
                list.AddRange(Behaviours(child.gameObject));
            return list;
        }

        internal static void Activate(GameObject root)
        {
            List<Behaviour> list = Behaviours(root);
            foreach (Behaviour b in list)
            {
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    EngineHost.Send(b, "Awake");
                }
            }
            foreach (Behaviour b in list)
            {
                if (b.awoken && b.enabled && !b.live && b.gameObject.activeInHierarchy)
                {
                    b.live = true;
                    EngineHost.Send(b, "OnEnable");
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (Behaviour b in Behaviours(root))
            {
                if (b is MonoBehaviour)
                    ((MonoBehaviour)b).StopAllCoroutines();
                if (b.live && !b.gameObject.activeInHierarchy)
                {
                    b.live = false;
                    EngineHost.Send(b, "OnDisable");
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            bool was = activeInHierarchy;
            destroyed = true;
            if (was)
                Deactivate(this);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
            foreach (Component c in components.ToArray())
                c.DestroyNow();
            all.Remove(this);
        }

        // A path's first object must be active; the rest is found as Transform.Find finds it, inactive parts too:
        // the scripts rely on it (JobList.ShowJob shows a pin's hidden "To" by its path).
        public static GameObject Find(string path)
        {
            string[] names = path.Split(new[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
            foreach (GameObject go in all)
            {
                if (go.name != names[0] || !go.activeInHierarchy)
                    continue;
                Transform t = names.Length > 1 ? go.transform.Find(names[1]) : go.transform;
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, whose FindWithTag throws an
        /// exception for an undefined tag; both return null when no active object carries a defined
        /// tag.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in all)
            {
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }
    }
}
