// Stand-in for the Unity engine (not the engine itself): camera, input, physics, rendering, sound,
// logging, saved settings and web requests, with only the members that are called.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => EngineLoop.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        float unit => 2 * orthographicSize / Screen.height;

        /// <summary>A straight ray along +z from the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 c = transform.position;
            // The ray ignores the camera's rotation and perspective and always points along +z,
            // while Unity's ray follows the camera's facing and projection.
            return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z), new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) / unit, Screen.height / 2f + (p.y - c.y) / unit, p.z - c.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Collider : Component { }

    /// <summary>A box along the axes, centred on the object's position plus center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal (Vector3 min, Vector3 max) Bounds()
        {
            // Only position plus center counts. The object's rotation and scale are ignored, while
            // a Unity box collider turns and scales with its transform.
            Vector3 c = transform.position + center;
            return (c - size / 2, c + size / 2);
        }
    }

    public static class Physics
    {
        /// <summary>The nearest box of an active object on a layer in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            // Only BoxColliders are tested here; Unity's raycast also meets other collider shapes.
            foreach (BoxCollider box in EngineLoop.objects.Where(o => o.activeInHierarchy && ((1 << o.layer) & layerMask) != 0).SelectMany(o => o.components.OfType<BoxCollider>()))
            {
                (Vector3 min, Vector3 max) = box.Bounds();
                float near = 0, far = best;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (d == 0)
                    {
                        if (o < min[i] || o > max[i]) far = -1;
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * near };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>Set by the host for each frame.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class Material
    {
        public Color color;
    }

    public class Sprite { }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;
    }

    /// <summary>Records the state last played.</summary>
    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing is played, and isPlaying stays true once set, while in Unity it turns false when
        /// the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The host ends after this frame.</summary>
        public static void Quit() { EngineLoop.quitRequested = true; }
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Stand-in for the platform's social and sign-in service: it only says which screen
    /// was shown.</summary>
    public static class Social
    {
        public static void ShowLeaderboardUI() => Console.WriteLine("Social: leaderboard shown");
        public static void ShowAchievementsUI() => Console.WriteLine("Social: achievements shown");
    }

    /// <summary>Kept in a plain text file, a key and its value a line, so a restart sees what was
    /// saved.</summary>
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        public static string path { get => file; set { file = value; values = null; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    {
                        int tab = line.IndexOf('\t');
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Each SetString, SetInt, SetFloat and DeleteKey rewrites the file at once. Unity keeps
        /// changes in memory until PlayerPrefs.Save or quit.
        /// </summary>
        static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));

        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key) => int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
        public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static float GetFloat(string key) => float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    /// <summary>A real HTTP GET, finished before the constructor returns; it takes the standard
    /// http_proxy setting.</summary>
    public class WWW
    {
        public string text { get; }
        public string error { get; }

        /// <summary>
        /// The request blocks here, while Unity's WWW loads in the background and is yielded on or
        /// polled.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
