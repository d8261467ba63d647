/// <summary>
/// One event recorded by a client-run instance (see InstanceEventUtil), sent with
/// FinishClientInstance. What param_1 to param_3 hold depends on EventType.
/// </summary>
public struct ClientInstanceEvent
{
    public ClientInstanceEventType EventType;
    public SkillTarget caster;
    public SkillTarget target;
    public uint param_1;
    public uint param_2;
    public uint param_3;
}
