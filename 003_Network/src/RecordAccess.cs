using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// The records of one table in a data package block: CSV text in UTF-8, a header line naming the
/// public fields, then one record a line (the format RecordCSV reads from a file). Each call
/// returns "" when no error occurred, or else the last error.
/// </summary>
public static class RecordAccess
{
    public static string ReadFromMemory(byte[] mem, IList list, Type record_type)
    {
        return ReadCsv(mem, path => RecordCSV.ReadFromCsvFileList(path, list, record_type, false, true));
    }

    public static string ReadFromMemoryX(byte[] mem, IDictionary dic, Type record_type, string keyName)
    {
        return ReadCsv(mem, path => RecordCSV.ReadFromCsvFileDic(path, dic, record_type, keyName, false, true));
    }

    static string ReadCsv(byte[] mem, Func<string, string> read)
    {
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(path, mem);
            return read(path);
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// The public instance fields of record_type that hold numbers, enums, bools or text, one
    /// column each; null when there are no records.
    /// </summary>
    public static byte[] WriteToMemory(IEnumerable records, Type record_type, int count)
    {
        if (count <= 0)
        {
            return null;
        }
        FieldInfo[] fields = Array.FindAll(record_type.GetFields(BindingFlags.Public | BindingFlags.Instance),
            f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string));
        StringBuilder sb = new StringBuilder();
        sb.Append(string.Join(",", Array.ConvertAll(fields, f => f.Name))).Append('\n');
        foreach (object record in records)
        {
            sb.Append(string.Join(",", Array.ConvertAll(fields, f => Quote(Convert.ToString(f.GetValue(record), System.Globalization.CultureInfo.InvariantCulture))))).Append('\n');
        }
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    static string Quote(string value)
    {
        if (null == value)
        {
            return "";
        }
        if (value.IndexOfAny(new char[] { ',', '"', '\n', '\r' }) < 0)
        {
            return value;
        }
        return "\"" + value.Replace("\"", "\"\"") + "\"";
    }
}
