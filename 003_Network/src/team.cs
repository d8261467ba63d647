/*
 * Team constants and result-to-text lookups, plus plain records for member info, HP and MP sync,
 * fight statistics and minimap tags.
 */
using UnityEngine;
public static class group_define
{
    /// <summary>
    /// Static fields, not constants, so they can be changed at run time.
    /// </summary>
    public static byte MAX_GROUP_INDEX  = 6;        //组队的最大队伍数
    public static byte MAX_GROUP_INDEX_MEMBER = 5;  //每个队的最大容纳数

    static string[] mode_str = new string[]
    {
        "NULL",
        /// <summary>
        /// 自由
        /// </summary>
        "自由分配",
        /// <summary>
        /// 队长
        /// </summary>
        "团长分配",
        /// <summary>
        /// 团队
        /// </summary>
        "团队分配",

        "MAX"
    };
    /// <summary>
    /// Values above GroupIncome_Max are clamped to it, and the enum values are used directly as
    /// indexes, so they must line up with the positions in mode_str.
    /// </summary>
    public static string getGroupItemModeStr(byte mode)
    {
        if (mode > (byte)GroupIncomeMode.GroupIncome_Max) mode = (byte)GroupIncomeMode.GroupIncome_Max;
        return mode_str[mode];
    }

    static string[] result_str =  new string[]
    {
        "GroupOk",                  //成功
        "对方已有团队",    //Same_Team		
        "自己存在团队",    //Target_Team
        "团队不存在",        //NoTeam
        "没有权限",            //Unallow
        "该玩家不在线",            //Offline
        "团队已满",                //Full
        "拒绝邀请",            //Decline_Inv
        "拒绝申请",            //Decline_Apply
        "不在团队中",        //Not_In_Team
        "自己已有组队",    //Same_Group
        "对方已有组队",    //Target_Group
        "小队已满",            //Group_Full
        "对方阵营不同",    //TARGET_CAMP_DIFF
        "其它错误",            //GroupOther
    };
    /// <summary>
    /// Results above GroupOther are clamped to it, and the value then indexes result_str directly.
    /// GroupOther must therefore match the last position, and the entry order must follow the enum.
    /// </summary>
    public static string GroupError(byte result)
    {
        if (result > (byte)GROUP_ERROR.GroupOther)
            result = (byte)GROUP_ERROR.GroupOther;

        return result_str[result];
    }
}
public class GroupPlayerInfo
{
    public uint pid;
    public char[] name = new char[32];
    public ushort level;
    public byte role; //warrior wizard priest
    public byte sex;	//性别男女
    public byte is_online;
    public byte index;
};

public struct GroupSynInfo
{
    public uint hp;
    public uint hp_max;
    public uint mp;
    public uint mp_max;

    /// <summary>
    /// Zeroes all four values. The struct is a value type, so this applies to the copy it is called
    /// on.
    /// </summary>
    public void init()
    {
        hp = 0;
        hp_max = 0;
        mp = 0;
        mp_max = 0;
    }
}

public class GroupFightInfo
{
    public char[] name = new char[32];
    public uint hurt;
    public uint heal;
    public ushort kill;
    public uint time;
    public byte is_leader;
};
#region 小地图组队标记
public struct GroupTagInfo
{
    public uint id;			//id,对方pid，自己tag不用指定
    public byte type;		//type,0使用小地图组队标记，1使用地理坐标组队标记
    public byte tag;		//tag，标记颜色类型

    public void init()
    {
        id = 0;
        type = 0;
        tag = 0;
    }
}
#endregion
