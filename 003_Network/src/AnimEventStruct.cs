/*
 * Holds one row of the animation event table. A flag helper maps the Repeat bit to a bool. An
 * event record reads and writes its Parameter string one key at a time through a property map that
 * is parsed lazily.
 */
using UnityEngine;
using System;
/// <summary>
/// 动画事件表,对应动画表中的一条数据
/// </summary>
public class AnimEventFlag
{
	public const uint Repeat = 1;
	// Re-armed when the clip is rewound to before the event.
	public const uint Reverse = 2;
		
	public bool repeat;
		
	public void UIntToFlags(uint flag)
	{
		// Only the Repeat bit is read here. The Reverse bit has no matching field.
		repeat = !(0 == (flag & Repeat) );
	}
		
	public uint FlagsToUInt()
	{
		uint flag = 0;
				
		if (repeat)
		{
			flag |= Repeat;	
		}
				
		return flag;
	}
}

public class AnimationEventStruct
{
	public int event_id;
	
    public string anim_name = "";
    public float time = -1;
	public ushort event_layer;
	public ushort func_type;
	public uint flag;
	public string Parameter = "";

    SD_PropertyMap m_map = new SD_PropertyMap();

    /// <summary>
    /// 请谨慎使用该函数，事件参数必须是"key1=value1|key2=value2|key3=value3"形式
    /// </summary>
    public string this[string key]
    {
        get
        {
            if (m_map.Count <= 0)
            {
                // The map is parsed on first access, and again on any later access while it is
                // still empty.
                m_map.FromString(Parameter);
            }
            return m_map[key];
        }
        set
        {
            if (m_map.Count <= 0)
            {
                m_map.FromString(Parameter);
            }
            m_map[key] = value;
            // Every write turns the whole map back into a string and stores it in Parameter.
            Parameter = m_map.ToString();
        }
    }

    public void ClearParameter()
    {
        Parameter = "";
        // Passes the cleared Parameter to the same FromString call the indexer uses, so the cache
        // is rebuilt from the empty text.
        m_map.FromString(Parameter);
    }
}
