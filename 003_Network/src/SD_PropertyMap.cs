using System.Collections.Generic;
using System.Text;

/// <summary>
/// Named string values written as "key1=value1|key2=value2". A key that is not there reads as "".
/// ToString writes the entries back in the order they were first set.
/// </summary>
public class SD_PropertyMap
{
    List<string> m_Keys = new List<string>();
    Dictionary<string, string> m_Values = new Dictionary<string, string>();

    public int Count
    {
        get { return m_Keys.Count; }
    }

    public string this[string key]
    {
        get
        {
            string value;
            return m_Values.TryGetValue(key, out value) ? value : string.Empty;
        }
        set
        {
            if (!m_Values.ContainsKey(key))
                m_Keys.Add(key);
            m_Values[key] = value;
        }
    }

    /// <summary>
    /// Replaces every entry with those of text. Parts without '=' are skipped.
    /// </summary>
    public void FromString(string text)
    {
        m_Keys.Clear();
        m_Values.Clear();
        if (string.IsNullOrEmpty(text))
            return;
        foreach (string part in text.Split('|'))
        {
            int eq = part.IndexOf('=');
            if (eq <= 0)
                continue;
            this[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
        }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string key in m_Keys)
        {
            if (sb.Length > 0)
                sb.Append('|');
            sb.Append(key).Append('=').Append(m_Values[key]);
        }
        return sb.ToString();
    }
}
