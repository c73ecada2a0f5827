// The rules that the game rests on: waves, spawns, groups, the cream trail, points and combos,
// best messages, killer time, the spotlight and camera limits, the shop and the player's save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

static class Play
{
    /// <summary>
    /// Finds public and private instance members alike. GetMethod or GetField returns null for a
    /// wrong name, and the call that follows then throws NullReferenceException.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Invokes a parameterless method and returns its result boxed, or null for void.
    /// </summary>
    public static object Call(object o, string method) => o.GetType().GetMethod(method, Any).Invoke(o, null);
    public static void Set(object o, string field, object value) => o.GetType().GetField(field, Any).SetValue(o, value);

    /// <summary>
    /// Builds a wave with one stage for each (type, quantity) pair, in the order given.
    /// </summary>
    public static Wave Wave(params (EnemyType type, int quantity)[] stages) =>
        new Wave { stageEnemies = stages.Select(s => new Stage { enemyType = s.type, quantity = s.quantity }).ToList() };

    /// <summary>A round with no more waves coming and the first wave's bugs gone.</summary>
    public static void Round(Game g)
    {
        g.StartRound();
        // Waves are stopped before the bugs are destroyed, so no new wave refills the round.
        WaveController.instance.StopWaves();
        // gone at once, so the round holds only the bugs a test puts in it
        foreach (var bug in Game.Bugs<Enemy>()) UnityEngine.Object.Destroy(bug.gameObject);
        // Unity destroys objects at the end of the frame, so this short wait lets the destroyed
        // bugs leave the container.
        g.Do("wait 0.1");
    }

    static bool Live(Component c) => c.gameObject.activeInHierarchy;

    /// <summary>A bug made by the game's spawner, held still at (x, y).</summary>
    public static T Put<T>(Game g, EnemyType type, float x, float y) where T : Enemy
    {
        // Snapshot of the live bugs, so that the new bug is the one that was not live before. This
        // holds even when the spawner reuses a pooled bug, because that bug was inactive at the
        // time of the snapshot.
        var before = Game.Bugs<Enemy>().Where(Live).ToList();
        g.Spawn<T>(type, new Vector2(x, y));
        var bug = Game.Bugs<T>().First(b => Live(b) && !before.Contains(b));
        Hold(bug, x, y);
        return bug;
    }

    public static void Hold(Enemy bug, float x, float y)
    {
        bug.transform.position = new Vector3(x, y, 0);
        bug.IsStunned = true;
    }

    /// <summary>The live bugs that a wave of the game's generator made, by group and ordinal.</summary>
    public static T[] Generate<T>(Game g, Wave wave) where T : Ant
    {
        // Same snapshot rule as in Put, so that bugs reused from the pool also count as new.
        var before = Game.Bugs<T>().Where(Live).ToList();
        EnemiesGenerator.instance.GenerateEnemies(wave);
        g.Do("wait 0.2");
        // Sorted by group, then by ordinal, so that each group's leader (ordinal 0) comes first;
        // GroupTests relies on that order.
        return Game.Bugs<T>().Where(b => Live(b) && !before.Contains(b)).OrderBy(b => b.GroupId).ThenBy(b => b.GroupOrdinal).ToArray();
    }

    /// <summary>Bugs held still in a row along y, 0.7 apart, in the order given.</summary>
    public static void Row(float y, params Enemy[] bugs)
    {
        // x runs from -2.1 in steps of 0.7. Example: four bugs sit at -2.1, -1.4, -0.7 and 0.
        for (int i = 0; i < bugs.Length; i++) Hold(bugs[i], -2.1f + 0.7f * i, y);
    }

    /// <summary>The message types shown so far (ShockwavePointsTextPrefab instances).</summary>
    public static int[] Messages() => PointsController.instance.PointsComboPanel.Cast<Transform>()
        .Where(t => t.name.StartsWith("MessageText")).Select(t => t.GetComponent<Animator>().GetInteger("MessageType")).ToArray();

    public static int Shown(int type) => Messages().Count(m => m == type);

    /// <summary>
    /// Every object the engine knows of that carries a CreamTrail.
    /// </summary>
    public static CreamTrail[] Trails() => Engine.Objects.Select(o => o.GetComponent<CreamTrail>()).Where(t => t != null).ToArray();

