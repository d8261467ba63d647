/// <summary>
/// Skill range shapes numbered from 1 upward; SkillRangeType_Max takes 12, one past the last shape.
/// </summary>
enum SkillRangeType
{
	SkillRangeType_SelectEnemy = 1,
	SkillRangeType_Circle,
	SkillRangeType_Line,
	SkillRangeType_Self,
	SkillRangeType_Sector,
	SkillRangeType_HalfCircle,
	SkillRangeType_CurrentSelect,
	SkillRangeType_BidirectionalLine,
	SkillRangeType_Dart,
	SkillRangeType_Sector_30,
	SkillRangeType_Sector_60,
	SkillRangeType_Max,
}
