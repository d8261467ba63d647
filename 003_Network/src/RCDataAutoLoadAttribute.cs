// rcd数据表格键值自动加载处理类

using System;


/// <summary>
/// 对应csv RCD表的加载的Attribute
/// </summary>
public class RCDAutoLoadAttribute : System.Attribute
{
    /// <summary>
    /// Both fields start as empty strings, so any constructor that skips one of them leaves it
    /// empty rather than null.
    /// </summary>
    public string m_Key = "";
    public string m_FileName = "";
    public RCDAutoLoadAttribute(string key, string file_name)
    {
        m_Key = key;
        m_FileName = file_name;
    }

    /// <summary>
    /// Sets only the key; m_FileName keeps its empty default.
    /// </summary>
    public RCDAutoLoadAttribute(string key)
    {
        m_Key = key;          
    }

    /// <summary>
    /// Leaves the key and the file name both as empty strings.
    /// </summary>
    public RCDAutoLoadAttribute()
    {
    }
}

/// <summary>
/// 对应合并key的表
/// </summary>
public class RCDAutoLoadMergeKeyAttribute : System.Attribute
{

    /// <summary>
    /// Stays null unless the caller passes a Type; the constructors without a Type pass null here.
    /// </summary>
    public System.Type m_SubKeyType;
    public string m_SubKey1 = "";
    public string m_SubKey2 = "";
    public string m_FileName = "";

    /// <summary>
    /// The other constructors that take arguments chain here, passing null for a missing type and
    /// String.Empty for a missing file name.
    /// </summary>
    public RCDAutoLoadMergeKeyAttribute(string subKey1, string subKey2, System.Type subKeyType, string file_name)
    {
        m_SubKey1 = subKey1;
        m_SubKey2 = subKey2;
        m_SubKeyType = subKeyType;
        m_FileName = file_name;
    }

    public RCDAutoLoadMergeKeyAttribute(string subKey1, string subKey2, System.Type subKeyType)
        : this(subKey1, subKey2, subKeyType, System.String.Empty)
    {
    }

    public RCDAutoLoadMergeKeyAttribute(string subKey1, string subKey2, string file_name)
        : this(subKey1, subKey2, null, file_name)
    {

    }

    public RCDAutoLoadMergeKeyAttribute(string subKey1, string subKey2)
        : this(subKey1, subKey2, null, System.String.Empty)
    {

    }

    /// <summary>
    /// Does not chain, so m_SubKeyType is null and all three strings keep their empty defaults.
    /// </summary>
    public RCDAutoLoadMergeKeyAttribute()
    {

    }

}

/// <summary>
/// 非csv表格
/// </summary>
public class RCDNotCsvAttribute : System.Attribute
{
    /// <summary>
    /// Has no fields, so it carries no data beyond being present.
    /// </summary>
    public RCDNotCsvAttribute()
    {
    }
}
