// Stand-in for the Unity engine's services that Game.cs calls, and for the player that runs its frames.
// The engine is not rebuilt: sounds, addresses and log lines are printed, PlayerPrefs are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        private const float FrameTime = 0.1f;

        public static void Unload ()
        {
            GameObject.Scene.Clear ();
        }

        public static void Click (Vector2 point)
        {
            GUI.click = point;
        }

        public static void Frame ()
        {
            GUI.Controls.Clear ();
            GUI.groups.Clear ();
            foreach (MonoBehaviour behaviour in Behaviours ())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call (behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours ())
                Call (behaviour, "Update");
            foreach (MonoBehaviour behaviour in Behaviours ())
                Call (behaviour, "OnGUI");
            GUI.click = null;
            // Time moves on by a fixed 0.1 s per frame, however long the frame really took, while
            // Unity's Time.time follows the real clock.
            Time.time += FrameTime;
        }

        private static List<MonoBehaviour> Behaviours ()
        {
            return GameObject.ActiveComponents ().FindAll (c => c is MonoBehaviour).ConvertAll (c => (MonoBehaviour) c);
        }

        private static void Call (MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke (behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Console.Error.WriteLine (exception.InnerException);
            }
        }
    }

    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public static class Time
    {
        public static float time;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> ints = new Dictionary<string, int> ();

        public static int GetInt (string key)
        {
            return ints.GetValueOrDefault (key);
        }

        public static void SetInt (string key, int value)
        {
            ints [key] = value;
        }

        public static bool HasKey (string key)
        {
            return ints.ContainsKey (key);
        }

        public static void DeleteAll ()
        {
            ints.Clear ();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Any file whose name without its extension matches comes back as a TextAsset holding its
        /// text, whatever the file's type; Unity returns the asset's own type from the game's
        /// Resources assets.
        /// </summary>
        public static Object Load (string path)
        {
            string folder = Path.Combine (AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists (folder))
                return null;
            foreach (string file in Directory.GetFiles (folder, path + ".*"))
            {
                if (Path.GetFileNameWithoutExtension (file) == path)
                    return new TextAsset { name = path, text = File.ReadAllText (file) };
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log (object message)
        {
            Console.WriteLine (message);
        }

        public static void LogError (object message)
        {
            Console.Error.WriteLine (message);
        }
    }

    public static class Mathf
    {
        public static int RoundToInt (float f)
        {
            return (int) Math.Round (f);
        }

        public static float PingPong (float t, float length)
        {
            float repeated = t - (float) Math.Floor (t / (length * 2)) * length * 2;
            return length - Math.Abs (repeated - length);
        }

        public static float Lerp (float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp (t, 0, 1);
        }
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed 1 repeats the same numbers on every run, while Unity's generator starts
        /// from a different seed each run.
        /// </summary>
        private static System.Random random = new System.Random (1);

        public static int Range (int min, int max)
        {
            return random.Next (min, Math.Max (min, max));
        }
    }

    public static class Application
    {
        public static void OpenURL (string url)
        {
            Console.WriteLine ("Opens " + url);
        }
    }

    public static class AudioSource
    {
        public static void PlayClipAtPoint (AudioClip clip, Vector3 position)
        {
            Console.WriteLine ("Sound: " + clip.name);
        }
    }
}
