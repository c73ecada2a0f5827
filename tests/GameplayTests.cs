/*
 * Drives the whole game through the Game harness: each test starts a session on its own data
 * folder, feeds it input lines (alerts, taps, swipes, clicks, keys, waits) and then checks the
 * scene's singletons and the text that Screen() returns. The static helpers read positions,
 * points, lives and game state afresh from the singletons on each call, and AwayFromBugs places
 * new bugs on the empty side of the screen so that a tap at a new bug's position hits only that
 * bug. Timed behaviour is checked with waits placed just before and just after a deadline, so the
 * order and length of the waits carry the meaning. Quitting and calling Start again reuses the
 * same data folder, which is how saved coins, items, settings and best scores are checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    static Vector2 Pos(Component c) => c.transform.position;
    /// <summary>
    /// A destroyed Unity object compares equal to null, and a bug returned to its pool is
    /// deactivated instead of destroyed, so both count as dead here.
    /// </summary>
    static bool Alive(Component c) => c != null && c.gameObject.activeInHierarchy;
    /// <summary>
    /// These are read on every access instead of being cached, so after game.Start() they follow
    /// whatever instance each singleton field holds at that moment.
    /// </summary>
    static int Points => PointsController.instance.PointGot;
    static int Lives => EyeIris.instance.lives;
    static GameplayController Gameplay => GameplayController.instance;

    /// <summary>A point at that distance from the eye, on the side away from the bugs on screen.</summary>
    static Vector2 AwayFromBugs(float distance)
    {
        // Averages the positions of every bug on screen; Math.Max keeps the divisor at 1 when
        // there are none, so the mean is then zero instead of NaN.
        var bugs = Game.Bugs<Enemy>();
        var mean = bugs.Aggregate(Vector2.zero, (sum, b) => sum + Pos(b)) / Math.Max(1, bugs.Length);
        // Points away from the mean, measured from the origin, or to the left when the mean is
        // exactly zero. Example: bugs at (4, 0) and (2, 2) give a mean of (3, 1), and a distance
        // of 3 gives about (-2.85, -0.95).
        return (mean == Vector2.zero ? Vector2.left : -mean.normalized) * distance;
    }

    /// <summary>Taps a freshly spawned bee: each costs a life.</summary>
    static void KillBee(Game game) => game.Tap(Pos(game.Spawn<Bee>(EnemyType.Bee, AwayFromBugs(3))));

    /// <summary>
    /// Taps fresh bees until Lives reaches 0, so the loop ends only if each bee kill lowers Lives.
    /// </summary>
    static void LoseRound(Game game)
    {
        while (Lives > 0) KillBee(game);
    }

    [Fact]
    public void KillingTheMenuSpiderOpensTheTutorialAndClosingItStartsTheRound()
    {
        using var game = new Game();
        // Answers the first-start alert, then lets the menu settle before its spider is looked
        // for.
        game.Do("alert Yes", "wait 0.5");
        Assert.Contains("touchable: MenuSpider", game.Screen());
        Assert.DoesNotContain("Tutorial/Panel", game.Screen());

        // Tapping the menu spider kills it. The tutorial opens, but the state stays NewGame until
        // the tutorial is closed.
        game.Tap(Pos(UnityEngine.Object.FindObjectOfType<MenuSpider>()));
        game.Do("wait 1");
        Assert.Contains("Tutorial/Panel", game.Screen());
        Assert.DoesNotContain("MenuSpider", game.Screen());
        Assert.Equal(GameState.NewGame, Gameplay.gameState);

        // After the tutorial closes, two seconds are enough for the round to start with wave 1 and
        // three full hearts.
        game.Do("click MainMenu CloseTutorial", "wait 2");
        var screen = game.Screen();
        Assert.Equal(GameState.InLevel, Gameplay.gameState);
        Assert.DoesNotContain("Tutorial/Panel", screen);
        Assert.Contains("GameUI/waveText: Wave 1", screen);
        Assert.Contains("hearts: heart heart heart", screen);
    }

    [Fact]
    public void WavesComeByTimerAndByTheNextWaveButton()
    {
        using var game = new Game();
        game.StartRound();
        Assert.Equal(1, WaveController.instance.GetMaxWave());

        // the next wave comes when the time since the last one reaches the wave delay
        float left = BalanceManager.instance.balanceSettings.waveDelayTime - WaveController.instance.timer;
        game.Do(FormattableString.Invariant($"wait {left - 0.1f}"));
        Assert.Equal(1, WaveController.instance.GetMaxWave());
        game.Do("wait 0.2");
        Assert.Equal(2, WaveController.instance.GetMaxWave());
        Assert.Contains("GameUI/waveText: Wave 2", game.Screen());

        // The button brings the next wave at once, with no wait needed before the check.
        game.Do("click GameUI PushNextWave");
        Assert.Equal(3, WaveController.instance.GetMaxWave());
        Assert.Contains("GameUI/waveText: Wave 3", game.Screen());
    }

    [Fact]
    public void BugsOfEveryKindComeTowardsTheEyeWhichLooksAtTheNearest()
    {
        using var game = new Game();
        game.StartRound();

        // wave 1 alone: the eye turns to the ants' side, then to a nearer bug on the other side
        var look = EyeLookAtPoint.instance.transform;
        // The ants' position also serves as their direction from the origin. A positive dot
        // product with the look point's movement means that the point moved towards the ants'
        // side.
        Vector2 ants = Pos(Game.Bugs<Ant>()[0]), from = look.position;
        game.Do("wait 1");
        Assert.True(Vector2.Dot((Vector2)look.position - from, ants) > 0);
        // A spider 3 away on the side opposite the ants becomes the nearest bug, so the look point
        // must turn towards it next.
        var near = game.Spawn<Spider>(EnemyType.Spider, AwayFromBugs(3));
        from = look.position;
        game.Do("wait 1");
        Assert.True(Vector2.Dot((Vector2)look.position - from, Pos(near)) > 0);

        // Three pushes bring waves 2 to 4, and 3.5 s lets their delayed stages spawn, so that
        // every kind, including the Ant2 and Spider2 prefabs, is on screen.
        game.Do("click GameUI PushNextWave", "click GameUI PushNextWave", "click GameUI PushNextWave", "wait 3.5");
        var bugs = Game.Bugs<Enemy>();
        var kinds = bugs.Select(b => b.GetType()).Distinct().ToList();
        foreach (var kind in new[] { typeof(Ant), typeof(Spider), typeof(Firefly), typeof(Centipide), typeof(Bee) })
            Assert.Contains(kind, kinds);
        Assert.Contains(bugs, b => b.name.StartsWith("Ant2"));
        Assert.Contains(bugs, b => b.name.StartsWith("Spider2"));

        // Each bug's distance from the origin is recorded here; 1.5 s later every bug that is
        // still alive must be closer. Bugs killed in the meantime are left out.
        var distances = bugs.ToDictionary(b => b, b => Pos(b).magnitude);
        game.Do("wait 1.5");
        Assert.All(bugs.Where(Alive), b => Assert.True(Pos(b).magnitude < distances[b], b.name));
    }

    [Fact]
    public void ASwipeWallAcrossBugsKillsThemWithARisingCombo()
    {
        using var game = new Game();
        game.StartRound();
        game.Spawn<Spider>(EnemyType.Spider, AwayFromBugs(3), 3);
        // Sorting by angle around the origin gives the order in which one stroke can pass through
        // the three spiders.
        var spiders = Game.Bugs<Spider>().OrderBy(s => Mathf.Atan2(Pos(s).y, Pos(s).x)).ToArray();
        Assert.Equal(3, spiders.Length);

        // one stroke from before the first spider, through each, to beyond the last
        Vector2 first = Pos(spiders[0]), last = Pos(spiders[2]);
        // The stroke starts 0.5 before the first spider, on the line from the last to the first,
        // and ends 0.5 beyond the last. Each spider therefore lies inside the stroke and not on an
        // end point.
        game.Swipe(new[] { first + (first - last).normalized * 0.5f }
            .Concat(spiders.Select(Pos)).Append(last + (last - first).normalized * 0.5f).ToArray());

        Assert.DoesNotContain(spiders, Alive);
        int p = spiders[0].Points;
        // The k-th kill in one stroke scores its points times k. With p = 10 this is 10 + 20 + 30
        // = 60, and the combo text shows 3.
        Assert.Equal(p * 1 + p * 2 + p * 3, Points);
        game.Do("wait 0.1");
        var screen = game.Screen();
        Assert.Contains("GameUI/pointsText: " + Points, screen);
        for (int k = 1; k <= 3; k++) Assert.Contains("PointsText(Clone): " + p * k, screen);
        Assert.Contains("ComboText(Clone)/Multiplier: 3", screen);
    }

    [Fact]
    public void ATapOnABugKillsItButATapBesideItDoesNot()
    {
        using var game = new Game();
        game.StartRound();
        var spider = game.Spawn<Spider>(EnemyType.Spider, AwayFromBugs(3));

        // Moves outward from the spider, along its direction from the origin, to 0.3 beyond
        // tapRange, so the tap just misses it.
        game.Tap(Pos(spider) + Pos(spider).normalized * (DevSettings.instance.tapRange + 0.3f));
        Assert.True(Alive(spider));
        Assert.Equal(0, Points);

        game.Tap(Pos(spider));
        Assert.False(Alive(spider));
        Assert.Equal(spider.Points, Points);
    }

    [Fact]
    public void BugsOnTheEyeAndKilledBeesCostLivesAndTheLastEndsTheRound()
    {
        using var game = new Game();
        game.StartRound();

        // An ant placed 1.6 from the origin reaches the eye within 1.5 s and is removed. It costs
        // one life, and the lost heart is listed first.
        var ant = game.Spawn<Ant>(EnemyType.Ant, AwayFromBugs(1.6f));
        game.Do("wait 1.5");
        Assert.False(Alive(ant));
        Assert.Equal(2, Lives);
        Assert.Contains("hearts: lost-heart heart heart", game.Screen());

        // Killing a bee costs a life and earns no points. Its sound is the last one-shot played on
        // the sfx source.
        KillBee(game);
        Assert.Equal(1, Lives);
        Assert.Equal(0, Points);
        Assert.Same(SoundManager.instance.bee_clip, SoundManager.instance.sfxAS.oneShots.Last());
        Assert.Contains("hearts: lost-heart lost-heart heart", game.Screen());
        Assert.Equal(GameState.InLevel, Gameplay.gameState);

        // The third lost life ends the round, and the game over comes within the half second that
        // follows.
        KillBee(game);
        game.Do("wait 0.5");
        Assert.Equal(GameState.GameOver, Gameplay.gameState);
        Assert.Contains("GameOver/Panel/Title: GAME OVER", game.Screen());
    }

    [Fact]
    public void AWinShowsItsMessageThenTheGameOver()
    {
        using var game = new Game();
        game.StartRound();
        // The win message is up after 1 s. The game over comes between 2.9 s (1 + 1.9) and 3.1 s
        // after YouWin, because the state is checked on each side of that window.
        Gameplay.YouWin();
        game.Do("wait 1");
        Assert.Contains("GameUI/waveText: YOU WIN", game.Screen());
        game.Do("wait 1.9");
        Assert.Equal(GameState.InLevel, Gameplay.gameState);
        game.Do("wait 0.2");
        Assert.Equal(GameState.GameOver, Gameplay.gameState);
        Assert.Contains("GameOver/Panel/Title: GAME OVER", game.Screen());
    }

    [Fact]
    public void AKillDropEarnedByPointsKillsTheBugsOnScreenForTheShockwaveScore()
    {
        using var game = new Game();
        game.StartRound();
        var drops = DropsManager.instance;
        int earned = 0;
        // Taps Spider2 bugs until their points reach pointsForKillDrop. The check at the top of
        // the loop makes sure the drop did not become available before that total.
        while (earned < drops.pointsForKillDrop)
        {
            Assert.False(drops.killDropAvailable);
            var spider = game.Spawn<Spider>(EnemyType.Spider2, AwayFromBugs(3));
            game.Tap(Pos(spider));
            earned += spider.Points;
        }
        Assert.True(drops.killDropAvailable);

        // Snapshot of the bugs on screen before the drop, used both for the kill check and for the
        // expected score.
        var onScreen = Game.Bugs<Enemy>();
        Assert.NotEmpty(onScreen);
        int before = Points;
        game.Do("click GameUI TryUseDrops", "wait 0.6");
        Assert.DoesNotContain(onScreen, Alive);
        Assert.False(drops.killDropAvailable);
        // The shockwave score is the sum of the killed bugs' points times the rounded multiplier.
        // Example: two bugs worth 10 with a multiplier of 2 give 40.
        int shockwave = onScreen.Sum(b => b.Points) * Mathf.RoundToInt(BalanceManager.instance.balanceSettings.shockwavePointMultiplier);
        Assert.Equal(before + shockwave, Points);
        Assert.Contains("message: shockwave points " + shockwave, game.Screen());
    }

    [Fact]
    public void AWholeCentipedeInOneSwipeBringsFourWavesThenKillerTime()
    {
        using var game = new Game();
        game.StartRound();
        // A wave made of a single seven-segment centipede stage, put in directly rather than
        // waiting for the wave schedule.
        EnemiesGenerator.instance.GenerateEnemies(new Wave { stageEnemies = new System.Collections.Generic.List<Stage> { new Stage { enemyType = EnemyType.Centipede, quantity = 7 } } });
        game.Do("wait 1");
        var leader = Game.Bugs<Centipide>().First(c => c.IsLeader);
        // The segments of the leader's group, ordered by ordinal, give the head-to-tail order that
        // the swipe must follow.
        var body = Game.Bugs<Centipide>().Where(c => c.GroupId == leader.GroupId).OrderBy(c => c.GroupOrdinal).ToArray();
        Assert.Equal(leader.GroupQuantity, body.Length);
        int waves = WaveController.instance.GetMaxWave();

        Vector2 head = Pos(body[0]), tail = Pos(body.Last());
        // As with the spiders, the stroke runs 0.4 past the head (away from the second segment)
        // and 0.4 past the tail, so every segment is inside it.
        game.Swipe(new[] { head + (head - Pos(body[1])).normalized * 0.4f }
            .Concat(body.Select(Pos)).Append(tail + (tail - Pos(body[body.Length - 2])).normalized * 0.4f).ToArray());
        // Only a lower bound is checked, on the base points of all segments; the combo can only
        // add to it.
        Assert.True(Points >= body.Length * leader.Points);
        // Cutting the whole centipede in one swipe adds NumberOfWavesToSpawn waves at once.
        Assert.Equal(waves + BonusManager.instance.NumberOfWavesToSpawn, WaveController.instance.GetMaxWave());
        Assert.Contains("message: killer time!", game.Screen());

        var bonus = BonusManager.instance;
        // Checks come half a second before and half a second after KillerTimeDelay, then near the
        // end of KillerTimeTime and after it. Slow motion shows as Time.timeScale below 1.
        game.Do(FormattableString.Invariant($"wait {bonus.KillerTimeDelay - 0.5f}"));
        Assert.Equal(1f, Time.timeScale);
        game.Do("wait 1");
        Assert.True(Time.timeScale < 1f);
        Assert.True(bonus.IsInKillerTime);
        game.Do(FormattableString.Invariant($"wait {bonus.KillerTimeTime - 1f}"));
        Assert.True(Time.timeScale < 1f);
        game.Do("wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(bonus.IsInKillerTime);
    }

    [Fact]
    public void PauseStopsTimeAndTouchesAndUnpauseResumesAfterAMoment()
    {
        using var game = new Game();
        game.StartRound();
        var ant = Game.Bugs<Ant>()[0];

        // Pausing sets Time.timeScale to 0. During the second of waiting the ant keeps its exact
        // position, and the tap on it is ignored.
        game.Do("click GameUI PauseGame");
        Vector2 at = Pos(ant);
        game.Do("wait 1");
        game.Tap(Pos(ant));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, Pos(ant));
        Assert.True(Alive(ant));
        Assert.Contains("GameUI/PausePanel/Title: PAUSED", game.Screen());

        // Unpausing waits before resuming: time is still stopped 0.2 s after the click and running
        // again by 0.35 s.
        game.Do("click GameUI UnPauseGame", "wait 0.2");
        Assert.Equal(0f, Time.timeScale);
        game.Do("wait 0.15");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PAUSED", game.Screen());
        game.Do("wait 0.5");
        // Once time runs again the ant moves, and a tap at its new position kills it.
        Assert.NotEqual(at, Pos(ant));
        game.Tap(Pos(ant));
        Assert.False(Alive(ant));
    }

    [Fact]
    public void AfterGameOverTheTestAdContinuesTheRoundWithFullLivesAndAKillDrop()
    {
        using var game = new Game();
        game.StartRound();
        // After all lives are lost, 1.2 s brings the offer to continue with an ad.
        LoseRound(game);
        game.Do("wait 1.2");
        Assert.Contains("RewardedAd/Continue", game.Screen());
        int points = Points, waves = WaveController.instance.GetMaxWave();

        // The test ad writes its line to the log. After 2 s the round continues with three lives,
        // a kill drop and the points from before.
        game.Do("click RewardedAd WatchVideo", "wait 2");
        Assert.Contains("[Test ad] rewarded video", game.Log.ToString());
        Assert.Equal(GameState.InLevel, Gameplay.gameState);
        Assert.Equal(3, Lives);
        Assert.True(DropsManager.instance.killDropAvailable);
        Assert.Equal(points, Points);
        var screen = game.Screen();
        Assert.Contains("hearts: heart heart heart", screen);
        Assert.DoesNotContain("GAME OVER", screen);
        Assert.DoesNotContain("RewardedAd", screen);

        // Waves go on after the continue: a new wave has come within a second and bugs are on
        // screen.
        game.Do("wait 1");
        Assert.True(WaveController.instance.GetMaxWave() > waves);
        Assert.NotEmpty(Game.Bugs<Enemy>());
    }

    [Fact]
    public void ARewardedAdAnswersYesOnlyWhenItsOwnRewardIsApproved()
    {
        using var game = new Game();
        game.Do("alert Yes");
        var ads = AppLovinController.instance;
        var answers = new System.Collections.Generic.List<bool>();
        // answers.Add is the callback, so each answer the ad controller gives is recorded in
        // order; the test ad played to its end gives exactly one true.
        ads.ShowRewardedVideo(answers.Add); // the test ad, played to its end
        game.Do("wait 2");
        Assert.Equal(new[] { true }, answers);

        // the SDK's answers for an ad closed at once, and for one that could not be shown
        foreach (var sdkEvent in new[] { "HIDDENREWARDED", "DISPLAYFAILED" })
        {
            answers.Clear();
            ads.ShowRewardedVideo(answers.Add);
            // SendMessage calls the controller's handler by name, as if the SDK had sent that
            // event for the ad being shown. Each such event must give one false.
            ads.gameObject.SendMessage("onAppLovinEventReceived", sdkEvent);
            game.Do("wait 0.6");
            Assert.Equal(new[] { false }, answers);
            game.Do("wait 1"); // the test ad's own events are over
        }
    }

    [Fact]
    public void WithoutTheAdTheSummaryLeadsToTheMenuAndTheBestScoreOffersABonusStart()
    {
        using var game = new Game();
        game.StartRound();
        // One spider kill makes the score, and therefore the best score, above zero.
        game.Tap(Pos(game.Spawn<Spider>(EnemyType.Spider, AwayFromBugs(3))));
        int best = Points;
        Assert.True(best > 0);
        LoseRound(game);
        // Declining the ad leads to the summary, which shows the points, wave 1 and the best score
        // equal to them.
        game.Do("wait 1.2", "click RewardedAd NoThanks_OnClick", "wait 1.2");
        var screen = game.Screen();
        Assert.Contains("GameOver/Panel/pointsText: " + best, screen);
        Assert.Contains("GameOver/Panel/waveText: 1", screen);
        Assert.Contains("GameOver/Panel/bestScoreText: " + best, screen);

        // Going back to the menu resets the state to NewGame, the points to 0 and the lives to 3.
        // The best score is kept in PlayerPrefs under this key.
        game.Do("click MainMenu GoToMainMenu", "wait 0.5");
        Assert.Contains("Menu/Title: EYE DEFENDER", game.Screen());
        Assert.DoesNotContain("GAME OVER", game.Screen());
        Assert.Equal(GameState.NewGame, Gameplay.gameState);
        Assert.Equal(0, Points);
        Assert.Equal(3, Lives);
        Assert.Equal(best, PlayerPrefs.GetInt("GO_OfflineBestScore"));

        // Quit, then start a new session on the same data folder, so that the best score comes
        // from the saved PlayerPrefs.
        game.Do("quit");
        game.Start();

        // with a best score, the menu spider offers the ad for a start with a kill drop
        game.Tap(Pos(UnityEngine.Object.FindObjectOfType<MenuSpider>()));
        game.Do("wait 1");
        Assert.Contains("RewardedAd/BonusStart", game.Screen());
        // Watching the offered ad leads to the tutorial, and the round then starts with a kill
        // drop ready and the best score shown.
        game.Do("click RewardedAd WatchVideo", "wait 2");
        Assert.Contains("Tutorial/Panel", game.Screen());
        game.Do("click MainMenu CloseTutorial", "wait 2");
        Assert.Equal(GameState.InLevel, Gameplay.gameState);
        Assert.True(DropsManager.instance.killDropAvailable);
        Assert.Contains("GameUI/bestText: " + best, game.Screen());
    }

    [Fact]
    public void AKilledFireflyGivesCoinsThatQuittingSaves()
    {
        using var game = new Game();
        game.StartRound();
        game.Tap(Pos(game.Spawn<Firefly>(EnemyType.Firefly, AwayFromBugs(3))));
        // The firefly reward comes from the balance settings and must be positive, or the save
        // check below would prove nothing.
        int reward = BalanceManager.instance.balanceSettings.fireflyCoinReward;
        Assert.True(reward > 0);
        Assert.Equal(reward, Gameplay.playerStatus.numberOfCoins);
        Assert.Contains("coins " + reward, game.Screen());

        game.Do("quit");
        // Quitting writes the save file. ReadString reads a length-prefixed string that holds the
        // base64 of the UTF-8 JSON.
        using var reader = new BinaryReader(File.OpenRead(Path.Combine(game.DataPath, "binaryData.bin")));
        string json = Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadString()));
        Assert.Contains("\"numberOfCoins\":" + reward, json);
    }

    [Fact]
    public void TheShopSellsAndSwitchesLooksThatAreKeptAcrossAStart()
    {
        using var game = new Game();
        game.Do("alert Yes");
        // Coins are set directly so that both purchases can be afforded.
        Gameplay.playerStatus.numberOfCoins = 200;
        var shop = ShopUI.instance;
        var reptile = shop.EyeShopItems[1];
        var chocolate = shop.WeaponsShopItems[1];

        // The path names the shop panel, row and item: panel 0 is the eye panel, and its item 1 is
        // EyeShopItems[1]. Buying also makes the item current and puts its materials on the eye.
        game.Do("click MainMenu OpenShop", "wait 0.3", "click Shop/Panels/0/0/1 UseOrBuy", "click Shop ConfirmBuy");
        Assert.Equal(200 - reptile.price, Gameplay.playerStatus.numberOfCoins);
        Assert.Contains(reptile.ID, Gameplay.playerStatus.unlockedItems);
        Assert.Equal(reptile.ID, Gameplay.playerStatus.currentEyeItemId);
        Assert.Same(reptile.eyeInsideMaterial, EyeVisuals.instance.eyeInsideRenderer.material);
        Assert.Same(reptile.irisMaterial, EyeVisuals.instance.irisRenderer.material);

        // Panel 2 holds the weapons; buying its item 1 changes the weapon sprite and the cream
        // trail prefab.
        game.Do("click Shop OpenShopPanel 2", "click Shop/Panels/2/0/1 UseOrBuy", "click Shop ConfirmBuy");
        Assert.Equal(200 - reptile.price - chocolate.price, Gameplay.playerStatus.numberOfCoins);
        Assert.Equal(chocolate.ID, Gameplay.playerStatus.currentWeaponItemId);
        Assert.Same(chocolate.weaponMainSprite, WeaponVisuals.instance.weaponMainImage.sprite);
        Assert.Same(chocolate.weaponTrail_prefab, CreamManager.instance.trailPrefab);

        // an owned item is used without paying
        game.Do("click Shop OpenShopPanel 0", "click Shop/Panels/0/0/0 UseOrBuy");
        Assert.Equal(1, Gameplay.playerStatus.currentEyeItemId);
        Assert.Same(shop.EyeShopItems[0].eyeInsideMaterial, EyeVisuals.instance.eyeInsideRenderer.material);
        Assert.Equal(200 - reptile.price - chocolate.price, Gameplay.playerStatus.numberOfCoins);
        game.Do("click MainMenu CloseShop", "wait 0.3");
        Assert.Contains("Menu/Coins: " + (200 - reptile.price - chocolate.price), game.Screen());

        // After a restart the unlocked items and current choices come from the save. Because
        // chocolate was taken from the shop before the restart, the checks compare names rather
        // than objects.
        game.Do("quit");
        game.Start();
        Assert.Contains(reptile.ID, Gameplay.playerStatus.unlockedItems);
        Assert.Equal(1, Gameplay.playerStatus.currentEyeItemId);
        Assert.Equal(chocolate.ID, Gameplay.playerStatus.currentWeaponItemId);
        Assert.Equal("ChocolateTrail", CreamManager.instance.trailPrefab.name);
        Assert.Equal(chocolate.weaponMainSprite.name, WeaponVisuals.instance.weaponMainImage.sprite.name);
    }

    [Fact]
    public void MusicAndSoundTogglesAreKeptAcrossStarts()
    {
        using var game = new Game();
        // Both toggles are switched off before the restart, so what follows shows that they were
        // saved.
        game.Do("alert Yes", "click Menu ChangeMusicState", "click Menu ChangeSfxState");
        var sound = SoundManager.instance;
        Assert.False(sound.musicIsOn);
        Assert.False(sound.sfxIsOn);
        Assert.False(sound.musicAS.isPlaying);
        Assert.Same(sound.musicOff, sound.musicImage.sprite);

        game.Do("quit");
        game.Start();
        sound = SoundManager.instance;
        Assert.False(sound.musicIsOn);
        Assert.False(sound.sfxIsOn);
        Assert.False(sound.musicAS.isPlaying);
        Assert.Same(sound.sfxOff, sound.sfxImage.sprite);

        // Switching music back on and restarting shows that the saved value can return to on, and
        // the music plays again.
        game.Do("click Menu ChangeMusicState", "quit");
        game.Start();
        Assert.True(SoundManager.instance.musicIsOn);
        Assert.True(SoundManager.instance.musicAS.isPlaying);
    }

    [Fact]
    public void SettingsPanelsApplySaveAndReadBackTheirValues()
    {
        using var game = new Game();
        // The slider and toggle values take effect only after GuiUpdate copies them into
        // DevSettings.
        game.Do("alert Yes", "set Settings/Mechanics/tapRangeSlider 2.5", "set Settings/Mechanics/onlyOneKillTgl false",
            "click Settings/Mechanics GuiUpdate");
        Assert.Equal(2.5f, DevSettings.instance.tapRange);
        Assert.False(DevSettings.instance.onlyOneKill);

        // Bookmark 2 opens the Eye tab and hides Mechanics. By this point tapRange is already in
        // PlayerPrefs.
        game.Do("click Settings SetBookmark 2");
        Assert.Contains("Settings/Tabs/Selected/Text: Eye", game.Screen());
        Assert.True(Session.Find("Settings/Eye").activeSelf);
        Assert.False(Session.Find("Settings/Mechanics").activeSelf);
        Assert.Equal(2.5f, PlayerPrefs.GetFloat("tapRange"));
        game.Do("set Settings/Eye/eyeShakeAmpl 0.7", "click Settings/Eye GuiUpdate", "quit");
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("eyeShakeAmpl"));

        // A fresh start leaves tapRange at 1 until ReadSettings loads the saved values, which also
        // moves the slider back to 2.5.
        game.Start();
        Assert.Equal(1f, DevSettings.instance.tapRange);
        game.Do("click Settings/Mechanics ReadSettings", "click Settings SetBookmark 2", "click Settings/Eye ReadSettings");
        Assert.Equal(2.5f, DevSettings.instance.tapRange);
        Assert.False(DevSettings.instance.onlyOneKill);
        Assert.Equal(2.5f, Session.Find("Settings/Mechanics/tapRangeSlider").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal(0.7f, DevSettings.instance.eyeShakeAmpl);
    }

    [Fact]
    public void TheLeaderboardNeedsASignInAnalyticsGoToTheLogAndMBlinksTheEye()
    {
        using var game = new Game();
        // Opening the leaderboards without signing in writes no Play Games line, but the analytics
        // screen_view event goes to the log as JSON.
        game.Do("alert Yes", "click Game ShowLeaderBoards");
        Assert.DoesNotContain("[Play Games]", game.Log.ToString());
        Assert.Contains("\"EventType\":\"screen_view\"", game.Log.ToString());

        game.StartRound();
        Assert.Contains("\"EventType\":\"level_start\"", game.Log.ToString());

        var skin = EyeVisuals.instance.skinRenderer as SkinnedMeshRenderer;
        // Key M closes the lid: the first blend shape is at 100 after 0.12 s and back to 0..1
        // after another 0.3 s.
        game.Do("key M", "wait 0.12");
        Assert.Equal(100f, skin.GetBlendShapeWeight(0));
        game.Do("wait 0.3");
        Assert.InRange(skin.GetBlendShapeWeight(0), 0f, 1f);
    }

    /// <summary>
    /// Single throws unless exactly one screen line starts with the given text, so a missing or
    /// repeated line fails the test.
    /// </summary>
    static string Line(Game game, string start) => game.Screen().Split('\n').Single(l => l.StartsWith(start));

    [Fact]
    public void TheScreenShowsTheEyeWithItsLooksTiltLidAndVeinsAndTheGauges()
    {
        using var game = new Game();
        game.Do("alert Yes");
        Gameplay.playerStatus.numberOfCoins = 200;
        // Buys eye item 2 from the menu; the gauges line is shown only once a round is running.
        game.Do("click MainMenu OpenShop", "wait 0.3", "click Shop/Panels/0/0/2 UseOrBuy", "click Shop ConfirmBuy", "click MainMenu CloseShop");
        Assert.DoesNotContain("gauges:", game.Screen());
        game.StartRound();
        game.Do("wait 1");
        var eye = Line(game, "eye:");
        Assert.EndsWith("tilt (0.00, 0.00), lid open, veins hidden, wearing Cyborg eye iris / Plain skin / Cream", eye.TrimEnd());
        // The first parenthesised pair on the eye line is the look direction. It must be within
        // about 25° of the first ant's direction (dot above 0.9).
        var towards = eye.Split('(', ')')[1].Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        Assert.True(Vector2.Dot(new Vector2(towards[0], towards[1]), Pos(Game.Bugs<Ant>()[0]).normalized) > 0.9f, eye);
        Assert.StartsWith("gauges: cream 100%, kill drop 0%", Line(game, "gauges:"));

        game.Do("key M", "wait 0.12");
        Assert.Contains("lid closed", Line(game, "eye:"));
        // The blink is over after 0.3 s, and the tilt input then shows on the eye line.
        game.Do("wait 0.3", "tilt 0.5 0.4 -0.9");
        Assert.Contains("tilt (2.00, 2.00), lid open, veins hidden", Line(game, "eye:"));
        KillBee(game);
        Assert.Contains("veins shown", Line(game, "eye:"));

        // A swipe on the empty side spends cream, and within 3 s the gauge is back to full.
        game.Swipe(AwayFromBugs(1.5f), AwayFromBugs(3.5f));
        Assert.DoesNotContain("cream 100%", Line(game, "gauges:"));
        game.Do("wait 3");
        Assert.Contains("cream 100%", Line(game, "gauges:"));

        // Four Spider2 kills are added on top of the ant kills, and together they fill the kill
        // drop gauge.
        game.Spawn<Spider>(EnemyType.Spider2, AwayFromBugs(3), 4);
        foreach (var spider in Game.Bugs<Spider>()) game.Tap(Pos(spider));
        Assert.Contains("kill drop ready", Line(game, "gauges:"));
    }
}
