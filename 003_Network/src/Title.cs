/*
 * Holds a title row with display settings, an optional active time window and twelve property
 * slots. Each PropertyN string packs "type=flag=value", where a flag of 1 marks permillage.
 * getProperty reads slot N by reflection and splits it. Each stat getter scans all twelve slots
 * once, sums the values of one type under one flag setting, and caches the total in a field that
 * starts at -1. hp and attack take only flat slots, and the *_percent getters take only permillage
 * slots.
 */
using System.Reflection;

/// <summary>
/// 称号属性Excel配置
/// </summary>
public class Title
{
    public uint Id;
    public string Name = "";
    public int Type;
    public uint Framerate;
    public string TitleAtlas = "";
    public string TitleImage = "";
    public string BeginTime = "";
    public string EndTime = "";
    public string Tips = "";
    public string Property0 = "";
    public string PropertyText0 = "";
    public string Property1 = "";
    public string PropertyText1 = "";
    public string Property2 = "";
    public string PropertyText2 = "";
    public string Property3 = "";
    public string PropertyText3 = "";
    public string Property4 = "";
    public string PropertyText4 = "";
    public string Property5 = "";
    public string PropertyText5 = "";
    public string Property6 = "";
    public string PropertyText6 = "";
    public string Property7 = "";
    public string PropertyText7 = "";
    public string Property8 = "";
    public string PropertyText8 = "";
    public string Property9 = "";
    public string PropertyText9 = "";
    public string Property10 = "";
    public string PropertyText10 = "";
    public string Property11 = "";
    public string PropertyText11 = "";

    /// <summary>
    /// An empty BeginTime means the title is always in time. Otherwise the server time must lie
    /// between BeginTime and EndTime, with both ends counting as inside.
    /// </summary>
    public bool IsInTime
    {
        get
        {
            if (string.IsNullOrEmpty(BeginTime))
            {
                return true;
            }
            System.DateTime today = Util.ServerTimeFormatToDataTime(BeginTime);
            System.DateTime tommorrow = Util.ServerTimeFormatToDataTime(EndTime);
            System.DateTime now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
            if (now < today || now > tommorrow)
            {
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// 获取属性信息
    /// 配置格式：属性类型=是否千分比=数值
    /// </summary>
    public bool getProperty(int idx, out int type, out bool isPermillage, out int val)
    {
        type = 0;
        isPermillage = false;
        val = 0;
        // Only slots 0 to 11 exist, matching Property0 to Property11. Any other idx returns false
        // with all outputs at their zero values.
        if (idx < 0 || idx > 11)
        {
            return false;
        }
        // The field name is built from idx, so idx 3 reads Property3.
        FieldInfo f = this.GetType().GetField("Property" + idx.ToString());
        if (f == null)
        {
            return false;
        }

        string content = f.GetValue(this).ToString();
        if (string.IsNullOrEmpty(content))
        {
            return false;
        }
        // The slot must split into exactly three integers. "1=0=500" gives type 1, flat, value
        // 500, while "1=500" is rejected and returns false.
        int[] val_list = CoreStringTools.StringToInts(content, '=');
        if (val_list == null || 3 != val_list.Length)
        {
            return false;
        }

        type = val_list[0];
        // Only a flag of exactly 1 marks permillage. A 0 or any other number counts as flat.
        isPermillage = val_list[1] == 1;
        val = val_list[2];
        return true;
    }

    /// <summary>
    /// Returns PropertyTextN for the given idx. An idx with no matching field, or an empty text,
    /// gives an empty string; there is no range check, since the field lookup handles that.
    /// </summary>
    public string getPropertyText(int idx)
    {
        FieldInfo f = this.GetType().GetField("PropertyText" + idx.ToString());
        if (f == null)
        {
            return "";
        }
        string content = f.GetValue(this).ToString();
        if (string.IsNullOrEmpty(content))
        {
            return "";
        }
        return content;
    }

    /**
     * 获取具体属性值
     */

    //英雄 血量上限
    private int _hp =-1;
    /// <summary>
    /// Computed once from the property slots and then cached, with -1 meaning not yet computed.
    /// Later changes to the PropertyN fields are therefore not reflected. Sums only type 1 flat
    /// slots: "1=0=500" and "1=0=300" give 800, while "1=1=50" counts toward hp_percent instead.
    /// </summary>
    public int hp
    {
        get
        {
            if (-1 == _hp)
            {
                _hp = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    // Empty or malformed slots are skipped, so a title with no valid properties
                    // gives 0.
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (1 == type && !ispercent)
                    {
                        _hp += val;
                    }
                }
            }
            return _hp;
        }
    }

    //英雄 攻击上限
    private int _attack =-1;
    /// <summary>
    /// Uses the same scan and one-time caching as hp, but sums only type 2 flat slots. For example,
    /// "2=0=120" adds 120.
    /// </summary>
    public int attack
    {
        get
        {
            if (-1 == _attack)
            {
                _attack = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (2 == type && !ispercent)
                    {
                        _attack += val;
                    }
                }
            }
            return _attack;
        }
    }

    //百分比 血量上限
    private int _hp_percent =-1;
    /// <summary>
    /// Sums type 1 slots flagged as permillage, so "1=1=50" adds 50 thousandths. Flat type 1 slots
    /// go to hp instead.
    /// </summary>
    public int hp_percent
    {
        get
        {
            if (-1 == _hp_percent)
            {
                _hp_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (1 == type)
                    {
                        if (ispercent)
                        {
                            _hp_percent += val;
                        }
                    }
                }
            }
            return _hp_percent;
        }
    }

