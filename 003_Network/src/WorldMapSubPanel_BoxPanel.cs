/*
 * Shows the star-reward boxes of one world-map instance group, one box per page
 * (ItemTable_0..ItemTable_2) of a scroll that centers on a child. WorldMapPanel.Me.m_BoxGetStatus
 * is the shared state: group, current and next claimable box, and boxes already claimed. On
 * enable, CheckSetCurrentBoxInfo picks the first unclaimed box, SetGroupBoxInfo fills the star
 * progress, box labels, reward grids and claim button, and FocusCurrentBoxInfo scrolls to that
 * box. Centering another page through OnItemTableCenter, OnPreBox or NextBox makes its box current
 * and updates the button. Reward items are created as temporary items and removed on disable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WorldMapSubPanel_BoxPanel : SubPanelBase
{
    private UICenterOnChild ItemScroll;
    public override void Awake()
    {
        ItemScroll = CoreUtility.findGameObjectComponent<UICenterOnChild>(gameObject, "ItemScrollPanel");

        base.Awake();
        
        UIItemGridAgent[] gridAgents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        
        foreach (UIItemGridAgent agent in gridAgents)
        {
            UIItemGrid itemGrid = agent.gameObject.AttachUniqueComponent<UIItemGrid>();
            if (itemGrid)
            {
                itemGrid.CopyFromAgent();
                itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }
        }

        // Scrolling a page into the center makes that page's box the current one.
        ItemScroll.onCenter += OnItemTableCenter;          
    }   
    public override void OnEnable()
    {
        base.OnEnable();
        
        if( null == ItemScroll )
        {
            return;
        }        
        ItemScroll.Recenter();
        
        CheckSetCurrentBoxInfo();
        SetGroupBoxInfo(WorldMapPanel.Me.m_BoxGetStatus.GroupId);

        FocusCurrentBoxInfo(true);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        RemoveTempWatchItem();
    }

    List<uint> m_TempWatchItems = new List<uint>();
    /// <summary>
    /// Removes the temporary items created by RefreshBoxItem. The list is cleared so the same ids
    /// are not removed twice. It grows on every refill until the panel is disabled.
    /// </summary>
    private void RemoveTempWatchItem()
    {
        for (int i = 0, max = m_TempWatchItems.Count; i < max; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempWatchItems[i]);
        }
        m_TempWatchItems.Clear();
    }

    private void OnItemTableCenter(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        if (null == userData)
        {
            return;
        }
        
        //set star logo select
        GameObject Progress = CoreUtility.findGameObject(gameObject, "GloalProgress");
        // The centered page's IntValue selects which star plays its scale tween. Other stars are
        // reset to unit scale so a stopped tween does not leave them half-scaled.
        for( int i = 0; i < 3; ++i )
        {
            TweenScale Star = CoreUtility.findGameObjectComponentX<TweenScale>(Progress, "Box_" + i + ".SpriteStar");
            if(Star)
            {
                Star.transform.localScale = Vector3.one;
                Star.enabled = (i == userData.IntValue);
            }                    
        }

        //set global userdata
        WorldMapPanel.Me.m_BoxGetStatus.CurrentBoxId = (ushort)userData.LongValue;

        //update
        SetCurrentBoxInfo();
    }
    
    private void RefreshBoxItem(ushort box_id, int star_idx)
    {
        EntityBaseComponent EntityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        Role role = EntityBase.GetValueT<Role>("Role", Role.Role_Warrior);

        List<AwardItem> awardList = null;
        
        // The page records its box id in LongValue. OnItemTableCenter and FocusCurrentBoxInfo read
        // it back to match pages to boxes.
        GameObject ItemTable = CoreUtility.findGameObjectX(gameObject, "ItemScrollPanel.ItemTable_" + star_idx);        
        ItemTable.GetComponent<NGUIX_UIUserData>().LongValue = box_id;

        InstanceBoxEntry entry = RCD.InstanceBoxEntry(box_id);
        // The reward list depends on the player's role; only Warrior and Rabbi have lists.
        switch (role)
        {
            case Role.Role_Warrior:
                awardList = entry.IncludeWarriorIdList;
                break;
            case Role.Role_Rabbi:
                awardList = entry.IncludeRabbiIdList;
                break;
            default:
                break;
        }
        // Each page has five grids; grids beyond the list length are cleared and hidden.
        for (int i = 0; i < 5; ++i)
        {
            GameObject gridObj = CoreUtility.findGameObject(ItemTable, "ItemGrid_" + i);
            UIItemGrid grid = gridObj.AttachUniqueComponent<UIItemGrid>();
            if (i >= awardList.Count)
            {
                grid.Clean();
                gridObj.SetActive(false);
            }
            else
            {
                gridObj.SetActive(true);
                ClientItemData clientItem = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(awardList[i].item_id);
                if (null != clientItem)
                {
                    clientItem.ServerData.item_base.num = awardList[i].item_num;
                    grid.SetGridItem(clientItem);
                    m_TempWatchItems.Add(clientItem.ItemThisID);
                }
                if (ItemUtil.IsMoneyOrExp(awardList[i].item_id))
                {
                    UILabel moneyExpLabel = CoreUtility.findGameObjectComponent<UILabel>(gridObj, "Count");
                    if (null != moneyExpLabel)
                    {
                        // Money or exp amounts above ItemUtil.ExpMoneyDiffNum are shown in units
                        // of 10000 with the Welfare_Wan suffix, using integer division. For
                        // example, 250000 shows as 25 plus the suffix.
                        if (awardList[i].item_num > ItemUtil.ExpMoneyDiffNum)
                        {
                            moneyExpLabel.text = (awardList[i].item_num / 10000).ToString() + Localization.Get("Welfare_Wan");
                        }
                        else
                        {
                            moneyExpLabel.text = (awardList[i].item_num).ToString();
                        }
                    }                    
                }                
            }
        }
        // Repositioned after grids were shown or hidden so the visible ones close up.
        ItemTable.GetComponent<UITable>().Reposition();
    }

    public void RequestGetBox()
    {
        WorldMapBoxGetStatus BoxGetStatus = WorldMapPanel.Me.m_BoxGetStatus;

        // A claim is sent only for a non-zero, unclaimed box whose star requirement the group's
        // current stars meet. This matches the checks that enable the button in SetCurrentBoxInfo.
        if (BoxGetStatus.BoxIdGot.Contains(BoxGetStatus.CurrentBoxId) || BoxGetStatus.CurrentBoxId == 0)
        {
            return;
        }

        EntityManager.Me.GetPlayerComponent< EntityBaseComponent>();

        MainPlayerInstanceInfoComponent PlayerInstanceInfo = EntityManager.Me.GetPlayerComponent<MainPlayerInstanceInfoComponent>();
        InstanceAreaInfo AreaInfo = TSingleton<InstanceAreaInfo>.Me;
        int currentStarCount = AreaInfo.GetCurrentGroupStarCount(BoxGetStatus.GroupId);
        InstanceBoxEntry boxEntry = RCD.InstanceBoxEntry(BoxGetStatus.CurrentBoxId);
        if (currentStarCount < boxEntry.NeedStarCount)
        {
            return;
        }
        RequestInstanceBoxClientCmd cmdData = new RequestInstanceBoxClientCmd();
        cmdData.group_id = BoxGetStatus.GroupId;
        cmdData.inst_box_id = BoxGetStatus.CurrentBoxId;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INSTANCE_BOX_C, cmdData);
    }

    public void CheckSetCurrentBoxInfo()
    { 
        WorldMapBoxGetStatus BoxGetStatus = WorldMapPanel.Me.m_BoxGetStatus;

        if (null == BoxGetStatus)
        {
            return;
        }        
        InstanceGroupEntry entry = RCD.InstanceGroup(BoxGetStatus.GroupId);
        // Resets both ids to 0, then sets them to the first box in the group's list that is not
        // yet claimed. For example, boxes [11,12,13] with 11 claimed pick 12. If every box is
        // claimed, both stay 0.
        BoxGetStatus.CurrentBoxId = 0;
        BoxGetStatus.CurrentWillGetBoxId = 0;

        foreach( uint box_id in entry.BoxIdList)
        {
            bool bGot = false;
            foreach(uint got_id in BoxGetStatus.BoxIdGot)
            {
                if( box_id == got_id ) 
                {
                    bGot = true;
                    break;
                }
            }

            if( !bGot )
            {
                BoxGetStatus.CurrentBoxId = (ushort)box_id;
                BoxGetStatus.CurrentWillGetBoxId = BoxGetStatus.CurrentBoxId;
                break;
            }
        }        
    }
    public void SetCurrentBoxInfo()
    {
        WorldMapBoxGetStatus BoxGetStatus = WorldMapPanel.Me.m_BoxGetStatus;
        
        ushort CurrentBoxId = BoxGetStatus.CurrentBoxId;
        InstanceBoxEntry entry = RCD.InstanceBoxEntry(CurrentBoxId);
        
        UIButton getBtn = CoreUtility.findGameObjectComponent<UIButton>(gameObject, "GetBtn");
        // Box id 0 means no box is left to claim. Disabling the collider as well as the button
        // state blocks clicks, and the world-map box flag follows the same state.
        if (BoxGetStatus.BoxIdGot.Contains(CurrentBoxId) || CurrentBoxId == 0)
        {
            getBtn.SetState(UIButtonColor.State.Disabled, true);
            getBtn.GetComponent<BoxCollider>().enabled = false;
            WorldMapPanel.Me.EnableBoxFlag(false);
            return;
        }
        MainPlayerInstanceInfoComponent PlayerInstanceInfo = EntityManager.Me.GetPlayerComponent<MainPlayerInstanceInfoComponent>();
        InstanceAreaInfo AreaInfo = TSingleton<InstanceAreaInfo>.Me;
        int currentStarCount = AreaInfo.GetCurrentGroupStarCount(BoxGetStatus.GroupId);
        if (currentStarCount >= entry.NeedStarCount)
        {
            getBtn.SetState(UIButtonColor.State.Normal, true);
            getBtn.GetComponent<BoxCollider>().enabled = true;
            WorldMapPanel.Me.EnableBoxFlag(true);
        }
        else
        {
            getBtn.SetState(UIButtonColor.State.Disabled, true);
            getBtn.GetComponent<BoxCollider>().enabled = false;
            WorldMapPanel.Me.EnableBoxFlag(false);
        }
    }        
    public void SetGroupBoxInfo(ushort groupId)
    {        
        WorldMapBoxGetStatus BoxGetStatus = WorldMapPanel.Me.m_BoxGetStatus;
        ushort CurrentBoxId = BoxGetStatus.CurrentBoxId;

        InstanceGroupEntry entry = RCD.InstanceGroup(groupId);

        MainPlayerInstanceInfoComponent PlayerInstanceInfo = EntityManager.Me.GetPlayerComponent<MainPlayerInstanceInfoComponent>();
        InstanceAreaInfo AreaInfo = TSingleton<InstanceAreaInfo>.Me;
        int currentStarCount = AreaInfo.GetCurrentGroupStarCount(groupId);
        int currentStarMax = AreaInfo.GetcurrentGroupStarMax(groupId);

        //set global star
        float precent = (float)currentStarCount / (float)currentStarMax;
        GameObject Progress = CoreUtility.findGameObject(gameObject, "GloalProgress");
        UIControlUtil.SetProgressBarPercentAndSprite(Progress, "Progress", precent);

        //set box star and item table        
        List<uint> boxIDList = entry.BoxIdList;      
        // Reads the first three entries of the group's box list, one per page, so each group needs
        // at least three boxes.
        for (int i = 0; i < 3; ++i)
        {
            uint box_id = boxIDList[i];

            //set star
            string starText = "";
            InstanceBoxEntry box_entry = RCD.InstanceBoxEntry((ushort)box_id);
            // Only the next claimable box shows a count; others get empty text. The count is
            // capped at the requirement, so 25 stars against a need of 20 shows 20/20.
            if (box_id == BoxGetStatus.CurrentWillGetBoxId)
            {
                starText = currentStarCount.ToString() + "/" + box_entry.NeedStarCount;
                if (currentStarCount >= box_entry.NeedStarCount)
                {
                    starText = box_entry.NeedStarCount.ToString() + "/" + box_entry.NeedStarCount.ToString();
                }
            }
            GameObject BoxIndex = CoreUtility.findGameObject(Progress, "Box_" + i);
            CoreUtility.findGameObject(BoxIndex, "Label").GetComponent<UILabel>().text = starText;
            
            //refresh table item
            RefreshBoxItem((ushort)box_id, i);
        }

        SetCurrentBoxInfo();
    }

    /// <summary>
    /// Centers the page whose box id matches the current box; withOutSpring jumps there without
    /// animation. If no page matches, for example when the current id is 0, it falls back to the
    /// first page.
    /// </summary>
    public void FocusCurrentBoxInfo( bool withOutSpring = false )
    {
        for (int i = 0; i < 3; ++i)
        {
            GameObject ItemTable = CoreUtility.findGameObjectX(gameObject, "ItemScrollPanel.ItemTable_" + i);
            if (ItemTable.GetComponent<NGUIX_UIUserData>().LongValue == WorldMapPanel.Me.m_BoxGetStatus.CurrentBoxId )
            {
                if(withOutSpring)
                {
                    ItemScroll.CenterOnWithOutSpring(ItemTable.transform);
                }
                else
                {
                    ItemScroll.CenterOn(ItemTable.transform);
                }                 
                return;
            }
        }

        Transform pageT = CoreUtility.findTransform(ItemScroll.transform, "ItemTable_0");
        ItemScroll.CenterOn(pageT);
    }
    
    private void OnPreBox()
    {
        GameObject CurrentTable = ItemScroll.centeredObject;
        if (null == CurrentTable)
        {
            return;
        }
        GameObject TargetTable = null;
        try
        {
            int currentIdx = 0;
            // The last character of the page name is the index, so ItemTable_1 leads to
            // ItemTable_0; this works only for single-digit indices. A failed parse leaves the
            // index at 0. Exceptions from Substring, such as on an empty name, are swallowed, and
            // a missing target page leaves the scroll where it is.
            int.TryParse(CurrentTable.name.Substring(CurrentTable.name.Length - 1, 1), out currentIdx);
            string prefixName = CurrentTable.name.Substring(0, CurrentTable.name.Length - 1);
            string targetName = prefixName + (currentIdx - 1);
            
            TargetTable = CoreUtility.findGameObject(ItemScroll.gameObject, targetName);
        }
        catch (Exception)
        {            
            
        }
        if (null != TargetTable)
        {
            ItemScroll.CenterOnWithOutSpring(TargetTable.transform);
        }
    }
    private void NextBox()
    {
        GameObject CurrentTable = ItemScroll.centeredObject;

        if (null == CurrentTable)
        {
            return;
        }
        GameObject TargetTable = null;
        try
        {
            int currentIdx = 0;
            // Mirrors OnPreBox with index plus one; past the last page nothing is found and the
            // scroll stays put.
            int.TryParse(CurrentTable.name.Substring(CurrentTable.name.Length - 1, 1), out currentIdx);
            string prefixName = CurrentTable.name.Substring(0, CurrentTable.name.Length - 1);
            string targetName = prefixName + (currentIdx + 1);

            TargetTable = CoreUtility.findGameObject(ItemScroll.gameObject, targetName);
        }
        catch (Exception)
        {            
            
        }
        if (null != TargetTable)
        {
            ItemScroll.CenterOnWithOutSpring(TargetTable.transform);
        }
    }
}
