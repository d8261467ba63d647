/*
 * Holds one AI skill configuration row as plain public fields: the skill to use, its rate and
 * timing, HP and MP bounds for the caster and the target, flee and call-help distances, hate
 * order, and status, target and NPC filters kept as strings. There is no logic here; other code
 * reads these fields.
 */
using MiniJSON;

/// <summary>
/// AI技能
/// </summary>
public class AISkill
{
    public int      Id;
    public ushort   SkillId;
    public int      Rate;
    public int      UseTime;
    public int      BeginTime;
    public int      HpLower;
    public int      HpUpper;
    public int      MpLower;
    public int      MpUpper;
    public byte     ModifyChaseStop;
    public int      CallHelpRange;
    public int      FleeMinDist;
    public int      FleeMaxDist;
    public int      FleeTime;
    public int      HateSeq;
    public int      TargetHpLower;
    public int      TargetHpUpper;
    public int      TargetMpLower;
    public int      TargetMpUpper;
    public byte     TargetRole;
    public string   SelfStatus = "";
    public string   TargetType = "";
    public string   TargetStatus = "";
    public string   HatePos = "";
    public string   NpcId = "";
}
