// Stand-in for the Unity engine: scene components (Camera, AudioSource, colliders) and Android Java calls.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// The body is empty, so nothing plays, while Unity plays the clip once, scaled by
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>There is no Java here: constructions and calls are written to Engine.Log.</summary>
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            Engine.Log.Add("Java new " + className + Args(args));
        }

        public void Call(string methodName, params object[] args) => Record(methodName, args);

        /// <summary>
        /// Always returns default(T), while Unity returns the Java method's result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return default(T);
        }

        private void Record(string methodName, object[] args)
        {
            Engine.Log.Add("Java " + _className + "." + methodName + Args(args));
            // The only Java interstitial the game shows is Tappx's.
            if (methodName == "showInterstitial") Engine.Show("Tappx interstitial");
        }

        private static string Args(object[] args) => "(" + string.Join(", ", args.Select(a => a?.ToString() ?? "null")) + ")";
    }
}
