/*
 * Starts the game fresh and checks the home screen's level, score and gold, then restarts on the
 * same save folder to see the saved values, and reloads Init to check that one UI helper remains.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpReachesHomeWithTheSavedGame()
    {
        var world = World.Start();
        Assert.True(world.Shows("LbLevel: LEVEL 1"));
        Assert.True(world.Shows("LbScore: SCORE 0"));
        Assert.True(world.Shows("Value: 0"));

        PlayerData.SetGold(250);
        PlayerData.SetCurrentLevel(2);
        PlayerData.SetMaxScore(17);
        var again = World.Start(saveDir: world.SaveDir);
        // The label reads one above the saved level: 2 saved shows LEVEL 3.
        Assert.True(again.Shows("LbLevel: LEVEL 3"));
        Assert.True(again.Shows("LbScore: SCORE 17"));
        Assert.True(again.Shows("Value: 250"));

        // The Init scene loaded a second time keeps one UI helper.
        Engine.LoadScene("Init");
        again.Do("wait 0.1");
        Assert.Single(Object.FindObjectsOfType<UISupport>());
    }
}
