/*
 * Controls background music through one of two backends, chosen by isSuperpowered: a Unity
 * AudioSource, or static methods of an Android Java class called through JNI. Awake makes the
 * first instance a kept-alive singleton, and InitInstance creates the Java handles and the
 * AudioSource that every public method then branches between. LoadMusic clears the ready state and
 * starts loading; callers then poll IsReady or IsFinished and call UpdateMusicLength. SmoothPlay
 * and SmoothStop fade the volume in a coroutine. The application pause and quit hooks pass events
 * to the Java side only after Awake has set isLoaded.
 */
using UnityEngine;
using System.Collections;

public class SuperpoweredSDK : MonoBehaviour
{
    public static SuperpoweredSDK Instance;
    private float currentPosition = 0;
    private AudioSource audioSource; //AudioSource
    public bool isSuperpowered = false;
    private bool isLoaded = false;
    /// <summary>
    /// Records whether the Java backend was playing when the app was paused, so that returning to
    /// the foreground restarts playback only in that case.
    /// </summary>
    private bool isPlayAfterWake = false;
    /// <summary>
    /// Read by AudioClipLoadMusic once the clip has loaded; when true, it starts a 0.5-second
    /// fade-in.
    /// </summary>
    private bool playAfterLoad = false;
    private AndroidJavaClass unityPlayer;
    private AndroidJavaObject activity;
    private AndroidJavaObject context;
    private AndroidJavaClass musicPlay;
    private const float VOLUME = 1.0f;

    [HideInInspector]
    public float musicLength = 0;
    /// <summary>
    /// The AudioSource backend's load result. IsReady and IsFinished both return it on that path.
    /// </summary>
    private bool isReady = false;
    public float songVolume = 1f;
    /// <summary>
    /// The volume last applied by SetVolume, after the mute check. SmoothStop starts its fade from
    /// this value.
    /// </summary>
    private float currVolume = 1.0f;

    /// <summary>
    /// The fade that is running now. SmoothPlay and SmoothStop stop it before starting a new one,
    /// so two fades never set the volume against each other.
    /// </summary>
    private Coroutine coroutine;

    //OS CHECK
    public static int GetAndroiSDKInt()
    {
        // Reads Build.VERSION.SDK_INT through JNI; the using block disposes the Java class
        // reference afterwards.
        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }

    public static bool CheckUsingAudioSource()
    {
        return false;
    }

    public void LoadMusic(string path, bool isPlayAfterLoad = false, bool isLoop = false)
    {
        isReady = false;
        playAfterLoad = isPlayAfterLoad;
        // musicLength stays 0 until UpdateMusicLength is called after loading has finished.
        musicLength = 0;
        if (isSuperpowered == false)
        {
            // loop must be set before the clip is assigned and played; the Java backend receives
            // both flags as arguments instead.
            audioSource.loop = isLoop;
            StartCoroutine(AudioClipLoadMusic(path));
        }
        else
        {
            musicPlay.CallStatic<string>("onSuperpoweredLoadMusic", path, isPlayAfterLoad, isLoop);
        }
    }

    public void RemoveMusic(string path)
    {
    }

    private void SetReady(string ready)
    {
        // Only the exact string "1" marks the music as ready; any other value, including null,
        // clears the flag.
        if (ready == "1")
        {
            isReady = true;
        }
        else
        {
            isReady = false;
        }
    }


    public float[] GetBPM(string path)
    {
        string bpmStr = null;
        // Always goes to the Java class, whatever isSuperpowered is set to.
        bpmStr = musicPlay.CallStatic<string>("onSuperpoweredGetBPM", path);
        return ParseBPM(bpmStr);
    }

    public string AndroidSdCardPath()
    {
        return musicPlay.CallStatic<string>("onSuperpoweredSDCardDir");
    }

    public string GetDeviceCountry()
    {
        return musicPlay.CallStatic<string>("GetDeviceCountry");
    }

