/*
 * Builds and refreshes the rows of a wish-style activity, where each configured base item
 * exchanges for a gift entry whose awards are shown as icons. InitGrids reads activity config 5
 * and clones a hidden template row per valid entry. Each row stores its base id and row index in
 * an NGUIX_UIUserData component. OnWishInfo later matches server progress to rows by that base id
 * and sets labels, button sprite, collider and object name. Temporary items made for the icons are
 * tracked so ClearData can remove them before rows are rebuilt, and HaveRedFlag runs the same
 * progress test statically without touching the UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivitySubPanel_Wish : SubPanelBase
{
    /// <summary>
    /// Upper bound on award icons per row, matching the child slots Item_0 and Item_1; longer award
    /// lists are cut at this count.
    /// </summary>
    public const int MaxAwardItemNum = 2;
    private GameObject m_WishGridObj;
    private GameObject m_WishParentObj;
    /// <summary>
    /// ThisIDs of temporary items created for award icons, held until ClearData hands them back to
    /// the item manager.
    /// </summary>
    private List<uint> m_TempThisIds = new List<uint>();

    public override void Awake()
    {
        base.Awake();
        _Init();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Rows may have been added while the panel was inactive, so table and scroll view are laid
        // out again each time it is shown.
        UIControlUtil.RepositionTable(m_WishParentObj);
        UIControlUtil.RepositionUIScrollView(m_WishParentObj.transform.parent.gameObject);
    }

    /// <summary>
    /// Finds the template row and the row container on first use; the null checks make later calls
    /// do nothing, so InitGrids can call it whether or not Awake has run yet.
    /// </summary>
    private void _Init()
    {
        if (null == m_WishGridObj)
        {
            m_WishGridObj = CoreUtility.findGameObject(gameObject, "Grid");
            // The template is only a source for clones and is kept hidden so it never appears as a
            // row itself.
            m_WishGridObj.SetActive(false);
        }
        if (null == m_WishParentObj)
        {
            m_WishParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        }
    }

    /// <summary>
    /// Removes every tracked temporary item before destroying all rows; the list is cleared so the
    /// same ids are not removed again on the next call.
    /// </summary>
    public void ClearData()
    {
        for (int i = 0, count = m_TempThisIds.Count; i < count; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }
        m_TempThisIds.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_WishParentObj);
    }

    public void InitGrids()
    {
        _Init();
        ClearData();

        // Param1 and Param2 are read as parallel ';'-separated lists of 'a=b' pairs: Param1 pairs
        // give a base id and a number, and the Param2 pair at the same index must repeat that base
        // id and give a gift entry id. For example, '1001=10;1002=20' with '1001=7;1002=8' yields
        // two rows, with 1001 using gift entry 7 and 1002 using gift entry 8.
        ActivityConfig activityConfig = RCD.ActivityConfig(5);
        string[] pairArray = activityConfig.Param1.Split(';');
        string[] giftDataEntryArray = activityConfig.Param2.Split(';');
        for (int i = 0, count = pairArray.Length; i < count; i++)
        {
            uint[] intArray = CoreStringTools.StringToUInts(pairArray[i], '=');
            // A Param1 pair that does not split into exactly two numbers is skipped, and the loop
            // moves on to the next index.
            if (intArray.Length != 2)
            {
                continue;
            }
            uint itemBaseId = intArray[0];
            uint num = intArray[1];
            intArray = CoreStringTools.StringToUInts(giftDataEntryArray[i], '=');
            // The first Param2 pair whose base id differs from Param1's ends the loop, so no rows
            // are built for that index or any later one.
            if (itemBaseId != intArray[0] || i >= pairArray.Length)
            {
                break;
            }
            GiftDataEntry entry = RCD.GiftDataEntry(intArray[1]);
            if (null == entry)
            {
                continue;
            }
            GameObject obj = NGUITools.AddChild(m_WishParentObj, m_WishGridObj);
            obj.SetActive(true);
            // IntValue holds the base id, which OnWishInfo matches against server data and which
            // the click handler sends back. LongValue holds the row index, which OnWishInfo uses
            // in the row's object name.
            NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
            userData.IntValue = (int)itemBaseId;
            userData.LongValue = i;
            SetGridData(obj, entry, itemBaseId, num);
        }

        // Layout runs once after all rows exist rather than per row.
        UIControlUtil.RepositionTable(m_WishParentObj);
        UIControlUtil.RepositionUIScrollView(m_WishParentObj.transform.parent.gameObject);
    }

    /// <summary>
    /// Fills one new row: the main icon comes from the base id, the progress labels are blanked,
    /// the button is given the inactive sprite until OnWishInfo runs, and up to MaxAwardItemNum
    /// award icons are filled with the rest hidden.
    /// </summary>
    private void SetGridData(GameObject obj, GiftDataEntry entry, uint itemBaseId, uint num)
    {
        UIItemGrid itemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "CollectItem");
        if (null != itemGrid)
        {
            ClientItemData clientItem = null;
            // A temporary item is built from the base id only to drive the main icon and its tap
            // tooltip.
            clientItem = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(itemBaseId);
            itemGrid.SetGridItem(clientItem);
            itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        }
        UIControlUtil.SetLabelText(obj, "StateNum", string.Empty);
        UIControlUtil.SetLabelText(obj, "Times", string.Empty);
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(obj, "GetButton");
        if (null != sprite)
        {
            sprite.spriteName = "button_huge_03";
        }

        List<AwardItem> itemList = entry.AwardItems;
        if (null != itemList)
        {
            for (int i = 0, count = itemList.Count; i < count; i++)
            {
                if (i >= MaxAwardItemNum)
                {
                    break;
                }

                ClientItemData clientItem = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(itemList[i].item_id);
                // The temporary item's count is overwritten with the award quantity so the icon
                // shows how many are given.
                clientItem.ServerData.item_base.num = itemList[i].item_num;
                // Recorded so ClearData can remove this temporary item later.
                m_TempThisIds.Add(clientItem.ItemThisID);

                UIItemGrid awardItem = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "Item_" + i.ToString());
                awardItem.gameObject.SetActive(true);
                awardItem.SetGridItem(clientItem);
                awardItem.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }

            // Hides the slots left over when there are fewer awards than slots; with one award,
            // only Item_1 is hidden, and with two or more the loop does not run.
            for (int i = itemList.Count, count = MaxAwardItemNum; i < count; i++)
            {
                GameObject goItem = CoreUtility.findGameObject(obj, "Item_" + i.ToString());
                goItem.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Updates every row, including inactive ones, from server progress. A row is claimable when
    /// current_num minus got_num is at least once_need_num, and only claimable rows get the active
    /// sprite and an enabled collider.
    /// </summary>
    public void OnWishInfo(RetWellActivityInfo info)
    {
        NGUIX_UIUserData[] uiUserDatas = m_WishParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int j = 0, count0 = uiUserDatas.Length; j < count0; j++)
        {
            UISprite buttonSprite = CoreUtility.findGameObjectComponent<UISprite>(uiUserDatas[j].gameObject, "GetButton");
            BoxCollider boxCollider = CoreUtility.findGameObjectComponent<BoxCollider>(uiUserDatas[j].gameObject, "GetButton");

            bool bFind = false;
            RetWellActivityInfo.ItemInfo itemInfo = new RetWellActivityInfo.ItemInfo();
            if (null != info.data)
            {
                for (int i = 0, count1 = info.data.Length; i < count1; i++)
                {
                    // There is no break, so if several server entries share an item_id, the last
                    // one wins.
                    if (uiUserDatas[j].IntValue == (int)info.data[i].item_id)
                    {
                        itemInfo = info.data[i];
                        bFind = true;
                    }
                }
            }

            bool bReadyForReceive = false;
            if (bFind)
            {
                // Example: current 25, got 5, once_need 10 gives 20 available, so Times shows 20 /
                // 10 = 2 claims and StateNum shows 10/10 inside the green NGUI colour tag. With
                // current 7 and got 0, StateNum shows 7/10 in red and Times stays empty.
                if ((itemInfo.current_num - itemInfo.got_num) >= itemInfo.once_need_num)
                {
                    string str = Localization.Get("Activity_CanReciveNum");
                    str = string.Format(str, (itemInfo.current_num - itemInfo.got_num) / itemInfo.once_need_num);
                    UIControlUtil.SetLabelText(uiUserDatas[j].gameObject, "Times", str);
                    bReadyForReceive = true;

                    UIControlUtil.SetLabelText(uiUserDatas[j].gameObject, "StateNum", "[10DA00]" + itemInfo.once_need_num.ToString() + "/" + itemInfo.once_need_num.ToString());
                }
                else
                {
                    UIControlUtil.SetLabelText(uiUserDatas[j].gameObject, "Times", string.Empty);
                    UIControlUtil.SetLabelText(uiUserDatas[j].gameObject, "StateNum", "[C32900]"
                        + (itemInfo.current_num - itemInfo.got_num).ToString() + "/" + itemInfo.once_need_num.ToString());
                }
            }
            else
            {
                UIControlUtil.SetLabelText(uiUserDatas[j].gameObject, "StateNum", "[C32900]" + "0" + "/" + uiUserDatas[j].LongValue.ToString());
                UIControlUtil.SetLabelText(uiUserDatas[j].gameObject, "Times", string.Empty);
            }
            if (bReadyForReceive)
            {
                // The name starts with 0 for claimable and 1 otherwise, followed by the row index,
                // so name order puts claimable rows first.
                uiUserDatas[j].gameObject.name = "Grid_0_" + uiUserDatas[j].LongValue.ToString();
                buttonSprite.spriteName = "button_huge_02";
                boxCollider.enabled = true;
            }
            else
            {
                uiUserDatas[j].gameObject.name = "Grid_1_" + uiUserDatas[j].LongValue.ToString();
                buttonSprite.spriteName = "button_huge_03";
                boxCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Static check that needs no panel instance. It returns false when activity config 5 is
    /// missing or fails ActivityPanel.CheckActivityConfig, and otherwise returns true as soon as
    /// any entry has enough available for one claim.
    /// </summary>
    public static bool HaveRedFlag(RetWellActivityInfo info)
    {
        ActivityConfig activityConfig = RCD.ActivityConfig(5);
        if (null == activityConfig || !ActivityPanel.CheckActivityConfig(activityConfig))
        {
            return false;
        }
        // Only the first info.num entries of info.data are examined.
        for (uint i = 0; i < info.num; i++)
        {
            if ((info.data[i].current_num - info.data[i].got_num) >= info.data[i].once_need_num)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks up from the clicked object to the row's NGUIX_UIUserData and sends a claim request
    /// carrying that row's base id. Any UI update waits for the server's next progress message.
    /// </summary>
    private void OnWishAwardButtonClick(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponentInParent<NGUIX_UIUserData>();
        GetWellActivityItem item = new GetWellActivityItem();
        item.item_id = (uint)userData.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_WELL_ACTIVITY_ITEM_C, item);
    }
}
