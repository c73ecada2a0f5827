/*
 * Moves ants toward the eye in columns. A leader picks a random sideways offset and a new group id
 * at start, then spawns its pooled followers in a line behind it, each one chained to the ant in
 * front. A follower heads straight at the ant it follows; a leader, or a follower whose ant ahead
 * has been deactivated, weaves toward the eye along a sine curve. Returning an ant to the pool
 * clears its leader flag and links, so a reused instance acts as a follower unless IsLeader is set
 * again.
 */
using UnityEngine;

public class Ant : Enemy
{
    [HideInInspector]
    public Ant AntToFollow;
    public RangeInt AntsInGroup;
    public RangeFloat OffsetFromPath;
    public float DistanceBetweenAnts;
    [HideInInspector]
    public float SelectedOffsetFromPath;
    public float Frequency;

    [HideInInspector]
    public int GroupQuantity;
    [HideInInspector]
    public int GroupId;
    [HideInInspector]
    public int GroupOrdinal;

    private Enemy _antPrefab;

    [HideInInspector]
    public bool IsLeader = true;

    public override EnemyType enemyType
    {
        get
        {
            return EnemyType.Ant;
        }
    }
    protected override void OnStart()
    {
        if (IsLeader)
        {
            SelectedOffsetFromPath = OffsetFromPath.RandomValue();
            GroupId = GetGroupId();
            GroupOrdinal = 0;
            CreateGroup();
        }
    }
    protected override void OnReturnToPool()
    {
        IsLeader = false;
        AntToFollow = null;
        GroupQuantity = 0;

    }

    protected override void OnUpdate()
    {
        MoveOnArc();
    }
    protected virtual void OnCreateGroupChild()
    {
    }

    private void MoveOnArc()
    {
        Vector3 direction;
        if (AntToFollow == null || !AntToFollow.gameObject.activeInHierarchy)
        {
            // The sine of Time.time scales a sideways component, so the heading swings from side
            // to side; clearing AntToFollow makes the switch to this mode permanent.
            direction = (DirectionToEye() + MathHelper.PerpendicularVector2D(DirectionToEye(), true) * SelectedOffsetFromPath * Mathf.Sin(Time.time * Frequency)).normalized;
            AntToFollow = null;
        }
        else
        {
            direction = MathHelper.DirectionTo(transform.position, AntToFollow.transform.position);
        }
        // Speed is Velocity * 0.05 units per second. Example: Velocity 20 moves 1 unit per second.
        transform.position += direction * Velocity * VelocityNormalizeRate * Time.deltaTime;
        transform.rotation = MathHelper.LookAt2D(transform.position, transform.position + direction);
    }

    public int SetGroupQuantity(int quantity, Enemy antPrefab)
    {
        // A request above AntsInGroup.Max is replaced by a random size. Example: requesting 3
        // gives 3 and returns 2 followers. This must run before the leader's OnStart, because
        // CreateGroup spawns from _antPrefab.
        GroupQuantity = quantity > AntsInGroup.Max ? AntsInGroup.RandomValue() : quantity;
        _antPrefab = antPrefab;

        return GroupQuantity - 1;
    }

    public int CreateGroup()
    {
        int newGroupQuanity = GroupQuantity - 1;
        Vector3 baseDirection = DirectionToEye() * -1;
        Ant lastChild = this;

        for (int i = 0; i < newGroupQuanity; i++)
        {
            // Followers are placed away from the eye at (i+1) * DistanceBetweenAnts. Example: with
            // 0.5, they sit at 0.5, 1.0 and 1.5 behind the leader.
            Ant child = _antPrefab.GetPooledInstance<Ant>(transform.position + baseDirection * (i + 1) * DistanceBetweenAnts, EnemiesGenerator.instance.bugContainer);
            // Set before EnemyStart so the child's OnStart does not spawn a group of its own.
            child.IsLeader = false;
            child.SelectedOffsetFromPath = SelectedOffsetFromPath;
            child.AntToFollow = lastChild;
            child.GroupId = GroupId;
            child.GroupOrdinal = i + 1;
            child.OnCreateGroupChild();

            child.EnemyStart();
            lastChild = child;
        }

        return newGroupQuanity;
    }

    protected int GetGroupId()
    {
        // Static counter shared by every ant; the first id handed out is 1.
        return _lastGroupId += 1;
    }
    private static int _lastGroupId = 0;
}