    /// <summary>
    /// Expects "bpm|firstBeat" with the first beat in milliseconds, and returns {bpm, offset in
    /// seconds}. Example "120|500": delayPerBeat is 0.5, the offset is 0.5 + 0.835 * 0.5 = 0.9175,
    /// which folds to 0.4175, so the result is {120, 0.4175}. A null or empty string gives {100,
    /// 0}. If bpm parses but the second field is missing, the exception is swallowed and the offset
    /// stays 0.
    /// </summary>
    public float[] ParseBPM(string bpmStr)
    {
        float bpm = 100;
        float firstBeatMs = 0;

        if (!string.IsNullOrEmpty(bpmStr))
        {
            try
            {
                string[] bpmSplit = bpmStr.Split('|');

                bpm = float.Parse(bpmSplit[0]);
                float delayPerBeat = 60 / bpm;
                firstBeatMs = float.Parse(bpmSplit[1]) / 1000f + 0.835f * delayPerBeat;

                // Offsets longer than one beat are reduced modulo the beat length, so the result
                // lies within the first beat; an offset exactly equal to one beat is left as it
                // is.
                if (firstBeatMs > delayPerBeat)
                {
                    firstBeatMs %= delayPerBeat;
                }
            }
            catch
            {
            }
        }

        return new float[] { bpm, firstBeatMs };
    }

    public void PlayMusic()
    {

        if (isSuperpowered == false)
        {
            audioSource.Play();
        }
        else
        {
            musicPlay.CallStatic<string>("onSuperpoweredPlay");
        }
    }

    public void PauseMusic()
    {
        if (isSuperpowered == false)
        {
            audioSource.Pause();
        }
        else
        {
            musicPlay.CallStatic<string>("onSuperpoweredPause");
        }
    }

    public void SetSpeed(float speed)
    {
        if (isSuperpowered == false)
        {
            // On the AudioSource path, speed is pitch, so changing it also shifts the pitch; it is
            // capped at 3 with no lower bound. The Java side receives the value unchanged.
            if (speed > 3)
            {
                speed = 3;
            }
            audioSource.pitch = speed;
        }
        else
        {
            musicPlay.CallStatic<string>("onSuperpoweredSetSpeed", speed);
        }
    }

    public void UpdateMusicLength()
    {
        if (isSuperpowered == false)
        {
            musicLength = audioSource.clip.length;
        }
        else
        {
            // The Java side reports milliseconds, for example 183500 becomes 183.5 seconds.
            musicLength = ((int)musicPlay.CallStatic<int>("onSuperpoweredGetCurrentLength")) / 1000.0f;
        }
    }

    //and Stop 재생후 일시정지
    public void SetPosition(float position, bool andStop = false)
    {
        // On the AudioSource path, the method seeks and then pauses or plays, so calling it with
        // andStop false resumes playback even from a paused state. The Java side receives the
        // position in milliseconds.
        if (isSuperpowered == false)
        {
            audioSource.time = position;
            if (andStop == true)
            {
                audioSource.Pause();
            }
            else
            {
                audioSource.Play();
            }
        }
        else
        {
            musicPlay.CallStatic<string>("onSuperpoweredSetPosition", (position) * 1000f, andStop, false);
        }
    }

    public float GetPosition()
    {
        float pos = 0;
        if (isSuperpowered == false)
        {
            pos = audioSource.time;
        }
        else
        {
            pos = musicPlay.CallStatic<float>("onSuperpoweredGetPosition") / 1000f;
        }
        return pos;
    }

    public float GetVolume()
    {
        return currVolume;
    }

    public void SetVolume(float volume)
    {
        // A stored music volume of 0 mutes any requested volume, and currVolume records the muted
        // value.
        if (PlayerData.GetMusicVolume() == 0) {
            volume = 0;
        }

        if (isSuperpowered == false)
        {
            audioSource.volume = volume;
        }
        else
        {
            musicPlay.CallStatic<string>("onSuperpoweredSetVolume", volume);
        }

        currVolume = volume;
    }

    public bool IsPlaying()
    {
        if (isSuperpowered == false)
        {
            return audioSource.isPlaying;
        }
        else
        {
            return musicPlay.CallStatic<bool>("onSuperpoweredIsPlaying");
        }
    }

    public bool IsReady()
    {
        if (isSuperpowered == false)
        {
            return isReady;
        }
        else
        {
            int nowStatus = musicPlay.CallStatic<int>("onSuperpoweredLoadMusicResult");
            // Java status codes 0 and 2 both count as ready, while IsFinished accepts only 2.
            return (nowStatus == 0 || nowStatus == 2);
        }
    }

    public bool IsFinished()
    {
        if (isSuperpowered == false)
        {
            //Superpowered가 있을 경우 Finished 와 Ready 가 다르기 때문에 로직을 별도로 빼줌
            return isReady;
        }
        else
        {
            return (musicPlay.CallStatic<int>("onSuperpoweredLoadMusicResult") == 2);
        }
    }

