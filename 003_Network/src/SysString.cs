// 存放一些满足策划需求的文本资源

public class SysString
{
    /// <summary>
    /// Lookup key for this text row.
    /// </summary>
    public uint ID;
    public string Note = "";			// 备注
    public string Value = "";			// 文字
}
