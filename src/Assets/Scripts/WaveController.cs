/*
 * Runs the enemy waves on a timer and starts a new wave every waveDelayTime seconds while the
 * waves are running. The first waves come from the authored startWaves list. Later waves are built
 * from the balance settings as a list of stages, each giving an enemy type, a count and a delay.
 * Each new wave is handed to EnemiesGenerator and then broadcast as WaveStart with its zero-based
 * number. The Wave and Stage classes are the serializable data that both paths produce.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveController : MonoBehaviour {

    public static WaveController instance;
    
    public List<Vector2> SpawnPoints;

    public List<Wave> startWaves;
    private int _currentWaveNumberOfEnemies;
    private int _currentWaveEnemiesKilled;

    private WaveBalanceSO balance;

    /// <summary>
    /// A value of -1 means no wave has run yet, so the first NextWave makes it 0.
    /// </summary>
    private int _currentWaveNumber = -1;
    private int _maxWaveNumber = -1;

    /// <summary>
    /// When set, StartGame does not start the waves, and something else must call StartWaves or
    /// NextWave.
    /// </summary>
    public bool manualWaves;

    /// <summary>
    /// The next wave number set for each special enemy. -1 means none is set yet.
    /// </summary>
    private int centipedeWaveNumber = -1;
    private int beeWaveNumber = -1;
    private int fireflyWaveNumber = -1;
    public bool wavesAreRunning;
    public float timer;
    
    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(this);
    }

    public void ResetSettings()
    {
        CancelInvoke("NextWave");
        _currentWaveNumber = -1;
        _maxWaveNumber = -1;
        timer = 0f;
    }

    // Use this for initialization
    void Start () {
        balance = BalanceManager.instance.balanceSettings;

        if (!manualWaves)
        {
            Messenger.AddListener("StartGame", StartGame);
        }

        ResetSettings();
    }

    void Update()
    {
        if (wavesAreRunning)
        {
            timer += Time.deltaTime;
            // Running NextWave first means the wave is already started when the timer resets.
            if (timer >= balance.waveDelayTime)
            {
                NextWave();
                timer = 0f;
            }
        }
    }

    public void StopWaves()
    {
        wavesAreRunning = false;
    }
    public void StartWaves()
    {
        wavesAreRunning = true;
        // Setting the timer past the delay starts the first wave on the next Update instead of
        // after a full delay.
        timer = balance.waveDelayTime + 1;
    }
    

    protected void StartGame()
    {
        StartWaves();
    }

    public int GetMaxWave()
    {
        // Converts the zero-based wave index to a 1-based count. It returns 0 before any wave has
        // run.
        return _maxWaveNumber + 1;
    }

    public void NextWave()
    {
        EyeMovement.instance.ResetClosestBugDistance();

        // The closest-bug reset has already run. A game over only stops the wave count from
        // advancing; Update keeps calling this.
        if (GameplayController.instance.gameState == GameState.GameOver)
            return;
     
        _currentWaveNumber++;
        _maxWaveNumber = _currentWaveNumber;
        
        // Players see 1-based wave numbers.
        GameUI.instance.AnimateWaveText("Wave " + (_currentWaveNumber + 1).ToString());
        
        Wave wave;
        if (_currentWaveNumber < startWaves.Count)
        {
            wave = startWaves[_currentWaveNumber];
        }
        else
        {
            wave = GenerateNextWaveTemplate();
        }

        _currentWaveNumberOfEnemies = wave.GetNumberOfEnemies();
        _currentWaveEnemiesKilled = 0;

        EnemiesGenerator.instance.GenerateEnemies(wave);

        SoundManager.instance.PlayOnWaveRandomSfx();
        
        // Listeners get the zero-based number. PointsController compares it with the stored best
        // wave.
        Messenger.Broadcast("WaveStart", _currentWaveNumber);
    }

    private Wave GenerateNextWaveTemplate()
    {
        var stages = new List<Stage>();

        var bugCountNormalized = 0;
        var stageBugCount = new List<int>();

        // For the first 100 waves, the bugIncrement curve is read at wave/100. After that the
        // curve repeats every 100 waves and is scaled by wave/100. For example, wave 150 uses
        // Evaluate(0.5) * 1.5 * bugIncrementMultiplier.
        if (_currentWaveNumber < 100)
            bugCountNormalized = Mathf.RoundToInt(balance.bugIncrementMultiplier *
                                                  balance.bugIncrement.Evaluate(_currentWaveNumber / 100f));
        else
            bugCountNormalized = Mathf.RoundToInt(balance.bugIncrementMultiplier *
                                                  balance.bugIncrement.Evaluate((_currentWaveNumber % 100) / 100f) *
                                                  (_currentWaveNumber /100f));

        for (int i = 0; i < balance.stagePercentage.Count; i++)
        {
            // Splits the total between stages by percentage. For example, 40 bugs with a 25% share
            // give 10.
            stageBugCount.Add(Mathf.RoundToInt(balance.stagePercentage[i] * bugCountNormalized / 100f));    
        }

        // The Lerp parameter is the wave's position inside each cycle of
        // numberOfWavesToResetOverlap waves, moving from overlapStartTime toward
        // minimumOverlapStartTime.
        float overlapTime = Mathf.Lerp(balance.overlapStartTime, balance.minimumOverlapStartTime,
            ((_currentWaveNumber % balance.numberOfWavesToResetOverlap) / balance.numberOfWavesToResetOverlap));

        // Needs stagePercentage and the generated stageBugCount to have at least stagesPerWave
        // entries. Stage i starts i * overlapTime in, with one stage for each spider kind.
        for (int i = 0; i < balance.stagesPerWave; i++)
        {
            stages.Add(new Stage()
            {
                enemyType = EnemyType.Spider,
                quantity = Mathf.CeilToInt(stageBugCount[i] * balance.spidersPercentage[0] / 100),
                stageDelay = i * overlapTime,
            });
            
            stages.Add(new Stage()
            {
                enemyType = EnemyType.Spider2,
                quantity = Mathf.CeilToInt(stageBugCount[i] * balance.spidersPercentage[1] / 100),
                stageDelay = i * overlapTime,
            });
        }

        //ants
        stages.Add(new Stage()
        {
            enemyType = (UnityEngine.Random.Range(0, 2) == 1) ? EnemyType.Ant1 : EnemyType.Ant2,
            quantity = balance.antCountInFirstWave + Mathf.RoundToInt(_currentWaveNumber * balance.antIncrementPerWave),
            stageDelay = (overlapTime * balance.stagesPerWave) - balance.overlapStartTime/2f,
        });

        // centipide
        if (_currentWaveNumber == balance.centipedeStartWave)
        {
            // centipide
            stages.Add(new Stage()
            {
                enemyType = EnemyType.Centipide,
                quantity = balance.centipedeCountInStartWave,
                stageDelay = UnityEngine.Random.Range(0 ,balance.stagesPerWave * overlapTime)
            });

            // After the first centipede wave, the next one is set a random interval ahead.
            centipedeWaveNumber = _currentWaveNumber + Mathf.RoundToInt(
                UnityEngine.Random.Range(balance.nextCentipedeInWaveInterval.Min,
                    balance.nextCentipedeInWaveInterval.Max));
        }

        // Centipede waves after the first grow with the wave number and set the next one again.
        if (_currentWaveNumber == centipedeWaveNumber)
        {
            // centipide
            stages.Add(new Stage()
            {
                enemyType = EnemyType.Centipide,
                quantity = balance.centipedeCountInStartWave +
                           Mathf.RoundToInt(_currentWaveNumber * balance.centipedeIncrementPerWave),
                stageDelay = UnityEngine.Random.Range(0 ,balance.stagesPerWave * overlapTime)
            });
            
            centipedeWaveNumber = _currentWaveNumber + Mathf.RoundToInt(
                UnityEngine.Random.Range(balance.nextCentipedeInWaveInterval.Min,
                    balance.nextCentipedeInWaveInterval.Max));
        }

        // bee
        if (_currentWaveNumber == beeWaveNumber)
        {
            stages.Add(new Stage()
            {
                enemyType = EnemyType.Bee,
                quantity = 1,
                stageDelay = UnityEngine.Random.Range(0, balance.stagesPerWave * overlapTime)
            });

        }

        // The next bee wave is rolled again on every generated wave.
        beeWaveNumber = _currentWaveNumber + Mathf.RoundToInt(
            UnityEngine.Random.Range(balance.nextBeeInWaveInterval.Min,
                balance.nextBeeInWaveInterval.Max));

        // firefly
        if (_currentWaveNumber >= balance.fireflyStartWave)
        {
            // Fireflies are only set up once the wave number reaches fireflyStartWave.
            if (_currentWaveNumber == fireflyWaveNumber)
            {
                stages.Add(new Stage()
                {
                    enemyType = EnemyType.Firefly,
                    quantity = 1,
                    stageDelay = UnityEngine.Random.Range(0, balance.stagesPerWave * overlapTime)
                });
            }

            fireflyWaveNumber = _currentWaveNumber + Mathf.RoundToInt(
                                    UnityEngine.Random.Range(balance.nextFireflyInWaveInterval.Min,
                                        balance.nextFireflyInWaveInterval.Max));
        }


        return new Wave() {stageEnemies = stages};
    }

    public void EnemyKilled(EnemyType type)
    {
        // Only counts kills in this class. _currentWaveNumberOfEnemies holds the total for
        // comparison.
        _currentWaveEnemiesKilled++;

    }
}

[System.Serializable]
public class Wave
{
    public List<Stage> stageEnemies;

    /// <summary>
    /// Adds up the quantity of every stage. An authored wave and a generated wave count the same
    /// way.
    /// </summary>
    internal int GetNumberOfEnemies()
    {
        int totalEnemies = 0;
        
        for (int i = 0; i < stageEnemies.Count; i++)
        {
            totalEnemies += stageEnemies[i].quantity;
        }

        return totalEnemies;
    }
}

[System.Serializable]
public class Stage
{
    public EnemyType enemyType;
    public int quantity;
    /// <summary>
    /// The offset that NextWave's generated stages set from the stage index and the overlap time.
    /// </summary>
    public float stageDelay;
}
