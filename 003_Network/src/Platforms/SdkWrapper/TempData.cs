using System.Collections.Generic;

/// <summary>
/// Values kept for a moment between screens under a key (e.g. the stone a payment is for).
/// </summary>
public static class TempData
{
    static Dictionary<string, object> m_Values = new Dictionary<string, object>();

    public static void SetValue(string key, object value)
    {
        m_Values[key] = value;
    }

    /// <summary>
    /// default(T) when the key holds nothing or a value of another type.
    /// </summary>
    public static T GetValueT<T>(string key)
    {
        object value;
        if (m_Values.TryGetValue(key, out value) && value is T)
        {
            return (T)value;
        }
        return default(T);
    }
}
