/*
 * A pooled score label that returns itself to its pool timeToLive seconds after showing a number.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsText : PooledObject
{
    public Text pointsText;
    public float timeToLive = 1f;

    public void SetPoints(int points)
    {
        pointsText.text = points.ToString();
        Invoke("ReturnToPool", timeToLive);
    }
}
