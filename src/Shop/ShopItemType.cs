/// <summary>
/// Shop item categories: eye, skin and weapon.
/// </summary>
public enum ShopItemType {
    Eye,
    Skin,
    Weapon
}
