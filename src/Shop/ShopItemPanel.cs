/*
 * Drives one shop entry: SetData binds a ShopItem asset and shows its icon, an in-use marker and a
 * label reading the price, "USE" or "IN USE". Ownership and in-use state are recomputed from
 * GameplayController.instance.playerStatus, and SetData must run before Refresh or UseOrBuy
 * because both need the bound asset. UseOrBuy either equips an owned item or passes this panel to
 * ShopUI's confirmation window to buy it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemPanel : MonoBehaviour {
    public ShopItem shopItemSO;
    public Image itemIcon;
    public Text PriceText;
    public GameObject inUseImage;

    bool isInInventory, inUse;


    internal void SetData( ShopItem shopItem ) {
        shopItemSO = shopItem;
        CheckState();

        itemIcon.sprite = shopItemSO.itemIcon;
        inUseImage.SetActive(inUse);

        SetTextStatus();
    }

    internal void Refresh() {
        CheckState();
        inUseImage.SetActive(inUse);
        SetTextStatus();
    }

    void SetTextStatus() {
        if( isInInventory) {
            if( inUse) {
                PriceText.text = "IN USE";
            }
            else {
                PriceText.text = "USE";
            }
        }
        else {
            PriceText.text = shopItemSO.price.ToString();
        }
    }

    /// <summary>
    /// An item is owned when its ID is in unlockedItems, and in use when it matches the current ID
    /// slot for its type. For a type other than Eye, Skin or Weapon, inUse keeps its previous
    /// value.
    /// </summary>
    void CheckState() {
        if( GameplayController.instance.playerStatus.unlockedItems.Contains(shopItemSO.ID)) {
            isInInventory = true;
        }
        else {
            isInInventory = false;
        }

        switch(shopItemSO.itemType) {
            case ShopItemType.Eye:
                if (GameplayController.instance.playerStatus.currentEyeItemId == shopItemSO.ID) {
                    inUse = true;
                }
                else {
                    inUse = false;
                }
                break;

            case ShopItemType.Skin:
                if (GameplayController.instance.playerStatus.currentSkinItemId == shopItemSO.ID) {
                    inUse = true;
                }
                else {
                    inUse = false;
                }
                break;

            case ShopItemType.Weapon:
                if (GameplayController.instance.playerStatus.currentWeaponItemId == shopItemSO.ID) {
                    inUse = true;
                }
                else {
                    inUse = false;
                }
                break;
        }
    }

    public void UseOrBuy() {
        Debug.Log("USE or BUY " + shopItemSO.ID);
        if ( isInInventory ) {
            Use();
        }
        else {
            Buy();
        }
    }

    void Buy() {
        ShopUI.instance.ShowConfirmationWindow(this);
    }

    /// <summary>
    /// Does not check ownership; it sets the current ID for the item's type in playerStatus and
    /// applies the visual. With refresh true, ShopUI.RefreshAllPanels is called; with false, only
    /// the inUse field changes, and this panel's label and marker are not updated here.
    /// </summary>
    public void Use(bool refresh = true) {
        switch (shopItemSO.itemType) {
            case ShopItemType.Eye:
                GameplayController.instance.playerStatus.currentEyeItemId = shopItemSO.ID;
                EyeVisuals.instance.SetEyeVisuals(shopItemSO);
                inUse = true;
                break;

            case ShopItemType.Skin:
                GameplayController.instance.playerStatus.currentSkinItemId = shopItemSO.ID;
                EyeVisuals.instance.SetSkinVisuals(shopItemSO);
                inUse = true;
                break;

            case ShopItemType.Weapon:
                GameplayController.instance.playerStatus.currentWeaponItemId = shopItemSO.ID;
                WeaponVisuals.instance.SetWeaponVisuals(shopItemSO);
                inUse = true;
                break;
        }

        if (refresh) {
            ShopUI.instance.RefreshAllPanels();
        }
    }

}
