// Parts nothing started before: pause on the back key, force update, rate us, notice message, the
// screen-fit and effect components, the notification sample's buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// FindObjectsOfType returns only active objects, so a count of 0 means the popup was destroyed
    /// or deactivated.
    /// </summary>
    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
    /// <summary>
    /// 0 when unset. The tests see 1 after one No, and 99 once rating or DontAsk ends the asking.
    /// </summary>
    static int RateState => PlayerPrefs.GetInt(Constants.RATE_US_IS_DONE, 0);

    [Fact]
    public void BackKeyPausesResumeClosesExitQuitsAtHomeAndGoesHomeFromAGame()
    {
        var w = World.Start().Do("key Escape", "wait 0.1");
        Assert.True(w.Shows("[BtnResume]") && w.Shows("[BtnExit]"));
        Assert.True(UISupport.Instance.isPausePopupShow);
        w.Do("click BtnResume", "wait 0.2");
        Assert.False(UISupport.Instance.isPausePopupShow);
        // 0.2 s after Resume the popup still exists. After another 0.2 s, 0.4 s in total and so
        // past 0.3 s, it is gone.
        Assert.Equal(1, Count<PauseGame>());   // closes after its moveTime of 0.3 s
        w.Do("wait 0.2");
        Assert.Equal(0, Count<PauseGame>());
        Assert.False(Engine.QuitRequested);

        // At Home, Exit quits the app.
        w.Do("key Escape", "wait 0.1", "click BtnExit");
        Assert.True(Engine.QuitRequested);

        // From the Game scene, Exit returns to Home instead of quitting, and Home shows Play, not
        // the pause buttons.
        w = World.Start().Do("click BtnPlay", "wait 1", "key Escape", "wait 0.1", "click BtnExit", "wait 0.5");
        Assert.False(Engine.QuitRequested);
        Assert.Equal("Home", Engine.ActiveScene);
        Assert.True(w.Shows("[BtnPlay]") && !w.Shows("[BtnExit]"));
    }

    [Fact]
    public void ForceUpdateOpensAtHomeClosableOnlyForOne()
    {
        // ForceUpdate 1 gives a closable prompt. The gold header is hidden while it is open and
        // returns once it closes.
        var w = World.Start(remote: World.Remote("{\"ForceUpdate\": 1}")).Do("wait 0.5");
        Assert.True(w.Shows("[BtnUpdate]") && w.Shows("[BtnClose]"));
        Assert.False(UISupport.Instance.header.activeSelf);
        w.Do("click BtnUpdate");
        Assert.Contains("[url] http://play.google.com/store/apps/details?id=" + Application.identifier, w.Output);
        w.Do("click BtnClose", "wait 0.5");
        Assert.Equal(0, Count<ForceUpdate>());
        Assert.True(UISupport.Instance.header.activeSelf);

        // ForceUpdate 2 drops Close, so Play can't be reached and the scene stays Home.
        w = World.Start(remote: World.Remote("{\"ForceUpdate\": 2}")).Do("wait 0.5", "click BtnPlay", "wait 0.5");
        Assert.True(w.Shows("[BtnUpdate]") && !w.Shows("[BtnClose]"));
        Assert.Contains("no button BtnPlay", w.Output);   // the prompt covers Home
        Assert.Equal("Home", Engine.ActiveScene);

        // ForceUpdate 3 opens no prompt; of the values tried, only 1 and 2 do.
        World.Start(remote: World.Remote("{\"ForceUpdate\": 3}")).Do("wait 0.5");
        Assert.Equal(0, Count<ForceUpdate>());
    }

    [Fact]
    public void RateUsOpensAfterAWinUntilRatedRefusedOrPutOffTwice()
    {
        // God mode makes the level-0 win certain. The loop holds for up to 30 s until the rating
        // prompt's Yes appears.
        var w = World.Start().Do("click BtnSettings", "toggle GodMode", "click BtnCloseSub", "wait 0.5", "click BtnPlay");
        for (int i = 0; i < 30 && !w.Shows("[BtnYes]"); i++) w.Do("hold 1");
        Assert.True(EndLevel.Instance.objWin.activeSelf, "level 0 was not won in god mode");
        Assert.True(w.Shows("Message: Enjoying the game?\nPlease take a moment to rate us."));
        Assert.True(w.Shows("[BtnNo]") && w.Shows("[DontAsk]"));
        w.Do("click BtnNo", "wait 0.5");
        // One No stores state 1 and closes the prompt.
        Assert.Equal(1, RateState);
        Assert.Equal(0, Count<RateUs>());

        // Put off once: asked again; rating opens the store and ends the asking.
        RateUs.CheckAndOpenRate();
        w.Do("wait 0.1", "click BtnYes", "wait 0.5");
        Assert.Equal(99, RateState);
        Assert.Contains(Engine.Output, l => l.StartsWith("[url] http://play.google.com/store"));
        // Checks state 99, where no prompt opens, and state 0, where it does. The last pass leaves
        // the prompt open for DontAsk.
        foreach (var (state, asks) in new[] { (99, false), (0, true) })
        {
            PlayerPrefs.SetInt(Constants.RATE_US_IS_DONE, state);
            RateUs.CheckAndOpenRate();
            w.Do("wait 0.1");
            Assert.Equal(asks, w.Shows("[DontAsk]"));
        }
        w.Do("click DontAsk", "wait 0.5");
        Assert.Equal(99, RateState);
        Assert.Equal(0, Count<RateUs>());
    }

    [Fact]
    public void NoticeForAMissingOrSkippedVideoClosesAndRestartsTheContinueCountdown()
    {
        var w = World.Start();
        IronSource.VideoAvailable = false;
        // With no video, x2 opens the notice, and gold stays at 0 because nothing was claimed.
        w.Do("click BtnGift", "wait 0.5", "click BtnX2Gold", "wait 0.5");
        Assert.True(w.Shows("Message: No video available right now. Please try again later."));
        w.Do("click BtnClose", "wait 0.5");
        Assert.Equal(0, Count<NoticeMessage>());
        Assert.Equal(0, PlayerData.GetGold());

        w = World.Start().Do("click BtnPlay");
        // Without god mode, holding for up to 20 s loses level 0 and brings up Continue.
        for (int i = 0; i < 40 && !w.Shows("[BtnContinue]"); i++) w.Do("hold 0.5");
        Assert.True(w.Shows("[BtnContinue]"), "the game was not lost");
        IronSource.VideoSkipped = true;
        var cont = ContinuePlay.Instance;
        w.Do("click BtnContinue", "wait 0.1");
        Assert.True(w.Shows("Message: Watch the whole video to get the reward."));
        // While the notice is open, the continue countdown and the bomb fire effect are stopped.
        // Closing the notice restarts both.
        Assert.False(cont.isCount || cont.objBomFire.activeSelf);
        w.Do("click BtnClose");
        Assert.True(cont.isCount && cont.objBomFire.activeSelf);
    }

    [Fact]
    public void BackgroundsFitTheScreenTheGlowSpinsTheMuzzleLightFadesAndTheNoticeFadesIn()
    {
        var w = World.Start();
        var bg = (RectTransform)GameObject.Find("Background").transform;
        Assert.Equal(new Vector2(720, 1280), bg.sizeDelta);
        var glow = GameObject.Find("Glow").transform;
        var before = glow.eulerAngles.z;
        w.Do("wait 0.5");
        // 0.5 s at 100 degrees a second is 50 degrees. z falls when turning clockwise, so (before
        // − after + 360) % 360 measures the clockwise turn as a value from 0 to 360.
        Assert.InRange((before - glow.eulerAngles.z + 360) % 360, 49, 51);   // 100 degrees a second, clockwise

        UISupport.Instance.ShowNoticeMessage("hello");
        var message = GameObject.Find("Message").GetComponent<Text>();
        // The notice starts almost transparent and is fully opaque within 0.4 s.
        Assert.True(message.color.a < 0.1f);
        w.Do("wait 0.4");
        Assert.Equal(1f, message.color.a);

        w.Do("click BtnClose", "wait 0.5", "click BtnPlay", "wait 0.5");
        Assert.Equal(new Vector2(720, 1280), ((RectTransform)GameController.Instance.sprBackground.transform).sizeDelta);
        // The prefab's light stays at intensity 1, while the spawned effect's light is gone, so
        // the dimming only touches the spawned copy.
        Assert.Equal(1f, GameSupport.Instance.allFirePrefabs[0].GetComponentInChildren<Light>().intensity);
        Assert.Null(GameController.Instance.parFireEffect.GetComponentInChildren<Light>());   // dimmed out and removed
    }

    [Fact]
    public void MoreButtonTogglesItsMenuAndNotifyGreysItsLabelWhenDisabled()
    {
        var w = World.Start().Do("click BtnMore");
        // BtnMore shows the notification menu. Cancel empties the schedule, Schedule adds four
        // entries, and a second BtnMore hides the menu.
        Assert.True(w.Shows("[Schedule]") && w.Shows("[Cancel]"));
        w.Do("click Cancel");
        Assert.Empty(UTNotifications.Manager.Instance.Scheduled);
        w.Do("click Schedule");
        Assert.Equal(4, UTNotifications.Manager.Instance.Scheduled.Count);
        w.Do("click BtnMore");
        Assert.False(w.Shows("[Schedule]"));

        var notify = HostWorld.Topmost<Button>("BtnNotify");
        var label = notify.GetComponentInChildren<Text>();
        var color = label.color;
        // After 0.1 s the label takes the helper's DisabledColor, and turning the button back on
        // restores the colour read beforehand.
        notify.interactable = false;
        w.Do("wait 0.1");
        Assert.Equal(notify.GetComponent<UTNotifications.ButtonHelper>().DisabledColor, label.color);
        notify.interactable = true;
        w.Do("wait 0.1");
        Assert.Equal(color, label.color);
    }
}
