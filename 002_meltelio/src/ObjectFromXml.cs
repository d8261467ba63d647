/// <summary>
/// Holds only string constants; it has no state, and its constructor does nothing.
/// </summary>
public class ObjectFromXml
{
	public const string FIELD_NAME = "FIELD_NAME";
	public const string VALUE      = "VALUE";
	public const string ARRAY      = "ARRAY";
	public const string STRUCT     = "STRUCT";
	public const string CLASS      = "CLASS";
	public const string TYPE       = "TYPE";
	public const string ELEMENT    = "ELEM";

	public ObjectFromXml()
	{
	}
}
