/*
 * Starts the game, accepts the consent alert and quits, then starts again on the same game object
 * to check that three free items were unlocked and saved, and that the welcome dialog is not shown
 * again.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartMakesAPlayerWithTheFreeItemsAndAsksForConsentOnce()
    {
        using var game = new Game();
        Assert.Contains("[Dialog] Welcome to Eye Defender!", game.Log.ToString());
        game.Do("alert Yes", "quit");
        Assert.Equal(new[] { 1, 101, 200 }, GameplayController.instance.playerStatus.unlockedItems);
        Assert.True(File.Exists(Path.Combine(game.DataPath, "binaryData.bin")));

        // Clearing the log leaves only the second start's output for the checks below.
        game.Log.GetStringBuilder().Clear();
        game.Start();
        Assert.DoesNotContain("[Dialog]", game.Log.ToString());
        Assert.Equal(200, GameplayController.instance.playerStatus.currentWeaponItemId);
        Assert.Contains("Menu/Coins: 0", game.Screen());
    }
}
