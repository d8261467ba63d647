/// <summary>
/// A named float an SD action sets as a Lua global before its script runs.
/// </summary>
[System.Serializable]
public class SDFloatProperty
{
    public string PropertyName = "";
    public float PropertyValue;
}
