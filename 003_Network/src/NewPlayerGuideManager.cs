/*
 * Tracks which beginner guides are done and chooses the next one to trigger. The done set is
 * stored on the server as counters keyed 1000 + id / 32, with one bit per guide (id % 32).
 * SetGuideDoneList loads the done ids and rebuilds the undone list from the guide table, sorted by
 * level and then id. CheckGuide walks that sorted list and returns the first guide whose level,
 * map, trigger type, instance and detail conditions hold, and SendGuideBeginToServer marks a guide
 * done and uploads its counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;

public class NewPlayerGuideManager : TSingleton<NewPlayerGuideManager>
{
    /// <summary>
    /// Done ids and undone guides are kept disjoint by the methods that add to either list.
    /// </summary>
    private List<int> m_GuideDoneList = new List<int>();
    private List<NewPlayerGuide> m_GuideUnDoneList = new List<NewPlayerGuide>();

    public List<int> DoneList
    {
        get { return m_GuideDoneList; }
    }

    //把全部引导设置为完成
    public void _debug_finish_all()
    {
        foreach (NewPlayerGuide g in m_GuideUnDoneList)
        {
            if (false == m_GuideDoneList.Contains(g.Id))
            {
                m_GuideDoneList.Add(g.Id);
            }
        }
        m_GuideUnDoneList.Clear();

        UpdatePlayerCounterDataClientCmd cmd = new UpdatePlayerCounterDataClientCmd();
        cmd.num = 9;
        cmd.data = new PlayerCounterData[cmd.num];

        for (int i = 0; i < cmd.num; ++i)
        {
            cmd.data[i].key = 1000 + i;
            uint newFood = 0;
            for (int j = 0; j < 32; ++j)
            {
                if (m_GuideDoneList.Contains(i * 32 + j))
                {
                    // Bit j of counter i stands for guide i * 32 + j; for example guide 70 is bit
                    // 6 of key 1002.
                    newFood = CoreUtility.MaskSet(newFood, j);
                }
            }
            cmd.data[i].value = (int)newFood;
        }

        Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_PLAYER_COUNTER_DATA_CLIENTCMD_CS, cmd);
    }

    //把某个引导重置为没有完成
    public void _debug_reset_guide(int id)
    {
        if (false == m_GuideDoneList.Contains(id))
        {
            return;
        }

        m_GuideDoneList.Remove(id);

        NewPlayerGuide guide = RCD.NewPlayerGuide(id);
        if (null != guide)
        {
            m_GuideUnDoneList.Add(guide);
        }

        SortUndoneGuide();
    }

    private void SortUndoneGuide()
    {
        m_GuideUnDoneList.Sort(
            delegate(NewPlayerGuide guide1, NewPlayerGuide guide2)
            {
                // Sorts by ascending level, then ascending id within a level.
                return guide1.Level == guide2.Level ? guide1.Id.CompareTo(guide2.Id) : guide1.Level.CompareTo(guide2.Level);
            });
    }

    /// <summary>
    /// Marks the guide done as soon as it begins. It uploads only the counter holding the id,
    /// rebuilt from the whole done list. For example, id 70 gives counter key 1002, and bits 0 to
    /// 31 cover guides 64 to 95.
    /// </summary>
    public void SendGuideBeginToServer(int id)
    {
        if (m_GuideDoneList.Contains(id))
        {
            return;
        }

        m_GuideDoneList.Add(id);
        m_GuideUnDoneList.RemoveAll(delegate(NewPlayerGuide guide) {return guide.Id == id;});

        UpdatePlayerCounterDataClientCmd cmd = new UpdatePlayerCounterDataClientCmd();
        cmd.num = 1;
        cmd.data = new PlayerCounterData[1];

        int newDataId = id / 32;
        cmd.data[0].key = newDataId + 1000;

        uint newFood = 0;
        int ux32 = newDataId * 32;
        for (int j = 0; j < 32; ++j)
        {
            if (m_GuideDoneList.Contains((ushort)(ux32 + j)))
            {
                newFood = CoreUtility.MaskSet(newFood, j);
            }
        }
        cmd.data[0].value = (int)newFood;

        Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_PLAYER_COUNTER_DATA_CLIENTCMD_CS, cmd);
    }

    public void SetGuideDoneList(List<int> ids)
    {
        // Copies the list, so later edits to the caller's list do not affect the manager.
        m_GuideDoneList = new List<int>(ids);
        m_GuideUnDoneList.Clear();
        InitUnDoneList();
    }

    private void InitUnDoneList()
    {
        foreach (NewPlayerGuide guide in RCD.m_NewPlayerGuide.Values)
        {
            // Guides with id 0 or no script are never queued.
            if (guide.Id != 0 && false == string.IsNullOrEmpty(guide.Script) && false == m_GuideDoneList.Contains((ushort)guide.Id))
            {
                m_GuideUnDoneList.Add(guide);
            }
        }

        SortUndoneGuide();

        // Refreshes UI enable and visibility state once the new undone list is in place.
        NewPlayerGuideUtil.UpdateUIControl_Enable();
        NewPlayerGuideUtil.UpdateUIControl_Visible();
    }

    /// <summary>
    /// Returns nothing in FirstBattle maps, and uses map 0 in Rest maps. The loop stops at the
    /// first matching guide whose level is above the player's, so the result depends on the table's
    /// enumeration order.
    /// </summary>
    private List<uint> FindValidGuides(int lastGuide, int level, int mapid)
    {
        List<uint> retList = new List<uint>();
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            return retList;
        }

        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            mapid = 0;
        }

        foreach (NewPlayerGuide guide in RCD.m_NewPlayerGuide.Values)
        {
            if (guide.Map == mapid && lastGuide < guide.Id && 0 <= guide.Level)
            {
                if (level < guide.Level)
                {
                    break;
                }
                retList.Add((uint)guide.Id);
            }
        }

        return retList;
    }

    public bool IsGuideDone(int id)
    {
        return m_GuideDoneList.Contains(id);
    }

    private uint GetPlayerLevel()
    {
        MainPlayerBaseComponent compBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != compBase)
        {
            return compBase.GetValueT<uint>("Level", 0);
        }
        return 0;
    }

    /// <summary>
    /// Returns the first guide in level-then-id order that passes every check, or -1.
    /// </summary>
    public int CheckGuide(List<NewPlayerGuideTriggerType> trigger_types)
    {
        uint level = GetPlayerLevel();

        ushort instance_id = 0;
        if (null != TSingleton<InstanceAreaInfo>.Me)
        {
            ushort current_instance;
            // instance_id becomes the id of the instance before the current one, but only if that
            // one has a nonzero score; otherwise it stays 0.
            TSingleton<InstanceAreaInfo>.Me.GetCurrentInstanceAndGroup(out current_instance);
            InstanceEntry entry = RCD.InstanceEntry(current_instance);
            if (null != entry)
            {
                InstanceInfo ii = TSingleton<InstanceAreaInfo>.Me.GetInstanceInfo(entry.Previous);
                if (null != ii && 0 != ii.score)
                {
                    instance_id = ii.id;
                }
            }
        }

        foreach (NewPlayerGuide guide in m_GuideUnDoneList)
        {
            // Map 0 guides match only in Rest maps; any other map value must equal the current map
            // id.
            if (guide.Level <= level && ((0 != guide.Map && guide.Map == RunHandler.CurrentMapId) || (0 == guide.Map && MapFieldType.Rest == RunHandler.CurrentMapFieldType)) && trigger_types.Contains((NewPlayerGuideTriggerType)guide.TriggerType))
            {
                // InstanceFinish 0 means no instance requirement.
                if (0 == guide.InstanceFinish || (ushort)guide.InstanceFinish == instance_id)
                {
                    if (CheckGuideDetail(guide))
                    {
                        return guide.Id;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Trigger type 0 always passes, 4 needs another player entity present, 3 needs unread mail,
    /// and 2 needs one of the listed items. Any other type fails.
    /// </summary>
    public static bool CheckGuideDetail(NewPlayerGuide guide)
    {
        if (guide.TriggerType == 0)
        {
            return true;
        }

        if (4 == guide.TriggerType)
        {
            bool hasNear = false;
            EntityManager.Me.ForeachEntities(
                delegate(EntityComponent entity)
                {
                    if (EntityUtil.GetEntityType(entity.EntityID) == SceneEntryType.SceneEntry_Player && !entity.IsMainPlayer)
                    {
                        hasNear = true;
                        // Returns false once another player is found; every other entity returns
                        // true.
                        return false;
                    }
                    return true;
                }
            );
            return hasNear;
        }
        else if (3 == guide.TriggerType)
        {
            return TSingleton<MailDataManager>.Me.MailUnReadNum() > 0;
        }
        else if (2 == guide.TriggerType)
        {
            foreach (uint id in guide.ItemFetchList)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetFirstItemByBaseId(id, PackageSubType.PackageSubType_Common);
                if (null != item)
                {
                    return true;
                }

                // The listed id 99999999 is also satisfied by GetFirstPurpleQualityEquipByRole
                // returning nonzero.
                if (99999999 == id)
                {
                    if (NewPlayerGuideUtil.GetFirstPurpleQualityEquipByRole() != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Returns the first undone fetch-instruction guide, in sorted order, that is within the
    /// player's level and lists this item; returns -1 if none does.
    /// </summary>
    public int CheckItemGuide(uint item_base_id)
    {
        uint level = GetPlayerLevel();

        foreach (NewPlayerGuide guide in m_GuideUnDoneList)
        {
            if (guide.Level <= level && guide.TriggerType == (Byte)NewPlayerGuideTriggerType.TFetchInstruction && guide.ItemFetchList.Contains(item_base_id))
            {
                return guide.Id;
            }
        }
        return -1;
    }
}
