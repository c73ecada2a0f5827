/*
 * Serializable record of a player's coins, unlocked item ids and equipped item ids.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerStatus {
    public int numberOfCoins;
    public List<int> unlockedItems;
    public int currentEyeItemId;
    public int currentSkinItemId;
    public int currentWeaponItemId;
}
