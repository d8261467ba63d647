/// <summary>
/// Parts of an entity's avatar that load as separate models.
/// </summary>
public enum AvatarBodyPart
{
	None,
	Body_Skeleton,
	Body_Mesh,
	MainWeapon,
	ViceWeapon,
}
