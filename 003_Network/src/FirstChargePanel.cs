/*
 * Shows the first-charge reward preview and relays the first-charge and 98-charge states to the
 * HUD. Each time the panel is shown, it rebuilds the preview from first-charge gift record 1. It
 * picks the award soul whose group matches the soul id sent by the server, and creates temporary
 * items whose ThisIDs are tracked so they can be removed from the package on close or on the next
 * rebuild. Both flags are set to true on login and are overwritten when the server's flag command
 * arrives. The HUD always receives the inverted flags. The success handlers turn the rewards into
 * a gift result for GiftResultPanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstChargePanel : PanelBase
{
    /// <summary>
    /// 首冲时获取的Item这id，用于在界面关闭时从包裹给移除
    /// </summary>
    private List<uint> m_WatchItemThisids = new List<uint>();
    #region 继承实现UI界面基础接口
    /// <summary>
    /// Static handle assigned in the constructor, so it refers to the most recently constructed
    /// instance.
    /// </summary>
    public static FirstChargePanel Me;

    /// <summary>
    /// True once the first charge is done; starts true at login so the HUD entry stays hidden until
    /// the server flag arrives.
    /// </summary>
    public bool isFirstCharge;
    public bool is98Charge;
    /// <summary>
    /// Server-provided soul id, used only to find the soul group whose award is previewed.
    /// </summary>
    public uint firstChargeSoulId;

    public FirstChargePanel()
    {
        Me = this;
        // The login handler is registered once per construction and sets both flags before any
        // server data can arrive.
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.LoginHandler_Enter, OnLoginHandler_Enter);
    }
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = true;

        base.OnPanelAttach();

        // Passing true also collects agents on inactive children, so hidden slots get a working
        // grid too.
        var agents = this.gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var agent in agents)
        {
            // A grid is attached only once per agent object, then takes its settings from the
            // agent and opens item tips on click.
            var itemgrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
            if (itemgrid)
            {
                itemgrid.CopyFromAgent();
                itemgrid.ClickCallBack = ShowItemTips;
            }
        }
    }
    public override void ClosePanel()
    {
        base.ClosePanel();

        // Temporary preview items are dropped after the base close so they do not stay in the
        // package.
        RemoveTempItem();

    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        // The base show may leave no game object; without this guard the lookups below would run
        // on a missing object.
        if (null == this.gameObject)
        {
            return;
        }

        // The preview is rebuilt on every show, because the soul id and player role can change
        // between opens.
        ResetPanelData();

    }
    #endregion

    private void RemoveTempItem()
    {
        for (int i = 0, imax = this.m_WatchItemThisids.Count; i < imax; ++i)
        {
            ItemManager.Me.RemoveTempItem(this.m_WatchItemThisids[i]);
        }
        this.m_WatchItemThisids.Clear();
    }

    private void ResetPanelData()
    {
        // Items from the previous show are removed first; otherwise each reopen would add a new
        // set of temporary items.
        RemoveTempItem();

        // Record 1 is the same gift record that OnFirstChargeSucceed reads for its money and stone
        // rewards.
        var firstcharge = RCD.FirstChargeGift(1);

        EntityBaseComponent entity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // Role_Num is the fallback when no player component exists; the role indexes the soul icon
        // table below.
        Role role = Role.Role_Num;
        if (null != entity)
        {
            role = entity.GetValueT<Role>("Role", Role.Role_Num);
        }
        if (firstcharge != null)
        {
            var awardsouls = firstcharge.AwardSoul;
            var soulagent = CoreUtility.findGameObject(this.gameObject, "SoulSelect");
            var soulobject = CoreUtility.findGameObject(soulagent, "Soul_0");
            DragonSoulEntry soul = null;
            // The first award soul that shares a group with the server's soul is chosen. For
            // example, if the server soul is in group 2 and the second award soul is the first one
            // in group 2, the second is used. If none match, soul stays null.
            var entry = RCD.DragonSoulEntryByActiveID((int)this.firstChargeSoulId);
            if (entry != null)
            {
                for (int i = 0, imax = awardsouls.Count; i < imax; ++i)
                {
                    var temp = RCD.DragonSoulEntryByActiveID((int)awardsouls[i]);
                    if (entry.Group == temp.Group)
                    {
                        soul = temp;
                        break;
                    }
                }
            }

            var soulname = "";
            var quality = "";

            if (null != soulobject)
            {
                if (soul != null)
                {

                    CoreUtility.findGameObjectComponent<UISprite>(soulobject, "Icon").spriteName = ItemUtil.dragonSoulIcon[(int)soul.Group][(int)role];
                    UIControlUtil.SetLabelText(soulobject, "StarNum", soul.MaxStarNum.ToString());

                    // The localization keys are built by appending the value, for example group 3
                    // gives "First_Soul3".
                    soulname = Localization.Get("First_Soul" + soul.Group);
                    quality = Localization.Get("First_Quality" + soul.StarQuality);

                }
                // This label is set even when no soul matched, in which case both parts are empty
                // and the name is cleared.
                UIControlUtil.SetLabelText(soulobject, "Name", quality + soulname);

            }


            var itemagent = CoreUtility.findGameObject(gameObject, "Item");

            var items = firstcharge.CanGetItem;
            // Item i is shown in child "Item_i". Configured items that have no matching slot are
            // skipped and are not generated.
            for (int i = 0, imax = items.Count; i < imax; ++i)
            {
                GameObject itemobject = CoreUtility.findGameObject(itemagent, "Item_" + i);
                if (null != itemobject)
                {
                    // The generated item's count is overwritten with the configured number, and
                    // its ThisID is recorded for later removal.
                    var temp = ItemUtil.GenerateOneEquip(items[i].item_id, 0);
                    if (temp != null)
                    {
                        temp.ServerData.item_base.num = items[i].item_num;
                        m_WatchItemThisids.Add(temp.ItemThisID);
                        var icon = itemobject.GetComponentInChildren<UIItemGrid>();
                        if (null != icon)
                        {
                            icon.SetGridItem(temp);
                        }
                    }
                }
            }
        }
    }

    private void ShowItemTips(ClientItemData data)
    {
        if (ToolTipPanel.Me != null)
        {
            // Tips open in the watch-player source mode with a centered layout.
            ToolTipPanel.Me.ShowItemTipsPanel(data, NeedTipsSourceType.NeedTipsSourceType_WatchPlayer, ItemToolTipsLayout.Middle);
        }
    }

    private void OnToChargeButton()
    {
        this.ClosePanel();
        VipPanel.Me.ShowPanel();

    }
    #region 接收首充相关
    /// <summary>
    /// Server flags are nonzero for done. The HUD gets the negations, so an entry is shown only
    /// while its charge is not yet done.
    /// </summary>
    public void OnChargeFlag(FirstChargeFlagCommand flag)
    {
        this.firstChargeSoulId = flag.first_charge_dragon_soul_id;
        this.isFirstCharge = 0 != flag.had_first_charge;
        this.is98Charge = 0 != flag.had_first_charge_98;


        HUDPanel.Me.EnableFirstCharge(!this.isFirstCharge, !this.is98Charge);

    }

    /// <summary>
    /// Sets the first-charge flag locally and refreshes the HUD, keeping the current 98-charge
    /// state.
    /// </summary>
    private void OnFirstChargeFlag()
    {
        this.isFirstCharge = true;

        HUDPanel.Me.EnableFirstCharge(!this.isFirstCharge, !this.is98Charge);
    }
    /// <summary>
    /// Sets the 98-charge flag locally and refreshes the HUD, keeping the current first-charge
    /// state.
    /// </summary>
    private void On98ChargeFlag()
    {
        this.is98Charge = true;

        HUDPanel.Me.EnableFirstCharge(!this.isFirstCharge, !this.is98Charge);

    }

    /// <summary>
    /// Both flags are set to true on login, which hides both HUD entries until OnChargeFlag
    /// supplies the real values.
    /// </summary>
    void OnLoginHandler_Enter(object arg)
    {
        isFirstCharge = true;
        is98Charge = true;
        HUDPanel.Me.EnableFirstCharge(!this.isFirstCharge, !this.is98Charge);
    }

    /// <summary>
    /// Builds a gift result with ret 1 and a count equal to the nonzero money and stone entries
    /// plus cmd.num. For example, money 100, stone 0 and cmd.num 3 give count 4: base id 1005 with
    /// 100, then the three server items in order.
    /// </summary>
    public void OnFirstChargeSucceed(FirstChargeSuccessCommand cmd)
    {
        OnFirstChargeFlag();

        OpenGiftResultClientCmd giftresult = new OpenGiftResultClientCmd();
        giftresult.ret = 1;
        giftresult.count = 0;
        List<OpenGiftResultItem> items = new List<OpenGiftResultItem>();

        var charge98Award = RCD.FirstChargeGift(1);
        if (charge98Award != null)
        {
            if (charge98Award.money != 0)
            {
                ++giftresult.count;

                OpenGiftResultItem tempitemclass = new OpenGiftResultItem();
                tempitemclass.item_base_id = 1005;
                tempitemclass.item_num = charge98Award.money;
                items.Add(tempitemclass);
            }
            if (charge98Award.stone != 0)
            {
                ++giftresult.count;

                OpenGiftResultItem tempitemclass = new OpenGiftResultItem();
                tempitemclass.item_base_id = 1004;
                tempitemclass.item_num = charge98Award.stone;
                items.Add(tempitemclass);
            }
        }
        if (cmd.num > 0)
        {
            giftresult.count += cmd.num;
            // Exactly cmd.num entries of cmd.items are read, with item_this_id set to 0 for each.
            for (int i = 0, imax = (int)cmd.num; i < imax; ++i)
            {
                OpenGiftResultItem tempitemclass = new OpenGiftResultItem();
                tempitemclass.item_this_id = 0;
                tempitemclass.item_base_id = cmd.items[i].item_id;
                tempitemclass.item_num = cmd.items[i].item_num;
                items.Add(tempitemclass);
            }
        }
        giftresult.item = items.ToArray();
        if (GiftResultPanel.Me != null)
        {
            GiftResultPanel.Me.OnOpenGiftResultClient(giftresult);
        }

    }

    /// <summary>
    /// After the flag is set, the 98-charge gift item is looked up by its special base id in the
    /// common package. If found, GiftResultPanel opens it with a delay.
    /// </summary>
    public void On98ChargeSucceed()
    {
        On98ChargeFlag();

        if (GiftResultPanel.Me != null)//自动打开
        {
            ClientItemData rechargeItem = ItemManager.Me.GetItemByBaseId((uint)ItemUtil.SpecialItemId.Reecharge98Gift, PackageSubType.PackageSubType_Common);

            if (rechargeItem != null)
            {
                GiftResultPanel.Me.ToDelayOpenGift(rechargeItem.ItemThisID, false);
            }
        }

    }

    #endregion
}
