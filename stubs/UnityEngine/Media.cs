// Stand-in for the Unity engine's animator, art assets (sprites, textures, fonts) and video and
// audio playback: a clip plays for its length in frame time.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds its parameters; there is no state machine to consume triggers.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// An unknown parameter name gives false silently here; Unity also returns false but logs a
        /// warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored in this stub, while Unity's Sprite.Create applies it
            // to the new sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
        public uint width { get; private set; }
        public uint height { get; private set; }
        public double length { get; private set; }

        public VideoClip(string name, uint width, uint height, double length)
        {
            this.name = name;
            this.width = width;
            this.height = height;
            this.length = length;
        }
    }

    /// <summary>Prepared on the frame after Prepare; plays its clip for the clip's length, then stops.</summary>
    public sealed class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;
        public VideoAudioOutputMode audioOutputMode;
        public VideoSource source;
        public VideoClip clip;
        readonly Dictionary<ushort, AudioSource> audioTargets = new Dictionary<ushort, AudioSource>();
        readonly HashSet<ushort> enabledTracks = new HashSet<ushort>();
        bool preparing;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; private set; }
        public Texture texture { get; private set; }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
            if (enabled) enabledTracks.Add(trackIndex); else enabledTracks.Remove(trackIndex);
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { audioTargets[trackIndex] = source; }

        public void Prepare() { preparing = clip != null; }

        public void Play()
        {
            if (!isPrepared) Prepare();
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = isPrepared = preparing = false;
            time = 0;
            texture = null;
        }

        void Update()
        {
            if (preparing && !isPrepared)
            {
                isPrepared = true;
                texture = new Texture2D((int)clip.width, (int)clip.height);
            }
            if (!isPlaying || !isPrepared) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            isPlaying = false;
            time = 0;
            if (audioOutputMode == VideoAudioOutputMode.AudioSource)
                foreach (var track in enabledTracks)
                    if (audioTargets.TryGetValue(track, out var audio) && audio) audio.Stop();
        }
    }
}
