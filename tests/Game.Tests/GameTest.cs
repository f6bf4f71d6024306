using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of every test: a fresh stand-in, the game's static state as at start, its own save folder,
    /// and the example's assets and prefabs. The town is rebuilt on each scene load, as the example host does.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// First reading of each reset field, taken in the first test only. Value types keep that
        /// reading, and reference fields are stored as null.
        /// </summary>
        static Dictionary<FieldInfo, object> initialValues;

        protected readonly GameAssets Assets;
        protected readonly Prefabs Prefabs;
        protected readonly string SaveFolder;
        protected TownScene Town;

        protected GameTest()
        {
            Host.Reset();
            ResetGameStatics();
            // Each test gets a new random folder, so save files never carry over between tests.
            // The game saves into SaveFiles under the streaming assets path set below.
            string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            SaveFolder = Path.Combine(root, "SaveFiles");
            Directory.CreateDirectory(SaveFolder);
            Host.StreamingAssetsPath = root;
            // A fixed seed keeps random results, such as gathering drops, the same on every run.
            Host.Seed = 1;
            (Assets, Prefabs) = Builders.MakeGame();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Town = Builders.BuildTown(Assets, Prefabs, scene.name);
        }

        /// <summary>Loads the start scene (a new game, or the last save) and lets it settle.</summary>
        protected TownScene StartTown()
        {
            SceneManager.LoadScene("townLevel");
            Host.Frames(3);
            return Town;
        }

        public void Dispose()
        {
            // sceneLoaded is static, so a handler left on it would keep building this test's town
            // on later tests' loads.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Host.Reset();
            // Deletes the whole per-test root, SaveFiles included.
            Directory.Delete(Path.GetDirectoryName(SaveFolder), true);
        }

        /// <summary>
        /// Puts the game's static fields back as a fresh start of the game would have them: collections emptied,
        /// singletons dropped (they are made again on use), other values as first read.
        /// </summary>
        static void ResetGameStatics()
        {
            Assembly game = typeof(Synthesis.Item).Assembly;
            bool first = initialValues == null;
            if (first)
            {
                initialValues = new Dictionary<FieldInfo, object>();
            }
            foreach (Type type in game.GetTypes())
            {
                // Static fields of open generic types can be neither read nor set.
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields cannot be assigned. Fields whose names hold
                    // '<', such as static auto-property storage, are not reset here.
                    if (field.IsLiteral || field.IsInitOnly || field.Name.Contains("<"))
                    {
                        continue;
                    }
                    object value = field.GetValue(null);
                    if (first)
                    {
                        initialValues[field] = field.FieldType.IsValueType ? value : null;
                    }
                    // Cleared in place, so anything holding the same list sees it empty.
                    if (value is IList list)
                    {
                        list.Clear();
                    }
                    else if (value != null && field.FieldType.GetMethod("Clear", Type.EmptyTypes) != null)
                    {
                        field.FieldType.GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
                    }
                    else if (!field.FieldType.IsValueType && field.FieldType.Assembly == game && field.FieldType != type && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(null, Activator.CreateInstance(field.FieldType));
                    }
                    else
                    {
                        // Singletons of their own type, Unity objects, strings and outside types
                        // become null. Value types go back to their first reading.
                        field.SetValue(null, initialValues[field]);
                    }
                }
            }
        }
    }
}
