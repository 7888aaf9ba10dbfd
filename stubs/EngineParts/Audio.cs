// Stand-in for UnityEngine AudioSource and AudioClip (silent; prints what it plays), not the real engine.
using System.Globalization;

namespace UnityEngine
{
    public enum AudioDataLoadState { Loaded }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioDataLoadState loadState { get; internal set; } = AudioDataLoadState.Loaded;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        private float position;
        private AudioClip current;
        // A new clip stops the old one and starts at 0.
        public AudioClip clip
        {
            get => current;
            set { if (current == value) return; current = value; isPlaying = false; position = 0; }
        }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public float time { get => position; set => position = Mathf.Max(0, value); }

        // Plays from `time` (from the start if the clip had ended).
        public void Play()
        {
            if (clip == null) return;
            if (position >= clip.length) position = 0;
            isPlaying = true;
            Print("play " + clip.name + " volume " + volume.ToString("0.###", CultureInfo.InvariantCulture));
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            Print("pause " + ClipName);
        }

        private string ClipName => clip != null ? clip.name : "none";
        private static void Print(string what) { Engine.Print("[music] " + what); }

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() { isPlaying = false; }

        // Time runs at the pitch's rate; audio ignores Time.timeScale.
        private void Update()
        {
            if (!isPlaying || clip == null) return;
            position += Time.unscaledDeltaTime * pitch;
            if (position < clip.length) return;
            if (loop) position = clip.length > 0 ? position % clip.length : 0;
            else { position = 0; isPlaying = false; }
        }
    }
}