    public void SmoothStop(float sec)
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
        this.coroutine = StartCoroutine(_SmoothStop(sec));
    }

    public void SmoothPlay(float sec = 0.5f)
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
        this.coroutine = StartCoroutine(_SmoothPlay(sec));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // isLoaded is set at the end of Awake; until then these lifecycle hooks do nothing. The
        // AudioSource backend is not touched here.
        if (isLoaded == false)
            return;

        if (isSuperpowered == true)
        {
            if (pauseStatus == true)
            {
                // The playing state is read before pausing, because IsPlaying would return false
                // after the pause call.
                isPlayAfterWake = IsPlaying();
                musicPlay.CallStatic<string>("onSuperpoweredPause");
                musicPlay.CallStatic<string>("onSuperpoweredBackground");
            }
            else
            {
                musicPlay.CallStatic<string>("onSuperpoweredForeground");
                //pause 시점에 재생중이었다면 인게임에서 resume
                if (isPlayAfterWake)
                {
                    musicPlay.CallStatic<string>("onSuperpoweredPlay");
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        if (isLoaded == false)
        {
            return;
        }

        if (isSuperpowered == true)
        {
            musicPlay.CallStatic<string>("onSuperpoweredDestroy");
        }
    }

    private IEnumerator AudioClipLoadMusic(string path)
    {
        Debug.Log(("Load Music from: " + path));
        WWW www = new WWW(path);
        // Waits until the download completes. A download error, or a clip that is not fully
        // Loaded, leaves isReady false, and the WWW is disposed on every path.
        yield return www;
        if (www.error != null)
        {
            isReady = false;
        }
        else
        {
            AudioClip ac = www.GetAudioClip();
            if (ac.loadState == AudioDataLoadState.Loaded)
            {
                audioSource.clip = ac;
                isReady = true;
                if (playAfterLoad) {
                    SmoothPlay(0.5f);
                }
                Debug.Log(("Load Music Done!"));
            }
            else
            {
                isReady = false;
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Lowers the volume in a straight line from its current value to 0 over timer seconds of
    /// unscaled time, so the fade still runs while Time.timeScale is 0. At 60 fps with timer 0.5, t
    /// grows by about 0.033 per frame and the fade lasts about 30 frames. Lerp clamps a final t
    /// above 1, and a timer of 0 or less skips the fade.
    /// </summary>
    IEnumerator _SmoothStop(float timer)
    {
        float orignial = GetVolume();
        float destination = 0;


        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.unscaledDeltaTime / timer;
                SetVolume(Mathf.Lerp(orignial, destination, t));
                yield return null;
            }
        }
        // Volume is left at 0 and the position rewound to the start, still paused.
        PauseMusic();
        SetVolume(destination);
        SetPosition(0.0f, true);
    }

    /// <summary>
    /// Starts playback first and raises the volume from 0 to the stored music volume over timer
    /// seconds; the first volume is set in the same frame, before the first yield. A stored volume
    /// of 0 skips the ramp and leaves the music muted.
    /// </summary>
    IEnumerator _SmoothPlay(float timer)
    {
        PlayMusic();

        float orignial = 0;
        float destination = PlayerData.GetMusicVolume();

        if (timer > 0 && destination > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.unscaledDeltaTime / timer;
                SetVolume(Mathf.Lerp(orignial, destination, t));
                yield return null;
            }
        }
        SetVolume(destination);
    }

    void Awake()
    {
        // Only the first instance creates the Java handles and the AudioSource; a later copy
        // destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            InitInstance();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        isLoaded = true;
    }

    void InitInstance()
    {
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        musicPlay = new AndroidJavaClass("com.minonia.superpowered.MusicPlay");
        musicPlay.CallStatic<string>("SetContext", activity);
        musicPlay.CallStatic<string>("InitAudio");

        // Every method on the AudioSource path uses this component, so they all depend on Awake
        // having run InitInstance. With playOnAwake off, nothing plays until PlayMusic or
        // SetPosition is called.
        gameObject.AddComponent<AudioSource>();
        audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
    }

    static public string GetStreamingPath()
    {
        string path = Application.streamingAssetsPath + "/";

        // The returned value is always the jar:file URL of the assets folder inside the package at
        // Application.dataPath.
        path = "jar:file://" + Application.dataPath + "!/assets/";
        return path;
    }

    static public string GetPersistentPath()
    {
        string path = Application.persistentDataPath + "/";
        path = Application.persistentDataPath + "/";
        return path;
    }
}
