// 活跃功能开启
public class ActiveFunction
{
    public int id;//int类型，数值唯一
    public int ActiveLevel;
    /// <summary>
    /// Function and OpenFunction start as empty strings, not null.
    /// </summary>
    public string Function = "";
    public string OpenFunction = "";
}
