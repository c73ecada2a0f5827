/*
 * Keeps the cream supply that drawn trails spend, and the trail being drawn. TouchInput calls
 * BeginTrail on press, AddTrailPoint while held and EndTrail on release; a valid trail costs its
 * length in cream, and an invalid one is destroyed and its points go to PointsController. Every
 * supply change goes through SetCream, which also updates the wall gauge in GameUI, and
 * FixedUpdate refills the supply while growth is on.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreamManager : MonoBehaviour
{
    public static CreamManager instance;

    // the current weapon's trail, set by WeaponVisuals
    public GameObject trailPrefab;

    private float cream;
    private bool creamGrow;
    private CreamTrail currentTrail;
    /// <summary>
    /// All created trails, kept so they can be destroyed at once; destroyed ones read as null and
    /// are pruned on each BeginTrail.
    /// </summary>
    private List<CreamTrail> trails = new List<CreamTrail>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        ResetSettings();
    }

    public void ResetSettings()
    {
        creamGrow = false;
        SetCream(DevSettings.instance.creamAmount);
    }

    private void FixedUpdate()
    {
        if (creamGrow && cream < DevSettings.instance.maxCreamWallAmount)
        {
            SetCream(Mathf.Min(cream + DevSettings.instance.creamChangePerFrame, DevSettings.instance.maxCreamWallAmount));
        }
    }

    public void StartCreamGrow()
    {
        creamGrow = true;
    }

    public void StopCreamGrow()
    {
        creamGrow = false;
    }

    private void SetCream(float value)
    {
        cream = value;
        GameUI.instance.SetWallLeft(cream / DevSettings.instance.maxCreamWallAmount);
    }

    public void BeginTrail(Vector2 point)
    {
        // A press before a release ends the old trail first.
        if (currentTrail != null)
            EndTrail();

        currentTrail = Instantiate(trailPrefab).GetComponent<CreamTrail>();
        currentTrail.creamPoints = new List<Vector2> { point };

        trails.RemoveAll(trail => trail == null);
        trails.Add(currentTrail);

        PointsController.instance.OnSwipeBegin();
    }

    public void AddTrailPoint(Vector2 point)
    {
        if (currentTrail == null || point == currentTrail.GetLastPoint())
            return;

        // Points stop when the trail's limit check fails or its length reaches the cream left:
        // with 3 cream, a trail 3 long grows no further.
        if (!currentTrail.CheckCreamTrailLengthLimit() || currentTrail.creamTrailLength >= cream)
            return;

        currentTrail.creamPoints.Add(point);
        currentTrail.RefreshCurrentTrailLength();
        currentTrail.GenerateLineRendererAndCollider();
    }

    // true when the trail was valid, false when the release was a tap
    public bool EndTrail()
    {
        if (currentTrail == null)
            return false;

        CreamTrail trail = currentTrail;
        // Cleared before the checks, so no later point reaches this trail, whichever branch runs.
        currentTrail = null;

        if (trail.CheckIfTrailIsValid())
        {
            // For example, 10 cream and a trail 4 long leave 6; the floor is 0.
            SetCream(Mathf.Max(cream - trail.GetTotalLength(), 0));
            trail.CreationEnd();
            return true;
        }

        trail.DestroyImmediately();
        PointsController.instance.OnSwipeEnd(trail.creamPoints);
        return false;
    }

    // callers pass false; only the swipe rule of DevSettings is used
    public void AddCreamWeaponDependent(bool isTap)
    {
        if (DevSettings.instance.swipeDontChangeCream)
            return;

        // For example, creamAddedWhenBugKilled 2 on the current weapon's trail prefab and
        // swipeMult 1.5 give 3.
        float change = trailPrefab.GetComponent<CreamTrail>().creamAddedWhenBugKilled * DevSettings.instance.swipeMult;

        if (DevSettings.instance.swipeAddCream)
        {
            SetCream(Mathf.Min(cream + change, DevSettings.instance.maxCreamWallAmount));
        }
        else if (DevSettings.instance.swipeSubtractCream)
        {
            SetCream(Mathf.Max(cream - change, 0));
        }
    }

    public void DestroyImmedietalyAllCreamTrails()
    {
        foreach (CreamTrail trail in trails)
        {
            if (trail != null)
                trail.DestroyImmediately();
        }
        trails.Clear();
        currentTrail = null;
    }
}
