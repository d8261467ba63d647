/// <summary>
/// Move-flag bit set while the server logic moves the entity (see MoveFlag).
/// </summary>
public enum EMOVE_STATUS : uint
{
    EMS_SERVERCTRL = 0x400,
}