    //百分比 攻击上限
    private int _attack_percent =-1;
    /// <summary>
    /// Sums type 2 slots flagged as permillage. Flat type 2 slots go to attack instead.
    /// </summary>
    public int attack_percent
    {
        get
        {
            if (-1 == _attack_percent)
            {
                _attack_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (2 == type)
                    {
                        if (ispercent)
                        {
                            _attack_percent += val;
                        }
                    }
                }
            }
            return _attack_percent;
        }
    }

    //百分比 暴击
    private int _crit_percent =-1;
    /// <summary>
    /// Sums type 3 permillage slots only. A flat type 3 slot is counted by none of these getters.
    /// </summary>
    public int crit_percent
    {
        get
        {
            if (-1 == _crit_percent)
            {
                _crit_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (3 == type)
                    {
                        if (ispercent)
                        {
                            _crit_percent += val;
                        }
                    }
                }
            }
            return _crit_percent;
        }
    }

    //百分比 抗暴
    private int _resist_percent =-1;
    /// <summary>
    /// Sums type 4 permillage slots only, with the same one-time caching.
    /// </summary>
    public int resist_percent
    {
        get
        {
            if (-1 == _resist_percent)
            {
                _resist_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (4 == type)
                    {
                        if (ispercent)
                        {
                            _resist_percent += val;
                        }
                    }
                }
            }
            return _resist_percent;
        }
    }

    //百分比 吸血
    private int _vampire_percent =-1;
    /// <summary>
    /// Sums type 5 permillage slots only, with the same one-time caching.
    /// </summary>
    public int vampire_percent
    {
        get
        {
            if (-1 == _vampire_percent)
            {
                _vampire_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (5 == type)
                    {
                        if (ispercent)
                        {
                            _vampire_percent += val;
                        }
                    }
                }
            }
            return _vampire_percent;
        }
    }

    //百分比 反吸
    private int _anti_percent =-1;
    /// <summary>
    /// Sums type 6 permillage slots only, with the same one-time caching.
    /// </summary>
    public int anti_percent
    {
        get
        {
            if (-1 == _anti_percent)
            {
                _anti_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (6 == type)
                    {
                        if (ispercent)
                        {
                            _anti_percent += val;
                        }
                    }
                }
            }
            return _anti_percent;
        }
    }

    //百分比 伙伴血量上限
    private int _dragon_hp_max_percent =-1;
    /// <summary>
    /// Sums type 7 permillage slots only, with the same one-time caching.
    /// </summary>
    public int dragon_hp_max_percent
    {
        get
        {
            if (-1 == _dragon_hp_max_percent)
            {
                _dragon_hp_max_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (7 == type)
                    {
                        if (ispercent)
                        {
                            _dragon_hp_max_percent += val;
                        }
                    }
                }
            }
            return _dragon_hp_max_percent;
        }
    }

    //百分比 伙伴攻击上限
    private int _dragon_attack_max_percent =-1;
    /// <summary>
    /// Sums type 8 permillage slots only. Types 3 to 8 ignore flat slots.
    /// </summary>
    public int dragon_attack_max_percent
    {
        get
        {
            if (-1 == _dragon_attack_max_percent)
            {
                _dragon_attack_max_percent = 0;
                for (int idx = 0; idx < 12; ++idx)
                {
                    int type;
                    bool ispercent;
                    int val;
                    if (!(getProperty(idx, out type, out ispercent, out val)))
                    {
                        continue;
                    }
                    if (8 == type)
                    {
                        if (ispercent)
                        {
                            _dragon_attack_max_percent += val;
                        }
                    }
                }
            }
            return _dragon_attack_max_percent;
        }
    }
}
