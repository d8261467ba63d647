/// <summary>
/// Payload that names one entry by a single uint id field.
/// </summary>
public struct AwardSumConsumeGiftClientCmd
{
    public uint id;
}
