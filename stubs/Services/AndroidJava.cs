// Stand-in for the device's Java side (AndroidJavaObject/AndroidJavaClass): SoundPool, MediaPlayer, the activity's
// assets (opened under Application.streamingAssetsPath), Build.VERSION and the native music plugin, dispatched by name.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        // What the Java object holds: an asset's name and length, a player's data length, a pool's loaded sounds.
        string asset;
        long length;
        Dictionary<int, string> sounds;
        int lastId;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (className == "android.media.SoundPool") sounds = new Dictionary<int, string>();
        }

        AndroidJavaObject(string className, string asset, long length) : this(className)
        {
            this.asset = asset;
            this.length = length;
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args)); }

        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(InvokeStatic(methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return As<T>(new AndroidJavaObject("android.app.Activity"));
            // Fixed at 28 here, whatever device runs the code.
            if (className == "android.os.Build$VERSION" && fieldName == "SDK_INT") return As<T>(28);
            throw NoSuch(fieldName);
        }

        /// <summary>
        /// Releases nothing, unlike Unity's, which frees the Java reference.
        /// </summary>
        public void Dispose() { }

        static T As<T>(object value) { return value == null ? default(T) : (T)value; }

        /// <summary>
        /// Unity raises AndroidJavaException for a missing Java member; this stub raises
        /// InvalidOperationException with a like message.
        /// </summary>
        Exception NoSuch(string member) { return new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + member); }

        object InvokeStatic(string methodName, object[] args)
        {
            if (className == "com.minonia.superpowered.MusicPlay") return null; // the native music plugin: defaults
            throw NoSuch(methodName);
        }

        object Invoke(string methodName, object[] args)
        {
            switch (className + "." + methodName)
            {
                case "android.app.Activity.getAssets":
                    return new AndroidJavaObject("android.content.res.AssetManager");
                case "android.content.res.AssetManager.openFd":
                    string name = (string)args[0];
                    string file = Path.Combine(Application.streamingAssetsPath, name);
                    if (!File.Exists(file)) throw new FileNotFoundException("java.io.FileNotFoundException: " + name, file);
                    return new AndroidJavaObject("android.content.res.AssetFileDescriptor", name, new FileInfo(file).Length);
                case "android.content.res.AssetFileDescriptor.getStartOffset":
                    // Always 0 here: the asset is a whole file, not a range inside the package.
                    return 0L;
                case "android.content.res.AssetFileDescriptor.getLength":
                    return length;
                case "android.content.res.AssetFileDescriptor.close":
                    return null;
                case "android.content.res.AssetFileDescriptor.getFileDescriptor":
                    return new AndroidJavaObject("java.io.FileDescriptor", asset, length);
                case "android.media.MediaPlayer.setDataSource":
                    length = (long)args[2];
                    return null;
                case "android.media.MediaPlayer.getDuration":
                    // The length comes from the file, not the media: 32000 bytes give 2000 ms,
                    // while 8000 bytes give 500, raised to the 1000 floor.
                    return (int)Math.Max(1000, length / 16); // as the engine's clips: 16 bytes a millisecond
                case "android.media.MediaPlayer.reset":
                case "android.media.MediaPlayer.prepare":
                case "android.media.MediaPlayer.release":
                    return null;
                case "android.media.SoundPool.load":
                    sounds[++lastId] = ((AndroidJavaObject)args[0]).asset;
                    return lastId;
                case "android.media.SoundPool.play":
                    if (!sounds.TryGetValue((int)args[0], out string sound)) return 0;
                    Engine.Print("[sound] " + sound);
                    return ++lastId;
                case "android.media.SoundPool.release":
                    sounds.Clear();
                    return null;
                case "android.media.SoundPool.stop":
                case "android.media.SoundPool.autoPause":
                case "android.media.SoundPool.autoResume":
                    return null;
            }
            throw NoSuch(methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
