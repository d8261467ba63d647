/*
 * Pairs an original skill id with its replacement skill id.
 */
using UnityEngine;

public class DragonSoulSkillChange
{
	public ushort id;
	public ushort OriginalSkillId;
	public ushort NewSkillId;
}
