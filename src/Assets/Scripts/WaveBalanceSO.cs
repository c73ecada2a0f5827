/*
 * Balance numbers stored as an asset with no logic of its own; the inspector headers group the
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

// Wave balance: WaveController's generated waves (after its startWaves), the spawn and the rewards.
public class WaveBalanceSO : ScriptableObject
{
    [Header("Waves")]
    public float waveDelayTime = 10;
    public int stagesPerWave = 2;
    /// <summary>
    /// One percentage per stage; the defaults 60 and 40 sum to 100, one for each of the two default
    /// stages.
    /// </summary>
    public List<float> stagePercentage = new List<float> { 60, 40 };
    /// <summary>
    /// Two defaults again, 70 and 30, which also sum to 100.
    /// </summary>
    public List<float> spidersPercentage = new List<float> { 70, 30 };
    /// <summary>
    /// Defaults to a straight line from (0,0) to (1,1).
    /// </summary>
    public AnimationCurve bugIncrement = AnimationCurve.Linear(0, 0, 1, 1);
    public float bugIncrementMultiplier = 60;

    [Header("Overlap")]
    public float overlapStartTime = 5;
    public float minimumOverlapStartTime = 2;
    public float numberOfWavesToResetOverlap = 10;

    [Header("Ants")]
    public int antCountInFirstWave = 3;
    public float antIncrementPerWave = 0.3f;

    [Header("Centipedes")]
    public int centipedeStartWave = 5;
    public int centipedeCountInStartWave = 6;
    public float centipedeIncrementPerWave = 0.2f;
    public RangeFloat nextCentipedeInWaveInterval = new RangeFloat(5, 8);

    [Header("Bees")]
    public RangeFloat nextBeeInWaveInterval = new RangeFloat(3, 6);

    [Header("Fireflies")]
    public int fireflyStartWave = 3;
    public RangeFloat nextFireflyInWaveInterval = new RangeFloat(4, 7);
    public int fireflyCoinReward = 5;

    [Header("Points")]
    public float shockwavePointMultiplier = 2;

    [Header("Spawn")]
    public SpawnAngleType spawnAngleType = SpawnAngleType.Medium;
    /// <summary>
    /// Angles for spawnAngleType's Small, Medium and Large, so the default Medium pairs with 40.
    /// </summary>
    public int smallAngle = 20;
    public int mediumAngle = 40;
    public int largeAngle = 60;

    [Header("Bug scale")]
    public float bugScaleVariation = 0.05f;
    public float spiderPrefabScale = 1;
    public float antPrefabScale = 1;
    public float beePrefabScale = 1;
    public float fireflyPrefabScale = 1;
}
