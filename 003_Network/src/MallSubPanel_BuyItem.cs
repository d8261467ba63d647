/*
 * Lists purchasable mall items from config and enforces per-item purchase limits. Each time the
 * panel is enabled, InitMallBag rebuilds the grids, shows each item's full allowance, and requests
 * purchase records. The reply updates each grid's counts through SetMallItemLimitTips.
 * OnBuyThisItem checks the remaining count and the player's real money before sending a buy
 * command.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-grid purchase state, looked up from a clicked child by OnBuyThisItem.
/// </summary>
public class UIMallItemGrid : MonoBehaviour
{
    public uint id = 0;
    /// <summary>
    /// times is how many the server reports as already bought; left_times is the VIP limit minus
    /// that, never below 0.
    /// </summary>
    public uint times = 0;
    public uint left_times = 0;
}

public class MallSubPanel_BuyItem : SubPanelBase
{
    GameObject templateBuyItem;
    UITable LayoutTable;
    Dictionary<uint, UIMallItemGrid> UIMallItemList = new Dictionary<uint,UIMallItemGrid>();

    public override void Awake()
    {
        base.Awake();
        templateBuyItem = CoreUtility.findGameObject(this.gameObject, "templateBuyItem");
        templateBuyItem.SetActive(false);
        LayoutTable = CoreUtility.findGameObjectComponent<UITable>(this.gameObject, "LayoutTable");
        // Registered in Awake, so purchase records arrive for grids built later in OnEnable.
        Network.Message.RegisterCommandHandler(OnRetMallItemInfoClientCmd, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RET_MALL_ITEM_INFO_CLIENTCMD_C);
    }

    void OnRetMallItemInfoClientCmd(Network.Message msg)
    {
        RetMallItemInfoClientCmd cmd = new RetMallItemInfoClientCmd();
        msg.ReadClass(cmd);
        // A reply with no record array changes nothing.
        if (null == cmd.record)
        {
            return;
        }
        foreach (var item in cmd.record)
        {
            SetMallItemLimitTips(item.id, item.times);
        }
    }

    public override void OnPanelEnable()
    {
        base.OnPanelEnable();
    }

    /// <summary>
    /// Rebuilding on every enable reloads the config list and asks the server again for purchase
    /// records.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        InitMallBag();
    }

    /// <summary>
    /// Fills one grid: name, stone price, and a Prise label that is hidden when the price is 0. It
    /// also sets the background by BgFlag, clears the limit text, and fills the icon from a
    /// temporary item, or cleans it when the item cannot be made. A Discount label is shown only
    /// when the discount text is non-empty.
    /// </summary>
    void SetMallItemGrid(GameObject grid, MallItem mi)
    {
        CoreUtility.findGameObjectComponent<UILabel>(grid, "Name").text = mi.name;
        CoreUtility.findGameObjectComponent<UILabel>(grid, "Stone").text = mi.stone.ToString();
        GameObject gh = CoreUtility.findGameObject(grid, "Prise");
        if (mi.prise == 0)
        {
            gh.SetActive(false);
        }
        else
        {
            gh.SetActive(true);
            gh.GetComponent<UILabel>().text = mi.prise.ToString();
        }
        NGUIX_UITextureHolder bgTex = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(grid, "Texture");
        bgTex.ChangeTexture(mi.BgFlag);
        CoreUtility.findGameObjectComponent<UILabel>(grid, "LimitTips").text = "";
        UIItemGrid hi = CoreUtility.AttachUniqueComponent<UIItemGrid>(CoreUtility.findGameObject(grid, "Icon"));
        hi.Icon = hi.GetComponent<UISprite>();
        hi.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        ClientItemData item = GenerateOneEquip(mi.ItemId, mi.ItemMode);
        if (item == null)
        {
            hi.Clean();
        }
        else
        {
            hi.SetGridItem(item);
        }
        GameObject discountGo = CoreUtility.findGameObject(grid, "Discount");
        if (string.IsNullOrEmpty(mi.Discount))
        {
            discountGo.SetActive(false);
            return;
        }
        discountGo.SetActive(true);
        UIControlUtil.SetLabelText(grid, "Discount", mi.Discount);
    }

    /// <summary>
    /// Makes a temporary item from a base id. When a nonzero mode has an EquipCustomization row,
    /// that row updates the item data. Returns null when no temporary item can be fetched.
    /// </summary>
    private ClientItemData GenerateOneEquip(uint itemId, uint itemMode)
    {
        uint item_thisId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(itemId);
        ClientItemData newEquip = TSingleton<ItemManager>.Me.GetTempItem(item_thisId);
        if (newEquip == null)
        {
            return newEquip;
        }

        if (itemMode != 0)
        {
            // set mode
            EquipCustomization ec = RCD.EquipCustomization(itemMode);
            if (ec != null)
            {
                ec.ToUpdateClientItemData(newEquip);
            }
        }
        return newEquip;
    }

    void InitMallBag()
    {
        UIMallItemList.Clear();
        CoreUtility.DestroyAllChildrenImmediate(LayoutTable.gameObject); ;
        List<MallItem> mallBagItems = RCD.m_MallItem;
        foreach (MallItem item in mallBagItems)
        {
            // Only rows with a nonzero id and a nonzero IsValide get a grid.
            if (item.id != 0 && item.IsValide != 0)
            {
                GameObject grid = NGUITools.AddChild(LayoutTable.gameObject, templateBuyItem);
                grid.SetActive(true);
                SetMallItemGrid(grid, item);
                UIMallItemGrid imi = CoreUtility.AttachUniqueComponent<UIMallItemGrid>(grid);
                imi.id = item.id;
                UIMallItemList[item.id] = imi;
                // Passing 0 shows the full VIP allowance until the server's records replace it.
                SetMallItemLimitTips(item.id, 0);
            }
        }
        LayoutTable.Reposition();
        UIScrollView sv = LayoutTable.GetComponent<UIScrollView>();
        if (sv)
        {
            sv.ResetPosition(); 
        }
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.GET_MALL_ITEM_INFO_CLIENTCMD_C, null);
    }

    /// <summary>
    /// Updates one grid's counts and limit text. The limit comes from the current VIP level's
    /// mallLimits and is 0 when there is no VIP row or no entry. Counts change only when the item
    /// has a limit type and a nonzero limit. For example, a limit of 5 with 3 bought leaves 2, and
    /// 7 bought leaves 0.
    /// </summary>
    void SetMallItemLimitTips(uint mid, uint times)
    {
        UIMallItemGrid uidata = null;
        UIMallItemList.TryGetValue(mid, out uidata);
        if (null == uidata)
        {
            return;
        }
        MallItem mi = RCD.MallItem(mid);
        if (mi == null)
        {
            return;
        }
        uint LimitCount = 0;
        VIP vip = RCD.Vip(VipPanel.Me.m_VipLevel);
        if (vip != null)
        { 
            vip.mallLimits.TryGetValue(mid, out LimitCount);
        }

        if (mi.LimitType != 0 && LimitCount != 0 )
        {
            uidata.times = times;
            if (LimitCount > times)
            {
                uidata.left_times = (LimitCount - times);
            }
            else
            {
                uidata.left_times = 0;
            }
        }
        if (1 == mi.LimitType)
        {
            // Type 1 shows VIP-level text, using the row's Id when a VIP row exists and the raw
            // level otherwise.
            CoreUtility.findGameObjectComponent<UILabel>(uidata.gameObject, "LimitTips").text = string.Format(Localization.Get("Text_MallBuyItemVipCount"), vip != null ? (object)vip.Id : VipPanel.Me.m_VipLevel, uidata.left_times);
        }
        else if (2 == mi.LimitType)
        {
            CoreUtility.findGameObjectComponent<UILabel>(uidata.gameObject, "LimitTips").text = string.Format(Localization.Get("Text_MallTodayCount"), uidata.left_times);
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(uidata.gameObject, "LimitTips").text = "";
        }
    }

    /// <summary>
    /// Purchase click handler. It blocks a limited item with no remaining count and any item whose
    /// stone cost exceeds the player's real money, posting a system chat message in each case.
    /// Otherwise it records the purchase through DCAgentWrapper.buyItem and sends the buy command.
    /// left_times is not decremented here.
    /// </summary>
    void OnBuyThisItem(GameObject obj)
    {
        UIMallItemGrid uidata = obj.GetComponentInParent<UIMallItemGrid>();
        if (null == uidata || uidata.id == 0)
        {
            return;
        }
        MallItem mi = RCD.MallItem(uidata.id);
        if (mi == null)
        {
            return;
        }

        if (mi.LimitType != 0)
        {
            if (uidata.left_times == 0)
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Mallbag_TimeNotEnough"));
                return;
            }
        }
        if (mi.stone > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real))
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Wish_RealMoneyNotEnough"));
            return;
        }
        DCAgentWrapper.buyItem(
            mi.ItemId.ToString(),
            "xingzuan",
            1,
            (int)mi.stone,
            "real",
            "");

        BuyMallItemClientCmd cmd = new BuyMallItemClientCmd();
        cmd.id = mi.id;
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.BUY_MALL_ITEM_CLIENTCMD_C, cmd); 
    }
    public void OnDoubleSpriteFlag()
    {
    }
}
