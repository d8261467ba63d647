// Stand-in for the Unity engine: WWWForm, form fields posted by WWW (url-encoded, or multipart
// once binary data is added).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary = "----standin" + Guid.NewGuid().ToString("N");
		bool m_Multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			Add(fieldName, e.GetBytes(value ?? ""), null, null);
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
		}

		void Add(string name, byte[] value, string fileName, string type)
		{
			m_Fields.Add(new KeyValuePair<string, byte[]>(name, value));
			m_FileNames.Add(fileName);
			m_Types.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				for (int i = 0; i < m_Fields.Count; i++)
				{
					if (m_Multipart)
					{
						string head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + m_Fields[i].Key + "\""
							+ (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"\r\nContent-Type: " + m_Types[i] : "") + "\r\n\r\n";
						Write(ms, Encoding.UTF8.GetBytes(head));
						Write(ms, m_Fields[i].Value);
						Write(ms, Encoding.UTF8.GetBytes("\r\n"));
					}
					else
					{
						if (i > 0)
							ms.WriteByte((byte)'&');
						Write(ms, Encoding.UTF8.GetBytes(WebUtility.UrlEncode(m_Fields[i].Key) + "="));
						Write(ms, WebUtility.UrlEncodeToBytes(m_Fields[i].Value, 0, m_Fields[i].Value.Length));
					}
				}
				if (m_Multipart)
					Write(ms, Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n"));
				return ms.ToArray();
			}
		}

		static void Write(Stream s, byte[] b) { s.Write(b, 0, b.Length); }
	}
}
