// Stand-in for the NGUI library: Localization, the key to text table. It holds what the game loads: RCD hands
// the UI_Localization block of data/csv_data.package to LoadCSV, which replaces or merges the table from a CSV
// whose first row is "KEY,<language>,...". A missing key returns the key.
using System.Collections.Generic;
using System.Text;

public static class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	// The CSV column to read; null takes the first language column.
	public static string language;

	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static bool Exists(string key)
	{
		if (string.IsNullOrEmpty(key)) return false;
		return mDictionary.ContainsKey(key);
	}

	public static bool LoadCSV(byte[] bytes, bool merge)
	{
		if (bytes == null) return false;
		List<List<string>> rows = ReadCSV(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		List<string> header = rows[0];
		int column = 1;
		if (!string.IsNullOrEmpty(language))
		{
			int found = header.IndexOf(language);
			if (found > 0) column = found;
		}
		language = header[column];
		if (!merge) mDictionary.Clear();
		for (int i = 1; i < rows.Count; ++i)
		{
			List<string> row = rows[i];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			mDictionary[row[0]] = column < row.Count ? row[column].Replace("\\n", "\n") : "";
		}
		return true;
	}

	// Splits CSV text into rows of fields; a quoted field may hold commas, doubled quotes and line breaks.
	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