    /// <summary>
    /// Turns the gauge's fill fraction into cream units. Example: a fill of 0.5 with a maximum of
    /// 10 is 5.
    /// </summary>
    public static float Gauge => GameUI.instance.WallCurrent.fillAmount * DevSettings.instance.maxCreamWallAmount;

    /// <summary>The finger at a point, held or lifted, for one frame.</summary>
    public static void Finger(Vector2 p, bool down)
    {
        // Converts the world point to a screen point, sets the mouse there and runs one frame.
        // Calls in a row with down true make a drag, and a final call with down false lifts the
        // finger.
        Input.SetMouse(Camera.main.WorldToScreenPoint(p), down);
        Engine.Frame();
    }

    /// <summary>Plays a round to its end (all lives lost) and starts the game again on the same data.</summary>
    public static void LoseAndRestart(Game g)
    {
        // Three lost lives take the round from 3 to 0. The wait lets the game over happen, and the
        // quit writes the best values before Start reads them back.
        for (int i = 0; i < 3; i++) EyeIris.instance.LoseLife(GameOverType.BugOnEye);
        g.Do("wait 0.5", "quit");
        g.Start();
    }
}

public class WaveTemplateTests
{
    static Wave Template(int wave)
    {
        // Sets the private wave number and calls the private template method, so any wave's
        // template can be read without playing up to it.
        Play.Set(WaveController.instance, "_currentWaveNumber", wave);
        return (Wave)Play.Call(WaveController.instance, "GenerateNextWaveTemplate");
    }

    [Fact]
    public void AntStageGrowsWithTheWave()
    {
        using var game = new Game();
        var b = BalanceManager.instance.balanceSettings;
        int previous = 0;
        foreach (int wave in new[] { 4, 14, 40 })
        {
            var ants = Template(wave).stageEnemies.Where(s => s.enemyType == EnemyType.Ant || s.enemyType == EnemyType.Ant2).ToList();
            Assert.Single(ants);
            // The ant count is the first wave's count plus the rounded product of wave and
            // increment, and it must rise from one checked wave to the next.
            Assert.Equal(b.antCountInFirstWave + Mathf.RoundToInt(wave * b.antIncrementPerWave), ants[0].quantity);
            Assert.True(ants[0].quantity > previous, $"wave {wave}: {ants[0].quantity} ants, not more than {previous}");
            previous = ants[0].quantity;
        }
    }

    [Fact]
    public void CentipedeComesExactlyAtItsStartWave()
    {
        using var game = new Game();
        var b = BalanceManager.instance.balanceSettings;
        int start = b.centipedeStartWave;
        List<Stage> Centipedes(int wave) => Template(wave).stageEnemies.Where(s => s.enemyType == EnemyType.Centipede).ToList();
        // Only the start wave has a centipede stage: none on the wave before and none on the wave
        // after.
        Assert.Empty(Centipedes(start - 1));
        var centipede = Assert.Single(Centipedes(start));
        Assert.Equal(b.centipedeCountInStartWave, centipede.quantity);
        Assert.Empty(Centipedes(start + 1));
    }

    [Fact]
    public void StagesAreDelayedByTheOverlapTimeOfTheWave()
    {
        using var game = new Game();
        var b = BalanceManager.instance.balanceSettings;
        // wave 17: 7 of the 10 waves to the overlap reset, 5 s lerped towards 2 s by 0.7 = 2.9 s
        float overlap = Mathf.Lerp(b.overlapStartTime, b.minimumOverlapStartTime, 0.7f);
        var stages = Template(17).stageEnemies;
        // 60 × 0.17 ≈ 10 bugs, 6 and 4 by stage; spiders 70 %, spiders 2 30 %, rounded up
        var spiders = stages.Where(s => s.enemyType == EnemyType.Spider || s.enemyType == EnemyType.Spider2).ToList();
        // Spider stages alternate between the two kinds across the two stage sets, and only the
        // second set is delayed.
        Assert.Equal(new[] { EnemyType.Spider, EnemyType.Spider2, EnemyType.Spider, EnemyType.Spider2 }, spiders.Select(s => s.enemyType));
        Assert.Equal(new[] { 5, 2, 3, 2 }, spiders.Select(s => s.quantity));
        Assert.Equal(new[] { 0, 0, overlap, overlap }, spiders.Select(s => s.stageDelay), new Close());
        var ants = stages.Single(s => s.enemyType == EnemyType.Ant || s.enemyType == EnemyType.Ant2);
        // The ant stage's delay follows this formula from the same overlap time and is compared to
        // 3 decimals.
        Assert.Equal(overlap * b.stagesPerWave - b.overlapStartTime / 2, ants.stageDelay, 3);
    }

