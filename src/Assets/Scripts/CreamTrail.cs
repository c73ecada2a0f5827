/*
 * Keeps a swiped trail as a list of 2D points that other code fills, and mirrors those points into
 * the LineRenderer and the EdgeCollider2D so the drawn line and the collision shape match. The
 * total length of the polyline is recomputed on request and checked against an upper limit, which
 * decides whether the trail can still grow, and a lower limit, which decides whether it counts as
 * a trail. CreationEnd moves the line to a lower sorting layer, schedules a fade after lifeTime
 * seconds and passes the points to PointsController. Enemies read GetSwipeDirection from this
 * component when they hit a trail tagged "Wall".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreamTrail : MonoBehaviour
{
    /// <summary>
    /// Sorting layer given to the line in CreationEnd, once the trail is finished.
    /// </summary>
    private readonly static string creamUnderLayerName = "Cream/UnderInsects";

    [Header("Parameters")]
    public float lifeTime = 3;
    /// <summary>
    /// Upper bound for CheckCreamTrailLengthLimit: once creamTrailLength reaches this value, the
    /// check returns false.
    /// </summary>
    public float creamTrailLenghtLimit = 5;
    public float creamAddedWhenBugKilled = 1f;

    [Header("Current cream trail params")]
    public float creamTrailLength;

    [Space(10)]
    public float creamTrailMinimalLenghtLimit = 0.5f;

    public LineRenderer line;
    /// <summary>
    /// Renderer on the line's object, cached in Start; DestroyAnim fades its first material.
    /// </summary>
    private Renderer lineRenderer;

    /// <summary>
    /// Makes repeated DestroyCreamTrail calls start only one fade coroutine.
    /// </summary>
    private bool destroyAnimInProgress;

    public PooledObject BloodSplashParticle;

    [HideInInspector]
    public List<Vector2> creamPoints;
    private Vector2[] colliderPoints = new Vector2[2];

    // Use this for initialization
    void Start()
    {
        lineRenderer = line.GetComponent<Renderer>();
    }

    #region logic

    public Vector2 GetLastPoint()
    {
        // A null or empty list returns Vector2.zero, which callers cannot tell apart from a real
        // point at the origin.
        if (creamPoints != null && creamPoints.Count > 0)
        {
            return creamPoints[creamPoints.Count - 1];
        }
        else return Vector2.zero;
    }

    public float GetTotalLength()
    {
        return creamTrailLength;
    }

    public void GenerateLineRendererAndCollider()
    {
        // positionCount is set first so the renderer holds exactly as many positions as there are
        // points, and the collider gets the same points.
        line.positionCount = creamPoints.Count;
        line.SetPositions(ToVector3Array(creamPoints));
        GetComponent<EdgeCollider2D>().points = creamPoints.ToArray();
    }

    public bool CheckCreamTrailLengthLimit()
    {
        // Example: with a limit of 5, a length of 4.9 returns true and a length of 5 returns
        // false.
        if (creamTrailLength >= creamTrailLenghtLimit)
        {
            return false;
        }

        return true;
    }

    private void OptymizeLength()
    {
        Debug.LogError(" throw new NotImplementedException()");
    }


    internal void CreationEnd()
    {
        line.sortingLayerName = creamUnderLayerName;
        // The method is invoked by its name string, so renaming DestroyCreamTrail would stop the
        // delayed fade without any compile error.
        Invoke("DestroyCreamTrail", lifeTime);
        PointsController.instance.OnSwipeEnd(creamPoints);
    }

    internal void RefreshCurrentTrailLength()
    {
        float length = 0;

        // With fewer than two points there is no segment, so the length is zero.
        if (creamPoints == null || creamPoints.Count < 2)
        {
            creamTrailLength = 0;
            return;
        }

        // Fires only when a refresh happens while the count is exactly five, so a trail that skips
        // that count between refreshes spawns no particle.
        if (creamPoints.Count == 5)
        {
            SpawnBloodParticle();
        }

        // Sums the segment lengths. Example: (0,0), (3,0), (3,4) gives 3 + 4 = 7.
        for (int i = 0; i < creamPoints.Count - 1; i++)
        {
            length += Vector2.Distance(creamPoints[i], creamPoints[i + 1]);
        }

        creamTrailLength = length;
    }

    internal void DestroyImmediately()
    {
        Destroy(gameObject);
    }


    internal void DestroyCreamTrail()
    {
        if (!destroyAnimInProgress)
        {
            destroyAnimInProgress = true;
            StartCoroutine(DestroyAnim());
        }
    }

    /// <summary>
    /// Lerps the material's "_Color" from red to fully transparent over one second, then destroys
    /// the object. On the last frame timer/time can go past 1, but Color.Lerp clamps it.
    /// </summary>
    IEnumerator DestroyAnim()
    {
        float time = 1f;
        float timer = 0;
        Color endColor = new Color(0, 0, 0, 0);
        while (timer <= time)
        {
            timer += Time.deltaTime;
            // If the renderer is gone, the coroutine ends without reaching the Destroy below.
            if (lineRenderer == null)
            {
                yield break;
            }
            lineRenderer.materials[0].SetColor("_Color", Color.Lerp(Color.red, endColor, timer / time));

            yield return null;
        }

        Destroy(gameObject);
    }

    internal bool CheckIfTrailIsValid()
    {
        if (creamTrailLength > creamTrailMinimalLenghtLimit)
        {
            return true;
        }

        return false;
    }


    private void SpawnBloodParticle()
    {
        // The splash is placed at the last point and aimed along the swipe, pushed 0.3 to one
        // side; Random.Range(0, 2) returns 0 or 1, which picks the side.
        Vector2 dir = GetSwipeDirection();
        PooledObject go = BloodSplashParticle.GetPooledInstance<PooledObject>();
        go.transform.position = creamPoints[creamPoints.Count - 1];
        go.transform.rotation = MathHelper.LookAt2D(creamPoints[creamPoints.Count - 1], creamPoints[creamPoints.Count - 1] + dir + (Vector2)MathHelper.PerpendicularVector2D(dir, Random.Range(0, 2) == 0) * 0.3f);
    }

    void SpawnBloodSplashParticle()
    {

    }

    public Vector2 GetSwipeDirection()
    {
        // The direction needs the last two points; with fewer, it returns zero.
        if (creamPoints != null && creamPoints.Count > 1)
        {
            return MathHelper.DirectionTo(creamPoints[creamPoints.Count - 2], creamPoints[creamPoints.Count - 1]);
        }

        return Vector2.zero;
    }
    #endregion

    /// <summary>
    /// LineRenderer.SetPositions takes Vector3, so each point gets z = 0.
    /// </summary>
    public Vector3[] ToVector3Array(List<Vector2> vec2)
    {
        return System.Array.ConvertAll<Vector2, Vector3>(vec2.ToArray(), new System.Converter<Vector2, Vector3>(getV3fromV2));
    }

    public Vector3 getV3fromV2(Vector2 v2)
    {
        return new Vector3(v2.x, v2.y, 0);
    }




}
