/*
 * Holds INI-style settings in memory as named sections of string key/value pairs, and reads and
 * writes them as text. LoadFromFile parses the file line by line. A header line makes its name the
 * current section, and a key=value line goes into that section through AddKeyValue, so keys before
 * any header land in a section named "". SaveToFile writes every section back with backslashes
 * doubled, and the loader turns them back into single ones. Loading merges into what is already
 * held and never clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// One section: its name and its keys mapped to values, compared with the dictionary's default
/// ordinal, case-sensitive string equality.
/// </summary>
public class IniSection
{
    public string Name;
    public Dictionary<string, string> m_KeyValues = new Dictionary<string, string>();
}

public class RecordINI
{
    /// <summary>
    /// Section name to section; names are case-sensitive, and "" is a valid name that holds keys
    /// read before any header.
    /// </summary>
    readonly Dictionary<string, IniSection> m_Sections = new Dictionary<string, IniSection>();

    /// <summary>
    /// Ignores a null name and an existing one, so a section once added is never replaced and keeps
    /// its keys.
    /// </summary>
    public void AddSection(string name)
    {
        if (name == null)
        {
            return;
        }

        if (m_Sections.ContainsKey(name))
        {
            return;
        }

        IniSection sec = new IniSection();
        sec.Name = name;
        m_Sections.Add(name, sec);
    }

    /// <summary>
    /// Returns null when there is no such section; a null name makes TryGetValue throw
    /// ArgumentNullException.
    /// </summary>
    public IniSection get_sec(string name)
    {
        IniSection sec = null;
        m_Sections.TryGetValue(name, out sec);
        return sec;
    }

    /// <summary>
    /// Returns "" when the section is missing but null when the section exists without the key,
    /// since TryGetValue resets val to its default on a miss.
    /// </summary>
    public string GetKeyValue(string sec_name, string key)
    {
        IniSection sec = get_sec(sec_name);
        if (sec == null)
        {
            return "";
        }

        string val = "";
        sec.m_KeyValues.TryGetValue(key, out val);
        return val;
    }

    /// <summary>
    /// Creates the section on demand and replaces an existing value; a null value is ignored rather
    /// than stored, unlike in AddKeyValue.
    /// </summary>
    public void SetKeyValue(string sec_name, string key, string value)
    {
        if (sec_name == null || key == null || value == null)
        {
            return;
        }

        IniSection sec = get_sec(sec_name);
        if (sec == null)
        {
            AddSection(sec_name);
            // AddSection does not return the section, so it is looked up again.
            sec = get_sec(sec_name);
            if (sec == null)
            {
                return;
            }
        }

        if (sec.m_KeyValues.ContainsKey(key))
        {
            sec.m_KeyValues[key] = value;
            return;
        }

        sec.m_KeyValues.Add(key, value);
    }

    /// <summary>
    /// Keeps the first value: adding the same key again is dropped, so "a=1" then "a=2" in one
    /// section of a file yields "1". A null value is stored as "".
    /// </summary>
    public void AddKeyValue(string sec_name, string key, string value)
    {
        if (sec_name == null || key == null)
        {
            return;
        }

        if (value == null)
        {
            value = "";
        }

        IniSection sec = get_sec(sec_name);
        if (sec == null)
        {
            AddSection(sec_name);
            sec = get_sec(sec_name);
            if (sec == null)
            {
                return;
            }
        }

        if (sec.m_KeyValues.ContainsKey(key))
        {
            return;
        }

        sec.m_KeyValues.Add(key, value);
    }

    /// <summary>
    /// A missing file is created empty (OpenOrCreate) and yields nothing. Any exception is logged
    /// with Debug.LogError and swallowed, keeping whatever was read before it.
    /// </summary>
    public void LoadFromFile(string path)
    {

        FileStream fs = null;

        try
        {
            fs = new FileStream(path, FileMode.OpenOrCreate);
            StreamReader sr = new StreamReader(fs);

            // Current section, "" until the first header line.
            string name = "";
            while (!sr.EndOfStream)
            {
                string _str = sr.ReadLine();

                int i_ls = _str.IndexOf('[');
                int i_rs = _str.IndexOf(']');
                // A line that starts with '[' after blanks is a section header, its name the text
                // between the first '[' and the first ']', trimmed, so "  [ Audio ] x" gives
                // "Audio"; a value such as "slots=[1,2]" stays a value.
                if (i_ls >= 0 && i_rs > i_ls && "" == _str.Substring(0, i_ls).Trim())
                {
                    name = _str.Substring(i_ls + 1, i_rs - i_ls - 1).Trim();
                    AddSection(name);
                }
                else
                {
                    // A backslash starts a comment; a doubled one, as SaveToFile writes it, stands
                    // for one backslash. A line that starts with a comment, or has one before '=',
                    // is skipped. One after '=' cuts the value, so "vol=5 \ max" gives key "vol"
                    // and value "5".
                    int i_slide = _str.IndexOf("\\");
                    // Skips each pair of backslashes by jumping two characters on, so i_slide ends
                    // at the first lone backslash or at -1; in "p=C:\\dir" the pair is skipped and
                    // no comment is found.
                    while (i_slide >= 0 && i_slide + 1 < _str.Length && '\\' == _str[i_slide + 1])
                    {
                        i_slide = _str.IndexOf("\\", i_slide + 2);
                    }
                    if (0 == i_slide)
                    {
                        // nothing
                    }
                    else
                    {
                        int i_equ = _str.IndexOf('=');
                        // i_equ is -1 when there is no '=', so this test fails and the line is
                        // dropped below by the i_equ > 0 check.
                        if (i_slide > 0 && i_slide < i_equ)
                        {
                            // nothing
                        }
                        else
                        {
                            // Also drops a line whose '=' is the first character, which would give
                            // an empty key.
                            if (i_equ > 0) //Exclude empty lines
                            {
                                if (i_slide > 0)
                                {
                                    // The cut lies after '=', so i_equ still points into the
                                    // shortened string.
                                    _str = _str.Substring(0, i_slide);
                                }
                                // Key and value are trimmed before doubled backslashes collapse,
                                // so "a = x" stores key "a" with value "x".
                                AddKeyValue(name, _str.Substring(0, i_equ).Trim().Replace("\\\\", "\\"), _str.Substring(i_equ + 1).Trim().Replace("\\\\", "\\"));
                            }
                        }
                    }
                }
            }

            sr.Close();
            fs.Close();
            fs = null;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }
    }

    /// <summary>
    /// Writes sections in the dictionary's enumeration order, each as a header, its key=value lines
    /// and a blank line. Errors are logged and swallowed as in LoadFromFile.
    /// </summary>
    public void SaveToFile(string path)
    {

        FileStream fs = null;

        try
        {
            fs = IOUtil.TruncateOpen(path, FileMode.Truncate);
            StreamWriter sw = new StreamWriter(fs);

            foreach (IniSection iter in m_Sections.Values)
            {
                // A section named "" is written as "[_]", so after reloading its keys sit in
                // section "_".
                sw.WriteLine("[" + ("" == iter.Name ? "_": iter.Name) + "]");
                // A backslash is written doubled, so the loader does not take it for a comment.
                foreach (KeyValuePair<string, string> kv in iter.m_KeyValues)
                {
                    sw.WriteLine(kv.Key.Replace("\\", "\\\\") + "=" + kv.Value.Replace("\\", "\\\\"));
                }
                sw.WriteLine();
            }

            // The writer is flushed before the stream closes so its buffered text reaches the
            // file.
            sw.Flush();
            fs.Flush();
            Debug.Log("Save( " + fs.Name + " )");
            fs.Close();
            fs = null;

        }
        catch (System.Exception e)
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
            Debug.LogError(e.Message);
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }
    }
}
