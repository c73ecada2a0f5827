/*
 * Shows a weapon's two sprites and makes its trail the prefab that CreamManager clones, so only
 * trails begun later change.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponVisuals : MonoBehaviour {
    public static WeaponVisuals instance;

    public Image weaponMainImage;
    public Image weaponFillImage;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    public void SetWeaponVisuals(ShopItem item) {
        weaponMainImage.sprite = item.weaponMainSprite;
        weaponFillImage.sprite = item.weaponFillSprite;
        CreamManager.instance.trailPrefab = item.weaponTrail_prefab;
    }
}
