// Stand-in for Unity's UnityEngine (GameObject), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>An object in the scene: a Transform, components, a tag and an active flag.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        private readonly Transform transformComponent;

        public GameObject(string name)
        {
            objectName = name;
            transformComponent = (Transform)AttachRaw(typeof(Transform));
            Runtime.Register(this);
        }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform
        {
            get { return transformComponent; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transformComponent.parent;
                return activeSelfFlag && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            Runtime.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the components named by RequireComponent first, then runs Awake and OnEnable when active.</summary>
        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent is read here; Unity also adds the
            // second and third types the attribute names.
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = AttachRaw(componentType);
            Runtime.RefreshComponent(component);
            return component;
        }

        /// <summary>Creates and attaches a component with no messages.</summary>
        internal Component AttachRaw(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>Depth first over this object and its children, active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            List<T> found = CollectInChildren<T>(false);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return CollectInChildren<T>(false).ToArray();
        }

        private List<T> CollectInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Runtime.Subtree(this))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (!component.destroyed && component is T match)
                        {
                            found.Add(match);
                        }
                    }
                }
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>Calls the named method on every component that has one, passing value when it takes a parameter.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                if (!component.destroyed)
                {
                    Runtime.SendMessage(component, methodName, value);
                }
            }
        }
    }
}
