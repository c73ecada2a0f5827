// Starts the example's scene on a fresh data folder with a seeded Random, and drives it by input lines.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine state and the game's instances are static, so the assembly attribute keeps the tests
/// to one at a time.
/// </summary>
public sealed class Game : IDisposable
{
    /// <summary>
    /// Each Game gets its own folder, so no saved data leaks between tests. Start reuses it to
    /// check what a restart keeps.
    /// </summary>
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "eye-defender-test-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Log = new StringWriter();
    Session session;

    public Game(int seed = 1) => Start(seed);

    /// <summary>Starts the game (again) on the same data folder.</summary>
    public void Start(int seed = 1) => session = new Session(Log, DataPath, seed);

    public void Do(params string[] lines)
    {
        foreach (var line in lines) session.Do(line);
    }

    public string Screen() => Session.Screen();

    /// <summary>From the first start to a round: consent, the menu spider tapped, the tutorial closed.</summary>
    public void StartRound()
    {
        if (PaperPlaneTools.Alert.OpenTitles.Any()) Do("alert Yes");
        Tap(UnityEngine.Object.FindObjectOfType<MenuSpider>().transform.position);
        Do("wait 1", "click MainMenu CloseTutorial", "wait 2");
    }

    public void Tap(Vector2 p) => Do(FormattableString.Invariant($"tap {p.x} {p.y}"));

    public void Swipe(params Vector2[] points) =>
        Do("swipe " + string.Join(" ", points.Select(p => FormattableString.Invariant($"{p.x} {p.y}"))));

    /// <summary>A bug of that kind made by the game's own spawner at the point, with the frames to start it.</summary>
    public T Spawn<T>(EnemyType type, Vector2 at, int quantity = 1) where T : Enemy
    {
        EnemiesGenerator.instance.GenerateEnemiesInSpawnPoint(new Stage { enemyType = type, quantity = quantity }, at);
        // For 3 bugs this waits 0.1 × 3 + 0.05 = 0.35 s.
        Do("wait " + (0.1f * quantity + 0.05f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        return Bugs<T>().Last();
    }

    public static T[] Bugs<T>() where T : Enemy =>
        EnemiesGenerator.instance.bugContainer.GetComponentsInChildren<T>();

    public void Dispose()
    {
        // Exceptions are copied before Reset clears them. The assert comes last, so a failing test
        // still deletes its folder.
        var thrown = Engine.Exceptions.ToList();
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Assert.Empty(thrown); // a script that threw, as Unity's console would show
    }
}
