// Stand-in for the game engine (UnityEngine): cameras, renderers, sprites, textures, animation,
// particles and sound. Nothing is drawn or heard: each keeps the state that the host prints (the
// current animation state, the last sound). Pictures are decoded and PNG-encoded through
// StbImageSharp and StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>Orthographic: the view spans 2 x orthographicSize in height around the position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Scene.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }

    public class Texture2D : Object
    {
        internal byte[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) => Resize(width, height, new byte[width * height * 4]);

        void Resize(int w, int h, byte[] rgba)
        {
            width = w;
            height = h;
            pixels = rgba;
        }

        /// <summary>Decodes PNG or JPEG data into this texture; false, and no change, when it is not a picture.</summary>
        internal bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                Resize(img.Width, img.Height, img.Data);
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream s = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s);
                return s.ToArray();
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        /// <summary>The state last played, as the host shows it.</summary>
        public string state { get; private set; } = "";

        /// <summary>Set by the host's scene: what a state's clip does to other objects (the clip's
        /// curves and events), e.g. a panel that it shows.</summary>
        public Action<string> clipEffects;

        public void Play(string stateName) => Play(stateName, 0, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            clipEffects?.Invoke(stateName);
        }
    }

    public class AnimationState
    {
        public string name;
        public float normalizedTime;
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>The clip last played, as the host shows it.</summary>
        public string clip { get; private set; } = "";

        public AnimationState this[string name] =>
            states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name };

        public bool Play(string animation)
        {
            clip = animation;
            return true;
        }

        public void CrossFade(string animation) => clip = animation;

        internal override Component CloneComponent()
        {
            Animation a = (Animation)base.CloneComponent();
            a.states = new Dictionary<string, AnimationState>();
            return a;
        }
    }

    public class ParticleSystem : Component
    {
        public int plays { get; private set; }
        public int emitted { get; private set; }

        public void Play() => plays++;
        public void Emit(int count) => emitted += count;
    }

    public class EllipsoidParticleEmitter : Component { }

    /// <summary>The host makes clips with a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;

        /// <summary>The clip last played and how many sounds this source has played.</summary>
        public string lastPlayed { get; private set; } = "";
        public int plays { get; private set; }

        public void Play()
        {
            if (clip != null) Played(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Played(oneShot);
        }

        void Played(AudioClip c)
        {
            lastPlayed = c.name;
            plays++;
        }
    }
}
