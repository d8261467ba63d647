/*
 * Shop screen. Showing it opens shop 1, groups its RCD.Shop entries by SubType into shopTab and
 * draws tab 1. Drawing a tab destroys the old buttons, then clones the SellGrid template for each
 * entry whose item data exists and suits the player's role, with a temp item, a price and a name
 * holding the GoodsID. Clicking a button parses that GoodsID back, checks the player's money
 * against the shop rule and sends a buy command for CurrentShopId.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商店界面
/// </summary>
class ShopPanel : PanelBase
{
    public static ShopPanel Me;
    /// <summary>
    /// Maps SubType to that sub-tab's entries, rebuilt on each OpenShopPanelById.
    /// </summary>
    public Dictionary<byte, List<Shop>> shopTab = new Dictionary<byte, List<Shop>>();
    private GameObject template;
    private List<GameObject> ItemBtnList = new List<GameObject>();

    public int CurrentShopId = -1;
    public int CurrentShopTab = -1;

    /// <summary>
    /// Ids that RemoveTempItem removes from ItemManager on a tab redraw or when the panel is
    /// disabled.
    /// </summary>
    public List<uint> m_TempThisids = new List<uint>();

    #region 初始化
    public ShopPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        base.OnPanelAttach();

        template = CoreUtility.findGameObject(gameObject, "SellGrid");

        UIItemGrid itemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(CoreUtility.findGameObject(template, "ShopGrid"));
        if (itemGrid)
        {
            itemGrid.CopyFromAgent();
        }
    }

    private void RemoveTempItem()
    {
        for (int i = 0, imax = m_TempThisids.Count; i < imax; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisids[i]);
        }
        m_TempThisids.Clear();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        if (null == gameObject)
            return;

        OpenShopPanelById(1);
        CurrentShopId = 1;
    }
    #endregion
    /// <summary>
    /// 界面关闭的处理
    /// </summary>
    public override void OnDisable()
    {
        RemoveTempItem();

        base.OnDisable();
    }

    public void OpenShopPanelById(ushort id)
    {
        // Stored even when gameObject is null and nothing is built.
        CurrentShopId = id;
        if (null == gameObject)
            return;

        List<Shop> ShopItems = new List<Shop>();

        ShopItems = RCD.Shop(id);

        shopTab.Clear();

        foreach (Shop shop in ShopItems)
        {
            if (shopTab.ContainsKey(shop.SubType))
            {
                shopTab[shop.SubType].Add(shop);
            }
            else
            {
                List<Shop> shoplist = new List<Shop>();
                shoplist.Add(shop);
                shopTab.Add(shop.SubType, shoplist);
            }
        }

        ShowTabItems(1);
        CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value = true;
    }

    private void OnShopTabSelectChanged(GameObject obj)
    {
        // 分表
        string str = obj.name;
        byte result = 0;
        // The last character of the toggle's name is the tab, so Button_3 gives 3 and a non-digit
        // leaves 0.
        byte.TryParse(str.Trim().Substring(str.Length - 1), out result);

        ShowTabItems(result);
    }

    private void ShowTabItems(byte tabIdx)
    {
        CurrentShopTab = tabIdx;

        // 清空之前的东西
        foreach (GameObject obj in ItemBtnList)
        {
            GameObject.DestroyImmediate(obj);
        }
        ItemBtnList.Clear();
        RemoveTempItem();

        GameObject content = CoreUtility.findGameObject(gameObject, "SelectContent");

        EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        Role role = player.GetValueT<Role>("Role", Role.Role_Warrior);

        for (int i = 0; i < shopTab[tabIdx].Count; ++i)
        {
            Shop shop = shopTab[tabIdx][i];

            ItemDataEntry itemEntry = RCD.ItemDataEntry(shop.Item);
            if (null == itemEntry)
            {
                continue;
            }

            // Profession 0 is shown to every role. Otherwise it must equal the player's role,
            // which is Role_Warrior when none is stored.
            if (itemEntry.Profession != 0 && itemEntry.Profession != (int)role)
            {
                continue;
            }

            GameObject itemObj = NGUITools.AddChild(content, template);

            uint nTempItemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(shop.Item);
            ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem(nTempItemId);

            UIItemGrid Grid = CoreUtility.findGameObjectComponent<UIItemGrid>(itemObj, "ShopGrid");
            Grid.SetGridItem(item);
            Grid.ClickCallBack = ItemGridClicked;
            player.GetValueT<uint>("Level", 0);

            UILabel label = CoreUtility.findGameObject(itemObj, "ItemPrice").GetComponent<UILabel>();
            // Price is NeedMoney * RuleValue / 100 with integer division, e.g. 250 * 80 = 20000
            // gives 200.
            label.text = ((int)(shop.NeedMoney * shop.RuleValue) / 100).ToString();
            // OnItemBtnClicked reads the GoodsID back from this name.
            itemObj.name = "ItemButton_" + shop.GoodsID.ToString();
            itemObj.SetActive(true);

            ItemBtnList.Add(itemObj);
        }

        UITable table = content.GetComponent<UITable>();
        if (table)
            table.Reposition();

        UIScrollView sv = content.GetComponentInParent<UIScrollView>();
        if (sv)
        {
            sv.ResetPosition();
        }
    }

    private void OnItemBtnClicked(GameObject obj)
    {
        string str = obj.transform.parent.name;
        ushort result = 0;
        // Skips the 11 characters of ItemButton_ on the parent's name, so ItemButton_17 gives
        // goods 17 and a failed parse gives 0.
        ushort.TryParse(str.Trim().Substring(11), out result);

        BuyClientCmd cmd = new BuyClientCmd();
        cmd.shop_id = (ushort)CurrentShopId;
        cmd.goods_id = result;
        cmd.item_num = 1;
        Shop shop = RCD.Shop(cmd.shop_id, cmd.goods_id);
        if (shop != null)
        {
            MoneyKind buyMoneyKind = MoneyKind.MoneyKind_Normal;
            // UseMoneyType 1 charges real money, and any other value charges normal money.
            if (1 == shop.UseMoneyType)
            {
                buyMoneyKind = MoneyKind.MoneyKind_Real;
            }

            uint buyMoneyValue = 0;
            // Rule 1 treats RuleValue as a percent (1 * 250 * 80 / 100 = 200), and rule 2 charges
            // NeedMoney per item. Any other rule leaves the cost at 0, so the check passes.
            switch (shop.RuleID)
            {
                case 1: buyMoneyValue = cmd.item_num * shop.NeedMoney * shop.RuleValue / 100; break;
                case 2: buyMoneyValue = cmd.item_num * shop.NeedMoney; break;
            }

            // Not enough money opens ItemFastGotPanel for gold and sends nothing. With no shop row
            // found, the command is sent unchecked.
            if (TSingleton<ItemManager>.Me.GetMoney(buyMoneyKind) < buyMoneyValue)
            {
                ItemFastGotPanel.Me.Show(ItemFastGotType.Gold);
                return;
            }
        }

        Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.BUY_CLIENTCMD_C, cmd);

        if (shop != null)
        {
            // Called after sending, with count 1 and the base NeedMoney.
            DCAgentWrapper.buyItem(shop.Item.ToString(), "habi", 1, (int)shop.NeedMoney, "normal", "");
        }
    }

    private void ItemGridClicked(ClientItemData item)
    {
        if (null != ToolTipPanel.Me)
        {
            ToolTipPanel.Me.ShowItemTipsPanel(item, NeedTipsSourceType.NeedTipsSourceType_Shop, ItemToolTipsLayout.Middle);
        }
    }
}
