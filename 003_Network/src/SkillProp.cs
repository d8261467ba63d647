/// <summary>
/// Numbers skill properties in two ranges: Prop_ entries count up from zero (0 to 29), while
/// SkillPropValue_ entries start at an explicit 100.
/// </summary>
public enum SkillProp
{
	Prop_ColdTime_Value,
	Prop_ColdTime_Percent,
	Prop_CastTime_Value,
	Prop_CastTime_Percent,
	Prop_ContinusTime_Value,
	Prop_Treat_value,
	Prop_Treat_percent,
	Prop_Threat_value,
	Prop_Threat_percent,
	Prop_Attack_value,
	Prop_Attack_percent,
	Prop_TargetHp_Value,
	Prop_SuckHp_value,
	Prop_SuckHp_percent,
	Prop_Attack_Critical,
	Prop_RageCost_Value,
	Prop_RageCost_Percent,
	Prop_LastTime_Value,
	Prop_LastTime_Percent,
	Prop_CastInterval_Value,
	Prop_CastInterval_Percent,
	Prop_Distance_Far,
	Prop_Distance_Near,
	Prop_BuffNum_Cost,
	Prop_Hp_Cost_Percent,
	Prop_Rage_Cost_Percent,
	Prop_Interrupt_Percent,
	Prop_Interrupt_Resistence_Percent,
	Prop_InterruptType_Value,
	Prop_Dispel_Percent,
	/// <summary>
	/// The explicit 100 restarts the count, so the entries below take 101 through 107. The Prop_
	/// range stays clear of this one while it has at most 100 members, values 0 to 99.
	/// </summary>
	SkillPropValue_ColdTime = 100,
	SkillPropValue_DelayTime,
	SkillPropValue_CastTime,
	SkillPropValue_LastTime,
	SkillPropValue_ContinusTime,
	SkillPropValue_RageCost,
	SkillPropValue_EffectDelay,
	SkillPropValue_CastInterval,
}
