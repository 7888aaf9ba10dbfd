// Home screen jobs: cannon shop, not enough gold, timed gift, settings, no-ads purchase.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Expression-bodied, so CannonShop.Instance is read again on every use and follows the shop of
    /// whichever World was started last.
    /// </summary>
    static CannonShop Shop => CannonShop.Instance;
    /// <summary>
    /// The tests read the centred item's Earn value, cast to int, as the position of the centred
    /// cannon: 0 for the first item and 4 for the fifth.
    /// </summary>
    static int Centred => (int)Shop.currItem.Earn;
    /// <summary>
    /// Uses activeInHierarchy, so a button counts as hidden when it or any parent object is
    /// inactive.
    /// </summary>
    static bool Active(Component c) => c.gameObject.activeInHierarchy;

    /// <summary>
    /// Writes the gift's due time under the EarnCoinByTime pref key as a whole number of seconds
    /// past now. The value is in the unit that PlayerData.DTimeToUTime uses.
    /// </summary>
    static void GiftDueIn(double seconds)
    {
        // The long cast drops any fraction. For example, a due time of 7530.4 s from now is stored
        // as now plus 7530.
        long at = (long)(PlayerData.DTimeToUTime(DateTime.Now) + seconds);
        PlayerPrefs.SetString(DataType.EarnCoinByTime.ToString(), at.ToString());
    }

    [Fact]
    public void ShopSwipeSnapsToTheCentredCannonAndShowsEachPriceShape()
    {
        // Right after the shop opens, all five items are built, the first is centred and, being
        // the current cannon, it shows SELECTED.
        var w = World.Start().Do("click BtnShop", "wait 0.5");
        Assert.Equal(5, Shop.content.GetComponentsInChildren<CannonShopObject>().Length);
        Assert.Equal(0, Centred);
        Assert.True(w.Shows("LbSelected: SELECTED"));

        // Still moving fast right after letting go: nothing is selected until it slows down.
        w.Do("swipe -80");
        // Velocity is still above 250 straight after the swipe, and Centred stays 0 until the
        // scroll has slowed.
        Assert.True(Mathf.Abs(Shop.scroll.velocity.x) > 250);
        Assert.Equal(0, Centred);
        w.Do("wait 1");
        Assert.Equal(1, Centred);
        // The first item sits at x 500 (see the final assert) and each item is 250 further left.
        // For index 1 that gives 500 − 1×250 = 250.
        Assert.Equal(250f, Shop.content.localPosition.x, 1);
        // Index 1 is priced in gold at 200, so only the gold button shows.
        Assert.True(Active(Shop.btnBuyGold) && w.Shows("Value: 200") && !Active(Shop.btnBuyAds));

        w.Do("swipe -80", "wait 1");   // ADS
        Assert.Equal(2, Centred);
        Assert.True(Active(Shop.btnBuyAds) && !Active(Shop.btnBuyGold) && !Active(Shop.btnBuyFree));
        w.Do("swipe -80", "wait 1");   // ADS + GOLD
        Assert.Equal(3, Centred);
        Assert.True(Active(Shop.btnBuyAds) && Active(Shop.btnBuyGold) && w.Shows("Value: 300"));
        w.Do("swipe -80", "wait 1");   // LEVEL + GOLD: only gold
        Assert.Equal(4, Centred);
        Assert.True(!Active(Shop.btnBuyAds) && Active(Shop.btnBuyGold) && w.Shows("Value: 500"));
        // A fling of +2000 overshoots the start. After 3 s it has settled back on index 0 at x
        // 500.
        w.Do("swipe 2000", "wait 3");  // a fling past the start snaps back to the first
        Assert.Equal(0, Centred);
        Assert.Equal(500f, Shop.content.localPosition.x, 1);
    }

    [Fact]
    public void BuyWithGoldTakesTheGoldAndSelectSavesTheCannon()
    {
        var w = World.Start();
        PlayerData.SetGold(250);
        // One swipe centres index 1, priced at 200, so 250 gold becomes 250 − 200 = 50.
        w.Do("click BtnShop", "wait 0.5", "swipe -80", "wait 1", "click BtnBuyGold");
        Assert.Equal(50, PlayerData.GetGold());
        Assert.Contains(1, PlayerData.GetUnlockedCannon());
        Assert.True(Active(Shop.btnSelect) && !Active(Shop.btnBuyGold));

        w.Do("click BtnSelect");
        Assert.Equal(1, PlayerData.GetCurrentCannon());
        Assert.True(w.Shows("LbSelected: SELECTED"));
        // An owned cannon that is not the current one offers Select; no price means owned on sight.
        w.Do("swipe 2000", "wait 3");
        // Index 0 is owned but no longer current, so it offers Select rather than SELECTED.
        Assert.True(Active(Shop.btnSelect));
    }

    [Fact]
    public void NotEnoughGoldOpensThePopupWhoseVideoAddsMoreGold()
    {
        var w = World.Start();
        PlayerData.SetGold(100);
        // 100 gold is below the price of 200, so no gold is spent, the cannon stays locked and the
        // popup opens.
        w.Do("click BtnShop", "wait 0.5", "swipe -80", "wait 1", "click BtnBuyGold", "wait 1");
        Assert.Equal(100, PlayerData.GetGold());
        Assert.DoesNotContain(1, PlayerData.GetUnlockedCannon());
        Assert.True(NotEnoughGold.instance && Active(NotEnoughGold.instance.window));
        // The popup shows 250, the video reward. 100 + 250 = 350 is checked after the video.
        Assert.True(w.Shows("Value: 250"));

        w.Do("click BtnMoreGold", "wait 1");
        Assert.Contains("[ads] rewarded video shown", w.Output);
        Assert.Equal(350, PlayerData.GetGold());
        Assert.False(NotEnoughGold.instance);   // closed
        w.Do("click BtnBuyGold");
        // 350 − 200 = 150 once the second purchase goes through.
        Assert.Equal(150, PlayerData.GetGold());
        Assert.Contains(1, PlayerData.GetUnlockedCannon());
    }

    [Fact]
    public void BuyByAdUnlocksOnlyWhenTheVideoIsWatched()
    {
        // A single longer swipe of −150 moves two items, from index 0 to index 2.
        var w = World.Start().Do("click BtnShop", "wait 0.5", "swipe -150", "wait 1");
        Assert.Equal(2, Centred);
        IronSource.VideoAvailable = false;
        // With no video the cannon stays locked and the ad button stays up. BtnClose then
        // dismisses what the failed attempt opened before the retry.
        w.Do("click BtnBuyAds", "wait 1");
        Assert.DoesNotContain(2, PlayerData.GetUnlockedCannon());
        Assert.True(Active(Shop.btnBuyAds));

        IronSource.VideoAvailable = true;
        w.Do("click BtnClose", "wait 0.5", "click BtnBuyAds");
        Assert.Contains(2, PlayerData.GetUnlockedCannon());
        Assert.True(Active(Shop.btnSelect) && !Active(Shop.btnBuyAds));
    }

    [Fact]
    public void WithAdsOffTheShopOffersFreeAndTheGiftHasNoX2()
    {
        // The remote file sets ActiveAds to 0 before the world starts.
        var w = World.Start(remote: World.Remote("{\"ActiveAds\": 0}")).Do("click BtnShop", "wait 0.5", "swipe -150", "wait 1");
        Assert.True(Active(Shop.btnBuyFree) && !Active(Shop.btnBuyAds));
        w.Do("click BtnBuyFree");
        Assert.Contains(2, PlayerData.GetUnlockedCannon());
        Assert.DoesNotContain(Engine.Output, l => l.StartsWith("[ads]"));   // no video
        Assert.True(Active(Shop.btnSelect) && !Active(Shop.btnBuyFree));
        // Index 3 pairs Free with Gold, where ads would pair Ads with Gold.
        w.Do("swipe -80", "wait 1");
        Assert.True(Active(Shop.btnBuyFree) && Active(Shop.btnBuyGold));

        w.Do("click BtnClose", "wait 1", "click BtnGift", "wait 0.5");
        Assert.True(Active(EarnCoin.Instance.btnClaim) && !Active(EarnCoin.Instance.btnX2Gold));
    }

    [Fact]
    public void DueGiftShakesAndClaimAddsGoldFliesCoinsAndRestartsTheTimer()
    {
        var w = World.Start();   // never claimed: due at once
        var home = HomeController.Instance;
        bool shaken = false;
        // Samples the gift button's z rotation every 0.02 s for 3 s. Any nonzero sample counts as
        // a shake, because a single sample may catch the wobble at zero.
        for (int i = 0; i < 150; i++)
        {
            w.Do("wait 0.02");
            shaken |= home.btnGift.transform.eulerAngles.z != 0;
        }
        Assert.True(shaken && home.objGiftReady.activeSelf);

        w.Do("click BtnGift", "wait 0.5");
        Assert.True(w.Shows("LbGold: 400"));
        // Claim is clicked twice, yet gold ends at 400 rather than 800, so the second click adds
        // nothing.
        w.Do("click BtnClaim", "click BtnClaim", "wait 0.2");
        Assert.Equal(400, PlayerData.GetGold());
        Assert.True(w.Shows("Value: 0"));   // the bar counts as the coins land
        Assert.Contains(FlatEffect.Instance.GetComponentsInChildren<UnityEngine.UI.Image>(), c => c.name.StartsWith("Coin"));
        w.Do("wait 3");
        Assert.True(w.Shows("Value: 400"));
        Assert.False(Active(EarnCoin.Instance.window));
        // The timer restarts at 4 h (14400 s). The 10 s margin covers the time spent in the waits
        // since the claim.
        Assert.InRange(PlayerData.GetEarnCoinByTime() - PlayerData.DTimeToUTime(DateTime.Now), 4 * 3600 - 10, 4 * 3600);
        // 14400 s minus a few seconds displays as 03:59 in hours:minutes.
        Assert.True(w.Shows("LbGiftTimer: 03:59"));
        Assert.False(home.objGiftReady.activeSelf);

        // Wrong try: before it is due the click opens nothing.
        w.Do("click BtnGift", "wait 0.5");
        Assert.False(Active(EarnCoin.Instance.window));
        Assert.Equal(400, PlayerData.GetGold());
    }

    [Fact]
    public void GiftX2PlaysAVideoAndAddsTwice()
    {
        // With x2 the reward of 400 is doubled: 2 × 400 = 800.
        var w = World.Start().Do("wait 1", "click BtnGift", "wait 0.5", "click BtnX2Gold", "wait 5");
        Assert.Contains("[ads] rewarded video shown", w.Output);
        Assert.Equal(800, PlayerData.GetGold());
        Assert.True(PlayerData.GetEarnCoinByTime() > PlayerData.DTimeToUTime(DateTime.Now));
        Assert.False(Active(EarnCoin.Instance.window));
    }

    [Fact]
    public void GiftLabelShowsHoursAndMinutesThenMinutesAndSeconds()
    {
        var w = World.Start();
        // Sets the due time, waits just over a second, then reads the label.
        string Label(double dueIn) { GiftDueIn(dueIn); w.Do("wait 1.1"); return HomeController.Instance.lbGiftTimer.text; }
        // 2 h 5 min 30 s minus the 1.1 s wait is 7528.9 s, which shows as 02:05. Above an hour the
        // label shows hours:minutes and drops the seconds.
        Assert.Equal("02:05", Label(2 * 3600 + 5 * 60 + 30));
        // Under an hour the label switches to minutes:seconds. 30:00 or 29:59 depends on when the
        // label last refreshed during the wait.
        Assert.Contains(Label(30 * 60), new[] { "30:00", "29:59" });
        Assert.False(HomeController.Instance.objGiftReady.activeSelf);
    }

    [Fact]
    public void SettingsSaveTheSlidersAndGodModeShowsOnlyOutsideRelease()
    {
        // A non-release world shows the god mode toggle.
        var w = World.Start().Do("click BtnSettings", "wait 1");
        Assert.True(Active(Settings.Instance.godMode));
        Assert.False(w.Shows("[BtnClose]"));   // only BtnCloseSub, which brings the gold bar back
        Assert.True(w.Shows("LbVersion: V" + Application.version));
        w.Do("slide SliderSound 0.3", "slide SliderMusic 0.4", "slide SliderVibrate 0", "toggle GodMode", "click BtnPolicy");
        Assert.Equal(0.3f, PlayerData.GetSoundVolume(), 3);
        Assert.Equal(0.4f, PlayerData.GetMusicVolume(), 3);
        Assert.Equal(0f, PlayerData.GetVibrate());
        Assert.True(GSetting.IsGodMode);
        // w.Output is split into lines so that StartsWith tests each printed line on its own.
        Assert.Contains(w.Output.Split('\n'), l => l.StartsWith("[url] http"));
        w.Do("click BtnCloseSub", "wait 1");
        Assert.False(Active(Settings.Instance.window));
        Assert.True(UISupport.Instance.header.activeSelf);

        // A fresh world with release set hides the toggle.
        World.Start(release: true).Do("click BtnSettings", "wait 1");
        Assert.False(Active(Settings.Instance.godMode));
    }

    [Fact]
    public void NoAdsUnpaidChangesNothingPaidTurnsAdsOff()
    {
        // Without payment, the purchase logs "not paid" and ads stay on.
        var w = World.Start().Do("click BtnNoAds");
        Assert.Contains("not paid", w.Output);
        Assert.True(PlayerData.GetAdsOn());

        UnityPurchasing.SetPaidForTests(true);
        w.Do("click BtnNoAds");
        Assert.Contains("Home - Remove Ads!!!", w.Output);
        Assert.False(PlayerData.GetAdsOn());
        // Counts the billing lines first. A further click once ads are off must add none, so no
        // second purchase is made.
        int billed = Engine.Output.Count(l => l.StartsWith("[billing]"));
        w.Do("click BtnNoAds");
        Assert.Equal(billed, Engine.Output.Count(l => l.StartsWith("[billing]")));
    }
}
