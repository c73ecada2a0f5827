/*
 * Asset describing one purchasable shop item, with an ID, name, icon, type and price, plus the
 * materials, sprites and trail prefab that make up its visual.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Inventory/New shop item", order = 1)]
public class ShopItem : ScriptableObject {
    public int    ID;
    public string displayName;
    public Sprite     itemIcon;
    public ShopItemType itemType;
    public int    price;

    public Material eyeInsideMaterial;
    public Material eyeOutsiteMaterial;
    public Material irisMaterial;
    public Material skinMaterial;

    public Sprite weaponMainSprite;
    public Sprite weaponFillSprite;
    public GameObject weaponTrail_prefab;

}
