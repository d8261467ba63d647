/*
 * Fills a caller's list or dictionary with records built from a JSON array of objects, read from a
 * file or a byte array. Each method reads the whole text and parses it with MiniJSON. For every
 * object it creates a new TRECORD and passes each member to RecordCSV.SetField, together with the
 * public field of the same name and the value as a string. Failures come back through the returned
 * string rather than as exceptions: "" means no error was recorded. A failing record is skipped
 * while the rest still load, so only the last error message survives.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MiniJSON;
using System.Reflection;


public class RecordJson
{
	/// <summary>
	/// Appends to listRecord without clearing it. A top-level value that is not an array, or an
	/// empty array, returns "" and adds nothing, the same as success.
	/// </summary>
	public static string ReadFromJsonFile0<TRECORD>(string path, List<TRECORD> listRecord) where TRECORD : new()
	{
		string err_str = "";
		FileStream fs = null;

		try
		{
			// FileMode.Open throws for a missing file; the outer catch turns that into the
			// returned message.
			fs = new FileStream(path, FileMode.Open);
			if (fs == null)
			{
				err_str = " file open failed , path := " + path;
				return err_str;
			}

			StreamReader sr = null;

			try
			{
				sr = new StreamReader(fs);
				if (sr == null)
				{
					err_str = "file is not an text stream , path := " + path;
					fs.Close();
					return err_str;
				}

				string strFile = sr.ReadToEnd();
				if (strFile.Length <= 0)
				{
					sr.Close();
					fs.Close();
					err_str = "file has no content , path := " + path;
					return err_str;
				}

				List<object> data = Json.Deserialize(strFile) as List<object>;
				if (data == null || data.Count <= 0)
				{
					return err_str;
				}

				Type t_record = typeof(TRECORD);

				foreach (object parsedData in data)
				{
					// Array elements that are not JSON objects, such as numbers or nested arrays,
					// are skipped without an error.
					Dictionary<string, object> parsedMeta_ = parsedData as Dictionary<string, object>;
					if (parsedMeta_ == null) continue;

					try
					{
						var record = new TRECORD();
						foreach (var kv in parsedMeta_)
						{
							// A member whose parsed value is null makes ToString throw, so that
							// whole record is dropped and the error noted.
							RecordCSV.SetField(record, t_record.GetField(kv.Key), kv.Value.ToString());
						}
						listRecord.Add(record);
					}
					catch (Exception _e) { err_str = path + " , exception := " + _e.Message; continue; }
					
				}

			}
			catch (Exception e) { err_str = "exception := " + e.Message + " , path := " + path; }

			if (sr != null)
			{
				sr.Dispose();
			}
			// The finally block below also closes fs, covering the early returns above that leave
			// it open.
			fs.Close();

			return err_str;
		}
		catch (Exception e) { err_str = path + "exception := " + e.Message; }
		finally
		{
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
		}

		return err_str;
	}

	/// <summary>
	/// Stores each record under the value of its field named keyName, cast to TKEY; if that field
	/// does not hold a TKEY the cast throws and the record is dropped.
	/// </summary>
	public static string ReadFromJsonFile<TKEY, TRECORD>(string path, Dictionary<TKEY, TRECORD> dictRecord, string keyName) where TRECORD : new()
	{
		string err_str = "";
		FileStream fs = null;

		try
		{
			fs = new FileStream(path, FileMode.Open);
			if (fs == null)
			{
				err_str = " file open failed , path := " + path;
				return err_str;
			}

			StreamReader sr = null;

			try
			{
				sr = new StreamReader(fs);
				if (sr == null)
				{
					err_str = "file is not an text stream , path := " + path;
					fs.Close();
					return err_str;
				}

				string strFile = sr.ReadToEnd();
				if (strFile.Length <= 0)
				{
					sr.Close();
					fs.Close();
					err_str = "file has no content , path := " + path;
					return err_str;
				}

				List<object> data = Json.Deserialize(strFile) as List<object>;
				if (data == null || data.Count <= 0)
				{
					return err_str;
				}

				Type t_record = typeof(TRECORD);
				// Looked up once for all records; if no public field has this name, f_key is null
				// and every record fails at the Add below.
				FieldInfo f_key = t_record.GetField(keyName);

				foreach (object parsedData in data)
				{
					Dictionary<string, object> parsedMeta_ = parsedData as Dictionary<string, object>;
					if (parsedMeta_ == null) continue;

					try
					{
						var record = new TRECORD();
						foreach (var kv in parsedMeta_)
						{
							RecordCSV.SetField(record, t_record.GetField(kv.Key), kv.Value.ToString());
						}
						// Dictionary.Add throws on a duplicate key, so a record whose key is
						// already present is dropped and reported while the first one stays. The
						// earlier record may come from this file or from an earlier call.
						dictRecord.Add((TKEY)f_key.GetValue(record), record);
					}
					catch (Exception _e) { err_str =  path + " , exception := " + _e.Message; continue; }

				}
			}
			catch (Exception e) { err_str = "exception := " + e.Message + " , path := " + path; }

			if (sr != null)
			{
				sr.Dispose();
			}
			fs.Close();

			return err_str;
		}
		catch (Exception e) { err_str = path + "exception := " + e.Message; }
		finally
		{
			if (fs != null)
			{
				fs.Close();
				fs = null;
			}
		}

		return err_str;
	}

	/// <summary>
	/// Works over an in-memory buffer; StreamReader detects a byte order mark and otherwise reads
	/// UTF-8, and error messages carry no path.
	/// </summary>
	public static string ReadFromJsonMem0<TRECORD>(byte[] mem, List<TRECORD> listRecord) where TRECORD : new()
	{
		string err_str = "";

		MemoryStream ms = null;

		try
		{
			ms = new MemoryStream(mem);
			if (ms == null)
			{
				err_str = "json mem open failed , ";
				return err_str;
			}

			StreamReader sr = null;

			try
			{
				sr = new StreamReader(ms);
				if (sr == null)
				{
					err_str = "json mem is not an text stream ";
					ms.Close();
					return err_str;
				}

				string strFile = sr.ReadToEnd();
				if (strFile.Length <= 0)
				{
					sr.Close();
					ms.Close();
					err_str = "json mem has no content ";
					return err_str;
				}

				List<object> data = Json.Deserialize(strFile) as List<object>;
				if (data == null || data.Count <= 0)
				{
					return err_str;
				}

				Type t_record = typeof(TRECORD);

				foreach (object parsedData in data)
				{
					Dictionary<string, object> parsedMeta_ = parsedData as Dictionary<string, object>;
					if (parsedMeta_ == null) continue;

					try
					{
						var record = new TRECORD();
						foreach (var kv in parsedMeta_)
						{
							RecordCSV.SetField(record, t_record.GetField(kv.Key), kv.Value.ToString());
						}
						listRecord.Add(record);
					}
					catch (Exception _e) { err_str = " exception := " + _e.Message; continue; }

				}

			}
			catch (Exception e) { err_str = "exception := " + e.Message; }

			if (sr != null)
			{
				sr.Dispose();
			}
			ms.Close();

			return err_str;
		}
		catch (Exception e) { err_str = "exception := " + e.Message; }
		finally
		{
			if (ms != null)
			{
				ms.Close();
				ms = null;
			}
		}

		return err_str;
	}
}
