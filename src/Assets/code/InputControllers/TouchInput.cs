/*
 * Each frame while the game is playing and the pause UI does not block it, a press begins a cream
 * trail, holding adds points and release ends it; a release that made no valid trail becomes a tap
 * that kills bugs within tapRange.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchInput : MonoBehaviour
{
    public static TouchInput instance;

    public Vector2 originPoint;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Update()
    {
        if (!GameplayController.instance.isPlaying || GameUI.instance.CantTouchEyeInPause)
            return;

        Vector2 point = GetWorldPoint();

        if (Input.GetMouseButtonDown(0))
        {
            originPoint = point;
            CreamManager.instance.BeginTrail(point);
        }
        else if (Input.GetMouseButton(0))
        {
            CreamManager.instance.AddTrailPoint(point);
        }

        // Kept separate from the press branches, so a press and a release in one frame still begin
        // and end a trail.
        if (Input.GetMouseButtonUp(0) && !CreamManager.instance.EndTrail())
        {
            TapKill(point);
        }
    }

    private Vector2 GetWorldPoint()
    {
        Vector3 mp = Input.mousePosition;
        // A depth equal to the camera's distance from z = 0 puts the point on that plane for a
        // camera looking along z.
        return Camera.main.ScreenToWorldPoint(new Vector3(mp.x, mp.y, -Camera.main.transform.position.z));
    }

    private void TapKill(Vector2 point)
    {
        List<Enemy> hit = new List<Enemy>();
        foreach (Transform bug in EnemiesGenerator.instance.bugContainer)
        {
            Enemy enemy = bug.GetComponent<Enemy>();
            // a bug hit by the kill drop has its collider off and is already dying
            if (enemy != null && bug.gameObject.activeInHierarchy && enemy.GetComponent<Collider2D>().enabled
                && Vector2.Distance(point, bug.position) <= DevSettings.instance.tapRange)
            {
                hit.Add(enemy);
            }
        }

        if (DevSettings.instance.onlyOneKill && hit.Count > 1)
        {
            // For example, with bugs 0.3 and 0.8 away, sorting puts the closer one first, and only
            // the 0.3 one is kept.
            hit.Sort((a, b) => Vector2.Distance(point, a.transform.position).CompareTo(Vector2.Distance(point, b.transform.position)));
            hit.RemoveRange(1, hit.Count - 1);
        }

        foreach (Enemy enemy in hit)
        {
            enemy.TapDie();
        }
    }
}
