/*
 * Base class for pooled enemies. Awake caches the eye iris transform, the first child and the
 * animator. EnemyStart resets the state flags, re-enables the collider and calls the OnStart hook,
 * and Update runs OnUpdate each frame while play is on and the enemy is not stunned. There are
 * three kill paths: a tap, contact with a "Wall" trail, and a drop hit that pushes the enemy away
 * before it dies. Each one reports to WaveController and PointsController, plays a sound for the
 * enemy type and returns the enemy to the pool.
 */
using UnityEngine;

public abstract class Enemy : PooledObject
{
    public abstract EnemyType enemyType { get; }

    public PooledObject TapKillParticle;
    public PooledObject SwipeKillParticle;

    public int Points;
    public float Velocity;
    /// <summary>
    /// Scales Velocity into units per second. Example: Velocity 20 gives 1 unit per second.
    /// </summary>
    protected const float VelocityNormalizeRate = 0.05f;

    [HideInInspector]
    public bool IsOnEye;
    public bool IsStunned;
    public bool IsInShockwave;

    protected Transform _eyeTransform;
    protected Transform _spriteChild;
    protected Animator _animator;

    void Awake()
    {
        _eyeTransform = FindObjectOfType<EyeIris>().transform;
        _spriteChild = transform.GetChild(0);
        _animator = GetComponentInChildren<Animator>();
    }

    public void EnemyStart()
    {
        IsOnEye = false;
        IsStunned = false;
        IsInShockwave = false;

        Collider2D col = GetComponent<Collider2D>();
        // KillDropHit disables the collider, so a reused pooled instance needs it enabled again to
        // be hit.
        col.enabled = true;
        OnStart();
    }

    private void Update()
    {
        if (GameplayController.instance.isPlaying && !IsStunned)
        {
            EyeMovement.instance.CheckDistance(transform.position);
            OnUpdate();
        }

        if (IsInShockwave)
        {
            // A negative max distance makes MoveTowards move away from the eye, at ten times the
            // normal speed. This runs even while stunned or when play is off.
            transform.position = Vector3.MoveTowards(transform.position, _eyeTransform.position, -10 * Velocity * VelocityNormalizeRate * Time.deltaTime);
        }
    }

    protected virtual void OnStart() { }
    protected virtual void OnUpdate() { }


    public void KillDropHit(float delayTime)
    {
        Collider2D col = GetComponent<Collider2D>();
        col.enabled = false;
        // The push starts halfway through the delay and death comes at the full delay. Example: a
        // delay of 1 pushes at 0.5 s and kills at 1 s. The collider is already off, so triggers
        // cannot kill the enemy again in between.
        Invoke("PutInShockWave", delayTime / 2);
        SpawnSplashParticle(DirectionToEye() * -1);
        Invoke("DieByWave", delayTime);
    }

    private void PutInShockWave()
    {
        IsInShockwave = true;
    }

    public void TapDie()
    {
        SpawnTapParticle();
        Die(KillMethod.Tap);
    }

    /// <summary>
    /// Virtual so a subclass can replace the reporting; Firefly overrides it.
    /// </summary>
    public virtual void Die(KillMethod killMethod)
    {
        WaveController.instance.EnemyKilled(enemyType);
        PointsController.instance.OnEnemyKilled(this, killMethod);
        PlayDieSound();
        ReturnToPool();
    }

    private void DieByWave()
    {
        WaveController.instance.EnemyKilled(enemyType);
        PointsController.instance.OnEnemyKilled(this, KillMethod.Shockwave);
        PlayDieSound();
        ReturnToPool();
    }


    private void PlayDieSound()
    {
        switch (enemyType)
        {
            case EnemyType.Ant:
                SoundManager.instance.PlayOnAnt1KillSfx();
                break;
            case EnemyType.Ant2:
                SoundManager.instance.PlayOnAnt2KillSfx();
                break;
            case EnemyType.Spider:
                SoundManager.instance.PlayOnSpider1KillSfx();
                break;
            case EnemyType.Spider2:
                SoundManager.instance.PlayOnSpider2KillSfx();
                break;
            case EnemyType.Firefly:
                SoundManager.instance.PlayOnFireflyKillSfx();
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Wall")
        {
            // Assumes every object tagged "Wall" carries a CreamTrail; the splash follows that
            // trail's last swipe direction.
            CollideWithWall(collider.gameObject.GetComponent<CreamTrail>().GetSwipeDirection());
        }
    }
    public void CollideWithWall(Vector2 swipeDirection)
    {
        SpawnSplashParticle(swipeDirection);
        SpawnTapParticle();
        Die(KillMethod.Swipe);
    }

    void SpawnSplashParticle(Vector2 splashDirection)
    {
        PooledObject go = SwipeKillParticle.GetPooledInstance<PooledObject>();
        go.transform.position = transform.position;
        // The splash points along the given direction, pushed 0.3 to a random side.
        go.transform.rotation = MathHelper.LookAt2D(transform.position, transform.position + (Vector3)splashDirection + MathHelper.PerpendicularVector2D(splashDirection, Random.Range(0, 2) == 0) * 0.3f);
    }

    void SpawnTapParticle()
    {
        PooledObject go = TapKillParticle.GetPooledInstance<PooledObject>();
        go.transform.position = transform.position;
    }

    protected Vector3 DirectionToEye()
    {
        return MathHelper.DirectionTo(transform.position, _eyeTransform.position);
    }
    protected float DistanceToEye()
    {
        return Vector3.Distance(transform.position, _eyeTransform.position);
    }

}