    class Close : IEqualityComparer<float>
    {
        /// <summary>
        /// Floats within 0.001 count as equal. GetHashCode returns 0 for all values, so any pair
        /// that gets compared is decided by Equals alone.
        /// </summary>
        public bool Equals(float x, float y) => Math.Abs(x - y) < 1e-3f;
        public int GetHashCode(float f) => 0;
    }
}

public class SpawnAngleTests
{
    [Fact]
    public void EachWaveSpawnsInASideSectorAwayFromThePreviousWave()
    {
        // seed 3: with each wave compared with the one before, all ten find a free angle in their 5 attempts
        using var game = new Game(seed: 3);
        var generator = EnemiesGenerator.instance;
        float sector = BalanceManager.instance.balanceSettings.mediumAngle, half = sector / 2;
        // NaN marks that no wave came before; the comparison is skipped for wave 0.
        float previous = float.NaN;
        for (int wave = 0; wave < 10; wave++)
        {
            float angle = (float)Play.Call(generator, "GetAngleOnGenerationCircle");
            Play.Set(generator, "_wavesGenerated", wave + 1); // as GenerateEnemies counts the wave
            // Each angle lies within one sector of 0° or of 180°. The distance to the previous
            // angle must exceed half a sector: with a 30° sector and a previous 10°, the next
            // angle must fall outside -5..25°.
            Assert.True(Math.Abs(angle) <= sector || Math.Abs(angle - 180) <= sector, $"wave {wave}: {angle}° is in neither sector");
            if (wave > 0)
                Assert.True(Math.Abs(angle - previous) > half, $"wave {wave}: {angle}° is within the previous wave's {previous - half}..{previous + half}°");
            previous = angle;
        }
    }
}

public class GroupTests
{
    /// <summary>
    /// Checks a chain rather than a star: each follower has its index as its ordinal, shares the
    /// leader's group ID and follows the bug just before it.
    /// </summary>
    static void AssertChain(Ant[] group, string followerPrefab)
    {
        var leader = group[0];
        Assert.True(leader.IsLeader);
        Assert.Equal(group.Length, leader.GroupQuantity);
        for (int i = 1; i < group.Length; i++)
        {
            Assert.Equal(followerPrefab + "(Clone)", group[i].name);
            Assert.False(group[i].IsLeader);
            Assert.Equal(i, group[i].GroupOrdinal);
            Assert.Equal(leader.GroupId, group[i].GroupId);
            Assert.Same(group[i - 1], group[i].AntToFollow);
        }
    }

    [Fact]
    public void AntLeadersOfTheFirstWavesLeadAChainOfAnt2Followers()
    {
        using var game = new Game();
        game.StartRound(); // wave 1: 3 ants
        game.Do("click GameUI PushNextWave", "wait 2.2"); // wave 2: 3 ants 2 after 2 s
        // Groups by ID and orders each group by ordinal; the two groups are the wave 1 Ant group
        // and the wave 2 Ant2 group.
        var groups = Game.Bugs<Ant>().GroupBy(a => a.GroupId).Select(g => g.OrderBy(a => a.GroupOrdinal).ToArray()).ToArray();
        Assert.Equal(new[] { "Ant(Clone)", "Ant2(Clone)" }, groups.Select(g => g[0].name));
        foreach (var group in groups)
        {
            Assert.Equal(3, group.Length);
            AssertChain(group, "Ant2");
            // Followers spawn farther from the origin than their leader, behind it on the way in.
            Assert.True(group[1].transform.position.magnitude > group[0].transform.position.magnitude, "the follower is not behind its leader");
        }
    }

    [Fact]
    public void CentipedeStageMakesASegmentedCentipede()
    {
        using var game = new Game();
        var segments = Play.Generate<Centipide>(game, Play.Wave((EnemyType.Centipede, 7)));
        Assert.Equal(7, segments.Length);
        Assert.Equal("Centipede(Clone)", segments[0].name);
        AssertChain(segments, "Centipede");
    }

