/*
 * Tracks which skill a shortcut trigger is casting, its combo step and its cast start time; Reset
 * returns every field to null or zero.
 */
using UnityEngine;
using Network;
using Protocols;

public class SkillTriggerState
{
    public ClientSkillData SkillData;
    public ushort ShortcutKeySkillId;
    public int ComboStep;
    public float CastStartTime;

    public void Reset()
    {
        SkillData = null;
        ShortcutKeySkillId = 0;
        ComboStep = 0;
        CastStartTime = 0;
    }
}
