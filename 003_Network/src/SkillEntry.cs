/*
 * Holds one skill configuration row and derives values from a few packed string fields. Distance
 * holds "near=far", SkillAttackPercentRange holds "min-max", and AutoLock holds up to three
 * '='-separated numbers. The getters split and parse these on every read without caching.
 * RangeDesc turns RangeType and Range into localized text. ParseAutoLock falls back to DistanceFar
 * when its distance part is zero.
 */
using MiniJSON;

public class SkillEntry
{
    public ushort id;
    public ushort Level;
    public string Name = "";
    public ushort NeedLevel;
    public uint Targets;
    public bool TargetCombinationOp = false;
    public uint HurtFlag;
    public uint HurtType;
    public bool Ispk = false;
    public string Weapon = "";
    public ushort PassiveLoadType;
    public string Distance = "";
    public ushort ReleaseType;
    public int CostRage;
    public uint CostRagePercent;
    public uint CostMp;
    public uint CostHp;
    public uint MissileFlySpeed;
    public uint ColdTime;
    public uint ExhibitTime;
    public uint ChantTime;
    public uint LastTime;
    public uint ContinusTime;
    public uint Range;
    public uint RangeType;
    public byte Center;
    public uint DelayTime;
    public uint TargetMaxNum;
    public uint SkillAttackPercent;
    public uint SkillAttackValue;
    public string SkillAttackPercentRange = "";
    public uint Role;
    public uint NeedMoney;
    public uint NeedSkillPoint;
    public uint NeedCostSkillPoint;
    public string PreStudySkill = "";
    public string Explain = "";
    public ushort PreTouchSkill;
    public uint ResourceID;
    public uint ShareId;
    public uint AttackInterval;
    public string AfterSkill = "";
    public uint SkillTreatPercent;
    public uint SkillTreatValue;
    public uint Talent;
    public int Threat;
    public int ThreatRatio;
    public int DecThreat;
    public bool SelfSteering;
    public int HandWeapon;
    public string PreStatus = "";
    public string TargetStatus = "";
    public uint TargetHpLowerValue = 100;
    public string SelfStatus = "";
    public bool NextNormalAttact = true;
    public bool ActiveCommonAttack = false;
    public bool TriggerCommonColdDown = true;
    public bool InterruptNormalSkill = true;
    public string Saying = "";
    public string ExtraEffectDesc = "";
    public uint CostMpPercent;
    public uint CostHpPercent;
    public uint MutexBoolState;
    public int Interrupt;
    public int InterruptPercent;
    public string TouchSkill = "";
    public int InterruptResistencePercent;
    public int DispelPercent;
    public bool MainSkillHurt = true;
    public bool IsRideSkill = false;
    public bool CanMoveUse = false;
    public uint LogicType;
    public ushort DartId;
    public bool NeedNoBattleStatus;
    public bool NeedFaceTarget;
    public bool NeedBehindTarget;
    public string AutoLock = "";

    /// <summary>
    /// Reads the part after the first '='. For Distance "200=800" this gives 800.
    /// </summary>
    public int DistanceFar
    {
        get
        {
            int splitpos = Distance.IndexOf('=');
            // Returns 0 when there is no '=' (IndexOf gives -1) or the '=' comes first, so an
            // empty Distance also gives 0.
            if (splitpos <= 0) return 0;

            int max = 0;
            // A part that does not parse leaves max at 0, because TryParse writes 0 on failure.
            int.TryParse(Distance.Substring(splitpos + 1), out max);
            return max;
        }
    }

    /// <summary>
    /// Reads the part before the first '='. "200=800" gives 200, using the same zero fallbacks as
    /// DistanceFar.
    /// </summary>
    public int DistanceNear
    {
        get
        {
            int splitpos = Distance.IndexOf('=');
            if (splitpos <= 0) return 0;

            int min = 0;
            int.TryParse(Distance.Substring(0, splitpos), out min);
            return min;
        }
    }

    /// <summary>
    /// Circle, line, sector, half-circle and bidirectional-line texts format Range into their
    /// localized template. Self, select-enemy and current-select texts take no number. Any other
    /// RangeType gets the "NotHas" text.
    /// </summary>
    public string RangeDesc
    {
        get
        {
            switch ((SkillRangeType)RangeType)
            {
                case SkillRangeType.SkillRangeType_Circle:
                    return string.Format(Localization.Get("SkillRangeTypeDesc_Circle"), Range);
                case SkillRangeType.SkillRangeType_Line:
                    return string.Format(Localization.Get("SkillRangeTypeDesc_Line"), Range);
                case SkillRangeType.SkillRangeType_Self:
                    return Localization.Get("SkillRangeTypeDesc_Self");
                case SkillRangeType.SkillRangeType_Sector:
                    return string.Format(Localization.Get("SkillRangeTypeDesc_Sector"), Range);
                case SkillRangeType.SkillRangeType_HalfCircle:
                    return string.Format(Localization.Get("SkillRangeTypeDesc_HalfCircle"), Range);
                case SkillRangeType.SkillRangeType_BidirectionalLine:
                    return string.Format(Localization.Get("SkillRangeTypeDesc_BidirectionalLine"), Range);
                case SkillRangeType.SkillRangeType_SelectEnemy:
                    return Localization.Get("SkillRangeTypeDesc_SelectEnemy");
                case SkillRangeType.SkillRangeType_CurrentSelect:
                    return Localization.Get("SkillRangeTypeDesc_CurrentSelect");
            }
            return Localization.Get("NotHas");
        }
    }

    /// <summary>
    /// Splits "min-max" at the first '-'. "80-120" gives 80 here and 120 from AttackPecentRangeMax.
    /// A missing or leading '-' gives 0.
    /// </summary>
    public uint AttackPecentRangeMin
    {
        get
        {
            int splitpos = SkillAttackPercentRange.IndexOf('-');
            if (splitpos <= 0) return 0;
            uint min = 0;
            uint.TryParse(SkillAttackPercentRange.Substring(0, splitpos), out min);
            return min;
        }
    }

    public uint AttackPecentRangeMax
    {
        get
        {
            // The tail keeps any later '-', so "80-120-5" fails to parse and gives 0.
            int splitpos = SkillAttackPercentRange.IndexOf('-');
            if (splitpos <= 0) return 0;
            uint max = 0;
            uint.TryParse(SkillAttackPercentRange.Substring(splitpos + 1), out max);
            return max;
        }
    }

    /// <summary>
    /// Returns the lock type from the first number and fills dist and angle from the second and
    /// third. Any part that is absent leaves its output at 0.
    /// </summary>
    public uint ParseAutoLock(out float dist, out float angle)
    {
        uint lockType = 0;
        dist = 0.0f;
        angle = 0.0f;
        uint[] values = CoreStringTools.StringToUInts(AutoLock, '=');
        if (values.Length > 0)
        {
            lockType = values[0];
        }
        if (values.Length > 1)
        {
            // The distance is stored in hundredths, so 500 gives 5.0. A configured 0 falls back to
            // DistanceFar, so with Distance "200=800" it gives 8.0.
            dist = (float)((values[1] == 0 ? (uint)DistanceFar : values[1]) * 0.01f);
        }
        if (values.Length > 2)
        {
            // The angle is passed through without scaling.
            angle = (float)values[2];
        }
        return lockType;
    }
}
