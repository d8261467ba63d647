/// <summary>
/// Flag of a chat message: what its data carries.
/// </summary>
public enum ChatMessageType
{
    Condition_Normal = 0,
    Condition_Send_Item = 1,
}
