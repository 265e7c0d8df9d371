// Stand-in for the Unity engine's parts that the scripts call: input, log, saved values, camera, materials, physics,
// particles, animation and coroutine waits. They render and simulate nothing. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static bool down, up;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        // The host's touch: pressed, or lifted, in the next frame only.
        public static void Touch(bool pressed)
        {
            down = pressed;
            up = !pressed;
        }

        internal static void Clear()
        {
            down = up = false;
        }
    }

    public static class Debug
    {
        // The player's log.
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Kept across launches as key=value lines in a small file: the PLAYERPREFS setting, else one in the user's app data.
    public static class PlayerPrefs
    {
        public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame", "playerprefs.txt");

        public static int GetInt(string key, int defaultValue)
        {
            return Load().TryGetValue(key, out int _value) ? _value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> _values = Load();
            _values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, _values.Select(v => v.Key + "=" + v.Value));
        }

        static Dictionary<string, int> Load()
        {
            if (!File.Exists(file))
                return new Dictionary<string, int>();
            return File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            get { return Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(); }
        }
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Collider : Component
    {
    }

    // A box of that size around the object's position, along the world's axes.
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    // Keeps what pushed it; moves nothing.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 force, torque;

        public void AddForce(Vector3 value)
        {
            force += value;
        }

        public void AddTorque(Vector3 value)
        {
            torque += value;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animation : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }
}