    [Fact]
    public void QuantityAboveTheGroupMaximumIsSplitIntoGroupsOfAtMostTheMaximum()
    {
        using var game = new Game();
        var ants = Play.Generate<Ant>(game, Play.Wave((EnemyType.Ant, 11)));
        var groups = ants.GroupBy(a => a.GroupId).Select(g => g.ToArray()).ToArray();
        // The largest group size comes from the ant prefab. Eleven ants must split into at least
        // three groups, each between 1 and that maximum, for example 5 + 5 + 1 when the maximum is
        // 5.
        int max = EnemiesGenerator.instance.AntEnemyPrefab.GetComponent<Ant>().AntsInGroup.Max;
        Assert.Equal(11, ants.Length);
        Assert.True(groups.Length >= 3, $"{groups.Length} groups");
        foreach (var group in groups)
        {
            Assert.InRange(group.Length, 1, max);
            AssertChain(group, "Ant2");
        }
    }

    [Fact]
    public void SingleAntMakesNoGroupEvenFromAPooledFormerLeader()
    {
        using var game = new Game();
        var first = Play.Generate<Ant>(game, Play.Wave((EnemyType.Ant, 3)));
        foreach (var ant in first) ant.ReturnToPool(); // as when they reach the eye
        game.Do("wait 0.1");
        var single = Play.Generate<Ant>(game, Play.Wave((EnemyType.Ant, 1)));
        // The pool gives back the former leader, and it now forms no group: the wave has exactly
        // one ant.
        Assert.Same(first[0], single[0]);
        Assert.Single(single);
    }

    [Fact]
    public void StageAtASpawnPointMakesItsQuantityAsOneGroup()
    {
        using var game = new Game();
        // A stage spawned at a point yields one group ID for all three ants, with no splitting.
        game.Spawn<Ant>(EnemyType.Ant, new Vector2(6, 0), 3);
        var ants = Game.Bugs<Ant>().Where(a => a.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(3, ants.Length);
        Assert.Single(ants.Select(a => a.GroupId).Distinct());
    }

    [Fact]
    public void PooledSpiderWaitsItsAwakeTimeAgainBeforeItMoves()
    {
        using var game = new Game();
        Play.Round(game);
        var spider = game.Spawn<Spider>(EnemyType.Spider, new Vector2(5, 0));
        game.Do("wait 2");
        spider.ReturnToPool();
        game.Do("wait 0.1");
        Assert.Same(spider, game.Spawn<Spider>(EnemyType.Spider, new Vector2(-5, 0)));
        // Position and rotation right after the respawn. Neither may change while the awake time
        // runs.
        var (at, facing) = (spider.transform.position, spider.transform.rotation);
        game.Do("wait 0.3"); // 0.45 s since the spawn, under the shortest awake time
        Assert.Equal(at, spider.transform.position);
        Assert.Equal(facing, spider.transform.rotation);
    }
}

public class TrailTests
{
    /// <summary>
    /// The caller owns the returned game and disposes it.
    /// </summary>
    static Game Round()
    {
        var game = new Game();
        Play.Round(game);
        DevSettings.instance.creamChangePerFrame = 0; // no cream grows back during the test
        return game;
    }

    [Fact]
    public void TrailStopsGrowingAtItsLengthLimitAndAtTheCreamLeft()
    {
        using var game = Round();
        const float step = 0.25f; // a drag step of the finger
        // A 7-long stroke stops growing at the trail's length limit, at most one drag step past
        // it.
        game.Swipe(new Vector2(-1.5f, -3.5f), new Vector2(-1.5f, 3.5f));
        float limit = Play.Trails().Last().creamTrailLenghtLimit;
        Assert.InRange(Play.Trails().Last().creamTrailLength, limit, limit + step);
        // A 3-long stroke spends cream, leaving between 1.5 and 2.5 in the gauge.
        game.Swipe(new Vector2(0.5f, -1.5f), new Vector2(0.5f, 1.5f));
        float creamLeft = Play.Gauge;
        Assert.InRange(creamLeft, 1.5f, 2.5f);
        // The third stroke is cut by the cream left rather than by the length limit, and the gauge
        // ends at 0.
        game.Swipe(new Vector2(1.5f, -3.5f), new Vector2(1.5f, 3.5f));
        Assert.InRange(Play.Trails().Last().creamTrailLength, creamLeft, creamLeft + step);
        Assert.Equal(0, Play.Gauge, 3);
    }

