// Stand-in for Unity's UnityEngine (the engine's player loop: object registry, messages, activation, destruction, frames), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The engine side: live objects, messages found by name, deferred destroys and the frame loop.</summary>
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> messageCache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>
        /// A fixed step of 0.05 seconds per frame, so 20 frames advance time by one second; in
        /// Unity, Time.deltaTime is measured each frame and varies.
        /// </summary>
        internal static float deltaTime = 0.05f;
        internal static double time;
        internal static int frameCount;
        internal static bool endOfFrameReached = true;
        internal static string pendingScene;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>The object and all its descendants, parents before children, children in order.</summary>
        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> result = new List<GameObject>();
            AddSubtree(root.transform, result);
            return result;
        }

        private static void AddSubtree(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
            {
                AddSubtree(child, result);
            }
        }

        // ----- messages -----

        /// <summary>Finds a message method by name on the component's class or its bases, private ones too.</summary>
        private static MethodInfo FindMessage(Type type, string name, bool withArgument)
        {
            (Type, string, bool) key = (type, name, withArgument);
            if (messageCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0) && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messageCache[key] = found;
            return found;
        }

        /// <summary>Calls a message; an exception is logged and play goes on, as in Unity.</summary>
        internal static void Call(Component component, string name)
        {
            MethodInfo method = FindMessage(component.GetType(), name, false);
            if (method != null)
            {
                // The return value is dropped, so a Start declared as IEnumerator only builds an
                // iterator and its body never runs; Unity runs such a Start as a coroutine.
                Invoke(component, method, null);
            }
        }

        internal static void SendMessage(Component component, string name, object value)
        {
            MethodInfo method = FindMessage(component.GetType(), name, true);
            if (method != null)
            {
                Invoke(component, method, new object[] { value });
                return;
            }
            method = FindMessage(component.GetType(), name, false);
            if (method != null)
            {
                Invoke(component, method, null);
            }
        }

        private static void Invoke(Component component, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        // ----- activation -----

        private static bool ShouldBeEnabled(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        /// <summary>Brings every component under root in line with its state: Awake once when first active, OnEnable/OnDisable on change.</summary>
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    RefreshComponent(c);
                }
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c.gameObject.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            bool enable = ShouldBeEnabled(c);
            if (enable && !c.enableSent && c.awoken)
            {
                c.enableSent = true;
                Call(c, "OnEnable");
            }
            else if (!enable && c.enableSent)
            {
                c.enableSent = false;
                Call(c, "OnDisable");
            }
            if (!c.gameObject.activeInHierarchy && c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
        }

        // ----- destruction -----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj))
            {
                pendingDestroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
            }
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy, for the object and its children; then it equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> subtree = Subtree(go);
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Disable(c);
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Kill(c);
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
                    return;
                }
                Disable(component);
                Kill(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c.enableSent && !c.destroyed)
            {
                c.enableSent = false;
                Call(c, "OnDisable");
            }
        }

        private static void Kill(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ----- frames -----

        private static List<Component> ComponentSnapshot()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in objects.ToArray())
            {
                all.AddRange(go.components);
            }
            return all;
        }

        /// <summary>One frame: Start for new behaviours, Update, coroutines, LateUpdate, then the end of the frame.</summary>
        internal static void Frame()
        {
            // This frame has no FixedUpdate pass and no physics step, so FixedUpdate methods are
            // never called here, whereas Unity calls FixedUpdate at a fixed timestep.
            frameCount++;
            time += deltaTime;
            endOfFrameReached = false;
            Input.BeginFrame();

            foreach (Component c in ComponentSnapshot())
            {
                if (!c.started && ShouldBeEnabled(c) && c.awoken)
                {
                    c.started = true;
                    Call(c, "Start");
                }
            }
            // As in Unity, a behaviour enabled during the Update pass gets its first Update next frame.
            foreach (Component c in ComponentSnapshot().FindAll(c => c.started && ShouldBeEnabled(c)))
            {
                if (ShouldBeEnabled(c))
                {
                    Call(c, "Update");
                }
            }
            Coroutines.ResumeFrame();
            foreach (Component c in ComponentSnapshot())
            {
                if (c.started && ShouldBeEnabled(c))
                {
                    Call(c, "LateUpdate");
                }
            }

            endOfFrameReached = true;
            Coroutines.ResumeEndOfFrame();
            // Due destroys run after the end-of-frame coroutines, so those coroutines still see
            // objects destroyed this frame as live; Unity destroys them before rendering, which
            // comes ahead of WaitForEndOfFrame.
            RunDueDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManager.Load(scene);
            }
            Input.EndFrame();
        }

        private static void RunDueDestroys()
        {
            while (true)
            {
                List<Object> due = new List<Object>();
                for (int i = pendingDestroys.Count - 1; i >= 0; i--)
                {
                    if (pendingDestroys[i].Value <= time + 1e-6)
                    {
                        due.Insert(0, pendingDestroys[i].Key);
                        pendingDestroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        /// <summary>Destroys the root objects not kept by DontDestroyOnLoad (scene change).</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        /// <summary>Forgets everything at once, with no messages.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            pendingDestroys.Clear();
            Coroutines.Clear();
            time = 0;
            frameCount = 0;
            endOfFrameReached = true;
            pendingScene = null;
        }
    }
}
