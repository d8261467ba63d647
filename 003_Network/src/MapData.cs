/// <summary>
/// Holds one map record with names, resource paths, camps, thumbnail scale and position, and byte
/// flags. NpcConfigManager finds a scene's NPC config from NpcConfigFilePath with ".xml" removed.
/// </summary>
public class MapData
{
    public uint id;
    public string Name = "";
    public int ResourceMapID;
    public byte SeeNothing;
    public string ResourceName = "";
    public string NpcConfigFilePath = "";
    public string BackGroundPicture = "";
    public string BackGroundMusic = "";
    public string Thumbnail = "";
    public string SenceSound = "";
    public ushort PlayerCamp;
    public ushort NpcDefaultCamp;
    public uint ThumbnailScale;
    public uint ThumbnailBasePosX;
    public uint ThumbnailBasePosY;
    public byte CanUseRide;
    public byte Field;
}
