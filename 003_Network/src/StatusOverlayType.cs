/// <summary>
/// Overlay rules as bit flags from 0x1 to 0x40; None is zero, meaning no bits are set.
/// </summary>
public enum StatusOverlayType
{
	StatusOverlayType_None,
	StatusOverlayType_Time = 1,
	StatusOverlayType_TimeCover = 2,
	StatusOverlayType_Number = 4,
	StatusOverlayType_Effect = 8,
	StatusOverlayType_EffectCover = 0x10,
	StatusOverlayType_LevelCover = 0x20,
	StatusOverlayType_DiffPlayerExist = 0x40,
}
