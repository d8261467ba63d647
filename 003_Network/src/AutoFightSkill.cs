/*
 * Holds one auto-fight skill id with its cooldown time.
 */
using System;

public class AutoFightSkill
{
    public UInt16 Id;
    public UInt32 CdTime;

}
