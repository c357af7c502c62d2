// Stand-in for Unity's built-in components: Camera, renderers, sprites, audio and 2D physics.
// They draw and sound nothing; audio sources play for their clip's length, rigidbodies move by their velocity
// and box colliders give the bounds that the frame's trigger messages are computed from.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer
    {
    }

    // Blank art: a sprite is only its name
    public class Sprite : Object
    {
        // Host only
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    // Silent audio: a clip is only its name and length
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public int priority = 128;
        public float volume = 1;
        public float pitch = 1;
        public bool playOnAwake = true;
        public float time;
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = clip != null;
            time = 0;
        }

        public void Stop()
        {
            playing = false;
        }

        // Plays on while the game is paused, as Unity's audio does
        void Update()
        {
            if (!playing)
            {
                return;
            }
            time += Time.unscaledDeltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0)
                {
                    time %= clip.length;
                }
                else
                {
                    playing = false;
                }
            }
        }
    }

    public class Rigidbody2D : Behaviour
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));
            }
        }
    }
}
