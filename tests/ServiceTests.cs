// Jobs behind the screens: remote config, analytics and sessions, notifications, sound, music,
// the in-game console log and vibration.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UTNotifications;
using Xunit;

public class ServiceTests
{
    // The lines printed while the commands ran.
    static string[] During(World w, params string[] commands)
    {
        // Engine.Output only grows by appending, so the lines after the old count are the ones the
        // commands printed.
        int from = Engine.Output.Count;
        w.Do(commands);
        return Engine.Output.Skip(from).ToArray();
    }

    static int Shots(World w)
    {
        GSetting.IsGodMode = true; // nothing ends the run while the finger is down
        w.Do("click BtnPlay", "wait 1");
        return During(w, "hold 1").Count(l => l == "[sound] shoot.mp3");
    }

    /// <summary>
    /// Counts the top-level entries of the JSON text resource bundled under that name.
    /// </summary>
    static int Bundled(string name) => new JSONObject((Resources.Load(name, typeof(TextAsset)) as TextAsset).text).Count;

    [Fact]
    public void HostRunsWithAndWithoutARemoteFileUseTheirValues()
    {
        var w = World.Start();
        // With no remote file the fetch fails and the defaults apply.
        Assert.Contains("[log] Fetch failed for unknown reason", w.Output);
        // A delay of 0.2 s allows up to 1 / 0.2 = 5 shots in 1 s. At least 4 leaves room for
        // timing.
        Assert.True(Shots(w) >= 4); // ShootDelay 0.2
        GameController.Instance.GameOver();
        w.Do("wait 3.5");
        Assert.True(w.Shows("[BtnContinue]")); // ContinueCount 3

        w = World.Start(remote: World.Remote("{\"ShootDelay\": 1.5, \"ContinueCount\": 0}"));
        Assert.Contains("[log] Remote data loaded and ready", w.Output);
        // With a 1.5 s delay, only the first shot fits in 1 s.
        Assert.Equal(1, Shots(w));
        GameController.Instance.GameOver();
        w.Do("wait 3.5");
        // With ContinueCount 0, a loss offers only Replay.
        Assert.False(w.Shows("[BtnContinue]"));
        Assert.True(w.Shows("[BtnReplay]"));
    }

    [Fact]
    public void RemoteKeysMergeByTheDefaultsTypeSettingsArePrefixedAndBadValuesAreSkipped()
    {
        // AdSettings entries are stored under the prefix Ad, so _DelayBetweenFS becomes
        // Ad_DelayBetweenFS. Text values are converted to the type of the default, and a number
        // becomes text where the default is text.
        var w = World.Start(remote: World.Remote("{\"AdSettings\": {\"_DelayBetweenFS\": 20, \"_Bogus\": 3}, \"EarnCoinCount\": \"700\"," +
            " \"EarnCoinByTime\": \"2.5\", \"NoAdsPrice\": 5, \"NoSuchKey\": 1, \"LevelDatas\": \"not json\", \"ShopDatas\": \"<xml/>\"}"));
        Assert.Equal(20, RemoteCfg.GetInt(RemoteKey.Ad_DelayBetweenFS));
        // A sibling key missing from the remote object keeps its default of 30.
        Assert.Equal(30, RemoteCfg.GetInt(RemoteKey.Ad_DelayBetweenRVAndFS));
        Assert.Equal(700, RemoteCfg.GetInt(RemoteKey.EarnCoinCount));
        Assert.Equal(2.5f, RemoteCfg.GetFloat(RemoteKey.EarnCoinByTime));
        Assert.Equal("5", RemoteCfg.GetString(RemoteKey.NoAdsPrice));
        Assert.Contains("[log] Invalid key: Ad_Bogus", w.Output);
        Assert.Contains("[log] Invalid key: NoSuchKey", w.Output);
        // Values that don't parse leave the bundled level and shop lists in place.
        Assert.Equal(Bundled("LevelDatas"), GSetting.ListLevelData.Count);
        Assert.Equal(Bundled("ShopDatas"), GSetting.ListShopItem.Count);
    }

    [Fact]
    public void CachedValuesOutliveAFailedFetchAndAFetchThatNeverEndsIsWaitedForTenSeconds()
    {
        var w = World.Start(remote: World.Remote("{\"ContinueCount\": 5}"));
        // The whole fetch finishes within the first second.
        Assert.True(Time.time < 1);
        Assert.Contains("[log] RemoteCfg.loaded", w.Output);
        // A restart on the same folder without a remote file still reads the cached 5.
        World.Start(saveDir: w.SaveDir);
        Assert.Equal(5, RemoteCfg.GetInt(RemoteKey.ContinueCount));

        // A …Settings value that is not a JSON object stops the fetch before it ends.
        w = World.Start(remote: World.Remote("{\"AdSettings\": \"oops\"}"));
        Assert.DoesNotContain("[log] RemoteCfg.loaded", w.Output);
        // The wait gives up at 10 s, and this fresh save falls back to the default of 3.
        Assert.True(Time.time >= 10);
        Assert.Equal(3, RemoteCfg.GetInt(RemoteKey.ContinueCount));
    }

