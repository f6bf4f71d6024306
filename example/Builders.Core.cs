using System;
using System.Collections.Generic;
using System.Reflection;
using I2.Loc;
using System.Linq;
using Library.UI;
using Overworld.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds in code what Unity's scenes, prefabs and assets would hold (the host's part only: no game logic).
    /// Prefabs are kept under one inactive holder, so like prefab assets they get no Awake or Update;
    /// Instantiate(prefab) gives an active root clone, which gets its Awake as in Unity.
    /// </summary>
    public static partial class Builders
    {
        private static GameObject holder;

        /// <summary>The inactive holder of all prefabs (made again after Host.Reset).</summary>
        public static Transform PrefabHolder
        {
            get
            {
                if (holder == null)
                {
                    holder = new GameObject("Prefabs");
                    holder.SetActive(false);
                    Object.DontDestroyOnLoad(holder);
                }
                return holder.transform;
            }
        }

        /// <summary>The Inspector's part: sets a serialized field by name.</summary>
        public static void Set(object target, string field, object value)
        {
            Host.SetField(target, field, value);
        }

        /// <summary>Reads a private field, as a debugger would (the host finds what the game made).</summary>
        public static T Peek<T>(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return (T)f.GetValue(target);
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        /// <summary>
        /// The live objects' active components of type T, as the Editor's Hierarchy window shows them
        /// (read from the stand-in's object list: the host's look, not a game lookup).
        /// </summary>
        public static List<T> FindAll<T>()
        {
            Type runtime = typeof(GameObject).Assembly.GetType("UnityEngine.Runtime");
            var objects = (List<GameObject>)runtime.GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            List<T> found = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go != null && go.activeInHierarchy && go.GetComponent<T>() != null)
                {
                    found.Add(go.GetComponent<T>());
                }
            }
            return found;
        }

        public static T Find<T>()
        {
            List<T> all = FindAll<T>();
            return all.Count > 0 ? all[all.Count - 1] : default(T);
        }

        /// <summary>A new object under parent, or a new prefab root (under the holder) when parent is null.</summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent != null ? parent : PrefabHolder);
            return go;
        }

        /// <summary>A new scene root object, kept inactive until the scene is activated (so Awake runs after its fields are set).</summary>
        public static GameObject SceneObj(string name, Vector3 position)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields.</summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                Set(c, field, value);
            }
            return c;
        }

        /// <summary>A ScriptableObject asset with its serialized fields set.</summary>
        public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
        {
            T a = ScriptableObject.CreateInstance<T>();
            a.name = name;
            foreach (var (field, value) in fields)
            {
                Set(a, field, value);
            }
            return a;
        }

        /// <summary>A blank placeholder sprite.</summary>
        public static Sprite Spr(string name)
        {
            return new Sprite { name = name };
        }

        public static List<T> L<T>(params T[] items)
        {
            return new List<T>(items);
        }

        public static Text MakeText(Transform parent, string name = "Text")
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Localize>();
            return go.AddComponent<Text>();
        }

        public static Image MakeImage(Transform parent, string name = "Image")
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            return go.AddComponent<Image>();
        }

        /// <summary>A button with its Image, a hover handler and a label.</summary>
        public static Button MakeButton(Transform parent, string name = "Button")
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<OnHoverGeneric>();
            MakeText(go.transform, "Label");
            return go.AddComponent<Button>();
        }

        public static Toggle MakeToggle(Transform parent, string name, bool on)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Toggle t = go.AddComponent<Toggle>();
            t.isOn = on;
            return t;
        }

        /// <summary>A UI object (a prefab root when parent is null) that Escape closes.</summary>
        public static GameObject MakeMenu(string name, Transform parent = null, bool hide = false)
        {
            GameObject go = Obj(name, parent);
            Add<EscapeToBack>(go, ("hide", hide));
            return go;
        }

        public static SearchBar MakeSearchBar(Transform parent)
        {
            GameObject go = Obj("SearchBar", parent);
            InputField input = go.AddComponent<InputField>();
            return Add<SearchBar>(go, ("searchBar", input));
        }

        public static ConfirmationPopup MakeConfirmationPopup()
        {
            GameObject go = Obj("ConfirmationPopup");
            return Add<ConfirmationPopup>(go, ("textField", MakeText(go.transform)),
                ("yesButton", MakeButton(go.transform, "Yes")), ("noButton", MakeButton(go.transform, "No")));
        }

        /// <summary>The child objects of a transform (what a layout group would show).</summary>
        public static List<GameObject> Children(Transform parent)
        {
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).gameObject != null)
                {
                    list.Add(parent.GetChild(i).gameObject);
                }
            }
            return list;
        }

        /// <summary>Presses a key, once a frame pair, the given number of times.</summary>
        public static void Press(KeyCode key, int times)
        {
            for (int i = 0; i < times; i++)
            {
                Host.Press(key);
                Host.Frames(2);
            }
        }

        /// <summary>Clicks the world at a point (the player's camera maps screen x, y to world x, y).</summary>
        public static void Click(Vector3 point)
        {
            Host.MousePosition = point;
            Host.MouseDown(0);
            Host.Frame();
            Host.MouseUp(0);
            Host.Frame();
        }

        /// <summary>Clicks the open interactable menu's button that shows the given term.</summary>
        public static void MenuButton(string term)
        {
            OverworldInteractableMenuButton button = FindAll<OverworldInteractableMenuButton>()
                .Last(b => Peek<I2.Loc.Localize>(b, "text").Term == term);
            Peek<Button>(button, "button").onClick.Invoke();
            Host.Frames(2);
        }
    }
}
