/// <summary>
/// What a hook-on card was used for.
/// </summary>
public enum EUSE_HOOKONCARDTYPE : uint
{
    EUSE_HOOKONCARD_INST = 1,
    EUSE_HOOKONCARD_MOUNT = 2,
}
