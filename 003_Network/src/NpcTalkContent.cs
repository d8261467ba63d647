/*
 * NPC talk settings plus a small DartLike id/type pair. NpcTalkContent keeps its table fields as
 * raw strings and parses them on first access. InstanceId becomes an int list, AutoSayingInterval
 * a min/max pair, and the content, head-image and sound fields become groups of lines. Results are
 * cached in private fields, so later changes to the source strings are not picked up.
 * SendNpcFunctionMessage splits FunctionMessage into two parts and passes them to
 * NGUIX_UIPanelMessage.Send1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DartLike
{
	public ushort id;		// 索引ID
    public ushort type;	// 类型[1.飞镖函数绑定；2.飞镖特效绑定；3.飞镖声音绑定]	
}

public class NpcTalkContent
{
    public uint Id;
    public uint NpcId;
    public byte Visible;
    public uint FunctionLevel;

    #region 解析相关
    List<int> _instance_list = null;
    public List<int> InstanceList
    {
        get
        {
            if (_instance_list == null)
            {
                _instance_list = new List<int>();
                _instance_list.AddRange( CoreStringTools.StringToInts(InstanceId, '='));
            }
            return _instance_list;
        }
    }

    ushort _min_interval = 0;
    ushort _max_interval = 0;

    public void get_talk_interval(out ushort min_interval, out ushort max_interval)
    {
        // A cached minimum of 0 means "not parsed yet". If the configured minimum is 0, the string
        // is parsed again on every call.
        if (_min_interval == 0)
        {
            uint[] intervals = CoreStringTools.StringToUInts(this.AutoSayingInterval, '=');
            // Exactly two numbers are needed: "5=20" gives min 5 and max 20. Any other count,
            // including an empty string, falls back to 10 for both.
            if (intervals != null && 2 == intervals.Length)
            {
                _min_interval = (ushort)intervals[0];
                _max_interval = (ushort)intervals[1];
            }
            else
            {
                _min_interval = 10;
                _max_interval = 10;
            }
        }
        min_interval = _min_interval;
        max_interval = _max_interval;

    }

    /// <summary>
    /// Splits content on "####" into groups, then splits each group on CR and LF into lines,
    /// dropping empty pieces. Example: "hi\nbye####ok" gives [["hi","bye"],["ok"]].
    /// </summary>
    List<List<string>> _parse_content(string content)
	{
        string[] step1 = content.Split(new string[] { "####" }, StringSplitOptions.RemoveEmptyEntries);
        if (null == step1 || step1.Length <= 0)
            return new List<List<string>>();

        List<List<string>> gruop_list = new List<List<string>>();

        string[] step2;
        foreach (string l1 in step1)
        {
            step2 = l1.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // A group made only of line breaks has no lines and is skipped, so later groups move
            // down one index.
            if (null != step2 && step2.Length > 0)
                gruop_list.Add(new List<string>(step2));
        }

        return gruop_list;
	}
	#endregion

    public string InstanceId = "";

    /// <summary>
    /// Starts at 2, while the other numeric fields start at 0.
    /// </summary>
    public ushort ManulTalkRadius = 2;
    public string AutoSayingInterval = "";

    public string AutoSayingContentList = "";
    List<List<string>> _auto_say_list = null;
    public List<List<string>> AutoSayList
    {
        get
        {
            if (_auto_say_list == null)
            {
                _auto_say_list = _parse_content(AutoSayingContentList );
            }
            
            return _auto_say_list;
        }
    }

    public string ManulSayingContentList = "";
    List<List<string>> _manul_say_list = null;
    public List<List<string>> ManulSayList
    {
        get
        {
            if (_manul_say_list == null)
            {
                _manul_say_list = _parse_content(ManulSayingContentList );
            }
            
            return _manul_say_list;
        }
    }

    public string ManulSayingHeadImage = "";
    List<List<string>> _manul_say_pic_list = null;
    public List<List<string>> ManulSayPicList
    {
        get
        {
            if (_manul_say_pic_list == null)
            {
                _manul_say_pic_list = _parse_content(ManulSayingHeadImage);
            }
            return _manul_say_pic_list;
        }
    }

    public string ManualSayingSoundName = "";
    List<List<string>> _manul_say_sound_list = null;
    public List<List<string>> ManulSaySoundList
    {
        get
        {
            if (_manul_say_sound_list == null)
            {
                _manul_say_sound_list = _parse_content(ManualSayingSoundName);
            }
            return _manul_say_sound_list;
        }
    }


    public string FunctionName = "";
    public string FunctionMessage = "";

    public void  SendNpcFunctionMessage()
    {
        
        if( !string.IsNullOrEmpty(FunctionMessage))
        {
            string[] ary = FunctionMessage.Split(new char[] { '|' },StringSplitOptions.RemoveEmptyEntries);
            // The message is sent only when it splits into exactly two non-empty parts. Otherwise
            // the method does nothing.
            if(2==ary.Length)
            {
                NGUIX_UIPanelMessage.Send1(ary[0], ary[1], null);
            }
        }
    }
}
