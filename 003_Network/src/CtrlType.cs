/// <summary>
/// Why the server logic moves an entity; added to its move-flag word (see MoveFlag).
/// </summary>
public enum CtrlType : uint
{
    CtrlType_SkillSelect = 0x100000,
    CtrlType_DispatcherSelf = 0x200000,
}
