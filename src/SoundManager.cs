/*
 * Plays short sound effects through AudioPlayer as a kept-alive singleton. Awake builds the map
 * from each SoundKey to a clip name, and Start preloads every clip in it. Play looks up the name,
 * and PlaySingleSound then spreads calls over channels 0 to 3 in turn, so up to four effects can
 * overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private Dictionary<SoundKey, string> soundDict;
    public int channel;
    public static SoundManager instance;
    public float soundVolume = 0.2f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }

        soundDict = new Dictionary<SoundKey, string>
        {
            { SoundKey.WOOD_BREAK, "wood_break" },
            { SoundKey.DIE, "die" },
            { SoundKey.SHOOT, "shoot" },
            { SoundKey.BOMB_EXPLOSION, "bomb_explosion" },
            { SoundKey.BOMB_TIMER, "bomb_timer" },
            { SoundKey.CANNON_EXPLOSION, "cannon_explosion" },
            { SoundKey.BOUNCING, "bouncing" },
            { SoundKey.CLICK, "click" },
            { SoundKey.UNLOCK, "unlock" },
            { SoundKey.DEFEAT, "defeat" },
            { SoundKey.LEVEL_UP, "level_up" },
            { SoundKey.GOLD, "gold_collect" },
            { SoundKey.CONTINUE_TIMER, "continue_sound" },
            { SoundKey.BUY, "buy" },
            { SoundKey.COINS, "coins" }
        };
    }

    // Start is called before the first frame update
    void Start()
    {
        foreach (KeyValuePair<SoundKey, string> entry in soundDict)
        {
            Debug.Log(entry.Value);
            AudioPlayer.Load(entry.Value);
        }
    }

    public void PlaySingleSound(string type) {
        // When the stored sound volume is 0, nothing plays and the channel does not advance.
        if (PlayerData.GetSoundVolume() > 0) {
            AudioPlayer.Play(channel, type, PlayerData.GetSoundVolume(), false);
            channel++;
            // The channel wraps after 3, so calls use 0, 1, 2, 3, 0 and so on.
            if (channel == 4) {
                channel = 0;
            }
        }
    }

    public void Stop()
    {
        // Stops the same four channels that PlaySingleSound cycles through.
        for (int i = 0; i < 4; i++)
        {
            AudioPlayer.Stop(i);
        }
    }

    public void Play(SoundKey key) {
        // The Dictionary indexer throws KeyNotFoundException for a SoundKey that has no entry in
        // soundDict.
        PlaySingleSound(soundDict[key]);
    }
}
