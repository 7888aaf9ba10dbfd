/*
 * Level runs are driven through the World helper to the end-of-run screens: the continue offer,
 * the loss and win screens, and the upsells. Input is scripted as hold, wait, click and key
 * commands; Shows checks on-screen text and Output the printed lines. Each LevelRun.Play starts a
 * fresh run, and its optional remote JSON overrides settings such as ContinueTimer, ContinueCount
 * and RandomShowMoreGold.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndLevelTests
{
    // Level 0: the first shot breaks a segment, the second flies through the hole onto the bomb.
    static World Lose(World w) => w.Do("hold 0.3", "wait 2.6");
    // With no continues left the end screen opens a second later.
    static World LoseToEnd(World w) => Lose(w).Do("wait 1.1");

    [Fact]
    public void ContinueByAdRevivesTheRingsAndPlaysOn()
    {
        var w = Lose(LevelRun.Play());
        var cont = ContinuePlay.Instance;
        var gc = GameController.Instance;
        // Lose leaves the run on the continue offer, with the default countdown showing 00:03.
        Assert.True(LevelRun.Open(cont) && w.Shows("Timer: 00:03"));
        Assert.Equal(new[] { "Stages(Clone)", "Bonus(Clone)" }, Enumerable.Range(0, 2).Select(i => cont.stageParent.GetChild(i).name));
        // While the offer is up, every segment of the first circle is inactive.
        Assert.All(gc.allCircles[0].allCircleItems, i => Assert.False(i.gameObject.activeSelf));

        w.Do("click BtnContinue", "wait 0.5");
        Assert.Contains("[ads] rewarded video shown", w.Output);
        Assert.False(LevelRun.Open(cont));
        // Continuing through the ad closes the offer and restores the bomb, the cannon and the
        // segments.
        Assert.True(gc.isPlaying && gc.objBom.activeSelf && gc.objCannon.activeSelf);
        Assert.All(gc.allCircles[0].allCircleItems, i => Assert.True(i.gameObject.activeSelf));
        w.Do("hold 0.1", "wait 0.2");
        // Score 2 is the point scored before the loss plus the one from this short hold.
        Assert.Equal(2, gc.GetScore());
        w.Do("wait 5");
        Assert.False(LevelRun.Open(EndLevel.Instance));

        // A continue on the last stage of a level with no boss timer starts none, even with the
        // 30 s timer of the boss level before it (level 2, lost on its last stage) left over.
        w = LevelRun.Play(2).Do("key N", "wait 1.5", "key N", "wait 2");
        gc = GameController.Instance;
        gc.GameOver();
        w.Do("wait 6", "click BtnForceNextLevel", "wait 1.5", "key N", "wait 1.5", "key N", "wait 1.5");
        gc.GameOver();
        // Waiting 32 s outlasts a 30 s boss timer, so if that timer carried over, the run would
        // have ended.
        w.Do("wait 2", "click BtnContinue", "wait 32");
        Assert.True(gc.isPlaying && !LevelRun.Open(ContinuePlay.Instance));
    }

    [Fact]
    public void NoThanksOrTheCountdownEndsAsALossThenReplayRestarts()
    {
        // ContinueTimer 10 lengthens the countdown, so after wait 3 the offer is still open for No
        // Thanks.
        var w = Lose(LevelRun.Play(remote: "{\"ContinueTimer\": 10}")).Do("wait 3");
        w.Do("click BtnNoThanks", "wait 0.5");
        Assert.False(LevelRun.Open(ContinuePlay.Instance));
        Assert.True(LevelRun.Open(EndLevel.Instance) && EndLevel.Instance.objLose.activeSelf);
        Assert.True(w.Shows("LbBestScoreLose: Max Score : 1") && w.Shows("LbScore: SCORE 1"));
        Assert.Equal(1, PlayerData.GetMaxScore());

        w.Do("click BtnReplay", "wait 1.5");
        Assert.False(LevelRun.Open(EndLevel.Instance));
        Assert.True(GameController.Instance.isPlaying && w.Shows("LbScore: 0"));

        // The countdown runs out (3 s by default) with nothing pressed.
        w = Lose(LevelRun.Play()).Do("wait 2");
        Assert.False(LevelRun.Open(EndLevel.Instance));
        // Two seconds in, the 3 s countdown is still running; 1.5 s more passes it and the end
        // screen opens.
        w.Do("wait 1.5");
        Assert.True(LevelRun.Open(EndLevel.Instance) && !LevelRun.Open(ContinuePlay.Instance));
        w.Do("click BtnHome");
        Assert.Equal("Home", Engine.ActiveScene);
    }

    [Fact]
    public void PastTheContinueCountTheRunEndsAtOnce()
    {
        // With ContinueCount 1 the first loss is continued, and the second loss below finds no
        // continue left.
        var w = Lose(LevelRun.Play(remote: "{\"ContinueCount\": 1}")).Do("click BtnContinue", "wait 0.6");
        Lose(w);
        Assert.False(LevelRun.Open(ContinuePlay.Instance));
        w.Do("wait 1");
        Assert.True(LevelRun.Open(EndLevel.Instance) && EndLevel.Instance.objLose.activeSelf);
    }

    [Fact]
    public void WinRewardsUnlocksAndAdvances()
    {
        // Ad_DelayBeforeFirstFS 0 lets the interstitial show at the first chance, which here comes
        // after the rate-us prompt is closed.
        var w = LevelRun.Play(1, "{\"Ad_DelayBeforeFirstFS\": 0}", god: true);
        w.HoldUntil(() => LevelRun.Open(EndLevel.Instance));
        Assert.True(EndLevel.Instance.objWin.activeSelf && w.Shows("LbWinGold: 50") && w.Shows("LbWinLevel: 3"));
        // The win pays 50 gold and moves the saved level from 1 to 2.
        Assert.Equal(50, PlayerData.GetGold());
        Assert.Equal(2, PlayerData.GetCurrentLevel());
        Assert.Equal(GameController.Instance.GetScore(), PlayerData.GetMaxScore());
        Assert.Contains(1, PlayerData.GetUnlockedTheme());
        Assert.Contains(1, PlayerData.GetUnlockedCannon());
        Assert.DoesNotContain("[ads] interstitial shown", w.Output);
        w.Do("click BtnNo", "wait 0.5");   // the rate-us prompt a win opens lies over the unlock popups
        Assert.Contains("[ads] interstitial shown", w.Output);

        var unlock = UnlockItem.Instance;
        w.Do("wait 0.5");
        // The unlock popups come one after another: the theme first, without Equip, then the
        // cannon, with Equip, 0.25 s later.
        Assert.True(LevelRun.Open(unlock) && w.Shows("LbTitle: UNLOCKED THEME") && !w.Shows("[BtnEquip]"));
        w.Do("wait 0.25");
        Assert.True(w.Shows("LbTitle: UNLOCKED CANNON"));
        w.Do("click BtnEquip");
        Assert.Equal(1, PlayerData.GetCurrentCannon());
        // Equipping switches the bullet prefab and the fire effect to those of cannon 1.
        Assert.Same(GameSupport.Instance.allBulletPrefabs[1], GameController.Instance.bulletPrefab);
        Assert.StartsWith("Fire1", GameController.Instance.parFireEffect.name);
        w.Do("wait 2.5");
        Assert.False(LevelRun.Open(unlock));

        w.Do("click BtnNextLevel", "wait 0.5");
        Assert.False(LevelRun.Open(EndLevel.Instance));
        Assert.True(w.Shows("LbCurrLevel: 3") && GSetting.CurrLevel == 2);
    }

    [Fact]
    public void LossOffersOneUpsell()
    {
        // ContinueCount 0 sends each loss straight to the end screen; the RandomShowMoreGold value
        // appended to it, together with the gold held, picks the single upsell shown.
        const string noContinue = "{\"ContinueCount\": 0, \"RandomShowMoreGold\": ";
        var w = LevelRun.Play(remote: noContinue + "100}");
        // With 200 gold and the value 100, the cannon offer is the one shown.
        PlayerData.SetGold(200);
        LoseToEnd(w);
        Assert.True(w.Shows("[BtnBuyCannon]") && !w.Shows("[BtnMoreGold]") && !w.Shows("[BtnNoAds]"));
        w.Do("click BtnBuyCannon");
        Assert.True(LevelRun.Open(CannonShop.Instance));

        w = LoseToEnd(LevelRun.Play(remote: noContinue + "100}"));
        Assert.True(w.Shows("[BtnMoreGold]") && w.Shows("Value: 250") && !w.Shows("[BtnBuyCannon]"));
        w.Do("click BtnMoreGold");
        // With no gold held, the gold offer is shown, and its value of 250 becomes the new total.
        Assert.Equal(250, PlayerData.GetGold());

        w = LoseToEnd(LevelRun.Play(remote: noContinue + "0}"));
        Assert.True(w.Shows("[BtnNoAds]") && w.Shows("Value: $1.99") && !w.Shows("[BtnMoreGold]"));
        w.Do("click BtnNoAds");
        // No test here calls SetPaidForTests, so the purchase fails as unpaid: ads stay on and the
        // button stays shown.
        Assert.True(PlayerData.GetAdsOn() && w.Shows("[BtnNoAds]"));

        // Force Next Level (non-release only) advances as a win would, without rewards.
        w.Do("click BtnForceNextLevel", "wait 0.5");
        Assert.True(PlayerData.GetCurrentLevel() == 1 && PlayerData.GetGold() == 0 && w.Shows("LbCurrLevel: 2"));
        Assert.False(LevelRun.Open(EndLevel.Instance));
        // With release true, the same end screen has no Force Next Level button.
        Assert.False(LoseToEnd(LevelRun.Play(remote: noContinue + "0}", release: true)).Shows("[BtnForceNextLevel]"));
    }
}
