/// <summary>
/// String keys for entity properties, where each constant's value equals its own member name, so
/// nameof(EntityPropertyID.X) and the literal give the same key. Because every name is distinct,
/// every key is distinct too. The members are const, so other assemblies copy the text in when they
/// compile; after a value changes, they keep using the old text until they are rebuilt. Renaming a
/// member while leaving its value alone does not change the key. The keys cover model and weapon
/// names, movement, combat stats, VIP data, NPC and AI settings, dart data and map-lost data.
/// </summary>
public static class EntityPropertyID
{
    public const string ModelName = "ModelName";
    public const string ModelMeshName = "ModelMeshName";
    public const string MainWeaponName = "MainWeaponName";
    public const string ViceWeaponName = "ViceWeaponName";
    public const string ModelScale = "ModelScale";
    public const string WeaponScale = "WeaponScale";
    public const string EntityName = "EntityName";
    public const string BoolState = "BoolState";
    public const string MoveSpeed = "MoveSpeed";
    public const string Direction = "Direction";
    public const string RolePos = "RolePos";
    public const string MoveFlag = "MoveFlag";
    public const string EntityRadius = "EntityRadius";
    public const string Killer = "Killer";
    public const string MainWeaponID = "MainWeaponID";
    public const string ClothID = "ClothID";
    public const string Orgnament = "Orgnament";
    public const string Race = "Race";
    public const string Role = "Role";
    public const string Sex = "Sex";
    public const string Country = "Country";
    public const string Guild = "Guild";
    public const string MapID = "MapID";
    public const string Level = "Level";
    public const string SceneEntryState = "SceneEntryState";
    public const string CurrentExp = "CurrentExp";
    public const string Power = "Power";
    public const string MainWeaponQualityLevel = "MainWeaponQualityLevel";
    public const string RoleTitleId = "RoleTitleId";
    public const string DragsoulTransId = "DragsoulTransId";
    public const string MaxHP = "MaxHP";
    public const string HP = "HP";
    public const string MaxMP = "MaxMP";
    public const string MP = "MP";
    public const string MaxRage = "MaxRage";
    public const string Rage = "Rage";
    public const string Attack = "Attack";
    public const string MaxStrength = "MaxStrength";
    public const string Strength = "Strength";
    public const string Crit = "Crit";
    public const string Resist = "Resist";
    public const string Vampire = "Vampire";
    public const string Anti = "Anti";
    public const string DaityHonor = "DaityHonor";
    public const string MaxDaityHonor = "MaxDaityHonor";
    public const string IsVip = "IsVip";
    public const string IsCanFight = "IsCanFight";
    public const string WeaponState = "WeaponState";
    public const string VipLevel = "VipLevel";
    public const string VipExp = "VipExp";
    public const string VipTime = "VipTime";
    public const string VipTime_record = "VipTime_record";
    public const string VipReliveCount = "VipReliveCount";
    public const string VipReliveCount_Dup = "VipReliveCount_Dup";
    public const string VipHookOnTimes = "VipHookOnTimes";
    public const string SelectedEntity = "SelectedEntity";
    public const string OperaId = "OperaId";
    public const string LookAtPlayerId = "LookAtPlayerId";
    public const string DeadTimes = "DeadTimes";
    public const string InstanceType = "InstanceType";
    public const string InstanceId = "InstanceId";
    public const string IsMailDataRequested = "IsMailDataRequested";
    public const string SkillPoint = "SkillPoint";
    public const string DragonBabyMaster = "DragonBabyMaster";
    public const string DragonBabyThisId = "DragonBabyThisId";
    public const string DragonBabyBaseId = "DragonBabyBaseId";
    public const string LogicID = "LogicID";
    public const string NpcType = "NpcType";
    public const string Master = "Master";
    public const string BodyLevel = "BodyLevel";
    public const string OgranState = "OgranState";
    public const string NpcBirthExhibit = "NpcBirthExhibit";
    public const string NpcBirthData = "NpcBirthData";
    public const string NpcTeamId = "NpcTeamId";
    public const string Helper = "Helper";
    public const string NpcFightTime = "NpcFightTime";
    public const string ShareThreat = "ShareThreat";
    public const string BeShareThreat = "BeShareThreat";
    public const string TotalThreat = "TotalThreat";
    public const string TotalDamage = "TotalDamage";
    public const string NpcAiPause = "NpcAiPause";
    public const string DartType = "DartType";
    public const string DartLeftTime = "DartLeftTime";
    public const string DartPath = "DartPath";
    public const string MapLostHost = "MapLostHost";
    public const string MapLostQuality = "MapLostQuality";
    public const string MapLostOwnerType = "MapLostOwnerType";
    public const string AiScriptUrl = "AiScriptUrl";
    public const string AiHpCondition = "AiHpCondition";
    public const string BattleValue = "BattleValue";
}
