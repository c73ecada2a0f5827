/*
 * Animates a menu-screen spider that walks a looping list of path points and starts the game flow
 * when it is tapped or swiped. SpiderMove, called from Update, cycles through three phases:
 * waiting a random WaitTime, turning toward the next point in a coroutine, and walking there.
 * While _isRotating is set, SpiderMove does nothing. A tap, or the pointer passing over the spider
 * with the button held, kills it once and plays particles and a sound. Half a second later it
 * opens either the rewarded ad panel or the tutorial, then destroys the spider.
 */
using UnityEngine;
using System.Collections;

public class MenuSpider : MonoBehaviour
{
    public RangeFloat AwakeTime;
    public RangeFloat SpiderStepLength;
    public RangeFloat SpiderStepAngle;
    public RangeFloat WaitTime;
    private Vector3 _stepTarget;
    private bool _hasStepTarget = false;
    /// <summary>
    /// Starts at 0, so the first walk begins on the first Update.
    /// </summary>
    private float _selectedWaitTime = 0;
    private float _actualWaitTime = 0;
    private bool _isRotating = false;
    public float Velocity = 1;
    /// <summary>
    /// Scales Velocity to world units per second: a Velocity of 1 moves 0.05 units per second.
    /// </summary>
    private const float VelocityNormalizeRate = 0.05f;
    protected Transform _eyeTransform;
    private Animator _animator;
    [Header("Path")]
    public Vector3[] PathPoints;
    /// <summary>
    /// Incremented before use, so the first walk goes to PathPoints[1], or to PathPoints[0] if
    /// there is only one point.
    /// </summary>
    private int _actualPathPoint = 0;
    private bool _spiderKilled = false;
    private bool _isSwiping = false;
    private Vector2 _swipePosition1 = Vector2.zero;
    private Vector2 _swipePosition2 = Vector2.zero;
    public PooledObject TapKillParticle;
    public PooledObject SwipeKillParticle;

    void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        _eyeTransform = FindObjectOfType<EyeIris>().transform;
    }

    void Update()
    {
        SpiderMove();

        if (Input.GetMouseButton(0))
        {
            _isSwiping = true;
            // Keeps the previous and current pointer positions; their difference gives the swipe
            // direction used in OnMouseOver.
            _swipePosition2 = _swipePosition1;
            _swipePosition1 = Input.mousePosition;
        }
        else
        {
            _isSwiping = false;
        }
    }

    private void SpiderMove()
    {
        if (_isRotating)
            return;
        if (_hasStepTarget)
        {
            // Arriving within 0.4 units ends the step and picks a new random wait.
            if (Vector3.Distance(transform.position, _stepTarget) < 0.4f)
            {
                EyeMovement.instance.ForceMinimalDistance(transform.position);
                _hasStepTarget = false;
                _animator.SetBool("walk", false);
                _actualWaitTime = 0;
                _selectedWaitTime = WaitTime.RandomValue();
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, _stepTarget, Velocity * VelocityNormalizeRate * Time.deltaTime);
            }
        }
        else
        {
            if (_actualWaitTime < _selectedWaitTime)
            {
                _actualWaitTime += Time.deltaTime;
            }
            else
            {
                _actualPathPoint++;
                if (_actualPathPoint >= PathPoints.Length)
                {
                    _actualPathPoint = 0;
                }
                _stepTarget = PathPoints[_actualPathPoint];
                _hasStepTarget = true;
                _animator.SetBool("walk", true);
                RotateToNewStepTarget();
            }
        }
    }

    private void RotateToNewStepTarget()
    {
        _isRotating = true;
        StartCoroutine(RotationCoroutine());
    }

    IEnumerator RotationCoroutine()
    {
        float timer = 0;
        Quaternion startRotation = transform.rotation;
        Quaternion endRotation = MathHelper.LookAt2D(transform.position, _stepTarget);
        // Turn time is proportional to the angle, so a 90 degree turn takes 0.45 seconds.
        float animTime = Quaternion.Angle(startRotation, endRotation) * 0.005f;
        while (timer <= animTime)
        {
            timer += Time.deltaTime;
            transform.rotation = Quaternion.Lerp(startRotation, endRotation, timer / animTime);
            yield return new WaitForEndOfFrame();
        }
        _isRotating = false;
    }

    void OnMouseDown()
    {
        if (_spiderKilled || MainMenuController.instance.menuBlocked)
            return;
        // The menu change and Destroy happen 0.5 s later, and _spiderKilled blocks further taps
        // and swipes in the meantime.
        Invoke("KillSpiderAndStartGame", 0.5f);
        transform.GetChild(0).gameObject.SetActive(false);
        SpawnTapParticle();
        SoundManager.instance.PlayOnSpider1KillSfx();
        _spiderKilled = true;
    }

    private void KillSpiderAndStartGame()
    {
        var bestScore = PlayerPrefs.GetInt(PointsController.PP_OfflineBestScore, 0);
        // The bonus-start ad offer is shown only to players with a stored best score above 0, and
        // only when a rewarded ad is ready.
        var showContinueAdditional = bestScore > 0 ? true : false;
        if (AppLovinController.instance.IsRewardedAdAvailable() && showContinueAdditional)
        {
            MainMenuController.instance.ShowRewardedAdPanel(RewardedAdType.StartWithBonus);
        }
        else
        {
            MainMenuController.instance.OpenTutorial();
        }
        Destroy(gameObject);
    }

    void OnMouseOver()
    {
        if (_isSwiping && !_spiderKilled && !MainMenuController.instance.menuBlocked)
        {
            // A swipe kill also goes through OnMouseDown, so it spawns the tap particle as well as
            // the directional splash.
            OnMouseDown();
            SpawnSplashParticle((_swipePosition1 - _swipePosition2).normalized);
        }
    }

    private void SpawnSplashParticle(Vector2 splashDirection)
    {
        var pooledInstance = SwipeKillParticle.GetPooledInstance<PooledObject>();
        pooledInstance.transform.position = transform.position;
        // The splash faces the swipe direction, nudged sideways by 0.3 of a perpendicular whose
        // side is picked at random.
        pooledInstance.transform.rotation = MathHelper.LookAt2D(transform.position, transform.position + (Vector3)splashDirection + (MathHelper.PerpendicularVector2D(splashDirection, Random.Range(0, 2) == 0) * 0.3f));
    }

    private void SpawnTapParticle()
    {
        var pooledInstance = TapKillParticle.GetPooledInstance<PooledObject>();
        pooledInstance.transform.position = transform.position;
    }

    void OnDrawGizmosSelected()
    {
        for (int i = 0; i < PathPoints.Length; i++)
        {
            Gizmos.DrawSphere(PathPoints[i], 0.5f);
        }
    }
}
