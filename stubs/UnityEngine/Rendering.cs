// Engine stand-in: rendering, audio, particles, animation and the camera only hold their state;
// nothing is drawn or heard. The camera maps screen points to rays for a camera looking down.

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name, known or not, gives a new Shader here, while Unity returns null when no shader
        /// has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { public int width; public int height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        Material sharedMaterialValue;
        bool instanced;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Material sharedMaterial { get { return sharedMaterialValue; } set { sharedMaterialValue = value; instanced = false; } }
        /// As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterialValue != null)
                {
                    sharedMaterialValue = new Material(sharedMaterialValue) { name = sharedMaterialValue.name + " (Instance)" };
                    instanced = true;
                }
                return sharedMaterialValue;
            }
            set { sharedMaterialValue = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;
        float startedAt;
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { playing = true; startedAt = Time.time; }
        void OnEnable() { if (playOnAwake) Play(); }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public sealed class Animator : Behaviour
    {
        string current = "";
        public void Play(string stateName) { current = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = current }; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public float spatialBlend;
        float playingUntil = -1f;
        float oneShotUntil = -1f;
        public bool isPlaying { get { return Time.time < playingUntil || Time.time < oneShotUntil; } }
        /// <summary>
        /// Playback length ignores pitch here, while in Unity a pitch above 1 ends a clip sooner.
        /// </summary>
        public void Play() { playingUntil = clip == null ? -1f : loop ? float.MaxValue : Time.time + clip.length; }
        public void Stop() { playingUntil = -1f; oneShotUntil = -1f; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) oneShotUntil = Mathf.Max(oneShotUntil, Time.time + clip.length);
        }
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public sealed class Light : Behaviour { }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 10f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Object o in Runtime.FindAll(typeof(Camera)))
                    if (((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / pixelHeight; } }

        /// <summary>
        /// Maps as an orthographic camera facing along transform.forward, whatever the setup. A
        /// Unity perspective camera gives rays that start at the camera and spread out through the
        /// view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float k = UnitsPerPixel;
            Vector3 origin = transform.position + transform.right * ((pos.x - pixelWidth / 2f) * k) + transform.up * ((pos.y - pixelHeight / 2f) * k);
            return new Ray(origin, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float k = UnitsPerPixel;
            return new Vector3(Vector3.Dot(d, transform.right) / k + pixelWidth / 2f, Vector3.Dot(d, transform.up) / k + pixelHeight / 2f, Vector3.Dot(d, transform.forward));
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        internal static bool Clickable(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
                if (g != null && g.ignoreParentGroups) return true;
            }
            return true;
        }
    }
}
