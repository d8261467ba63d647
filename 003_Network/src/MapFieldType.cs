/// <summary>
/// The kind of a map, MapData.Field: 1 the town, 3 a fight map, 7 the first battle. Kinds above
/// Normal are fight maps. Login is not a map's kind: RunHandler reports it while login is current.
/// </summary>
public enum MapFieldType
{
	Login = -1,
	None = 0,
	Rest = 1,
	Normal = 2,
	Fight = 3,
	FightRace = 4,
	FirstBattle = 7,
}
