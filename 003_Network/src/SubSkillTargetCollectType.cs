/// <summary>
/// Circle is 0 and Rectangle is 1, value 2 is unused, then come 3 to 5, and finally 20.
/// </summary>
public enum SubSkillTargetCollectType
{
	Circle,
	Rectangle,
	Sector = 3,
	CircleExpand,
	RectangleExpand,
	SectorExpand,
	UseMainSkillRange = 20,
}
