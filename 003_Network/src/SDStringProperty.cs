/// <summary>
/// A named string an SD action sets as a Lua global before its script runs.
/// </summary>
[System.Serializable]
public class SDStringProperty
{
    public string PropertyName = "";
    public string PropertyValue = "";
}
