/// <summary>
/// Names status element slots on a uint backing type. Each member's four-digit suffix equals its
/// numeric value, from 0 to 45.
/// </summary>
public enum SkillStatusElementEnum : uint
{
	/// <summary>
	/// The explicit 0u starts the sequence, and each later member is one more than the one before.
	/// Names and values stay aligned only while members keep this order with no gaps or insertions.
	/// </summary>
	SkillStatusElement_0000 = 0u,
	SkillStatusElement_0001,
	SkillStatusElement_0002,
	SkillStatusElement_0003,
	SkillStatusElement_0004,
	SkillStatusElement_0005,
	SkillStatusElement_0006,
	SkillStatusElement_0007,
	SkillStatusElement_0008,
	SkillStatusElement_0009,
	SkillStatusElement_0010,
	SkillStatusElement_0011,
	SkillStatusElement_0012,
	SkillStatusElement_0013,
	SkillStatusElement_0014,
	SkillStatusElement_0015,
	SkillStatusElement_0016,
	SkillStatusElement_0017,
	SkillStatusElement_0018,
	SkillStatusElement_0019,
	SkillStatusElement_0020,
	SkillStatusElement_0021,
	SkillStatusElement_0022,
	SkillStatusElement_0023,
	SkillStatusElement_0024,
	SkillStatusElement_0025,
	SkillStatusElement_0026,
	SkillStatusElement_0027,
	SkillStatusElement_0028,
	SkillStatusElement_0029,
	SkillStatusElement_0030,
	SkillStatusElement_0031,
	SkillStatusElement_0032,
	SkillStatusElement_0033,
	SkillStatusElement_0034,
	SkillStatusElement_0035,
	SkillStatusElement_0036,
	SkillStatusElement_0037,
	SkillStatusElement_0038,
	SkillStatusElement_0039,
	SkillStatusElement_0040,
	SkillStatusElement_0041,
	SkillStatusElement_0042,
	SkillStatusElement_0043,
	SkillStatusElement_0044,
	/// <summary>
	/// The last member has no trailing comma, so appending a member needs a comma added here first.
	/// </summary>
	SkillStatusElement_0045
}
