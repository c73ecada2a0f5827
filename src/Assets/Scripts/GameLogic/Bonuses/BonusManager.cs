/*
 * Detects a chain kill of one centipede group within a single swipe and turns it into a bonus
 * phase. Kills arrive through OnEnemyKilled between OnSwipeBegin and OnSwipeEnd. Killing a group's
 * leader starts tracking that group, and reaching the group's last ordinal in jumps of at most
 * four calls StartKillerTime. That spawns extra waves at once. After a delay it sets
 * IsInKillerTime and runs slow motion for a fixed time, then clears the flag.
 */
using UnityEngine;

public class BonusManager : MonoBehaviour
{
    public static BonusManager instance;

    /// <summary>
    /// True only during the slow-motion stage, from StartKillerTimeStage2 until EndKillerTime, and
    /// other scripts can read it.
    /// </summary>
    [HideInInspector]
    public bool IsInKillerTime = false;
    private bool _swipeInProgress = false;
    private bool _killerTimeInProgress = false;
    /// <summary>
    /// Tracking state for the chain; -1 in all three fields means no group is being tracked.
    /// </summary>
    private int _killerTimeGroupId = -1;
    private int _killerTimeGroupQuantity = -1;
    private int _killerTimeLastKilledId = -1;
    public int NumberOfWavesToSpawn = 4;
    public float KillerTimeDelay = 6;
    public float KillerTimeTime = 3;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    public void OnSwipeBegin()
    {
        _swipeInProgress = true;
    }

    public void OnEnemyKilled(Enemy enemy, KillMethod killMethod)
    {
        KillerTimeOnEnemyKilled(enemy, killMethod);
    }

    public void OnSwipeEnd()
    {
        _swipeInProgress = false;
        ResetKillerTime();
    }

    private void KillerTimeOnEnemyKilled(Enemy enemy, KillMethod killMethod)
    {
        if (!_swipeInProgress || !(enemy is Centipide))
            return;
        var centipide = enemy as Centipide;
        if (!_killerTimeInProgress)
        {
            if (centipide.IsLeader)
            {
                _killerTimeInProgress = true;
                _killerTimeGroupId = centipide.GroupId;
                _killerTimeGroupQuantity = centipide.GroupQuantity;
                _killerTimeLastKilledId = 0;
            }
        }
        else if (centipide.GroupId == _killerTimeGroupId)
        {
            // A kill more than four ordinals past the furthest one reached breaks the chain. For
            // example, with last at 2, ordinal 6 advances the chain but 7 resets it. Lower
            // ordinals are accepted and do not move the chain back.
            if (centipide.GroupOrdinal < _killerTimeLastKilledId + 5)
            {
                if (centipide.GroupOrdinal > _killerTimeLastKilledId)
                {
                    _killerTimeLastKilledId = centipide.GroupOrdinal;
                }
                // Ordinals are zero-based, so for a group of 6, reaching ordinal 5 completes the
                // chain.
                if (_killerTimeLastKilledId + 1 == _killerTimeGroupQuantity)
                {
                    StartKillerTime();
                }
            }
            else
            {
                ResetKillerTime();
            }
        }
    }

    public void StartKillerTime()
    {
        ResetKillerTime();
        LightManager.instance.KillerTimeAnimation();
        var killerTimePoints = GameObject.Instantiate(PointsController.instance.ShockwavePointsTextPrefab, PointsController.instance.PointsComboPanel);
        killerTimePoints.GetComponent<Animator>().SetInteger("MessageType", 4);
        for (int i = 0; i < NumberOfWavesToSpawn; i++)
        {
            WaveController.instance.NextWave();
        }

        // The waves spawn immediately, but slow motion begins only after KillerTimeDelay seconds.
        Invoker.InvokeDelayed(StartKillerTimeStage2, KillerTimeDelay);
    }

    private void StartKillerTimeStage2()
    {
        IsInKillerTime = true;
        TimeManager.instance.SlowMotionForTime(KillerTimeTime);
        Invoker.InvokeDelayed(EndKillerTime, KillerTimeTime);
    }

    private void EndKillerTime()
    {
        IsInKillerTime = false;
    }

    private void ResetKillerTime()
    {
        _killerTimeInProgress = false;
        _killerTimeGroupId = -1;
        _killerTimeGroupQuantity = -1;
        _killerTimeLastKilledId = -1;
    }
}
