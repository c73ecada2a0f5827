/*
 * Moves a spider toward the eye in discrete steps. The spider stays still for a random AwakeTime,
 * then alternates between moving to a step target and waiting a random WaitTime. The walk animator
 * flag is switched on while stepping and off during a pause.
 */
using UnityEngine;

public class Spider : Enemy
{
    public override EnemyType enemyType
    {
        get
        {
            return EnemyType.Spider;
        }
    }

    public RangeFloat AwakeTime;
    public RangeFloat SpiderStepLength;
    public RangeFloat SpiderStepAngle;
    public RangeFloat WaitTime;

    private Vector3 _stepTarget;
    private bool _hasStepTarget;
    private float _selectedWaitTime;
    private float _actualWaitTime;
    private bool _canMove;

    protected override void OnStart()
    {
        // The wake-up timer is scheduled only when the object is active, because otherwise the
        // spider never gets _canMove and stays in place.
        if (gameObject.activeInHierarchy)
        {
            this.Invoke(() =>
            {
                _canMove = true;
            }, AwakeTime.RandomValue());
        }

    }
    protected override void OnReturnToPool()
    {
        // Resetting the step and move flags makes a pooled spider start idle and wait for a fresh
        // awake delay when it is reused.
        _animator.SetBool("walk", false);
        _hasStepTarget = false;
        _canMove = false;
    }

    protected override void OnUpdate()
    {
        if (_canMove)
        {
            SpiderMove();
            transform.rotation = MathHelper.LookAt2D(transform.position, _eyeTransform.position);
        }
        // The distance check toward EyeMovement runs every frame, even while the spider is still
        // asleep.
        EyeMovement.instance.CheckDistance(transform.position);
    }

    private void SpiderMove()
    {
        if (_hasStepTarget)
        {
            // The 0.001 tolerance detects arrival, since MoveTowards lands exactly on the target
            // once it is within one frame's travel.
            if (Vector3.Distance(transform.position, _stepTarget) < 0.001f)
            {
                _hasStepTarget = false;
                _actualWaitTime = 0;
                _selectedWaitTime = WaitTime.RandomValue();

                // A zero wait keeps the walk animation running, so the next step follows on
                // without a visible stop.
                if (_selectedWaitTime > 0)
                {
                    _animator.SetBool("walk", false);
                }
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, _stepTarget, Velocity * VelocityNormalizeRate * Time.deltaTime);
            }
        }
        else if (_actualWaitTime < _selectedWaitTime)
        {
            _actualWaitTime += Time.deltaTime;
        }
        else
        {
            // When the eye is closer than the shortest possible step, the spider targets the eye
            // itself instead of overshooting it.
            if (DistanceToEye() < SpiderStepLength.Min)
            {
                _stepTarget = _eyeTransform.position;
            }
            else
            {
                Vector3 baseDirection = MathHelper.DirectionTo(transform.position, _eyeTransform.position);
                // Each step has a random length along the direction to the eye, rotated by a
                // random angle, which gives a zigzag approach.
                _stepTarget = transform.position + SpiderStepLength.RandomValue() * MathHelper.RotateDirectionByAngle(baseDirection, SpiderStepAngle.RandomValue());
            }

            _hasStepTarget = true;
            _animator.SetBool("walk", true);
        }
    }
}
