/// <summary>
/// Status ids the client adds by itself (a row of the status table with this id).
/// </summary>
public enum BuffStatusType : ushort
{
    /// <summary>The triple-HP status of the first battle.</summary>
    BuffStatusType_Multiply_3 = 9001,
}
