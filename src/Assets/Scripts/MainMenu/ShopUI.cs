/*
 * Runs the shop screen, where purchases go through a confirmation window. The eye, skin and weapon
 * lists from the inspector are merged into one lookup list. Each tab's item panels are built the
 * first time the tab is opened. ShowConfirmationWindow must run before ConfirmBuy, since it stores
 * the item and panel that ConfirmBuy charges for, equips and refreshes. Other scripts use GetItem
 * and GetAllFreeItems to resolve IDs against the merged list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
    public static ShopUI instance;

    [Header("Items librarary")]
    public List<ShopItem> EyeShopItems;
    public List<ShopItem> SkinShopItems;
    public List<ShopItem> WeaponsShopItems;
    /// <summary>
    /// Holds eye, skin and weapon items in that order and is built in Awake. GetItem and
    /// GetAllFreeItems read it, so they need Awake to have run first.
    /// </summary>
    private List<ShopItem> AllItems;
    /// <summary>
    /// Created on the first PopulatePanel call; it holds the panels of every tab generated so far,
    /// for use by RefreshAllPanels.
    /// </summary>
    private List<ShopItemPanel> AllItemPanels;
    [Space(10)]
    public GameObject shopItemPanel_prefab;

    [Header("GUI settings")]
    public List<GameObject> shopPanels;
    public List<Image> shopBtnImage;
    /// <summary>
    /// One flag per tab, indexed by panel id. The id is also cast to ShopItemType, so the tab order
    /// must match that enum, and only ids 0 to 2 have a flag.
    /// </summary>
    private bool[] contentGenerated = new bool[3];

    [Header("Confirmation Window")]
    public GameObject confirmationWindowGO;
    private ShopItem confirmItem;
    private ShopItemPanel confirmaItemPanel;
    public Image confirmIconImage;
    public Text confirmPrice;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        AllItems = EyeShopItems.Concat(SkinShopItems).Concat(WeaponsShopItems).ToList();
    }

    public List<int> GetAllFreeItems()
    {
        // Returns the IDs of every item priced 0, in merged-list order, or an empty list if there
        // are none.
        var freeItemIds = new List<int>();
        for (int i = 0; i < AllItems.Count; i++)
        {
            if(AllItems[i].price == 0)
            {
                freeItemIds.Add(AllItems[i].ID);
            }
        }
        return freeItemIds;
    }

    /// <summary>
    /// Runs in the editor when inspector values change. One shared set spans all three lists, so an
    /// ID repeated across categories is reported too.
    /// </summary>
    void OnValidate()
    {
        HashSet<int> ids = new HashSet<int>();

        for (int i = 0; i < EyeShopItems.Count; i++)
        {
            if (!ids.Add(EyeShopItems[i].ID))
            {
                Debug.LogError("NUMERY ID MUSZĄ BYĆ UNIKALNE! " + EyeShopItems[i].name + " id: " + EyeShopItems[i].ID + " Już istnieje");
            }        
        }

        for (int i = 0; i < SkinShopItems.Count; i++)
        {
            if (!ids.Add(SkinShopItems[i].ID))
            {
                Debug.LogError("NUMERY ID MUSZĄ BYĆ UNIKALNE! " + SkinShopItems[i].name + " id: " + SkinShopItems[i].ID + " Już istnieje");
            }
        }

        for (int i = 0; i < WeaponsShopItems.Count; i++)
        {
            if (!ids.Add(WeaponsShopItems[i].ID))
            {
                Debug.LogError("NUMERY ID MUSZĄ BYĆ UNIKALNE! " + WeaponsShopItems[i].name + " id: " + WeaponsShopItems[i].ID + " Już istnieje");
            }
        }
    }


    /// <summary>
    /// Linear search that returns the first item with that ID, or null if none matches.
    /// </summary>
    internal ShopItem GetItem(int itemID)
    {
        for (int i = 0; i < AllItems.Count; i++)
        {
            if (AllItems[i].ID == itemID)
            {
                return AllItems[i];
            }
        }
        return null;
    }

    public void OpenShopPanel(int panelId)
    {
        // Only the upper bound is checked against shopPanels; shopBtnImage is indexed in parallel
        // and needs at least as many entries.
        if (panelId >= shopPanels.Count)
        {
            Debug.LogError("ShopUI: Wrong panel id");
            return;
        }

        for (int i = 0; i < shopPanels.Count; i++)
        {
            if (i == panelId)
            {
                shopPanels[i].SetActive(true);
                shopBtnImage[i].gameObject.SetActive(true);
            }
            else
            {
                shopPanels[i].SetActive(false);
                shopBtnImage[i].gameObject.SetActive(false); 
            }
        }

        // Panels are generated once per tab, so reopening a tab only toggles visibility.
        if (!contentGenerated[panelId])
        {
            PopulatePanel(panelId);
            contentGenerated[panelId] = true;
        }
    }

    private void PopulatePanel(int panelId)
    {
        Debug.Log("Populate panel");
        if (AllItemPanels == null)
        {
            AllItemPanels = new List<ShopItemPanel>();
        }

        switch ((ShopItemType)panelId)
        {
            case ShopItemType.Eye:
                for (int i = 0; i < EyeShopItems.Count; i++)
                {
                    var go = Instantiate(shopItemPanel_prefab);
                    // Item panels go under the tab's first child, which is also the RectTransform
                    // resized to fit them.
                    go.transform.SetParent(shopPanels[panelId].transform.GetChild(0));
                    go.GetComponent<ShopItemPanel>().SetData(EyeShopItems[i]);
                    // Set after reparenting so the panel has unit local scale under its new
                    // parent.
                    go.transform.localScale = new Vector3(1, 1, 1);
                    AllItemPanels.Add(go.GetComponent<ShopItemPanel>());
                    SetPanelSize(shopPanels[panelId].transform.GetChild(0).GetComponent<RectTransform>(), EyeShopItems.Count);
                }
                break;
            case ShopItemType.Skin:
                for (int i = 0; i < SkinShopItems.Count; i++)
                {
                    var go = Instantiate(shopItemPanel_prefab);
                    go.transform.SetParent(shopPanels[panelId].transform.GetChild(0));
                    go.GetComponent<ShopItemPanel>().SetData(SkinShopItems[i]);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    AllItemPanels.Add(go.GetComponent<ShopItemPanel>());
                    SetPanelSize(shopPanels[panelId].transform.GetChild(0).GetComponent<RectTransform>(), SkinShopItems.Count);
                }
                break;
            case ShopItemType.Weapon:
                for (int i = 0; i < WeaponsShopItems.Count; i++)
                {
                    var go = Instantiate(shopItemPanel_prefab);
                    go.transform.SetParent(shopPanels[panelId].transform.GetChild(0));
                    go.GetComponent<ShopItemPanel>().SetData(WeaponsShopItems[i]);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    AllItemPanels.Add(go.GetComponent<ShopItemPanel>());
                    SetPanelSize(shopPanels[panelId].transform.GetChild(0).GetComponent<RectTransform>(), WeaponsShopItems.Count);
                }
                break;
        }
    }

    private void SetPanelSize(RectTransform rt, int itemCount)
    {
        var grid = rt.gameObject.GetComponent<GridLayoutGroup>();
        // Assumes two columns, so rows = ceil(count / 2). For 5 items with cell height 200,
        // spacing 20 and padding of 10 top and bottom, the height is 220 * 3 + 20 = 680.
        float height = (grid.cellSize.y + grid.spacing.y) * Mathf.CeilToInt(itemCount / 2f);
        height += grid.padding.top + grid.padding.bottom;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }

    public void RefreshAllPanels()
    {
        for (int i = 0; i < AllItemPanels.Count; i++)
        {
            AllItemPanels[i].Refresh();
        }
    }

    public void ShowConfirmationWindow(ShopItemPanel shopItemPanel)
    {
        confirmaItemPanel = shopItemPanel;
        confirmItem = shopItemPanel.shopItemSO;
        confirmationWindowGO.SetActive(true);
        confirmIconImage.sprite = confirmItem.itemIcon;
        confirmPrice.text = confirmItem.price.ToString();
    }

    public void ConfirmBuy()
    {
        // With too few coins nothing is bought, but the window still closes below.
        if(confirmItem.price <= GameplayController.instance.playerStatus.numberOfCoins)
        {
            GameplayController.instance.playerStatus.numberOfCoins -= confirmItem.price;
            // Buying an item also equips it, by writing its ID to the current slot that matches
            // its type.
            GameplayController.instance.playerStatus.unlockedItems.Add(confirmItem.ID);
            switch (confirmItem.itemType)
            {
                case ShopItemType.Eye:
                    GameplayController.instance.playerStatus.currentEyeItemId = confirmItem.ID;
                    break;
                case ShopItemType.Skin:
                    GameplayController.instance.playerStatus.currentSkinItemId = confirmItem.ID;
                    break;
                case ShopItemType.Weapon:
                    GameplayController.instance.playerStatus.currentWeaponItemId = confirmItem.ID;
                    break;
                default:
                    break;
            }
            // Every generated panel refreshes against the updated player status before the bought
            // panel's Use(false) call.
            RefreshAllPanels();
            confirmaItemPanel.Use(false);
            EventsController.instance.LogEvent("shop_item_purchase", new Parameter[]
            {
                new Parameter(Parameter.ShopItemCategory, confirmItem.itemType.ToString()),
                new Parameter(Parameter.ShopItemName, confirmItem.displayName)
            });
        }
        
        // Runs whether or not the purchase succeeded, so the menu's coin and record display is
        // updated in either case.
        confirmationWindowGO.SetActive(false);
        MainMenuController.instance.RefreshRecordAndCoins();
    }

    public void CancelBuy()
    {
        confirmationWindowGO.SetActive(false);
    }
}
