/*
 * Turns an entity into a dragon baby that belongs to a master entity. SetBabyInfo stores the base
 * id, the per-master id and the master id both as entity properties and as fields, then looks up
 * the base id's table entry to set ModelName, ModelScale by quality, and star quality. Each
 * initialized instance sits in a static list that the FindBy lookups search, and a static counter
 * hands out new baby entity ids until the list empties. When the avatar attaches, it is raised and
 * one effect layer picked by star quality is turned on; when the master entity shuts down, the
 * baby's cached entity is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//小娃娃模型动态缩放比例: 不同品质不同比例
//Quality1: 0.3f;
//Quality2: 0.4f;
//Quality3: 0.5f;
//Quality4: 0.6f;
//Quality5: 0.7f;

public class DragonBabyBaseComponent : EntityComponent
{
    /// <summary>
    /// Local height given to the avatar in OnAvatarAttached, so the model floats above the entity
    /// origin.
    /// </summary>
    public const float BabyMoveHeight = 1.4f;


    public ulong m_MasterId;        //master'entity's id
    public uint m_BabyThisId;       //baby own id at [master's] personal
    public uint m_BabyBaseId;       //baby's basic id, model name from this
    public byte m_Quality = 0;       //baby's quality
    public byte m_StarQuality = 0;   //quality of appearance

    /// <summary>
    /// Shared by all instances and reset to 1000 in OnShutDown once no baby is left in LIST.
    /// </summary>
    private static uint m_BabyIdInc = 1000;//inc this id for each baby's id
    /// <summary>
    /// Registry of initialized babies: added in OnInit, removed in OnShutDown; both FindBy methods
    /// search only this list.
    /// </summary>
    private static List<DragonBabyBaseComponent> LIST = new List<DragonBabyBaseComponent>();
    public static float BabyScale(byte quality)
    {
        switch (quality)
        {
            case 1:
                return 0.3f;
            case 2:
                return 0.4f;
            case 3:
                return 0.5f;
            case 4:
                return 0.6f;
            case 5:
                return 0.7f;
            default:
                // Quality 0 or anything above 5 gets the same scale as quality 2.
                return 0.4f;
        }
    }

    //屏蔽后期果实的特效渲染: 用加法渲染的特效
    public static AnimationEventLayer BabyBodyEffectLayer(byte quality)
    {
        switch (quality)
        {
            case 1: return AnimationEventLayer.CommonLayer;
            case 2: return AnimationEventLayer.BuffLayer_0;
            case 3: return AnimationEventLayer.BuffLayer_1;
            case 4: return AnimationEventLayer.BuffLayer_2;
            case 5: return AnimationEventLayer.BuffLayer_3;
            // Example: star quality 3 turns on BuffLayer_1, while 0 or anything above 5 falls back
            // to BuffLayer_0.
            default: return AnimationEventLayer.BuffLayer_0;
        }
    }    

    public static ulong GetNewBabyId()
    {
        // Pre-increment, so the first id after a reset is built from 1001, not 1000.
        ++DragonBabyBaseComponent.m_BabyIdInc;
        return EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_DragonBaby, m_BabyIdInc);
    }

    public static DragonBabyBaseComponent FindByThisId(uint this_id)
    {
        foreach (DragonBabyBaseComponent it in DragonBabyBaseComponent.LIST)
        {
            // Skips entries whose id is 0, the value OnShutDown writes, so asking for id 0 returns
            // null; otherwise the first match wins.
            if (0 == it.m_BabyThisId) continue;
            if (this_id != it.m_BabyThisId) continue;
            return it;
        }//for i
        return null;
    }

    public static List<DragonBabyBaseComponent> FindByMaster(ulong master)
    {
        // A fresh list is returned each call, empty when the master has no babies, so callers may
        // change it without touching LIST.
        List<DragonBabyBaseComponent> ret = new List<DragonBabyBaseComponent>();
        foreach (DragonBabyBaseComponent it in DragonBabyBaseComponent.LIST)
            if (it.m_MasterId == master)
                ret.Add(it);

        return ret;
    }

    private void OnEntityShutDown(System.Object arg) 
    {
        if (arg == null) return;
        ulong arg1 = (ulong)arg;
        // Only reacts when the entity shutting down is this baby's master, as stored by
        // SetBabyInfo.
        if (arg1 != this.GetValueT<ulong>("DragonBabyMaster", 0ul)) return;
        EntityManager.Me.DestroyEntityCache(this.EntityID);//no way to reuse
    }

    public override void OnPreInit()
    {
        this.SetAddPropertyT<uint>("DragonBabyBaseId", 0);
        this.SetAddPropertyT<uint>("DragonBabyThisId", 0);
        this.SetAddPropertyT<uint>("DragonBabyMaster", 0);

        base.RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);//this specail component
    }
    public override void OnInit()
    {
        DragonBabyBaseComponent.LIST.Add(this);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnEntityShutDown, OnEntityShutDown);
    }
    public override void OnShutDown()
    {
        this.m_MasterId = 0;
        this.m_BabyThisId = 0;
        this.m_BabyBaseId = 0;
        this.m_StarQuality = 0;
        this.m_Quality = 0;

        UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnEntityShutDown, OnEntityShutDown);
        DragonBabyBaseComponent.LIST.Remove(this);

        // Once the last baby is gone the id counter starts over, so later babies can reuse ids
        // handed out before.
        if (DragonBabyBaseComponent.LIST.Count <= 0) DragonBabyBaseComponent.m_BabyIdInc = 1000;
    }
    public void SetBabyInfo(uint base_id, uint this_id, byte quality, ulong master, Role master_role)
    {
        this.SetValueT<uint>("DragonBabyBaseId", base_id);
        this.SetValueT<ulong>("DragonBabyMaster", master);
        this.SetValueT<uint>("DragonBabyThisId", this_id);

        this.m_MasterId = master;
        this.m_BabyBaseId = base_id;
        this.m_BabyThisId = this_id;
        // Must be set before SetBabyModel, which reads m_Quality for the model scale.
        this.m_Quality = quality;

        this.SetBabyModel(base_id, master_role);
    }
    private void SetBabyModel(uint base_id, Role master_role)
    {
        this.m_StarQuality = 0;
        DragonSoulEntry entry = RCD.DragonSoulEntry((int)base_id);
        // With no table entry, star quality stays 0 and neither ModelScale nor ModelName is
        // written.
        if (null == entry) return;

        this.m_StarQuality = entry.StarQuality;
        this.SetValueT<float>("ModelScale", BabyScale(this.m_Quality));
        this.SetValueT<string>("ModelName", entry.BabyModelName);
    }

    //process effect layer
    void OnAvatarAttached(System.Object arg)
    {
        // Clears all four buff layers first so a layer from an earlier avatar does not stay on;
        // the loop walks the enum values from BuffLayer_0 up to BuffLayer_3.
        for (AnimationEventLayer i = AnimationEventLayer.BuffLayer_0; AnimationEventLayer.BuffLayer_3 >= i; ++i)
            this.DeactiveAnimEventLayer(i);

        GameObject o = this.GetAvatar();
        if (null == o) return;

        o.transform.localPosition = new Vector3(0, BabyMoveHeight, 0);
        AnimationEventLayer layer = BabyBodyEffectLayer(this.m_StarQuality);

        if (AnimationEventLayer.InvalideLayer == layer) return;

        this.ActiveAnimEventLayer(layer);
    }
}
