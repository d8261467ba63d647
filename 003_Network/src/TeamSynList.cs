/// <summary>
/// Values 0 to 3 follow the TeamSynInfo field order: hp, hp_max, mp, mp_max.
/// </summary>
public enum TeamSynList
{
	team_hp,
	team_hp_max,
	team_mp,
	team_mp_max,
}
