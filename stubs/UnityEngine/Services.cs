// Stand-in for Unity's UnityEngine (Time, Debug, Random, Application, Screen), written from the game's calls.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed frame step the host runs at.</summary>
        public static float deltaTime
        {
            get { return Runtime.deltaTime; }
        }
    }

    /// <summary>Writes to the console.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    /// <summary>Random numbers from a generator the host can seed.</summary>
    public static class Random
    {
        internal static System.Random generator = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>A float from min to max, both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Application
    {
        internal static string streamingAssets;

        /// <summary>The folder the host set; by default StreamingAssets in the working folder.</summary>
        public static string streamingAssetsPath
        {
            get { return streamingAssets ?? Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets"); }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }

        public static int height { get; private set; }

        public static bool fullScreen { get; private set; }

        /// <summary>Records the resolution asked for.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
