/// <summary>
/// An NPC's id and its new direction, the same ushort type as MapNpc.dir.
/// </summary>
public struct NpcChangeDirClientCmd
{
    public uint npc_id;
    public ushort dir;
}
