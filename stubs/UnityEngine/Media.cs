// Stand-in for the Unity engine: cameras with real projections; audio, renderers, materials, textures,
// movies, GUI texts and particles hold their state only (nothing is drawn or heard).
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        /** The layers the camera renders. */
        public int cullingMask = -1;

        public static Camera main
        {
            get { return Engine.SceneObjects().Where(g => g.Live && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        private float Aspect { get { return (float)Screen.width / Screen.height; } }
        private float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2 * h * Aspect), 0.5f + local.y / (2 * h), local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2 * h * Aspect, (position.y - 0.5f) * 2 * h, position.z);
            return transform.position + transform.rotation * local;
        }
        private static Vector3 ToViewport(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ToViewport(position)); }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ToViewport(position);
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }

        /** Sends OnBecameInvisible/OnBecameVisible when a renderer leaves or enters every camera's view. */
        internal static void CheckVisibility()
        {
            Camera[] cameras = Engine.SceneObjects().Where(g => g.Live).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToArray();
            // Visibility here tests only each renderer's transform position against the viewport.
            // Unity tests the renderer's bounds against the view frustum.
            foreach (Renderer r in Engine.SceneObjects().Where(g => g.Live).SelectMany(g => g.components.OfType<Renderer>()).ToArray())
            {
                bool visible = cameras.Any(c =>
                {
                    if ((c.cullingMask & (1 << r.gameObject.layer)) == 0) return false;
                    Vector3 v = c.WorldToViewportPoint(r.transform.position);
                    return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
                });
                if (visible == r.visible) continue;
                r.visible = visible;
                Engine.Deliver(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material mat;
        internal bool visible;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public sealed class LineRenderer : Renderer
    {
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[0];
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Material : Object
    {
        public Color color { get; set; }
        public Shader shader { get; set; }
        /// <summary>
        /// Only _Color is stored and any other property name is ignored, while Unity sets whichever
        /// colour property is named.
        /// </summary>
        public void SetColor(string propertyName, Color color) { if (propertyName == "_Color") this.color = color; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /** A movie of length zero: it stops as soon as it plays. */
    public sealed class MovieTexture : Texture
    {
        private readonly AudioClip sound = new AudioClip();
        public AudioClip audioClip { get { return sound; } }
        public bool isPlaying { get { return false; } }
        public void Play() { }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
    }

    public sealed class AudioClip : Object
    {
        /** Length in seconds; a placeholder clip lasts this long. */
        public float length = 1;
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>
        /// This starts at 0 here, while Unity's listener volume starts at 1.
        /// </summary>
        public static float volume { get; set; }
    }

    /** Holds its playing state: playing from Play until Stop, Pause or the clip's end (never ends when looping). */
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float volume { get; set; } = 1;
        private bool playing;
        private float startTime, pausedAt, oneShotEnd;

        private float Elapsed { get { return playing ? Time.realtimeSinceStartup - startTime : pausedAt; } }
        public bool isPlaying { get { return playing && clip != null && (loop || Elapsed < clip.length) || Time.realtimeSinceStartup < oneShotEnd; } }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)((loop ? Elapsed % Math.Max(clip.length, 1e-3f) : Math.Min(Elapsed, clip.length)) * 44100); }
            set { startTime = Time.realtimeSinceStartup - value / 44100f; pausedAt = value / 44100f; }
        }
        public void Play() { startTime = Time.realtimeSinceStartup - (playing ? 0 : pausedAt); pausedAt = 0; playing = true; }
        public void Pause() { pausedAt = Elapsed; playing = false; }
        public void Stop() { playing = false; pausedAt = 0; }
        public void PlayOneShot(AudioClip clip) { if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Time.realtimeSinceStartup + clip.length); }
        /// <summary>
        /// Does nothing here, while Unity plays the clip from a temporary object at the given
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class GUIText : Behaviour
    {
        [SerializeField] private Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } }
        public string text { get; set; }
    }

    public sealed class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
        public Texture texture { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public string playing;
        /// <summary>
        /// Always returns true and only records the name. Unity returns false when no animation of
        /// that name exists.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        /// <summary>
        /// Yields no states, while Unity enumerates the component's animation states.
        /// </summary>
        public IEnumerator GetEnumerator() { yield break; }
    }
}
