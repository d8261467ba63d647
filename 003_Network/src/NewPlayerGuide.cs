using System.Collections.Generic;

/// <summary>
/// Holds one new-player guide step, including its trigger, map, follow-up guide and a '|'-separated
/// list of fetched item ids.
/// </summary>
public class NewPlayerGuide
{
    public int Id;
    public uint Level;
    public int TriggerType;
    public string Script = "";


    public int Map;



    public int InstanceFinish;

    public string ItemFetch = "";
    private List<uint> _ItemFetch;
    public List<uint> ItemFetchList
    {
        get
        {
            // Parsed once and cached, so changing ItemFetch after the first read does not change
            // this list.
            if (_ItemFetch == null)
            {
                _ItemFetch = new List<uint>();
                _ItemFetch.AddRange(CoreStringTools.StringToUInts(ItemFetch, '|'));
            }
            return _ItemFetch;
        }
    }

    public int FollowGuide;

    public bool IsWeakGuide;
}
