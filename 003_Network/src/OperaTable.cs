/// <summary>
/// 剧情表头
/// </summary>
public class OperaEntry
{
    public int Id;              // OperaPackageDef.id
    public string Name = "";
    public int ReceiveInput;    // 接收输入,  1：接收  0：不接收
    public uint Outtime;        // 超时时长
    public int AfterGuide;      // 结束后是否开启引导(1:开启   0:不开启)
}


/// <summary>
/// 剧情内容
/// </summary>
public class OperaSubtitleContent
{
    public int Id;              // 字幕id，最终要与OperaCommandDef.string_param联系字幕信息

    /// <summary>
    /// Either portrait may be left empty.
    /// </summary>
    public string LeftPic = "";      // 左边头像图标
    public string RightPic = "";     // 右边头像图标
    public string Text = "";         // 文字
}
