// Stand-in for the Unity engine (UnityEngine), not Unity itself: components, physics queries,
// resources, prefs, the application and web requests. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    public class Collider : Behaviour { }
    public class CapsuleCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
    }

    /// <summary>No simulation: the host delivers contacts by SendMessage.</summary>
    public static class Physics
    {
        static readonly List<(Collider, Collider)> s_ignored = new List<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // Unity tests each collider's shape against the sphere. This stub checks only each
            // active object's position against the radius, then returns all of that object's
            // enabled colliders, whatever their size.
            return Engine.SceneObjects()
                .Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0
                    && Vector3.Distance(go.transform.position, position) <= radius)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            // The pair is only recorded for GetIgnoreCollision. With no simulation, and with
            // OverlapSphere not reading this list, ignoring a pair changes nothing else.
            s_ignored.RemoveAll(p => p == (collider1, collider2) || p == (collider2, collider1));
            if (ignore) s_ignored.Add((collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return s_ignored.Contains((collider1, collider2)) || s_ignored.Contains((collider2, collider1));
        }
    }

    public class AudioClip : Object { }
    public class Texture2D : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }
        public void Play()
        {
            // isPlaying stays true until Stop is called. In Unity it turns false when a
            // non-looping clip ends.
            isPlaying = true;
            Debug.Log("[Audio] " + name + " plays " + clip);
        }

        public void Stop() { isPlaying = false; }
    }

    public class Light : Behaviour
    {
        public Color color;
        public float intensity = 1;
        public int cullingMask = -1;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // A disabled Camera component still qualifies here if its object is active.
                // Unity's Camera.main takes only enabled cameras.
                return Engine.SceneObjects().Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            // No particles are simulated, so isPlaying is never reset here. Unity's turns false
            // when the system finishes.
            isPlaying = true;
            if (!withChildren) return;
            foreach (Transform child in transform)
            {
                var particles = child.GetComponent<ParticleSystem>();
                if (particles != null) particles.Play();
            }
        }
    }

    /// <summary>An event that an animator state sends by name once it has played for time seconds.</summary>
    [Serializable]
    public class AnimationEvent
    {
        public string stateName;
        public float time;
        public string functionName;
    }

    public class Animator : Behaviour
    {
        public AnimationEvent[] events = new AnimationEvent[0];

        /// <summary>The state played last.</summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
            foreach (var e in events.Where(e => e.stateName == stateName))
            {
                Engine.Schedule(this, e.functionName, e.time, () => gameObject.SendMessage(e.functionName));
            }
        }
    }

    public class Animation : Behaviour { }
    public class Renderer : Component { }
    public class Rigidbody : Component { }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public class LightmapData
    {
        public Texture2D lightmapFar;
        public Texture2D lightmapNear;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    public static class StaticBatchingUtility
    {
        /// <summary>The roots combined so far.</summary>
        public static readonly List<GameObject> roots = new List<GameObject>();

        public static void Combine(GameObject staticBatchRoot) { roots.Add(staticBatchRoot); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Engine.s_resources.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Engine.s_resources.Where(p => p.Key.StartsWith(path + "/")).Select(p => p.Value).OfType<T>().ToArray();
        }
    }

    /// <summary>Kept in a file, written by Save and at quit, so that the next launch reads them.</summary>
    public static class PlayerPrefs
    {
        static string s_path = "playerprefs.txt";
        static Dictionary<string, int> s_values;

        /// <summary>The file; the host may set it (the tests keep their own). Setting it reads it anew.</summary>
        public static string path
        {
            get { return s_path; }
            set { s_path = value; s_values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, int>();
                    if (File.Exists(s_path))
                    {
                        foreach (var line in File.ReadAllLines(s_path))
                        {
                            var i = line.LastIndexOf('=');
                            s_values[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
                        }
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void Save() { File.WriteAllLines(s_path, Values.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Application
    {
        /// <summary>
        /// The host's scene of that index is built on the next frame; an index the host never
        /// registered is reported, and the current scene stays.
        /// </summary>
        public static void LoadLevelAsync(int index)
        {
            if (Engine.s_scenes.ContainsKey(index)) Engine.s_pendingScene = index;
            else Debug.Log("Error: scene " + index + " couldn't be loaded, it is not in the build");
        }
        public static void Quit() { Engine.Quit(); }
    }

    /// <summary>A real HTTP GET.</summary>
    public class WWW
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> m_request;

        public WWW(string url) { m_request = s_client.GetStringAsync(url); }

        public bool isDone { get { return m_request.IsCompleted; } }
        public string error { get { return m_request.IsFaulted ? m_request.Exception.InnerException.Message : null; } }
        public string text { get { return m_request.IsCompletedSuccessfully ? m_request.Result : ""; } }
    }
}
