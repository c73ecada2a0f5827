/*
 * Exposes the wave balance settings asset through a static instance set by the first copy to wake.
 */
using UnityEngine;

public class BalanceManager : MonoBehaviour
{
    public static BalanceManager instance;

    public WaveBalanceSO balanceSettings;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }
}
