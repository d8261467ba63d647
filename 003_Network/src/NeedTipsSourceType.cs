/// <summary>
/// Where an item tip was opened from; it decides which buttons the tip shows.
/// </summary>
public enum NeedTipsSourceType
{
    NeedTipsSourceType_None = 0,
    NeedTipsSourceType_CharacterPackage,
    NeedTipsSourceType_CharacterEquip,
    NeedTipsSourceType_Shop,
    NeedTipsSourceType_Chat,
    NeedTipsSourceType_WatchPlayer,
}
