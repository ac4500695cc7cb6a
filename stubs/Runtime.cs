// Stand-in for the Unity engine's runtime services and components: Time, Input, Debug, Screen,
// Camera, Application, Handheld, PlayerPrefs, WWW, Animator, AudioSource, SpriteRenderer, Sprite,
// the 2D box trigger and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frameCount;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// There is no timeScale here, so scaled and unscaled time are always equal. In Unity,
        /// timeScale changes deltaTime but not unscaledDeltaTime.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float time => (float)now;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            now += seconds;
            frameCount++;
        }
    }

    public enum KeyCode { Escape }

    /// <summary>The host sets the finger (mouse button 0), its position and the held keys each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool mouseHeld { get; set; }
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        static bool wasHeld, down, up;

        /// <summary>
        /// Only button 0 is ever reported here. Unity also reports buttons 1 and 2 for the other
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);

        internal static void Advance()
        {
            down = mouseHeld && !wasHeld;
            up = !mouseHeld && wasHeld;
            wasHeld = mouseHeld;
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mouseHeld = wasHeld = down = up = false;
            heldKeys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here. Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;

        /// <summary>
        /// The enabled flag is not checked here. Unity's Camera.main takes only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>Orthographic: the screen spans 2 x orthographicSize units high around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (point.x / Screen.width * 2f - 1f) * halfWidth,
                centre.y + (point.y / Screen.height * 2f - 1f) * orthographicSize, centre.z + point.z);
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    /// <summary>The host sets the platform and reachability; Quit and OpenURL are printed and kept.</summary>
    public static class Application
    {
        public static RuntimePlatform platform;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested;
        public static string openedURL;

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            openedURL = url;
            Debug.Log("Application.OpenURL " + url);
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            quitRequested = false;
            openedURL = null;
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Vibrate");
    }

    /// <summary>Kept in memory; where the host names a file, loaded from it and written back on each change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (equals > 0) values[line.Substring(0, equals)] = line.Substring(equals + 1);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            values.TryGetValue(key, out string value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result) ? result : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            values[key] = value;
            if (file != null) File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    /// <summary>A real HTTP GET in the background; error is set for a failed request or status. Dispose aborts it.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly System.Threading.CancellationTokenSource abort = new System.Threading.CancellationTokenSource();
        volatile bool done;
        volatile string failure;

        public bool isDone => done;
        public string error => failure;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await client.GetAsync(url, abort.Token);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            });
        }

        public void Dispose() => abort.Cancel();
    }

    /// <summary>Keeps triggers and bools; no playback. The current state's length is set on it.</summary>
    public class Animator : Behaviour
    {
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float stateLength = 1f;

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public bool IsTriggerSet(string name) => triggers.Contains(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        /// <summary>
        /// The layerIndex argument is ignored, and every layer reports the same stateLength.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateLength);

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animator)base.CloneFor(owner);
            copy.triggers = new HashSet<string>(triggers);
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float length) { this.length = length; }
        public float length { get; }
    }

    /// <summary>Playing from Play until Stop or until its length has passed; a length of 0 loops.</summary>
    public class AudioSource : Behaviour
    {
        public float length;
        bool playing;
        double startedAt;

        public bool isPlaying => playing && (length <= 0f || Time.now - startedAt < length);

        public void Play()
        {
            playing = true;
            startedAt = Time.now;
        }

        public void Stop() => playing = false;
    }

    /// <summary>A blank placeholder for art.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Collider2D : Behaviour { }

    /// <summary>An axis-aligned box of the given size around the object's position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 gap = transform.position - other.transform.position;
            // The collider's offset and the object's scale and rotation are ignored here. In Unity
            // the box follows the transform's scale and rotation.
            return Math.Abs(gap.x) < (size.x + other.size.x) / 2f && Math.Abs(gap.y) < (size.y + other.size.y) / 2f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute { }
}
