/// <summary>
/// How an instance ended, as the result field of the instance score.
/// </summary>
public enum EINSCompleteType
{
    END_TIME_OUT = 2,
}
