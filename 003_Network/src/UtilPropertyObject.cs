/// <summary>
/// The value kind of an entity property (the property holds a plain object).
/// </summary>
public class UtilPropertyObject
{
}
