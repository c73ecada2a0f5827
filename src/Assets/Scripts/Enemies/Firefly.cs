/*
 * Flies toward the eye along a sine-weaving path whose heading is fixed once at start. Killing it
 * grants coins instead of reporting to WaveController or PointsController.
 */
using UnityEngine;

public class Firefly : Enemy
{

    private Vector3 MoveDestination;
    public float Amplitude;
    public float Frequency;

    public override EnemyType enemyType
    {
        get
        {
            return EnemyType.Firefly;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The heading is computed once here, so later movement of the eye does not change it; the
        // vector's length sets how much the sideways term bends the path before normalizing.
        MoveDestination = DirectionToEye() * DistanceToEye() * 3;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        SinusiodMoveUpdate();
    }



    /// <summary>
    /// Does not call the base method, so the kill is not counted by the wave or scoring
    /// controllers.
    /// </summary>
    public override void Die(KillMethod killMethod)
    {
        SoundManager.instance.PlayOnFireflyKillSfx();
        GameplayController.instance.AddCoins(BalanceManager.instance.balanceSettings.fireflyCoinReward);
        ReturnToPool();
    }

    private void SinusiodMoveUpdate()
    {
        Vector3 direction = (MoveDestination + MathHelper.PerpendicularVector2D(MoveDestination, true) * Amplitude * Mathf.Sin(Time.time * Frequency)).normalized;
        transform.position += direction * Velocity * VelocityNormalizeRate * Time.deltaTime;
        transform.rotation = MathHelper.LookAt2D(transform.position, transform.position + direction);
    }
}
