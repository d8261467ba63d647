/*
 * Shows one fixed reward set for the activity read from config 6 and refreshes its claim button
 * and progress bar from server data. Unlike the tiered panels it creates no clones. InitGrids
 * fills the Item_ slots already under this panel with temporary items, and OnNewYearInfo restyles
 * the single GetButton and then calls SetProgress. ClearData only releases temporary items, since
 * there are no clones to destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivitySubPanel_NewYear : SubPanelBase
{
    #region constant define

    public const int MaxAwardItemNum = 4;

    #endregion

    #region protected members

    List<uint> m_TempThisIds = new List<uint>();

    #endregion

    #region override methods

    public override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region public methods

    public void ClearData()
    { // 清理一些数据
        for (int i = 0, icnt = m_TempThisIds.Count; i < icnt; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }

        m_TempThisIds.Clear();
    }

    public void InitGrids()
    { // 初始化档位格子
        // Runs first so that a repeated InitGrids does not leave the previous temporary items
        // behind, even if the config check below returns early.
        ClearData();

        ActivityConfig ac = RCD.ActivityConfig(6u);
        // Param1 here must be a single money=gift pair with no ';'. Anything that does not parse
        // to exactly two numbers returns before the slots are touched, and only the gift id is
        // used.
        uint[] pos1s = CoreStringTools.StringToUInts(ac.Param1, '=');
        if (2 != pos1s.Length)
        {
            return ;
        }

        GiftDataEntry gde = RCD.GiftDataEntry(pos1s[1]);
        if (null == gde)
        {
            return;
        }

        List<AwardItem> awardItems = gde.AwardItems;
        if (null != awardItems)
        {
            for (int i = 0, icnt = awardItems.Count; i < icnt; i++)
            {
                if (i >= MaxAwardItemNum)
                {
                    break;
                }

                // 添加临时物体
                ClientItemData cid = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(awardItems[i].item_id);
                cid.ServerData.item_base.num = awardItems[i].item_num;
                m_TempThisIds.Add(cid.ItemThisID);

                // 设置格子
                UIItemGrid uiItemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(gameObject, "Item_" + i);
                uiItemGrid.gameObject.SetActive(true);
                uiItemGrid.SetGridItem(cid);
                uiItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }

            // 失效的grid
            for (int i = awardItems.Count, icnt = MaxAwardItemNum; i < icnt; i++)
            {
                // Hides the slots past the award count; three awards, for example, hide only
                // Item_3.
                GameObject itemObj = CoreUtility.findGameObject(gameObject, "Item_" + i);
                itemObj.SetActive(false); // 隐藏
            }
        }
    }

    public void OnNewYearInfo(RetChargeSumActivityInfo info)
    {
        UISprite stateSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "GetButton");
        BoxCollider box = CoreUtility.findGameObjectComponent<BoxCollider>(gameObject, "GetButton");
        // Reached only when the flag is exactly 1, unlike the bitmask tests of the tiered panels;
        // claimed is any nonzero value.
        bool done = 1 == info.charge_sum_1_flag;
        if (done)
        { // 达成
            bool isReceive = info.charge_sum_1_got_flag != 0;
            if (!isReceive)
            { // 未领取

                UIControlUtil.SetLabelText(gameObject, "State", Localization.Get("Activity_CanAward"));

                stateSprite.spriteName = "button_huge_02";
                // The collider is enabled only in the reached-but-unclaimed branch, so the button
                // accepts clicks only then.
                box.enabled = true;
            }
            else
            { // 已领取
                UIControlUtil.SetLabelText(gameObject, "State", Localization.Get("Activity_HasAward"));

                stateSprite.spriteName = "button_huge_03";
                box.enabled = false;
            }
        }
        else
        { // 未达成
            UIControlUtil.SetLabelText(gameObject, "State", Localization.Get("Activity_CanAward"));

            stateSprite.spriteName = "button_huge_03";
            box.enabled = false;
        }

        // 进度
        SetProgress(info);
    }

    void SetProgress(RetChargeSumActivityInfo info)
    {
        UIControlUtil.SetLabelText(gameObject, "Exp_Label", info.charge_sum_1_cur + "/" + info.charge_sum_1_max);
        // cur is cast to float so this is not integer division; 30 of 120 gives a bar at 0.25
        // while the label shows 30/120.
        UIControlUtil.SetProgressBarPercentAndSprite(gameObject, "Progress", (float)info.charge_sum_1_cur / info.charge_sum_1_max);
    }

    public static bool HaveRedFlag(RetChargeSumActivityInfo info)
    {
        // 该活动是否开启
        ActivityConfig ac = RCD.ActivityConfig(6u);
        if (null == ac || !ActivityPanel.CheckActivityConfig(ac))
        { // 不开启
            return false;
        }

        // 存在可提取的奖励
        if (1 != info.charge_sum_1_flag)
        {
            return false;
        }

        // True only when the activity is open, the flag is exactly 1 and the claimed flag is 0,
        // which is the same case that enables the button.
        return 0 == info.charge_sum_1_got_flag;
    }

    #endregion

    #region custom event response

    void OnNewYearAwardButtonClick(GameObject obj)
    {
        GetChargeSumActivityItem req = new GetChargeSumActivityItem();
        // The panel has only this one reward, so the request always carries index 1.
        req.charge_sum_1_index = 1;
        Network.Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_SUM_ACTIVITY_ITEM_C, req);
    }

    #endregion
}
