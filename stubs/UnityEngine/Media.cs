// Stand-in for the Unity engine, not the engine itself: sound, text, sprites, renderers, the
// animator and the camera. Nothing is heard or drawn; each keeps what the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// While it plays, time follows game time, wrapping when it loops; a clip that does not loop
    /// stops at its end.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        public bool loop;
        public int priority = 128;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;

        private bool playing;
        private readonly List<float> oneShotsLeft = new List<float>();

        public bool isPlaying
        {
            get { return playing || oneShotsLeft.Count > 0; }
        }

        public void Play()
        {
            playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored here, while Unity scales the one-shot's volume by it.
            oneShotsLeft.Add(clip.length);
        }

        private void Update()
        {
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
            {
                oneShotsLeft[i] -= Time.deltaTime;
                if (oneShotsLeft[i] <= 0)
                {
                    oneShotsLeft.RemoveAt(i);
                }
            }
            if (!playing)
            {
                return;
            }
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                playing = loop && clip.length > 0;
                time = playing ? time % clip.length : 0;
            }
        }
    }

    public class Animator : Behaviour
    {
        public string stateName { get; private set; }

        public float normalizedTime { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object.
        public static Camera main
        {
            // Unity finds the main camera by its MainCamera tag; this stub takes the first enabled
            // Camera in scene order, whatever its tag.
            get { return Scene.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public enum FontStyle
    {
        Normal
    }

    public struct CharacterInfo
    {
        public int advance;
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }

        // Every character has the same advance, half the font size.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            // This always succeeds here, while Unity returns false for a character not yet in the
            // font's texture.
            info = new CharacterInfo { advance = Mathf.RoundToInt(size * 0.5f) };
            return true;
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public Material material
        {
            get { return ownMaterial ??= new Material(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public int sortingOrder;
    }
}
