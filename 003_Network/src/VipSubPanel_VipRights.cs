/*
 * Builds a scrollable list of VIP levels from the RCD.m_Vip table and shows the rights and gifts
 * of the level the list is centred on. Each row and the selected-level label carry a level id in
 * an NGUIX_UIUserData component. Centring a row copies its id onto the label, and UpdateVipRight
 * and the gift handlers read it back from there. Showing a gift creates a temporary item through
 * ItemManager, and its id stays in m_TempItem until OnDisable releases them all.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;


public class VipSubPanel_VipRights : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();

        m_VipDesObj = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "VipDesPanel.VipDes");
        m_VipListTable = CoreUtility.findGameObjectComponentX<UITable>(gameObject, "VipListPanel.VipListTable");
        m_VipListGridTemplate = CoreUtility.findGameObjectX(gameObject, "VipListPanel.ClipPanel.VipGrid");
        // The template row sits outside the table, so clearing the table below keeps it. It is
        // hidden here and serves as the prefab for NGUITools.AddChild.
        m_VipListGridTemplate.SetActive(false);
        m_SelVipLevel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "VipListPanel.CurrentSelVipLevel");

        // Removes any rows already under the table, so the list is rebuilt from the table data
        // instead of being added to.
        CoreUtility.DestroyAllChildrenImmediate(m_VipListTable.gameObject);

        // Keys are probed from 0 upward and the loop stops at the first missing key, so levels
        // must be numbered without gaps from 0. With keys 0, 1, 2 and 4 the count is 4, key 3 is
        // missing when i is 3, and level 4 is never listed.
        uint nVipCount = (uint)RCD.m_Vip.Count;
        for (uint i = 0; i < nVipCount; ++i) {
            VIP vip = null;
            if (!RCD.m_Vip.TryGetValue(i, out vip))
                break;
            GameObject vipGrid = NGUITools.AddChild(m_VipListTable.gameObject, m_VipListGridTemplate);
            vipGrid.SetActive(true);

            UILabel vipNum = vipGrid.GetComponent<UILabel>();
            vipNum.text = "VIP " + vip.Id.ToString();

            NGUIX_UIUserData data = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(vipGrid);
            // This stored id is what OnVipSelected and ForceSelectCurrentVip match against.
            data.IntValue = (int)vip.Id;

        }

        m_VipListTable.Reposition();
        UICenterOnChild center = m_VipListTable.GetComponent<UICenterOnChild>();
        // From here on, whenever the table settles on a row, OnVipSelected receives that row.
        center.onCenter += OnVipSelected;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Recentres the list and refreshes the shop button each time the panel is shown, so both
        // follow the player's current level.
        ResetVipListPosition();
        UpdateVipShopButton();
    }

    private void UpdateVipShopButton()
    {
        UISprite gobjSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "VipShopButton");
        // The button is shown at full opacity when the player's own level allows the VIP shop and
        // at half opacity otherwise.
        gobjSprite.alpha = RCD.Vip(VipPanel.Me.m_VipLevel).CanOpenVipShop ? 1.0f : 0.5f;
    }

    private void ResetVipListPosition()
    {
        if (null == m_VipListTable)
            return;
        m_VipListTable.Reposition();
        UICenterOnChild center = m_VipListTable.GetComponent<UICenterOnChild>();
        center.Recenter();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Releases every temporary item created by UpdateVipRight while the panel was shown. The
        // list is then emptied so the same ids are not released on a later disable.
        for (int i = 0, icnt = m_TempItem.Count; i < icnt; ++i) {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItem[i]);
        }
        m_TempItem.Clear();
    }

    public void ForceSelectCurrentVip()
    {
        int vipLevel = (int)VipPanel.Me.m_VipLevel;
        // Matches the player's level against the id stored on each row in Awake. If no row
        // matches, nothing is centred.
        NGUIX_UIUserData[] Datas = m_VipListTable.GetComponentsInChildren<NGUIX_UIUserData>();
        foreach (NGUIX_UIUserData d in Datas) {
            if (d.IntValue == vipLevel) {
                UICenterOnChild center = m_VipListTable.GetComponent<UICenterOnChild>();
                // Jumps to the row without the spring animation.
                center.CenterOnWithOutSpring(d.transform);
                return;
            }
        }
    }

    private void OnVipSelected(GameObject centeredObject)
    {
        if (null == centeredObject)
            return;
        NGUIX_UIUserData data = centeredObject.GetComponent<NGUIX_UIUserData>();
        if (null == data)
            return;
        uint vipLvl = (uint)data.IntValue;
        m_SelVipLevel.text = vipLvl.ToString();
        // The selection is stored on the label so UpdateVipRight and the claim handlers can read
        // it without the list.
        NGUIX_UIUserData newData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(m_SelVipLevel.gameObject);
        newData.IntValue = data.IntValue;

        UpdateVipRight();
    }

    public void UpdateVipRight()
    {
        UpdateVipShopButton();
        // Until a selection has been stored on the label, only the shop button is refreshed.
        if (null == m_SelVipLevel)
            return;
        NGUIX_UIUserData data = m_SelVipLevel.GetComponent<NGUIX_UIUserData>();
        if (null == data)
            return;
        uint ownVipLvl = VipPanel.Me.m_VipLevel;
        uint selVipLvl = (uint)data.IntValue;

        VIP vip = RCD.Vip(selVipLvl);

        GameObject vipRightPanel = CoreUtility.findGameObjectX(gameObject, "VipDesPanel.VipRightButtons");
        if (null != vip) {
            // The bracketed prefix is an NGUI colour tag for the description text. If the level is
            // missing, the description is cleared and the gift area is hidden.
            m_VipDesObj.text = "[4C4C4C]" + vip.RightsDes;
            vipRightPanel.SetActive(true);
        } else {
            m_VipDesObj.text = "";
            vipRightPanel.SetActive(false);
            return;
        }

        UIItemGrid itemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(vipRightPanel, "ItemBg");
        UISprite buyButton = CoreUtility.findGameObjectComponent<UISprite>(vipRightPanel, "BuyButton");

        // Both gift widgets start hidden and are shown only if a temporary item can be created for
        // the gift.
        itemGrid.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(false);

        if (vip.VipGift != 0) {
            // A returned id of 0 means no item was made. Every other id is recorded for OnDisable.
            // Each call adds new items, so browsing several levels collects entries that are all
            // released together.
            uint tempID = TSingleton<ItemManager>.Me.AddTempItemByBaseId(vip.VipGift);
            if (tempID != 0) {
                m_TempItem.Add(tempID);
                ClientItemData itemRight = TSingleton<ItemManager>.Me.GetTempItem(tempID);
                itemGrid.gameObject.SetActive(true);
                buyButton.gameObject.SetActive(true);
                itemGrid.SetGridItem(itemRight);
                itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
                VipGiftState state = VipPanel.Me.CheckVipGiftState(vip);

                UILabel buyConsume = CoreUtility.findGameObjectComponent<UILabel>(vipRightPanel, "Price");

                // Only a gift that can be claimed now gets the button_01 sprite. Every other state
                // shows button_04.
                if (VipGiftState.VipGiftState_CanGet == state) {
                    buyButton.spriteName = "button_01";
                } else {
                    buyButton.spriteName = "button_04";
                }
            }
        }

        GameObject goDaliyBG = CoreUtility.findGameObject(vipRightPanel, "DaliyItemBg");
        GameObject dailyBuyBtn = CoreUtility.findGameObject(vipRightPanel, "DaliyBuyButton");
        if (vip.VipDailyGift == 0) //无每日赠送
        {
            goDaliyBG.SetActive(false);
            dailyBuyBtn.SetActive(false);
            return;
        }

        uint tempDailyID = TSingleton<ItemManager>.Me.AddTempItemByBaseId(vip.VipDailyGift);
        if (tempDailyID != 0) {
            goDaliyBG.SetActive(true);
            m_TempItem.Add(tempDailyID);
            ClientItemData dailyItemRight = TSingleton<ItemManager>.Me.GetTempItem(tempDailyID);
            UIItemGrid dailyItemGrid = goDaliyBG.GetComponent<UIItemGrid>();
            if (null != dailyItemGrid) {
                dailyItemGrid.SetGridItem(dailyItemRight);
                dailyItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }
            dailyBuyBtn.SetActive(true);
            
            UISprite dailyButton = CoreUtility.findGameObjectComponent<UISprite>(vipRightPanel, "DaliyBuyButton");
            if (null != dailyButton) {
                // The daily gift is shown as claimable only on the player's own level and only if
                // it has not been received yet. With own level 3 and no claim yet, VIP 3 shows
                // button_01 and VIP 4 shows button_04.
                dailyButton.spriteName = (vip.Id == ownVipLvl && !VipPanel.Me.IsDailyGiftGet) ? "button_01" : "button_04";
            }
        } else {
            goDaliyBG.SetActive(false);
            dailyBuyBtn.SetActive(false);
        }
    }

    private void OnGetVipGift()
    {
        uint ownVipLvl = VipPanel.Me.m_VipLevel;
        NGUIX_UIUserData data = m_SelVipLevel.GetComponent<NGUIX_UIUserData>();
        uint selVipLvl = (uint)data.IntValue;
        VIP vip = RCD.Vip(selVipLvl);

        // If the level is missing, the state stays NotReach and no command is sent.
        VipGiftState state = VipGiftState.VipGiftState_NotReach;
        if (null != vip)
            state = VipPanel.Me.CheckVipGiftState(vip);

        if (VipGiftState.VipGiftState_GetAlread == state)
            return;
        if (VipGiftState.VipGiftState_NotReach == state)
            return;

        if (VipGiftState.VipGiftState_CanGet == state) {
            GetVipGiftClientCmd cmd = new GetVipGiftClientCmd();
            // The command names the selected level, not the player's own level.
            cmd.vip_level = (uint)data.IntValue;
            Network.Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.GET_VIP_GIFT_CLIENTCMD_C, cmd);
        }
    }

    private void OnGetVipDaliyGift(GameObject obj)
    {
        // Returns at once if the daily gift was already received.
        if (VipPanel.Me.IsDailyGiftGet)
            return;

        uint ownVipLvl = VipPanel.Me.m_VipLevel;
        NGUIX_UIUserData dataselect = m_SelVipLevel.GetComponentInParent<NGUIX_UIUserData>();

        if (null != dataselect) {
            uint selVipLvl = (uint)dataselect.IntValue;
            VIP vip = RCD.Vip(selVipLvl);

            if (null != vip) {
                // The request is sent only when the selected level is the player's own.
                if (vip.Id == ownVipLvl) {
                    GetVipDailyGiftClientCmd cmd = new GetVipDailyGiftClientCmd();
                    Network.Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.GET_VIP_DAILY_GIFT_CLIENTCMD_C, cmd);
                }
            }
        }
    }
    
    private UILabel m_VipDesObj;
    private UITable m_VipListTable;
    private GameObject m_VipListGridTemplate;
    private UILabel m_SelVipLevel;

    //Vip可领礼品的临时ClientItemData
    private List<uint> m_TempItem = new List<uint>();
}
