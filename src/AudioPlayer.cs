/*
 * Plays short sound effects on Android through a native SoundPool. A MediaPlayer is used only
 * while a clip loads, to measure its length. All state is static. Load registers a clip under a
 * name, Play starts it on a numbered channel, and Update counts down each channel's remaining time
 * so that IsPlaying can tell whether it is still sounding. Channel numbers index the streams array
 * and must lie between 0 and numChannels - 1. Pause and Resume wrap SoundPool's autoPause and
 * autoResume.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour
{
	static AudioPlayer instance;
    public int numChannels = 4;
    public bool sound = true;
    static Dictionary<string, AudioPlayerData> dictionary;
    static AudioPlayerData[] streams;
    static AndroidJavaObject androidSoundPool, androidMediaPlayer;
    static bool paused;

    /// <summary>
    /// The same record serves two roles. In the dictionary, id is a SoundPool sound id and time is
    /// the clip length in seconds. In streams, id is a playing stream id and time is the playing
    /// time left.
    /// </summary>
    struct AudioPlayerData
    {
        public int id;
        public float time;
		/// <summary>
		/// Load sets this to true, and Play will not start a clip unless it is set.
		/// </summary>
		public bool flag;
    }

    /// <summary>
    /// All state is static, made by the first instance and released when it is destroyed. A second
    /// instance neither initializes nor releases it, nor destroys itself.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Initialize();
        }
    }

	public static bool GetSound()
	{
		return instance.sound;
	}

	public static void SetSound(bool sound)
	{
		instance.sound = sound;
	}

    void Initialize()
    {
		dictionary = new Dictionary<string, AudioPlayerData>();
        // The array is sized from numChannels once, here.
        streams = new AudioPlayerData[numChannels];
        int maxStreams = numChannels;
        int streamType = 3; // STREAM_MUSIC
        int srcQuality = 0; // default quality conversion
        androidSoundPool = new AndroidJavaObject("android.media.SoundPool", maxStreams, streamType, srcQuality);
        androidMediaPlayer = new AndroidJavaObject("android.media.MediaPlayer");
    }

    void OnDestroy()
    {
        if (instance != this) return;
        if (androidMediaPlayer != null)
        {
            androidMediaPlayer.Call("release");
            androidMediaPlayer.Dispose();
            androidMediaPlayer = null;
        }
        if (androidSoundPool != null)
        {
            androidSoundPool.Call("release");
            androidSoundPool.Dispose();
            androidSoundPool = null;
        }
        streams = null;
		dictionary = null;
    }

    void Update()
    {
        // The countdown does not run while sound is off or paused, so the time left is held, not
        // lost.
        if (!instance.sound || paused) { return; }
        float t = Time.deltaTime;
        if (t == 0) { return; }
        for (int i = 0; i < instance.numChannels; ++i)
        {
            if (streams[i].id != 0)
            {
                streams[i].time -= t;
                // Clamping at zero is what turns IsPlaying false, because it tests for time != 0.
                if (streams[i].time < 0) { streams[i].time = 0; }
            }
        }
    }

    public static void Load(string name)
    {
		// Nothing is loaded if either native player is missing or the name is already registered.
		if (androidSoundPool != null && androidMediaPlayer != null && !dictionary.ContainsKey(name))
        {
			string clsSong = "com.unity3d.player.UnityPlayer";
			using (var actClass = new AndroidJavaClass(clsSong))
			{
				using (var currentActivity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (var AssetMger = currentActivity.Call<AndroidJavaObject>("getAssets"))
					{
						// Clips are read from the app's assets as the name plus .mp3, so callers
						// pass the name without an extension.
						using (var result = AssetMger.Call<AndroidJavaObject>("openFd", name + ".mp3"))
						{
							float time = 1f;
							long offset = result.Call<long>("getStartOffset");
							long length = result.Call<long>("getLength");
	                        using (var assetFileDescriptor = result.Call<AndroidJavaObject>("getFileDescriptor"))
							{
								androidMediaPlayer.Call("reset");
	                            androidMediaPlayer.Call("setDataSource", assetFileDescriptor, offset, length);
	                            androidMediaPlayer.Call("prepare");
	                            int duration = androidMediaPlayer.Call<int>("getDuration");
	                            // getDuration reports milliseconds; for example, 2500 becomes 2.5
	                            // seconds.
	                            time = duration / 1000.0f;
							}

							int priority = 1;
                        	// SoundPool returns 0 when loading fails. The name is then not
                        	// registered, so a later Load tries again.
                        	int id = androidSoundPool.Call<int>("load", result, priority);
                        	result.Call("close");
                        	if (id != 0)
							{
								AudioPlayerData tmp = new AudioPlayerData();
								tmp.id = id;
								tmp.time = time;
								tmp.flag = true;
								dictionary.Add(name, tmp);
							}
						}
					}
				}
			}
        }
    }

    public static void Play(int channel, string name, float volume = 1.0f, bool loop = false)
    {
        if (androidSoundPool != null)
        {
            // The channel is stopped before the checks below, so a call that plays nothing still
            // silences it.
            Stop(channel);
            AudioPlayerData data;
			if (PlayerData.GetSoundVolume() > 0 && dictionary.TryGetValue(name, out data) && data.flag)
            {
                int priority = 0;
                // SoundPool treats -1 as loop forever and 0 as play once.
                int doLoop = loop ? -1 : 0;
                float rate = 1.0f;
                int id = androidSoundPool.Call<int>("play", data.id, volume, volume, priority, doLoop, rate);
                // A looping stream gets infinite time, so IsPlaying stays true until Stop clears
                // it.
                if (id != 0) { streams[channel].id = id; streams[channel].time = loop ? float.PositiveInfinity : data.time; }
            }
        }
    }

    public static void Stop(int channel)
    {
        if (androidSoundPool != null && streams[channel].id != 0)
        {
            androidSoundPool.Call("stop", streams[channel].id);
            streams[channel].id = 0;
            streams[channel].time = 0;
        }
    }

    public static bool IsPlaying(int channel)
    {
        // The answer comes from the countdown, not from SoundPool, so a clip counts as playing for
        // its measured length after Play.
        if (androidSoundPool != null && streams[channel].time != 0)
        {
            return true;
        }
        return false;
    }

    public static void Pause()
    {
        if (androidSoundPool != null && !paused)
        {
            paused = true;
            androidSoundPool.Call("autoPause");
        }
    }

    public static void Resume()
    {
        if (androidSoundPool != null && paused)
        {
            paused = false;
            // If sound was turned off during the pause, the channels are stopped instead of
            // resumed.
            if (instance.sound)
            {
                androidSoundPool.Call("autoResume");
            }
            else
            {
                for (int i = 0; i < instance.numChannels; ++i) { Stop(i); }
            }
        }
    }
}
