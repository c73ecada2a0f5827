/*
 * Collects points toward a kill drop and reports the fill fraction to GameUI. Once the total
 * reaches pointsForKillDrop the drop becomes available, and later points are ignored until it is
 * used or reset. Using it, which works only while the game state is InLevel, clears the charge,
 * broadcasts "KillDropUsed" and tells each active Enemy under the generator's bug container to die
 * after killDropHitDelay.
 */
using UnityEngine;

public class DropsManager : MonoBehaviour
{
    public static DropsManager instance;

    public bool killDropAvailable;
    public int pointsForKillDrop = 100;
    // below the 0.5 s in which PointsController counts the shockwave score
    public float killDropHitDelay = 0.4f;

    private int points;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void AddPoints(int newPoints)
    {
        if (killDropAvailable)
            return;

        points += newPoints;
        // Example: 60 of 100 points gives 0.6. The last add can go past 1: 90 plus 30 passes 1.2.
        GameUI.instance.SetKillDropLoadingProgress((float)points / pointsForKillDrop);

        if (points >= pointsForKillDrop)
            SetKillDropAvailable();
    }

    public void SetKillDropAvailable()
    {
        killDropAvailable = true;
        GameUI.instance.ActivateKillDropGUI();
    }

    public void SpawnKillDrop()
    {
        SetKillDropAvailable();
    }

    public bool TryUseKillDrop()
    {
        if (!killDropAvailable || GameplayController.instance.gameState != GameState.InLevel)
            return false;

        killDropAvailable = false;
        points = 0;
        Messenger.Broadcast("KillDropUsed");

        foreach (Transform bug in EnemiesGenerator.instance.bugContainer)
        {
            Enemy enemy = bug.GetComponent<Enemy>();
            if (enemy != null && bug.gameObject.activeInHierarchy)
                enemy.KillDropHit(killDropHitDelay);
        }

        return true;
    }

    public void ResetSettings()
    {
        points = 0;
        killDropAvailable = false;
    }
}