    [Fact]
    public void EventsWaitForFirebaseThenGoInOrderAndATestBuildOnlyPrintsThem()
    {
        var w = World.Start();
        Assert.Contains("[appsflyer] new_firstopen", w.Output);
        // While the status is INIT, Firebase events are held back and Unity analytics events go
        // out at once.
        FirebaseSDK.firebaseStatus = FirebaseSDK.FirebaseStatus.INIT;
        var before = During(w, "click BtnPlay", "wait 1");
        Assert.Contains("[unity-analytics] game_start", before);
        Assert.DoesNotContain(before, l => l.StartsWith("[firebase] event"));
        FirebaseSDK.firebaseStatus = FirebaseSDK.FirebaseStatus.READY;
        GameController.Instance.GameOver();
        // Once READY, the held events go out in the order they were raised: the Play click first,
        // then game_start.
        var sent = During(w, "wait 6", "click BtnReplay").Where(l => l.StartsWith("[firebase] event")).ToArray();
        Assert.StartsWith("[firebase] event button_click {location=POPUP_CLOSE, name=home_play}", sent[0]);
        Assert.StartsWith("[firebase] event game_start ", sent[1]);
        Assert.Contains("[firebase] event game_replay {location=POPUP_CLOSE, level=0}", sent);
        // The run was replayed, not continued, so no continue event is sent.
        Assert.DoesNotContain(sent, l => l.Contains("game_continue"));
        // A new screen is reported, then a popup over it, then the screen again once the popup closes.
        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.HOME);
        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.SHOP, true);
        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.POPUP_CLOSE, true);
        Assert.Equal(new[] { "HOME", "SHOP", "HOME" }.Select(s => "[firebase] event screen {item_name=" + s + "}"), Engine.Output.Where(l => l.StartsWith("[firebase] event screen ")));

        // A test world prints each event as a log line and sends none.
        w = World.Start(test: true);
        Assert.Contains("[log] AppflyerEvent: new_firstopen", w.Output);
        var printed = During(w, "click BtnPlay");
        Assert.Contains("[log] FirebaseEvent: button_click{  location : \"POPUP_CLOSE\"; name : \"home_play\"; }", printed);
        Assert.DoesNotContain(Engine.Output, l => l.StartsWith("[firebase] event") || l.StartsWith("[unity-analytics]") || l.StartsWith("[appsflyer]"));
    }

    [Fact]
    public void SessionGrowsAtEachStartAndAfterHalfAnHourAwayAndPropertiesGoOutOnPause()
    {
        var w = World.Start();
        var a = AnalyticHelper.instance;
        // The first start is session 1. Pausing sends the user properties and saves them as JSON
        // under user_properties.
        Assert.Equal(1, a.sessionID);
        Assert.Contains("[firebase] user property session=1", During(w, "pause"));
        Assert.Contains("\"session\":1", PlayerPrefs.GetString("user_properties"));
        // 29 minutes away keeps the session. Once 31 minutes have passed, resume starts session 2.
        a.lastActiveTime = DateTime.Now.AddMinutes(-29);
        w.Do("resume");
        Assert.Equal(1, a.sessionID);
        w.Do("pause");
        a.lastActiveTime = DateTime.Now.AddMinutes(-31);
        Assert.Contains("[appsflyer] new_session_2", During(w, "resume"));
        Assert.Equal(2, a.sessionID);

        World.Start(saveDir: w.SaveDir);
        // A restart on the same save counts as a further session: 3.
        Assert.Equal(3, AnalyticHelper.instance.sessionID);
    }

    [Fact]
    public void NotificationsAreScheduledOnTheFirstStartOnly()
    {
        var w = World.Start();
        var day = 24 * 3600;
        // Counted in days of 86400 s, id 1 fires once after one day, and ids 2 to 4 fire at 3, 6
        // and 9 days, repeating every 9 days.
        Assert.Equal(new[] { (1, day, 0), (2, 3 * day, 9 * day), (3, 6 * day, 9 * day), (4, 9 * day, 9 * day) },
            Manager.Instance.Scheduled.Select(n => (n.id, n.triggerInSeconds, n.intervalSeconds)).OrderBy(n => n.id));
        // Id 2 gives 3 × 86400 = 259200 s, repeating every 9 × 86400 = 777600 s.
        Assert.Contains("[notification] #2 in 259200 s, every 777600 s: ", w.Output);
        // A second start on the same save schedules nothing.
        Assert.DoesNotContain("[notification]", World.Start(saveDir: w.SaveDir).Output);
        Assert.Empty(Manager.Instance.Scheduled);
    }

    [Fact]
    public void EverySoundPlaysOnFourRotatingChannelsAndNoneAtZeroVolume()
    {
        var w = World.Start();
        var sm = SoundManager.instance;
        int c = sm.channel;
        var keys = (SoundKey[])Enum.GetValues(typeof(SoundKey));
        int from = Engine.Output.Count;
        foreach (var k in keys) sm.Play(k);
        Assert.Equal(keys.Length, Engine.Output.Skip(from).Count(l => l.StartsWith("[sound] ") && l.EndsWith(".mp3")));
        // Each play moves to the next of four channels. After n plays from c, the channel is (c +
        // n) % 4.
        Assert.Equal((c + keys.Length) % 4, sm.channel);
        // The last sound played on the channel before the current one, where 0 wraps to 3.
        Assert.True(AudioPlayer.IsPlaying(sm.channel == 0 ? 3 : sm.channel - 1));

        w.Do("click BtnSettings", "wait 1", "slide SliderSound 0");
        c = sm.channel;
        // At sound volume 0 nothing plays and the channel index stays where it was.
        Assert.DoesNotContain(During(w, "click BtnClose", "click BtnPlay", "wait 1", "hold 1"), l => l.StartsWith("[sound]"));
        Assert.Equal(c, sm.channel);

        // Destroying the player releases the native sound pool: nothing plays through it after.
        PlayerData.SetSoundVolume(1);
        UnityEngine.Object.Destroy(sm.gameObject);
        // Destroy takes effect at the end of the frame, so one step passes before the direct play.
        w.Do("wait 0.02");
        from = Engine.Output.Count;
        AudioPlayer.Play(0, "click");
        Assert.Equal(from, Engine.Output.Count);
    }

    [Fact]
    public void MusicLoadsAtHomeFadesInAtGameStartAndOutAtGameOver()
    {
        var w = World.Start();
        var music = SuperpoweredSDK.Instance;
        Assert.Contains(Engine.Output, l => l.StartsWith("[log] Load Music from: ") && l.EndsWith("/Songs/0.mp3"));
        w.Do("wait 0.1");
        // The song is ready within 0.1 s but doesn't play at Home.
        Assert.True(music.IsReady());
        Assert.False(music.IsPlaying());

        w.Do("click BtnPlay", "wait 0.3");
        Assert.True(music.IsPlaying());
        // At 0.3 s the volume is still below the set level, so it is fading in.
        Assert.InRange(music.GetVolume(), 0.01f, PlayerData.GetMusicVolume() - 0.01f);
        w.Do("wait 0.5", "pause", "resume");
        Assert.True(music.IsPlaying());
        // After the fade, a pause and resume leave the music playing at the full set volume.
        Assert.Equal(PlayerData.GetMusicVolume(), music.GetVolume());

        GameController.Instance.GameOver();
        w.Do("wait 1");
        // Within 1 s of game over, the volume reaches 0 and playback stops.
        Assert.Equal(0f, music.GetVolume());
        Assert.False(music.IsPlaying());
    }

    [Fact]
    public void ConsoleWritesEveryLogLineToTheSaveFolderEmptiedAtEachStartAndToggles()
    {
        var w = World.Start();
        // Each log line is written to logs.ini in the save folder. The file is read right after
        // Debug.Log, so the write has already happened.
        var file = Path.Combine(w.SaveDir, "logs.ini");
        Debug.Log("first run");
        var lines = File.ReadAllLines(file);
        Assert.Contains("Fetching data...", lines);
        Assert.Contains("first run", lines);

        var console = UnityEngine.Object.FindObjectOfType<ConsoleIngame>();
        // BtnShowLog flips the console's show flag on each click.
        w.Do("click BtnShowLog");
        Assert.True(console.show);
        w.Do("wait 0.1", "click BtnShowLog");
        Assert.False(console.show);

        World.Start(saveDir: w.SaveDir);
        // A restart on the same folder starts the log file over.
        Assert.DoesNotContain("first run", File.ReadAllLines(file));
    }

    [Fact]
    public void VibrationOnHitsAndLossesFollowsTheRemoteSwitchAndTheSetting()
    {
        var w = World.Start();
        Shots(w);
        // Each hit vibrates for 30 ms, and a loss vibrates for 1000 ms.
        Assert.Contains("[vibrate] 30 ms", w.Output);
        GameController.Instance.GameOver();
        Assert.Contains("[vibrate] 1000 ms", During(w, "wait 2"));

        w = World.Start(remote: World.Remote("{\"ActiveVibrate\": 0}"));
        Shots(w);
        // With ActiveVibrate 0 the hit sound still plays but the hit vibration doesn't.
        Assert.Contains("[sound] wood_break.mp3", w.Output);
        Assert.DoesNotContain("[vibrate] 30 ms", w.Output);

        w = World.Start();
        PlayerData.SetVibrate(0);
        Shots(w);
        GameController.Instance.GameOver();
        w.Do("wait 2");
        Assert.Contains("[sound] wood_break.mp3", w.Output);
        // With the vibrate setting at 0, neither hits nor losses vibrate.
        Assert.DoesNotContain(Engine.Output, l => l.StartsWith("[vibrate]"));
    }
}
