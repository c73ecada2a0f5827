/*
 * Moves a chain of centipede segments on an inward spiral around the world origin. The leader,
 * which has no live AntToFollow, advances its own angle and shrinks its radius each frame. Every
 * follower steers straight at the segment ahead and copies that segment's radius and direction,
 * and it takes its angle from its own position. If the segment ahead is deactivated, the follower
 * is already set up to carry on the spiral from where it stands.
 */
using UnityEngine;

public class Centipide : Ant
{
    public float Radius = 5;
    public float RadiusDecrease = 0.005f;
    public float WalkAnimDelay;

    [HideInInspector]
    public bool _circualMoveClockwise;
    [HideInInspector]
    public float _circularMoveAngle;

    public override EnemyType enemyType
    {
        get
        {
            return EnemyType.Centipide;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (IsLeader)
        {
            _circualMoveClockwise = Random.Range(0, 2) == 1;
            _animator.SetTrigger("Walk");
        }

        // Starting radius and angle come from the spawn position, so the spiral begins exactly
        // where the segment appears.
        Radius = DistanceToEye();
        _circularMoveAngle = MathHelper.AngleOnCircle(Vector2.zero, transform.position);
    }

    protected override void OnUpdate()
    {
        // A segment that was deactivated, for example after being returned to a pool, counts as
        // gone, so the follower becomes a leader.
        if (AntToFollow == null || !AntToFollow.gameObject.activeInHierarchy)
        {
            // The radius shrinks by a fixed amount on each Update call, which pulls the circle
            // target inward to form the spiral.
            Radius -= RadiusDecrease;
            Vector3 circlePoint = MoveInCircle(Vector3.zero, Radius, _circualMoveClockwise);
            Vector3 direction = MathHelper.DirectionTo(transform.position, circlePoint);
            transform.position += direction * Velocity * VelocityNormalizeRate * Time.deltaTime;
            transform.rotation = MathHelper.LookAt2D(transform.position, circlePoint);
            // Clearing the reference makes the null check above take this branch directly on later
            // frames.
            AntToFollow = null;
        }
        else
        {
            Radius = (AntToFollow as Centipide).Radius;
            // The angle is recomputed here rather than copied, so that losing the leader continues
            // the spiral from this segment's own position.
            _circularMoveAngle = MathHelper.AngleOnCircle(Vector3.zero, transform.position);
            _circualMoveClockwise = (AntToFollow as Centipide)._circualMoveClockwise;

            Vector3 direction = MathHelper.DirectionTo(transform.position, AntToFollow.transform.position);
            transform.position += direction * Velocity * VelocityNormalizeRate * Time.deltaTime;
            transform.rotation = MathHelper.LookAt2D(transform.position, transform.position + direction);
        }
    }

    protected override void OnCreateGroupChild()
    {
        // The walk animation start is staggered by position in the group, so with WalkAnimDelay
        // 0.1 the third segment, with GroupOrdinal 3, starts walking after 0.3 seconds.
        Invoke("SetWalk", GroupOrdinal * WalkAnimDelay);
    }
    public void SetWalk()
    {
        _animator.SetTrigger("Walk");
    }

    private Vector3 MoveInCircle(Vector3 circleCenter, float radius, bool clockwise = true)
    {
        // The angle grows by the frame's travel distance divided by half the radius, so the target
        // runs ahead of the body. For example, 0.1 units on a radius of 4 gives an extra 0.05 rad,
        // turned negative for counterclockwise.
        _circularMoveAngle += Velocity * VelocityNormalizeRate * Time.deltaTime * (clockwise ? 1 : -1) / (radius / 2);

        float x = Mathf.Cos(_circularMoveAngle) * radius + circleCenter.x;
        float y = Mathf.Sin(_circularMoveAngle) * radius + circleCenter.y;

        return new Vector3(x, y, 0);
    }
}
