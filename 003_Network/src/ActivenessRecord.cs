/// <summary>
/// One activeness entry: its id, the day it counts for and how often it was done.
/// </summary>
public struct ActivenessRecord
{
    public uint id;
    public uint day;
    public uint added_times;
}
