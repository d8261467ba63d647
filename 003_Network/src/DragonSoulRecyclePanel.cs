/*
 * Runs the dragon soul recycle panel, where the player picks dragon souls and fragment items to
 * sacrifice, previews the soul tokens they would yield, and sends the sacrifice to the server; a
 * six-slot fragment shop with a refresh countdown sits alongside. ShowPanel checks a level gate,
 * then requests shop info, and the reply RetDragonFragmentShopInfo stores it, starts the countdown
 * timer and redraws the shop, token counts and refresh counter. The two choose sub panels get this
 * panel's selection lists by reference and edit them directly, then call OnSelectSoulEnd or
 * OnSelectFragmentEnd to refresh the preview. The sacrifice reply clears both lists and redraws
 * everything through ResetPanelData.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using System;
/// <summary>
/// 龙魂分解面板
/// </summary>
public class DragonSoulRecyclePanel:PanelBase
{
    /// <summary>
    /// Set by the constructor to the latest instance; the soul choose sub panel reaches this panel
    /// through it to report that selection ended.
    /// </summary>
    public static DragonSoulRecyclePanel Me;
    public DragonSoulRecyclePanel()
    {
        Me = this;
    }
    /// <summary>
    /// The flags are set before the base call, then child objects are looked up and both sub panel
    /// components are added with Parent pointing back here; OnEnable and every Reset method depend
    /// on the references found here.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = true;
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        base.OnPanelAttach();

        m_ChooseMaterialObj = CoreUtility.findGameObject(this.gameObject, "ChooseMaterial");
        m_ExchangeObj = CoreUtility.findGameObject(this.gameObject, "Exchange");

        m_SoulAddSprObj = CoreUtility.findGameObject(m_ChooseMaterialObj, "SoulAddSpr");
        m_FragmentAddSprObj = CoreUtility.findGameObject(this.gameObject, "FragmentAddSpr");

        m_SoulDataObj = CoreUtility.findGameObject(m_ChooseMaterialObj, "SoulData");
        m_FragmentDataObj = CoreUtility.findGameObject(m_ChooseMaterialObj, "FragmentData");

        m_ChooseFragmentObj = CoreUtility.findGameObject(this.gameObject, "SoulRecycleSubPanel_ChooseFragment");
        ChooseFragment = m_ChooseFragmentObj.AddComponent<SoulRecycleSubPanel_ChooseFragment>();
        ChooseFragment.Parent = this;

        m_DragonSoulObj = CoreUtility.findGameObject(this.gameObject, "SoulRecycleSubPanel_DragonSoul");
        DragonSoul = m_DragonSoulObj.AddComponent<SoulRecycleSubPanel_DragonSoul>();
        DragonSoul.Parent = this;

        m_RefreshTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ExchangeObj, "RefreshTime");
        m_LastTimesLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ExchangeObj, "LastTimes");
        m_ScrollTimesLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ExchangeObj, "ScrollTimes");
    }

    /// <summary>
    /// Each enable hides both sub panels and drops any earlier selection before redrawing; the shop
    /// grid only redraws here if a shop reply is already held from an earlier request.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        m_ChooseFragmentObj.SetActive(false);
        m_DragonSoulObj.SetActive(false);
        m_SelectedSouls.Clear();
        m_SelectedItems.Clear();

        ResetPanelData();
    }

    /// <summary>
    /// When control record 116 exists and the player fails its level check, a broadcast shows the
    /// required level and the panel neither opens nor asks for shop info; with no record there is
    /// no gate.
    /// </summary>
    public override void ShowPanel()
    {
        UIControlEnable controlData = RCD.UIControlEnable(116);
        if (controlData != null)
        {
            if (!controlData.CheckLevelValid())
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("DragonRecycleLevelLimit"),controlData.Level));
                return;
            }
        }

        base.ShowPanel();
        RequireServerShopInfo();
    }


    public const int RefreshNeedCost = 20;
    

    GameObject m_SoulAddSprObj;
    GameObject m_FragmentAddSprObj;

    GameObject m_SoulDataObj;
    GameObject m_FragmentDataObj;

    GameObject m_ChooseMaterialObj;
    GameObject m_ExchangeObj;
    GameObject m_ChooseFragmentObj;
    GameObject m_DragonSoulObj;

    UILabel m_LastTimesLabel;
    UILabel m_ScrollTimesLabel;

    SoulRecycleSubPanel_ChooseFragment ChooseFragment;
    SoulRecycleSubPanel_DragonSoul DragonSoul;

    

	/// <summary>
	/// m_IsSendRequire stays true until the reply arrives, which stops the countdown tick from
	/// sending the same request again every tick.
	/// </summary>
	void RequireServerShopInfo()
    {
        m_IsSendRequire = true;
        GetDragonFragmentShopInfo cmd = new GetDragonFragmentShopInfo();
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.GET_DRAGON_FRAGMENT_SHOP_INFO_CLIENTCMD_C, cmd);
    }

    public override void OnDisable()
    {
        // The countdown timer is removed so it stops ticking while the panel is hidden;
        // CountDownStart adds it again on the next reply.
        UtilGlobalTimer._RemoveTimer(_UpdateCountDownText);
        base.OnDisable();
    }

    void ResetPanelData()
    {
        ResetSelectedSoulNum();
        ResetSelectItemNum();
        ResetSacrificeTotalNum();
        ResetSoulStoneNum();

        ResetShopItem();
    }
    
    /// <summary>
    /// The panel's own list is passed, so toggles inside the sub panel change m_SelectedSouls at
    /// once; activating first lets the sub panel's OnEnable rebuild its grid before the selection
    /// is applied.
    /// </summary>
    void OnChooseSoulClick()
    {
        m_DragonSoulObj.SetActive(true);
        DragonSoul.ToChooseDragonSoul(m_SelectedSouls);
    }

    void OnChooseFragmentClick()
    {
        m_ChooseFragmentObj.SetActive(true);
        ChooseFragment.ToSelectItem(m_SelectedItems);
    }

    /// <summary>
    /// Called by the sub panel after it closes, so the icon, count and token preview match the
    /// edited list.
    /// </summary>
    public void OnSelectSoulEnd()
    {
        ResetSelectedSoulNum();
        ResetSacrificeTotalNum();
    }

    public void OnSelectFragmentEnd()
    {
        ResetSelectItemNum();
        ResetSacrificeTotalNum();
    }

    //选中的灵魂
    void ResetSelectedSoulNum()
    {
        // Only the first selected soul's icon is shown; the icon table is indexed by the soul's
        // group and the player's role, with Role_Num as the fallback when the player has no Role
        // value. The count label reads like "X3" for three souls.
        if(m_SelectedSouls.Count>0)
        {
            DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_SelectedSouls[0]);
            if (data != null)
            {
                Role role = Role.Role_Num;

                EntityBaseComponent myplayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                role = myplayer.GetValueT<Role>("Role", Role.Role_Num);

                CoreUtility.findGameObjectComponent<UISprite>(m_SoulDataObj, "Icon").spriteName = ItemUtil.dragonSoulIcon[(int)data.Entry.Group][(int)role];
            }

            m_SoulAddSprObj.SetActive(false);
        }
        else
        {
             CoreUtility.findGameObjectComponent<UISprite>(m_SoulDataObj, "Icon").spriteName = "";
            m_SoulAddSprObj.SetActive(true);
        }
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "SoulNum","X"+ m_SelectedSouls.Count.ToString());
    }

    //选中的碎片
    void ResetSelectItemNum()
    {
        // The count is the number of selected item entries, not the sum of their stack sizes.
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "FragmentNum", "X"+m_SelectedItems.Count.ToString());

        if (m_SelectedItems.Count > 0)
        {
            // As with souls, only the first selected item supplies the icon, using its own atlas
            // and sprite.
            ClientItemData itemdata = TSingleton<ItemManager>.Me.GetItem(m_SelectedItems[0]);
            if (itemdata != null)
            {
                UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(m_FragmentDataObj, "Icon");
                icon.atlas = PanelManager.GetAtlas(itemdata.IconData.Imageset);
                icon.spriteName = itemdata.IconData.Image;
            }

            m_FragmentAddSprObj.SetActive(false);
        }
        else
        {
            CoreUtility.findGameObjectComponent<UISprite>(m_FragmentDataObj, "Icon").spriteName = "";
            m_FragmentAddSprObj.SetActive(true);
        }
      
    }

    //献祭点数的结算
    void ResetSacrificeTotalNum()
    {
        // Each selected soul's star number picks a sacrifice row, and the soul's group picks the
        // award; dragon balls give one award per entry, while soul pieces have their award
        // multiplied by the stack size. Entries with no data, row or award add nothing.
        List<AwardItem> scrifice = new List<AwardItem>();
        //灵魂
        for (int i = 0, len = m_SelectedSouls.Count; i < len; i++ )
        {
            DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_SelectedSouls[i]);
            if (data != null)
            {
                DragonSacrifice sacrifice = RCD.GetDragonSacrificeByStar(data.StarNum);
                if (sacrifice != null)
                {
                    AwardItem item = sacrifice.DragonSoulNum(data.Entry.Group);
                    if (item != null)
                    {
                        scrifice.Add(item);
                    }
                }
            }
        }

        for (int i = 0, len = m_SelectedItems.Count; i < len; i++ )
        {
            ClientItemData itemdata = TSingleton<ItemManager>.Me.GetItem(m_SelectedItems[i]);
            if (itemdata != null)
            {
                DragonSacrifice sacrifice = RCD.GetDragonSacrificeByStar(itemdata.ClientData.StarNum);
                if (sacrifice != null)
                {
                    ItemSubType subtype = itemdata.GetItemSubType();
                    if (ItemSubType.ItemSubType_DragonBall == subtype)
                    {
                        AwardItem item = sacrifice.DragonBallNum(ItemUtil.GetDragonBallGroup(itemdata.ClientData.id));
                        if (item != null)
                        {
                            scrifice.Add(item);
                        }
                    }
                    else if (ItemSubType.ItemSubType_DragonSoulPiece == subtype)
                    {
                        AwardItem item = sacrifice.DragonSoulPieceNum(ItemUtil.GetDragonPieceGroup(itemdata.ClientData.id));
                        if (item != null)
                        {
                            // Example: a stack of 3 pieces whose row awards 2 of a token adds 6 of
                            // that token.
                            item.item_num *= itemdata.GetItemNum();
                            scrifice.Add(item);
                        }
                    }
                }
            }
        }

        uint goldNum = 0;
        uint blueNum = 0;
        uint redNum = 0;
        // Awards are summed per token id; ids that match none of the first three SoulTokenId
        // entries are dropped. Example: two souls giving 5 of token 0 plus the 6 above of token 1
        // show 10 and 6.
        for (int i = 0, len = scrifice.Count;i<len ;i++ )
        {
            if (ItemUtil.SoulTokenId[0] == scrifice[i].item_id)
            {
                goldNum += scrifice[i].item_num;
            }
            else if (ItemUtil.SoulTokenId[1] == scrifice[i].item_id)
            {
                blueNum += scrifice[i].item_num;
            }
            else if (ItemUtil.SoulTokenId[2] == scrifice[i].item_id)
            {
                redNum += scrifice[i].item_num;
            }
        }

        // Token index 1 is written to GetNum2 and index 2 to GetNum1, the same pairing
        // ResetSoulStoneNum uses for CurNum2 and CurNum1.
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "GetNum", goldNum.ToString());
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "GetNum2", blueNum.ToString());
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "GetNum1", redNum.ToString());
    }

    /// <summary>
    /// With nothing selected, a red system chat tip is shown and no command is sent.
    /// </summary>
    void OnSacrificeSelected()
    {
        if (m_SelectedSouls.Count <= 0 && m_SelectedItems.Count <= 0)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + Localization.Get("SoulRecycle_EmptyTips"));
            return;
        }

        SacrificeDragonThings cmd = new SacrificeDragonThings();
        // The thing array is sized to the total number of souls and items; souls fill it first
        // with type 1 and their soul ids, then pieces with type 2 and balls with type 3, each
        // carrying the item's this-id.
        cmd.num = (uint)(m_SelectedSouls.Count + m_SelectedItems.Count);
        cmd.things = new SacrificeDragonThings.Thing[cmd.num];
        int index = 0;
        for (int i = 0, len = m_SelectedSouls.Count; i < len; i++)
        {
            cmd.things[index].type = 1u;
            cmd.things[index].id = m_SelectedSouls[i];
            ++index;
        }

        for (int i = 0, len = m_SelectedItems.Count; i < len; i++)
        {
            ClientItemData itemdata = TSingleton<ItemManager>.Me.GetItem(m_SelectedItems[i]);
            if (itemdata != null)
            {
                ItemSubType subtype = itemdata.GetItemSubType();
                if (ItemSubType.ItemSubType_DragonSoulPiece == subtype)
                {
                    cmd.things[index].type = 2u;
                    cmd.things[index].id = itemdata.ItemThisID;
                    ++index;
                }
                else if(ItemSubType.ItemSubType_DragonBall == subtype)
                {
                    cmd.things[index].type = 3u;
                    cmd.things[index].id = itemdata.ItemThisID;
                    ++index;
                }
            }
        }

        // The selection is not cleared here; it is cleared when RetSacrificeDragonThings arrives.
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.SACRIFICE_DRAGON_THINGS_CLIENTCMD_C, cmd);
    }

    //当前持有的献祭代币数值
    void ResetSoulStoneNum()
    {
        // Counts come only from the common package and show what the player holds now, next to the
        // preview of what the sacrifice would add.
        uint goldNum = TSingleton<ItemManager>.Me.GetItemCount(ItemUtil.SoulTokenId[0], PackageSubType.PackageSubType_Common);
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "CurNum", goldNum.ToString());

        uint blueNum = TSingleton<ItemManager>.Me.GetItemCount(ItemUtil.SoulTokenId[1], PackageSubType.PackageSubType_Common);
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "CurNum2", blueNum.ToString());

        uint redeNum = TSingleton<ItemManager>.Me.GetItemCount(ItemUtil.SoulTokenId[2], PackageSubType.PackageSubType_Common);
        UIControlUtil.SetLabelText(m_ChooseMaterialObj, "CurNum1", redeNum.ToString());
    }

    /// <summary>
    /// Nothing happens before the first shop reply. When free refreshes are used up, at least one
    /// of item 1016 must be in the common package, otherwise a chat tip and the quick-get panel are
    /// shown instead; the refresh command itself carries no fields.
    /// </summary>
    void OnRefreshButtonClick()
    {
        if (null == ServerShopInfo)
            return;
        if (ServerShopInfo.free_fresh_times <= 0)
        {
            uint count = TSingleton<ItemManager>.Me.GetItemCount(1016u, PackageSubType.PackageSubType_Common);
            if (count <= 0)
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("DragonSkill_ItemNotEnougth"));
                ItemFastGotPanel.Me.Show(ItemFastGotType.RefreshScroll);
                return;
            }
        }

        FreshDragonFragment cmd = new FreshDragonFragment();
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.FRESH_DRAGON_FRAGMENT_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Earlier temp items are removed before the six slots are rebuilt, so temp items do not pile
    /// up over refreshes. Slot i reads item_id[i], and bit i of flag marks it sold; for example
    /// flag 5 (binary 101) marks slots 0 and 2.
    /// </summary>
    void ResetShopItem()
    {
        if (null == ServerShopInfo)
            return;
        RemoveTempItems();
        for (int i = 0, len = 6; i < len; i++)
        {
            GameObject itemobj = CoreUtility.findGameObject(m_ExchangeObj, "ExchangeItem_" + i.ToString());

            DragonFragmentShop shopData = RCD.DragonFragmentShop(ServerShopInfo.item_id[i]);
            bool isSold = (0 == (ServerShopInfo.flag & (1 << i))) ? false : true;
            ResetShopGridData(itemobj, shopData, isSold, i);
        }
    }

    void ResetShopGridData(GameObject grid,DragonFragmentShop shopItem,bool isSold,int index)
    {
        if (null == grid || shopItem == null)
            return;
        // A temp item is made only so UIItemGrid can draw the shop goods; its count is overwritten
        // with the shop quantity and its id is kept for RemoveTempItems. Slots whose grid or shop
        // record is missing keep whatever they showed before.
        ClientItemData itemdata = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(shopItem.ItemId);
        if (itemdata != null)
        {
            itemdata.ServerData.item_base.num = shopItem.ItemNum;
            m_TempItemThisids.Add(itemdata.ItemThisID);

            GameObject gridObj = CoreUtility.findGameObject(grid, "PackageBagGrid");
            UIItemGrid item = CoreUtility.AttachUniqueComponent<UIItemGrid>(gridObj);
            item.SetGridItem(itemdata);
            item.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            NGUIX_UIUserData user = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(gridObj);
            // The slot index stored here is what ExchangeItemGridClick reads to find the sold bit
            // and build the buy index.
            user.IntValue = index;

            GameObject soldObj = CoreUtility.findGameObject(grid, "IsSold");
            if (isSold)
            {
                soldObj.SetActive(true);
            }
            else
            {
                soldObj.SetActive(false);
            }

            UIControlUtil.SetLabelText(grid, "Name", ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemdata.ClientData.Quality) + itemdata.ClientData.Name);

            UISprite costIcon = CoreUtility.findGameObjectComponent<UISprite>(grid, "CostIcon");
            AwardItem cost = shopItem.CostItem;
            if (cost != null)
            {
                UIControlUtil.SetLabelText(grid, "CostNum", cost.item_num.ToString());
                // The cost icon follows the cost token id; a cost with another id leaves the
                // sprite as it was.
                if (ItemUtil.SoulTokenId[0] == cost.item_id)
                {
                    costIcon.spriteName = "currency_crystal_01";
                }    
                else if (ItemUtil.SoulTokenId[1] == cost.item_id)
                {
                    costIcon.spriteName = "currency_crystal_03";
                }
                else if (ItemUtil.SoulTokenId[2] == cost.item_id)
                {
                    costIcon.spriteName = "currency_crystal_02";
                }
            }    
        }
    }

    /// <summary>
    /// Drops every temp item made by ResetShopGridData and empties the list, so each shop redraw
    /// starts from none.
    /// </summary>
    void RemoveTempItems()
    {
        for (int i = 0, len = m_TempItemThisids.Count; i < len; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemThisids[i]);
        }
        m_TempItemThisids.Clear();
    }

    /// <summary>
    /// The refresh moment is fixed once as server time now plus next_fresh_seconds; the timer is
    /// removed before it is added so repeated replies never leave two timers running.
    /// </summary>
    void CountDownStart()
    {
        if (null == ServerShopInfo)
            return;

        m_NextRefreshTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        m_NextRefreshTime = m_NextRefreshTime.AddSeconds(ServerShopInfo.next_fresh_seconds);
        UtilGlobalTimer._RemoveTimer(_UpdateCountDownText);
        UtilGlobalTimer._AddTimer(0.4f, _UpdateCountDownText,false);
    }

    /// <summary>
    /// Each tick compares server time to the stored moment. Before it, the label shows the
    /// remaining hours, minutes and seconds, e.g. 3725 seconds left shows 01:02:05. After it, the
    /// label shows 00:00:00 and fresh shop info is requested once, with m_IsSendRequire blocking
    /// repeats until the reply.
    /// </summary>
    void _UpdateCountDownText()
    {
        DateTime now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        string str = "{0:00}:{1:00}:{2:00}";
        if (now > m_NextRefreshTime)
        {
            str = System.String.Format(str, 0, 0, 0);
            m_RefreshTimeLabel.text = str;
            if (false == m_IsSendRequire)
                RequireServerShopInfo();
        }
        else
        {
            System.TimeSpan TimeSpace = m_NextRefreshTime - now;
            str = System.String.Format(str, TimeSpace.Hours, TimeSpace.Minutes, TimeSpace.Seconds);
            m_RefreshTimeLabel.text = str;
        }
    }

    /// <summary>
    /// Sold slots are ignored; the buy command sends the slot index plus one, so slot 0 is sent as
    /// 1.
    /// </summary>
    void ExchangeItemGridClick(GameObject obj)
    {
        NGUIX_UIUserData userdata = obj.GetComponent<NGUIX_UIUserData>();

        if (null == ServerShopInfo)
            return;
        bool isSold = (0 == (ServerShopInfo.flag & (1 << userdata.IntValue))) ? false : true;
        if (isSold)
        {
            return;
        }
        BuyDragonFragment cmd ;
        cmd = new BuyDragonFragment();
        cmd.index = (uint)userdata.IntValue + 1;
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.BUY_DRAGON_FRAGMENT_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Null until the first shop reply; the shop, refresh and countdown methods all return early
    /// while it is null.
    /// </summary>
    RetDragonFragmentShopInfo ServerShopInfo = null;
    bool m_IsSendRequire = false;

    DateTime m_NextRefreshTime;
    UILabel m_RefreshTimeLabel;

    /// <summary>
    /// The reply is stored and the pending flag cleared even if the panel object is gone, so the
    /// next opening still has data. The countdown is restarted before the shop, token counts and
    /// refresh counter are redrawn.
    /// </summary>
    public void RetDragonFragmentShopInfo(RetDragonFragmentShopInfo cmd)
    {
        m_IsSendRequire = false;
        ServerShopInfo = cmd;
        if (null == this.gameObject)
            return;
        CountDownStart();
        ResetShopItem();
        ResetSoulStoneNum();
        ResetRefreshData();
    }

    /// <summary>
    /// While free refreshes remain, the label shows free over total, e.g. "2/3"; after that it is
    /// swapped for the count of item 1016 in the common package.
    /// </summary>
    void ResetRefreshData()
    {
        if (null == ServerShopInfo)
            return;
        if (ServerShopInfo.free_fresh_times > 0)
        {
            m_LastTimesLabel.gameObject.SetActive(true);
            m_ScrollTimesLabel.gameObject.SetActive(false);
            m_LastTimesLabel.text = ServerShopInfo.free_fresh_times.ToString() + "/" + ServerShopInfo.total_fresh_times.ToString();
        }
        else
        {
            m_LastTimesLabel.gameObject.SetActive(false);
            m_ScrollTimesLabel.gameObject.SetActive(true);
            uint count = TSingleton<ItemManager>.Me.GetItemCount(1016u, PackageSubType.PackageSubType_Common);
            m_ScrollTimesLabel.text = count.ToString();
        }
    }

    /// <summary>
    /// The selection is cleared even if the panel object is gone; the full redraw then updates the
    /// icons, the zeroed preview and the token counts held.
    /// </summary>
    public void RetSacrificeDragonThings(RetSacrificeDragonThings cmd)
    {
        m_SelectedSouls.Clear();
        m_SelectedItems.Clear();

        if (null == this.gameObject)
            return;
        ResetPanelData();
    }

    /// <summary>
    /// Souls are held by their ushort soul ids and items by their item this-ids; the choose sub
    /// panels receive these same list objects and edit them in place.
    /// </summary>
    List<ushort> m_SelectedSouls = new List<ushort>();
    List<uint> m_SelectedItems = new List<uint>();
    List<uint> m_TempItemThisids = new List<uint>();
}

/// <summary>
/// 选择献祭龙魂
/// </summary>
public class SoulRecycleSubPanel_DragonSoul:SubPanelBase
{
    /// <summary>
    /// One user data entry per visible soul grid, whose IntValue is the soul's id; it is rebuilt by
    /// ResetDragonSoulList.
    /// </summary>
    List<NGUIX_UIUserData> m_AllDragonSouls = new List<NGUIX_UIUserData>();
    GameObject m_DragonSoulGridObj;
    GameObject m_SoulParentObj;
    GameObject m_SoulContentObj;

    /// <summary>
    /// Refers to the parent panel's list, set by ToChooseDragonSoul and set to null again by
    /// OnChooseEndClick.
    /// </summary>
    List<ushort> m_SelectedSouls;
    /// <summary>
    /// The DragonSoulGrid child is a hidden template; visible grids are cloned from it under
    /// Content.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        m_DragonSoulGridObj = CoreUtility.findGameObject(this.gameObject, "DragonSoulGrid");
        m_DragonSoulGridObj.SetActive(false);

        m_SoulParentObj = CoreUtility.findGameObject(this.gameObject, "Panel");
        m_SoulContentObj = CoreUtility.findGameObject(this.gameObject, "Content");
    }

    /// <summary>
    /// The list is rebuilt on every enable, before the parent hands over its selection, so grids
    /// start unmarked until ToChooseDragonSoul marks them.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        ResetDragonSoulList();

        UIControlUtil.RepositionTable(m_SoulContentObj);
        UIControlUtil.RepositionUIScrollView(m_SoulParentObj);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Clearing CurSelId drops any soul still waiting on the stone confirmation dialog.
        CurSelId = 0;
    }

    /// <summary>
    /// Keeps the parent's list by reference, then marks each grid whose soul id is in it and
    /// updates the selected count.
    /// </summary>
    public void ToChooseDragonSoul(List<ushort> selects)
    {
        m_SelectedSouls = selects;
        ResetDragonSoulSelectState();
        ResetSelectNum();
    }

    void ResetDragonSoulSelectState()
    {
        for (int i = 0, len = m_AllDragonSouls.Count; i < len; i++)
        {
            NGUIX_UIUserData user = m_AllDragonSouls[i];
            if (null != user)
            {
                ResetSoulGridSelectState(m_AllDragonSouls[i].gameObject, m_SelectedSouls.Contains((ushort)user.IntValue));
            }
        }
    }

    void DisableAllDragonSoul()
    {
        // Every existing child is hidden first; grids are later reused by name, so any beyond the
        // current soul count stay hidden.
        List<GameObject> all = CoreUtility.GetAllChildren(m_SoulContentObj);
        for (int i = 0, len = all.Count; i < len; i++)
        {
            all[i].SetActive(false);
        }
    }

    void ResetDragonSoulList()
    {
        if (null == m_SoulParentObj)
            return;

        DisableAllDragonSoul();
        m_AllDragonSouls.Clear();

        // The souls from DragonSoulDataExceptEquiped are copied into a new list so they can be
        // sorted without touching the manager's collection.
        List<DragonSoulData> datas = new List<DragonSoulData>(TSingleton<DragonSoulManager>.Me.DragonSoulDataExceptEquiped.Values);
        datas.Sort(DragonSoulCompare);

        EntityBaseComponent myplayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        Role role = myplayer.GetValueT<Role>("Role", Role.Role_Num);

        for (int i = 0, len = datas.Count; i < len; i++)
        {
            string name = "DragonSoul_" + i.ToString();
            // Grid i is found by the name DragonSoul_i and cloned from the template only when
            // missing, so objects are reused across rebuilds.
            GameObject obj = CoreUtility.findGameObject(m_SoulContentObj, name);
            if (null == obj)
            {
                obj = NGUITools.AddChild(m_SoulContentObj, m_DragonSoulGridObj);
                obj.name = name;
            }

            obj.SetActive(true);
            NGUIX_UIUserData user = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
            user.IntValue = datas[i].this_id;

            m_AllDragonSouls.Add(user);

            SetDragonSoulGridInfo(datas[i], obj, role, false);
        }
    }

    /// <summary>
    /// Every grid starts unselected here; the role index picks the player's version of the group
    /// icon, as in the parent panel.
    /// </summary>
    void SetDragonSoulGridInfo(DragonSoulData soul,GameObject obj,Role role, bool isSelect)
    {
        ResetSoulGridSelectState(obj, isSelect);

        CoreUtility.findGameObjectComponent<UILabel>(obj, "Level").text = "Lv" + soul.level.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(obj, "StarNum").text = soul.StarNum.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(obj, "QualityStep").text = Localization.Get("Soul_Quality" + soul.quality.ToString());
        obj.GetComponent<UISprite>().spriteName = ItemUtil.dragonSoulIconBg[(int)soul.Entry.Group];
        CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon").spriteName = ItemUtil.dragonSoulIcon[(int)soul.Entry.Group][(int)role];

        CoreUtility.findGameObject(obj, "EquipFalg").SetActive(TSingleton<DragonSoulManager>.Me.IsDragonSoulEquiped(soul.this_id));
    }

    void ResetSoulGridSelectState(GameObject grid,bool isSelect)
    {
        GameObject maskObj = CoreUtility.findGameObject(grid, "SelectMask");
        maskObj.SetActive(isSelect);
    }

    /// <summary>
    /// Sorts by quality, then level, both ascending; for example quality 2 at level 10 comes before
    /// quality 3 at level 1. A null on either side counts as equal.
    /// </summary>
    public static int DragonSoulCompare(DragonSoulData soul1, DragonSoulData soul2)
    {
        if (null == soul1 || null == soul2)
            return 0;
        if (soul1.quality != soul2.quality)
        {
            return soul1.quality.CompareTo(soul2.quality);
        }
        return soul1.level.CompareTo(soul2.level);
    }

    /// <summary>
    /// Id of the soul waiting to be added; 0 means none, so a soul whose id is 0 cannot be added
    /// through this path.
    /// </summary>
    ushort CurSelId = 0;

    /// <summary>
    /// Used directly for souls without stones and as the dialog's confirm callback for souls with
    /// them; it closes the dialog if shown, adds the pending soul, marks its grid and clears the
    /// pending id.
    /// </summary>
    void OnConfirmSelectHasStone()
    {
        if (NoticeDialogPanel.Me.visible)
        {
            NoticeDialogPanel.Me.ClosePanel();
        }

        if (0 != CurSelId)
        {
            m_SelectedSouls.Add(CurSelId);
            foreach(NGUIX_UIUserData user in  m_AllDragonSouls)
            {
                if (user && user.IntValue == CurSelId)
                {
                    ResetSoulGridSelectState(user.gameObject, true);
                }
            }
            CurSelId = 0;
            ResetSelectNum();
        }
    }

    /// <summary>
    /// Clicking a selected soul deselects it at once. Clicking an unselected soul makes it pending;
    /// if it has stones a confirmation dialog is shown, and the cancel action is null, so the
    /// pending id stays until the next click or disable.
    /// </summary>
    void OnSoulGridClick(GameObject obj)
    {
        NGUIX_UIUserData user = obj.GetComponent<NGUIX_UIUserData>();
        if (null != user)
        {
            if (m_SelectedSouls.Contains((ushort)user.IntValue))
            {
                m_SelectedSouls.Remove((ushort)user.IntValue);
                ResetSoulGridSelectState(user.gameObject, false);
                ResetSelectNum();
            }
            else
            {
                DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId((ushort)user.IntValue);
                if (null == data)
                    return;
                CurSelId = data.this_id;
                if (data.HasStone)
                {
                    NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"), Localization.Get("Text_DragonRecyeleHasStone"), OnConfirmSelectHasStone, null);
                    
                }
                else
                {
                    OnConfirmSelectHasStone();
                }
            }
        }
    }

    /// <summary>
    /// The localized format is filled with the selected count and the number of souls listed.
    /// </summary>
    void ResetSelectNum()
    {
        string str = Localization.Get("SoulRecycle_HaveChoose");
        str = System.String.Format(str,m_SelectedSouls.Count,m_AllDragonSouls.Count);
        UIControlUtil.SetLabelText(this.gameObject, "SelectNum", str);
    }

    /// <summary>
    /// Deactivating first runs OnDisable, which clears CurSelId; the parent then refreshes from the
    /// shared list before this reference is dropped.
    /// </summary>
    void OnChooseEndClick()
    {
        this.gameObject.SetActive(false);
        if (DragonSoulRecyclePanel.Me != null)
        {
            DragonSoulRecyclePanel.Me.OnSelectSoulEnd();
        }
        m_SelectedSouls = null;
    }

    /// <summary>
    /// Replaces the selection with every listed soul and skips the stone confirmation that single
    /// clicks ask for.
    /// </summary>
    void OnChooseAllClick()
    {
        m_SelectedSouls.Clear();
        for (int i = 0, len = m_AllDragonSouls.Count; i < len; i++)
        {
            ResetSoulGridSelectState(m_AllDragonSouls[i].gameObject, true);
            m_SelectedSouls.Add((ushort)m_AllDragonSouls[i].IntValue);
        }
        ResetSelectNum();
    }
}
