// Stand-in for Unity's physics, audio, animation, rendering and UI components. It is not Unity:
// plain versions of what the game's scripts call, plus the few fields that the host's scene sets or
// reads. Nothing is drawn and no sound is heard; audio keeps its time on the frame loop's clock.
using System.Collections.Generic;

namespace UnityEngine
{
    // Mass 1, no gravity; each fixed step adds the forces, then damps by the drag.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        Vector2 force;

        public Vector2 position => transform.position;

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        internal void Integrate(float deltaTime)
        {
            velocity = (velocity + force * deltaTime) / (1f + drag * deltaTime);
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * deltaTime);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, time;
        public bool loop;
        public bool isPlaying { get; private set; }
        // What the source played, for the host: every Play and PlayOneShot counts.
        public int playCount;
        float delay;

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            this.delay = delay;
            isPlaying = true;
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            playCount++;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            if (delay > 1e-4f)
            {
                delay -= deltaTime;
                return;
            }
            time += deltaTime;
            if (time >= clip.length)
            {
                if (loop)
                {
                    time -= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        /// <summary>
        /// string.GetHashCode can differ between runs of a .NET process, unlike Unity's
        /// StringToHash, which gives the same id every time; ids here hold only within one run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }

        public float GetFloat(string name)
        {
            return floats.GetValueOrDefault(StringToHash(name));
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture and pivot are ignored and only rect is kept, while a Unity sprite keeps
            // its texture and pivot.
            return new Sprite { rect = rect };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
    }

    public class ParticleSystemForceField : Behaviour
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace TMPro
{
    [UnityEngine.RequireComponent(typeof(UnityEngine.RectTransform))]
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
