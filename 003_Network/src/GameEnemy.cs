/*
 * Holds an enemy's 64-bit id with permanent and temporary threat, summed by Threat.
 */
using System;
using UnityEngine;
using PlayerLogic;

public struct GameEnemy
{
    public UInt64 enemy;
    public int threatVal;
    public int tempThreatVal;

    //需要按不同仇恨排序
    public int Threat
    {
        get { return threatVal + tempThreatVal; }
    }
};
