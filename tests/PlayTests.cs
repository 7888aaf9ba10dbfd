/*
 * These helpers and tests start a World at Home with the given saved level, remote config and god
 * mode, then move it into the Game scene. Each test drives touches and keys through World.Do
 * command strings, then checks GameController state, on-screen labels and printed sound lines.
 * LevelRun.Play must come first. HoldUntil keeps the finger down in 0.1 s steps until a condition
 * holds, and fails the test if the condition never does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A world at Home with the saved level, remote config keys and god mode (the Settings toggle) as
// given, then in the Game scene: rotation starts 1.2 s after the scene loads.
static class LevelRun
{
    public static World Play(int level = 0, string remote = null, bool god = false, bool release = false)
    {
        // The same remote file is passed to both starts, so the restarted world reads the same
        // config.
        string file = remote == null ? null : World.Remote(remote);
        var w = World.Start(release, file);
        // The level is saved into the first world's folder, and the restart reuses that folder to
        // load it. At level 0 the first world is used as it is.
        if (level > 0) { PlayerData.SetCurrentLevel(level); w = World.Start(release, file, w.SaveDir); }
        if (god) w.Do("click BtnSettings", "toggle GodMode", "click BtnCloseSub", "wait 0.5");
        // The 1.5 s wait runs past the 1.2 s before rotation starts.
        return w.Do("click BtnPlay", "wait 1.5");
    }

    // Holds the finger until the condition is met (at most the seconds given).
    public static World HoldUntil(this World w, System.Func<bool> done, float seconds = 40)
    {
        // Checks the condition before each 0.1 s hold. With the default of 40 s that is up to 400
        // holds.
        for (float t = 0; t < seconds && !done(); t += 0.1f) w.Do("hold 0.1");
        Assert.True(done());
        return w;
    }

    /// <summary>
    /// Reads activeSelf on the window, so a window under an inactive parent still counts as open.
    /// </summary>
    public static bool Open(SettingUI popup) => popup.window.gameObject.activeSelf;
}

public class PlayTests
{
    [Fact]
    public void BreakingEverySegmentFillsTheStageBarAndGoesOnToWin()
    {
        var w = LevelRun.Play(god: true);
        var gc = GameController.Instance;
        // The bar starts at 1/3, with the first of the two stage images lit.
        Assert.Equal(1f / 3, gc.sprFill.fillAmount, 3);
        Assert.Equal(new[] { gc.colorEnable, gc.colorDisable }, gc.imgStages.Select(i => i.color));

        // A 0.1 s hold fires one shot, which scores 1 and leaves 3 items listed in the first
        // circle.
        w.Do("hold 0.1", "wait 0.2");
        Assert.True(w.Shows("LbScore: 1"));
        Assert.Equal(3, gc.allCircles[0].allCircleItems.Count);
        Assert.Contains(Object.FindObjectsOfType<CircleItemExplore>(), e => e.gameObject.activeInHierarchy);

        w.HoldUntil(gc.IsLastStage).Do("wait 0.5");
        // The last stage starts at score 4 with one circle of 6 items, so breaking them all gives
        // 4 + 6 = 10.
        Assert.Equal(4, gc.GetScore());
        Assert.Equal(2f / 3, gc.sprFill.fillAmount, 3);
        Assert.All(gc.imgStages, i => Assert.Equal(gc.colorEnable, i.color));
        Assert.Single(gc.allCircles);
        Assert.Equal(6, gc.allCircles[0].allCircleItems.Count);

        w.HoldUntil(() => gc.winAnimation1.isPlaying).Do("wait 0.5");
        Assert.Equal(10, gc.GetScore());
        Assert.Equal(1f, gc.sprFill.fillAmount, 3);
        // 0.5 s into the win animation the end popup is still closed. It opens after another 1.6
        // s.
        Assert.False(LevelRun.Open(EndLevel.Instance));
        w.Do("wait 1.6");
        Assert.True(gc.isWin && LevelRun.Open(EndLevel.Instance) && EndLevel.Instance.objWin.activeSelf);
    }

    [Fact]
    public void BombHitThroughAGapEndsTheRun()
    {
        // The first shot breaks the segment under the cannon; the next one flies through the hole.
        var w = LevelRun.Play().Do("hold 0.3", "wait 0.2");
        var gc = GameController.Instance;
        // The second shot of the 0.3 s hold hits the bomb, so the run stops with a score of 1 and
        // the bomb shown.
        Assert.False(gc.isPlaying);
        Assert.True(w.Shows("LbScore: 1"));
        Assert.True(gc.objBom.activeSelf);
        w.Do("wait 2.5");
        Assert.Contains("[sound] bomb_explosion.mp3", w.Output);
        Assert.False(gc.objBom.activeSelf || gc.objCannon.activeSelf);
        Assert.True(LevelRun.Open(ContinuePlay.Instance) && w.Shows("[BtnContinue]"));
    }

    [Fact]
    public void WallHitFiresBackAtTheCannonUnlessInGodMode()
    {
        // Level 1 opens with a wall across the cannon's line.
        var w = LevelRun.Play(1).Do("hold 0.1");
        Assert.Contains("[sound] bouncing.mp3", w.Output);
        // Game over is delayed while the shot flies back. 3 s later the cannon has exploded and
        // the continue popup is open with no score.
        Assert.True(GameController.Instance.isGameOverDelay);
        w.Do("wait 3");
        Assert.Contains("[sound] cannon_explosion.mp3", w.Output);
        Assert.True(LevelRun.Open(ContinuePlay.Instance));
        Assert.Equal(0, GameController.Instance.GetScore());

        // In god mode the walls are off: the shot breaks the segment behind; a held finger fires every 0.2 s.
        w = LevelRun.Play(1, god: true).Do("hold 0.1", "wait 0.3");
        Assert.DoesNotContain("[sound] bouncing.mp3", w.Output);
        Assert.True(GameController.Instance.isPlaying);
        Assert.Equal(1, GameController.Instance.GetScore());
        w.Do("hold 1");
        // One shot from the first hold, plus shots at 0, 0.2, 0.4, 0.6 and 0.8 s of the 1 s hold,
        // gives 1 + 5 = 6.
        Assert.Equal(6, Engine.Output.Count(l => l == "[sound] shoot.mp3"));
    }

    [Fact]
    public void WallHitClearsEveryOtherBulletInFlight()
    {
        // A shot every frame: two more bullets are in flight when the first meets the wall.
        var w = LevelRun.Play(1, "{\"ShootDelay\": 0.02}").Do("hold 0.1");
        var gc = GameController.Instance;
        Assert.Contains("[sound] bouncing.mp3", w.Output);
        // Straight after the bounce every bullet moves downward. 0.4 s later none is active and
        // nothing has scored.
        Assert.All(gc.allBullets, b => Assert.True(b.rb.velocity.y < 0));
        w.Do("wait 0.4");
        Assert.Equal(0, gc.GetScore());
        Assert.DoesNotContain(Object.FindObjectsOfType<Bullet>(), b => b.gameObject.activeInHierarchy);
    }

    [Fact]
    public void BossTimerWarnsAtFiveAndExplodesAtZero()
    {
        // Key N jumps to the boss stage, whose timer reads 00:20.
        var w = LevelRun.Play(1).Do("key N");
        var gc = GameController.Instance;
        Assert.True(gc.IsLastStage());
        Assert.True(w.Shows("LbTimer: 00:20"));
        w.Do("wait 16.6");
        Assert.Equal("00:05", gc.lbTimer.text);
        // By the 00:05 label the warning animation and the timer sound have started. Within 5.2 s
        // more the boss bomb has exploded and play has stopped.
        Assert.True(gc.animatorCountTimer.enabled);
        Assert.Contains("[sound] bomb_timer.mp3", w.Output);
        w.Do("wait 5.2");
        Assert.True(gc.isBossExplore);
        Assert.False(gc.isPlaying);
        w.Do("wait 2.5");
        Assert.Contains("[sound] bomb_explosion.mp3", w.Output);
        // Losing to the boss timer offers a continue bonus of +10.
        Assert.True(LevelRun.Open(ContinuePlay.Instance) && w.Shows("BonusContinue: +10"));
    }

    [Fact]
    public void NextStageSkipsOutsideReleaseAndHomeGoesHome()
    {
        // BtnNextStage jumps to the last stage. Key N pressed there leaves it.
        var w = LevelRun.Play().Do("click BtnNextStage");
        Assert.True(GameController.Instance.IsLastStage());
        w.Do("wait 1.5", "key N");
        Assert.False(GameController.Instance.IsLastStage());
        w.Do("click BtnHome");
        Assert.Equal("Home", Engine.ActiveScene);

        // In a release world the skip button is hidden.
        w = LevelRun.Play(release: true);
        Assert.False(w.Shows("[BtnNextStage]"));
    }

    [Fact]
    public void ChosenCannonSetsTheBulletAndFirePrefabs()
    {
        var w = World.Start();
        PlayerData.SetCurrentCannon(3);
        // The cannon choice is saved first, then loaded by restarting on the same folder. A 0.05 s
        // hold fires exactly one bullet.
        w = World.Start(saveDir: w.SaveDir).Do("click BtnPlay", "wait 1.5", "hold 0.05");
        var gc = GameController.Instance;
        Assert.Same(GameSupport.Instance.allBulletPrefabs[3], gc.bulletPrefab);
        Assert.StartsWith("Bullet3", Assert.Single(gc.allBullets).name);
        // The bullet and fire effect names carry the cannon index 3.
        Assert.StartsWith("Fire3", gc.parFireEffect.name);
        Assert.True(gc.parFireEffect.isPlaying);
    }
}