    [Fact]
    public void SwipeShorterThanTheMinimumIsATapNotAWall()
    {
        using var game = Round();
        var ant = Play.Put<Ant>(game, EnemyType.Ant, 2.8f, 2.4f);
        game.Swipe(new Vector2(2, 2), new Vector2(2, 2.4f)); // 0.4 long; the ant is 0.8 from the release point
        Assert.False(ant.gameObject.activeSelf, "the tap did not kill the ant");
        Assert.Empty(Play.Trails());
        // The ant tapped on release is worth 10, and no cream is spent because no trail was made.
        Assert.Equal(10, PointsController.instance.PointGot);
        Assert.Equal(DevSettings.instance.creamAmount, Play.Gauge, 3);
    }

    [Fact]
    public void ValidTrailSpendsItsLengthOfCreamAndFadesAfterItsLifeTime()
    {
        using var game = Round();
        var ant = Play.Put<Ant>(game, EnemyType.Ant, 2.3f, 3);
        game.Swipe(new Vector2(-1.5f, 3), new Vector2(1.5f, 3)); // 3 long, ends 0.8 from the ant
        Assert.True(ant.gameObject.activeSelf, "a valid trail's release tapped the ant");
        // A 3-long trail takes 3 units of cream from the gauge.
        Assert.Equal(DevSettings.instance.creamAmount - 3, Play.Gauge, 2);
        var trail = Assert.Single(Play.Trails());
        // Still present 0.2 s before its lifeTime is over.
        game.Do("wait " + (trail.lifeTime - 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Single(Play.Trails());
        game.Do("wait 1.5"); // the 1 s fade
        Assert.Empty(Play.Trails());
    }
}

public class ComboTests
{
    [Fact]
    public void CentipedeKillsDoNotRaiseTheCombo()
    {
        using var game = new Game();
        Play.Round(game);
        Play.Put<Ant>(game, EnemyType.Ant, -1, 3);
        Play.Put<Centipide>(game, EnemyType.Centipede, 0, 3);
        Play.Put<Ant>(game, EnemyType.Ant, 1, 3);
        game.Swipe(new Vector2(-2, 3), new Vector2(2, 3));
        // The ant scores 10 at combo 1. The centipede scores 5 at combo 2 but does not raise the
        // combo, so the second ant also scores at 2: 10 + 10 + 20 = 40.
        Assert.Equal(10 + 5 * 2 + 10 * 2, PointsController.instance.PointGot);
    }

    [Fact]
    public void KillDropKillsAreScoredApartAsOneMessageAndABeeAmongThemResetsTheCombo()
    {
        using var game = new Game();
        Play.Round(game);
        Play.Put<Ant>(game, EnemyType.Ant, -1, -3);
        Play.Put<Ant>(game, EnemyType.Ant, 0, -3);
        var from = new Vector2(-2, -3);
        Play.Finger(from, true);
        for (int i = 1; i <= 10; i++) Play.Finger(from + new Vector2(0.25f * i, 0), true); // two kills: the combo is at 3
        Assert.Equal(10 * 1 + 10 * 2, PointsController.instance.PointGot);

        Play.Put<Ant>(game, EnemyType.Ant, -1, 3);
        Play.Put<Bee>(game, EnemyType.Bee, 0, 3);
        Play.Put<Ant>(game, EnemyType.Ant, 1, 3);
        DropsManager.instance.SetKillDropAvailable();
        // Only one message, of type 0, and its text is the shockwave total of the two ants alone.
        // The bee adds no points.
        game.Do("click GameUI TryUseDrops", "wait 0.6"); // the finger still down
        var multiplier = Mathf.RoundToInt(BalanceManager.instance.balanceSettings.shockwavePointMultiplier);
        Assert.Equal(new[] { 0 }, Play.Messages());
        Assert.Equal((2 * 10 * multiplier).ToString(), PointsController.instance.PointsComboPanel.Cast<Transform>()
            .Single(t => t.name.StartsWith("MessageText")).GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(30 + 2 * 10 * multiplier, PointsController.instance.PointGot);
        Assert.Equal(3, EyeIris.instance.lives); // a bee caught by the shockwave costs no life

        Play.Put<Ant>(game, EnemyType.Ant, 1.5f, -3);
        // The finger, still down, moves on from x = 0.5 to 2.25 across the ant at 1.5 and is then
        // lifted. The ant scores 10 at combo 1 because the bee in the shockwave reset the combo.
        for (int i = 1; i <= 7; i++) Play.Finger(from + new Vector2(2.5f + 0.25f * i, 0), true);
        Play.Finger(from + new Vector2(4.25f, 0), false);
        Assert.Equal(30 + 2 * 10 * multiplier + 10 * 1, PointsController.instance.PointGot); // the bee reset the combo
    }
}

public class BestMessageTests
{
    /// <summary>
    /// Every ant is put at (0, y) and then spread by Row. The swipe runs from 0.4 before the first
    /// ant to 0.7 past the last: three ants at -2.1, -1.4 and -0.7 give a stroke to 0.
    /// </summary>
    static void SwipeRow(Game game, int ants, float y = 3)
    {
        Play.Row(y, Enumerable.Range(0, ants).Select(i => (Enemy)Play.Put<Ant>(game, EnemyType.Ant, 0, y)).ToArray());
        game.Swipe(new Vector2(-2.5f, y), new Vector2(-2.1f + 0.7f * ants, y));
        game.Do("wait 1");
    }

    static void TapAnt(Game game) => game.Tap(Play.Put<Ant>(game, EnemyType.Ant, 1, 3).transform.position);

    [Fact]
    public void FirstRoundShowsNoBestScoreOrWave()
    {
        using var game = new Game();
        Play.Round(game);
        SwipeRow(game, 3);
        game.Do("click GameUI PushNextWave", "click GameUI PushNextWave", "click GameUI PushNextWave");
        // A three-ant combo gives 10 + 20 + 30 = 60. The first round on a fresh folder has no kept
        // best, so it shows no best messages at all.
        Assert.Equal(60, PointsController.instance.PointGot);
        Assert.Equal(4, WaveController.instance.GetMaxWave());
        Assert.Empty(Play.Messages());
    }

    [Fact]
    public void BestScoreShowsOncePerRoundWhenItIsBeaten()
    {
        using var game = new Game();
        Play.Round(game);
        TapAnt(game);
        Play.LoseAndRestart(game); // best score 10
        Play.Round(game);
        TapAnt(game);
        // 10 only ties the kept best and shows nothing. The message comes at 20 and does not come
        // again at 30.
        Assert.Equal(0, Play.Shown(3));
        TapAnt(game);
        Assert.Equal(1, Play.Shown(3));
        TapAnt(game);
        Assert.Equal(1, Play.Shown(3));
    }

    [Fact]
    public void BestWaveShowsOncePerRoundAtTheFirstWaveBeyondIt()
    {
        using var game = new Game();
        Play.Round(game);
        TapAnt(game);
        game.Do("click GameUI PushNextWave", "click GameUI PushNextWave");
        Play.LoseAndRestart(game); // best score 10, best wave 3
        Play.Round(game);
        // Two pushes reach wave 3, which only ties the kept best wave; the message comes at wave
        // 4, and once only.
        game.Do("click GameUI PushNextWave", "click GameUI PushNextWave");
        Assert.Equal(0, Play.Shown(2));
        game.Do("click GameUI PushNextWave");
        Assert.Equal(4, WaveController.instance.GetMaxWave());
        Assert.Equal(1, Play.Shown(2));
        game.Do("click GameUI PushNextWave");
        Assert.Equal(1, Play.Shown(2));
    }

    [Fact]
    public void BestComboShowsWhenTheKeptBestIsBeaten()
    {
        using var game = new Game();
        Play.Round(game);
        SwipeRow(game, 4);
        Play.LoseAndRestart(game); // best combo 4
        Play.Round(game);
        // Four in a row ties the kept best combo and shows nothing; five beats it.
        SwipeRow(game, 4, 3);
        Assert.Equal(0, Play.Shown(1));
        SwipeRow(game, 5, -3);
        Assert.Equal(1, Play.Shown(1));
    }
}

public class KillerTimeTests
{
    static Centipide[] Centipede(Game game) => Play.Generate<Centipide>(game, Play.Wave((EnemyType.Centipede, 7)));

    static void SwipeRow(Game game, float y, params Enemy[] bugs)
    {
        Play.Row(y, bugs);
        game.Swipe(new Vector2(-2.5f, y), new Vector2(-2.1f + 0.7f * bugs.Length, y));
    }

    static Game Round()
    {
        var game = new Game();
        Play.Round(game);
        return game;
    }

    [Fact]
    public void LeaderFirstAndGapsUnderFiveCompleteTheGroupAndStartKillerTime()
    {
        using var game = Round();
        var c = Centipede(game);
        // Segments 1 to 3 are moved to another row, so the swipe kills 0, 4, 5 and 6. The largest
        // gap in ordinals is 4, under five, so the group still counts as complete.
        Play.Row(-3, c[1], c[2], c[3]);
        int waves = WaveController.instance.GetMaxWave();
        SwipeRow(game, 3, c[0], c[4], c[5], c[6]);
        Assert.Equal(1, Play.Shown(4));
        Assert.Equal(waves + BonusManager.instance.NumberOfWavesToSpawn, WaveController.instance.GetMaxWave());
    }

    [Fact]
    public void LeaderMustBeKilledFirstInTheSameSwipe()
    {
        using var game = Round();
        var c = Centipede(game);
        // The leader dies alone in its own swipe, and the remaining segments in a second swipe, so
        // the group never completes in one swipe.
        SwipeRow(game, 3, c[0]);
        SwipeRow(game, -3, c.Skip(1).ToArray());
        Assert.Equal(0, Play.Shown(4));
    }

    [Fact]
    public void GapOfFiveOrdinalsResetsTheSequence()
    {
        using var game = Round();
        var c = Centipede(game);
        // With segments 1 to 4 moved away, the swipe kills 0, 5 and 6. The gap of 5 between 0 and
        // 5 resets the sequence.
        Play.Row(-3, c[1], c[2], c[3], c[4]);
        SwipeRow(game, 3, c[0], c[5], c[6]);
        Assert.Equal(0, Play.Shown(4));
    }
}

public class ClampTests
{
    static List<float> Samples(Func<float> value, float seconds)
    {
        var samples = new List<float>();
        // Runs seconds × 60 frames and records the value after each one: 6 seconds give 360
        // samples.
        for (int i = 0; i < seconds * 60; i++) { Engine.Frame(); samples.Add(value()); }
        return samples;
    }

    [Fact]
    public void SpotlightScaleStaysWithinItsLimitsWhileItShrinks()
    {
        using var game = new Game();
        var spot = SpotlightController.instance;
        spot.scaleDownInFrame = -0.05f; // shrinks to the minimum in a few seconds
        game.Do("alert Yes");
        game.Tap(UnityEngine.Object.FindObjectOfType<MenuSpider>().transform.position);
        game.Do("wait 1", "click MainMenu CloseTutorial");
        var scales = Samples(() => spot.transform.localScale.x, 6);
        Assert.Equal(GameState.InLevel, GameplayController.instance.gameState);
        // Every sample stays between the limits. The largest sample is the maximum and the last
        // one has reached the minimum.
        Assert.All(scales, s => Assert.InRange(s, spot.spotlightMinimumScale, spot.spotlightMaximumScale));
        Assert.Equal(spot.spotlightMaximumScale, scales.Max(), 3);
        Assert.Equal(spot.spotlightMinimumScale, scales.Last(), 3);

        // an animation to a proportion of the limits ends there, and the shrinking goes on from it
        spot.scaleDownInFrame = -0.001f;
        // Animating to 0.5 targets the midpoint of the limits. The last sample may lie up to 0.1
        // below it, because the slow shrinking goes on once the animation ends.
        spot.AnimateSpotlight(0.5f);
        float middle = (spot.spotlightMinimumScale + spot.spotlightMaximumScale) / 2;
        Assert.InRange(Samples(() => spot.transform.localScale.x, spot.scaleAnimTime + 0.5f).Last(), middle - 0.1f, middle);
    }

    [Fact]
    public void CameraAngleStaysWithinItsLimitsAndZoomsOutOnTheKillDrop()
    {
        using var game = new Game();
        var cam = CameraController.instance;
        cam.changePerFrame = -0.2f; // zooms in to the minimum in a few seconds
        game.StartRound();
        var angles = Samples(() => Camera.main.fieldOfView, 2);
        // After 2 s of zooming in, the angle rests at the minimum.
        Assert.Equal(cam.cameraMinimumAngle, angles.Last(), 3);
        DropsManager.instance.SetKillDropAvailable();
        game.Do("click GameUI TryUseDrops");
        var zoom = Samples(() => Camera.main.fieldOfView, 1);
        // Within a second of using the drop the angle reaches the maximum, and no sample in either
        // run leaves the limits.
        Assert.Equal(cam.cameraMaximumAngle, zoom.Max(), 3);
        Assert.All(angles.Concat(zoom), a => Assert.InRange(a, cam.cameraMinimumAngle, cam.cameraMaximumAngle));
    }
}

public class ShopTests
{
    [Fact]
    public void PurchaseWithoutEnoughCoinsIsRefused()
    {
        using var game = new Game();
        var player = GameplayController.instance.playerStatus;
        game.Do("alert Yes", "click MainMenu OpenShop", "wait 0.3");
        player.numberOfCoins = 49; // the reptile eye costs 50
        game.Do("click Shop/Panels/0/0/1 UseOrBuy");
        // The confirmation window opens even without enough coins; confirming then leaves the
        // coins, the items and the current eye unchanged, and closes the window.
        Assert.True(ShopUI.instance.confirmationWindowGO.activeSelf);
        game.Do("click Shop ConfirmBuy");
        Assert.Equal(49, player.numberOfCoins);
        Assert.Equal(new[] { 1, 101, 200 }, player.unlockedItems);
        Assert.Equal(1, player.currentEyeItemId);
        Assert.False(ShopUI.instance.confirmationWindowGO.activeSelf);

        // One more coin makes exactly 50, so the same purchase now succeeds and leaves 0 coins.
        GameplayController.instance.AddCoins(1);
        game.Do("click Shop/Panels/0/0/1 UseOrBuy", "click Shop ConfirmBuy");
        Assert.Equal(0, player.numberOfCoins);
        Assert.Equal(2, player.currentEyeItemId);
    }
}

public class SaveTests
{
    /// <summary>
    /// The coin count replaces {0} with string.Replace, because string.Format would throw on the
    /// JSON's other braces.
    /// </summary>
    const string Json = "{\"numberOfCoins\":{0},\"unlockedItems\":[1,2,101,200,201],\"currentEyeItemId\":2,\"currentSkinItemId\":101,\"currentWeaponItemId\":201}";

    static void AssertLoaded(Game game, int coins)
    {
        // Starts a new session on the same folder, so that everything checked here comes from the
        // files loaded at start.
        game.Start();
        var player = GameplayController.instance.playerStatus;
        Assert.Equal(coins, player.numberOfCoins);
        Assert.Equal(new[] { 1, 2, 101, 200, 201 }, player.unlockedItems);
        Assert.Equal(2, player.currentEyeItemId);
        Assert.Equal(201, player.currentWeaponItemId);
        Assert.Contains("Menu/Coins: " + coins, game.Screen());
    }

    [Fact]
    public void BinarySaveIsReadBeforeTheOlderJsonFile()
    {
        using var game = new Game();
        game.Do("alert Yes", "quit");
        // Writes the save as a length-prefixed string holding the base64 of the UTF-8 JSON, which
        // is the same layout that the coins test reads.
        using (var writer = new BinaryWriter(File.Open(Path.Combine(game.DataPath, "binaryData.bin"), FileMode.Create)))
            writer.Write(Convert.ToBase64String(Encoding.UTF8.GetBytes(Json.Replace("{0}", "77"))));
        // The JSON file gets a different coin count, so that 77 can only have come from the binary
        // save.
        File.WriteAllText(Path.Combine(game.DataPath, "data.json"), Json.Replace("{0}", "5"));
        AssertLoaded(game, 77);
    }

    [Fact]
    public void OlderJsonFileIsReadWhenThereIsNoBinarySave()
    {
        using var game = new Game();
        game.Do("alert Yes", "quit");
        // With the binary save gone, only the JSON file is left to load from.
        File.Delete(Path.Combine(game.DataPath, "binaryData.bin"));
        File.WriteAllText(Path.Combine(game.DataPath, "data.json"), Json.Replace("{0}", "33"));
        AssertLoaded(game, 33);
    }
}
