/*
 * Effect table row for an NPC. It has three '|'-separated effect strings, and each is split into
 * an array on every read with empty entries dropped.
 */
using UnityEngine;
using System;

// NPC基础特效展示表
public class NpcExhibitEffect
{
    public uint Id;
    public string OrganAlwaysEffect = "";
    public string OrganActiveEffect = "";
    public string OrganDeactiveEffect = "";

    public string[] OrganAlwaysEffectList
    {
        get
        {
            // An empty string gives an empty array, and "a||b" gives two entries.
            return OrganAlwaysEffect.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    public string[] OrganActiveEffectList
    {
        get
        {
            return OrganActiveEffect.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    public string[] OrganDeactiveEffectList
    {
        get
        {
            return OrganDeactiveEffect.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
