/// <summary>
/// Reports one state index along with its old and new bool values.
/// </summary>
public struct EntityStateChangedInfo
{
	public int entityStateIndex;
	public bool oldState;
	public bool newState;
}
