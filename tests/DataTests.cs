// The bundled data as DataController loads it, and the frame loop driving first-commit code.
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void BundledDataLoadsThroughDataControllerAndBadRemoteTextFallsBackToIt()
    {
        // Every assert up to the first LoadLevelData call reads what World.Start left in GSetting
        // and GameSupport.
        World.Start();
        var levels = GSetting.ListLevelData;
        // Level numbers must run 0, 1, 2, … in list order with no gaps: three levels must read 0,
        // 1, 2.
        Assert.Equal(Enumerable.Range(0, levels.Count), levels.Select(l => l.level));
        var stages = levels.SelectMany(l => l.stages).ToList();
        // The circle child counts of all stages, deduplicated and sorted, must be exactly 1 to 4.
        Assert.Equal(new[] { 1, 2, 3, 4 }, stages.Select(s => s.circleChild.Length).Distinct().OrderBy(n => n));
        // Assert.Same demands the very instance the lookup returns, so stage rotations must be
        // shared objects, not copies.
        Assert.All(stages.SelectMany(s => s.rotation), r => Assert.Same(r, DataController.GetRotationDataById(r.id)));
        Assert.Equal(new[] { 0, 1 }, stages.SelectMany(s => s.wall).Select(x => x.circleOrder).Distinct().OrderBy(n => n));
        Assert.Contains(stages.SelectMany(s => s.wall), x => x.wallLength > 0 && x.rotationData != null);
        Assert.Contains(levels, l => l.bossTime > 0);
        foreach (var key in new[] { "gold", "theme", "cannon", "song" })
            Assert.Contains(levels, l => l.bonusData.HasField(key));
        Assert.Contains(levels, l => l.theme == 1);
        // Ids run from 0 to Count-1 (checked above), so Count is one past the end and must give
        // null.
        Assert.Null(DataController.GetLevelDataById(levels.Count));

        Assert.NotNull(DataController.GetRotationDataById(0));
        Assert.Contains(GSetting.ListRotationData, r => r.RandomRotation.Count > 0 && r.RandomRotation.All(v => v.time > 0));

        var cannons = GSetting.ListShopItem.Where(i => i.EarnType == Currency.CANNON).ToList();
        // Cast to int, the Earn values of cannon items must number 0..n-1 in list order.
        Assert.Equal(Enumerable.Range(0, cannons.Count), cannons.Select(i => (int)i.Earn));
        // Each cannon's price entries are joined by priceType, so an item with no prices gives ""
        // and one with ADS then GOLD gives "ADS+GOLD"; entry order matters.
        var shapes = cannons.Select(i => string.Join("+", Enumerable.Range(0, i.Price.Count).Select(k => i.Price[k].GetField("priceType").str))).ToList();
        // Distinct keeps first-seen order, so the shapes must also first appear in this order.
        Assert.Equal(new[] { "", "GOLD", "ADS", "ADS+GOLD", "LEVEL+GOLD" }, shapes.Distinct());
        var noAds = Assert.Single(GSetting.ListShopItem, i => i.EarnType == Currency.NOADS);
        Assert.Equal("USD", noAds.Price[0].GetField("priceType").str);
        Assert.Equal(2, GameSupport.Instance.listThemeVariation.Count);
        Assert.Equal(1, GameSupport.Instance.listThemeVariation[1].BackgroundId);

        // A level naming unknown rotations gets rotation 0; no wallData, no bonusData, no bossTime
        // leave the defaults.
        DataController.LoadLevelData("[{\"level\": 0, \"theme\": 1, \"stages\": [{\"circleChild\": [3], \"rotation\": [42]}]}]");
        var only = Assert.Single(GSetting.ListLevelData);
        Assert.Equal(0, only.stages[0].rotation[0].id);
        Assert.Empty(only.stages[0].wall);
        Assert.Equal(0, only.bossTime);
        Assert.Equal(0, only.bonusData.Count);

        // Text that is not JSON, or JSON that breaks part way, loads the bundled file instead.
        int levelCount = levels.Count, rotationCount = GSetting.ListRotationData.Count, shopCount = GSetting.ListShopItem.Count;
        DataController.LoadLevelData("not json");
        Assert.Equal(levelCount, GSetting.ListLevelData.Count);
        // The first entry is well formed, and the count check shows that nothing of it is kept
        // once the second fails.
        DataController.LoadLevelData("[{\"level\": 0, \"theme\": 0, \"stages\": []}, {\"level\": 1}]");
        Assert.Equal(levelCount, GSetting.ListLevelData.Count);
        DataController.LoadRotateData("not json");
        Assert.Equal(rotationCount, GSetting.ListRotationData.Count);
        DataController.LoadShopItem("not json");
        Assert.Equal(shopCount, GSetting.ListShopItem.Count);
        // Well-formed JSON with an earnType the loader rejects also leaves the bundled shop.
        DataController.LoadShopItem("[{\"id\": 0, \"earnType\": \"NOTHING\"}]");
        Assert.Equal(shopCount, GSetting.ListShopItem.Count);
        DataController.LoadThemeData("[{\"id\": 0}]");
        Assert.Equal(2, GameSupport.Instance.listThemeVariation.Count);
    }

    [Fact]
    public void GameTimeCountsWholeSecondsOfTheFrameLoop()
    {
        var w = World.Start();
        GameTime.StartTimer();
        // After 2.5 s of frames the timer reads 2, so it truncates to whole seconds; a second
        // StartTimer resets it to 0.
        w.Do("wait 2.5");
        Assert.Equal(2, GameTime.GetTime());
        GameTime.StartTimer();
        Assert.Equal(0, GameTime.GetTime());
    }
}
