/// <summary>
/// A named int an SD action sets as a Lua global before its script runs.
/// </summary>
[System.Serializable]
public class SDIntegerProperty
{
    public string PropertyName = "";
    public int PropertyValue;
}
