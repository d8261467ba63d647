using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Builds records from a CSV file: one record a line, fields separated by commas, a field in
/// double quotes may hold commas, line breaks and doubled quotes (""). With hasHeaders the first
/// line names the public fields the columns fill; otherwise the columns follow the fields in
/// declaration order. It returns "" when no error occurred, or otherwise the message of the last
/// failure; a bad line is skipped, or ends the reading when stopAtError is set.
/// </summary>
public static class RecordCSV
{
	public static string ReadFromCsvFileList(string path, IList list, Type record_type, bool stopAtError, bool hasHeaders)
	{
		return ReadFromCsvFile(path, record_type, stopAtError, hasHeaders, delegate(object record) { list.Add(record); });
	}

	/// <summary>
	/// The field named keyName gives each record's key; its type must be the dictionary's key type.
	/// A repeated key keeps the first record and reports the later line.
	/// </summary>
	public static string ReadFromCsvFileDic(string path, IDictionary dic, Type record_type, string keyName, bool stopAtError, bool hasHeaders)
	{
		FieldInfo key = record_type.GetField(keyName);
		if (null == key)
		{
			return path + " , no key field := " + keyName;
		}
		return ReadFromCsvFile(path, record_type, stopAtError, hasHeaders, delegate(object record) { dic.Add(key.GetValue(record), record); });
	}

	/// <summary>
	/// Sets one field from its text. An empty text gives the type's default (0, false, ""); numbers
	/// are read in the invariant culture, enums by name or number, bools also as 1 and 0. A null
	/// field, a constant or a field of another type is left alone; a bad number throws.
	/// </summary>
	public static void SetField(object record, FieldInfo field, string value)
	{
		if (null == field || field.IsLiteral)
		{
			return;
		}

		Type type = field.FieldType;
		object val;
		if (type == typeof(string))
		{
			val = null == value ? "" : value;
		}
		else if (!type.IsPrimitive && !type.IsEnum)
		{
			return;
		}
		else if (string.IsNullOrEmpty(value) || 0 == value.Trim().Length)
		{
			val = Activator.CreateInstance(type);
		}
		else if (type.IsEnum)
		{
			val = Enum.Parse(type, value.Trim(), true);
		}
		else if (type == typeof(bool) && ("1" == value.Trim() || "0" == value.Trim()))
		{
			val = "1" == value.Trim();
		}
		else
		{
			val = Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
		}
		field.SetValue(record, val);
	}

	static string ReadFromCsvFile(string path, Type record_type, bool stopAtError, bool hasHeaders, Action<object> add)
	{
		string text;
		try
		{
			text = File.ReadAllText(path, Encoding.UTF8);
		}
		catch (Exception e)
		{
			return path + " , exception := " + e.Message;
		}

		string err_str = "";
		FieldInfo[] columns = hasHeaders ? null : record_type.GetFields(BindingFlags.Public | BindingFlags.Instance);
		int pos = 0;
		int line = 1;
		while (pos < text.Length)
		{
			int row_line = line;
			string row_err;
			List<string> row = ReadRow(text, ref pos, ref line, out row_err);
			if (null == row_err && 1 == row.Count && 0 == row[0].Trim().Length)
			{
				continue;// empty line
			}

			if (null == row_err && null == columns)
			{
				columns = new FieldInfo[row.Count];
				for (int i = 0; i < row.Count; i++)
				{
					columns[i] = record_type.GetField(row[i].Trim());
				}
				continue;
			}

			if (null == row_err && row.Count != columns.Length)
			{
				row_err = "has " + row.Count + " fields , expected " + columns.Length;
			}

			if (null == row_err)
			{
				try
				{
					object record = Activator.CreateInstance(record_type);
					for (int i = 0; i < row.Count; i++)
					{
						SetField(record, columns[i], row[i]);
					}
					add(record);
				}
				catch (Exception e)
				{
					row_err = "exception := " + (null != e.InnerException ? e.InnerException.Message : e.Message);
				}
			}

			if (null != row_err)
			{
				err_str = path + " , line " + row_line + " " + row_err;
				if (stopAtError)
				{
					break;
				}
			}
		}
		return err_str;
	}

	/// <summary>
	/// Reads one record from pos and leaves pos at the start of the next one. A quote left open
	/// to the end of the file, or text after a closing quote, is an error; the rest of that line
	/// is skipped.
	/// </summary>
	static List<string> ReadRow(string text, ref int pos, ref int line, out string error)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool closed = false;
		error = null;
		while (pos < text.Length)
		{
			char c = text[pos++];
			if (quoted)
			{
				if ('"' != c)
				{
					if ('\n' == c)
					{
						line++;
					}
					field.Append(c);
				}
				else if (pos < text.Length && '"' == text[pos])
				{
					field.Append('"');
					pos++;
				}
				else
				{
					quoted = false;
					closed = true;
				}
			}
			else if (',' == c)
			{
				fields.Add(field.ToString());
				field.Length = 0;
				closed = false;
			}
			else if ('\n' == c)
			{
				line++;
				fields.Add(field.ToString());
				return fields;
			}
			else if ('\r' == c)
			{
			}
			else if (closed)
			{
				error = "has text after a closing quote";
				while (pos < text.Length && '\n' != text[pos])
				{
					pos++;
				}
				if (pos < text.Length)
				{
					pos++;
					line++;
				}
				return fields;
			}
			else if ('"' == c && 0 == field.Length)
			{
				quoted = true;
			}
			else
			{
				field.Append(c);
			}
		}

		if (quoted)
		{
			error = "has a quote that is not closed";
		}
		fields.Add(field.ToString());
		return fields;
	}
}
