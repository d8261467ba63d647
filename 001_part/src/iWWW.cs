using System.Collections;
using UnityEngine;

/// <summary>
/// A WWW request to run as a coroutine (StartCoroutine(www)) and close when read.
/// </summary>
public class iWWW : IEnumerator
{
	WWW m_www;

	public iWWW(string url)
	{
		m_www = new WWW(url);
	}

	public object Current
	{
		get { return null; }
	}

	/// <summary>
	/// Keeps the coroutine waiting until the request is done.
	/// </summary>
	public bool MoveNext()
	{
		return !m_www.isDone;
	}

	public void Reset()
	{
	}

	public string error
	{
		get { return m_www.error; }
	}

	/// <summary>
	/// The bytes received; null when the request failed.
	/// </summary>
	public byte[] bytes
	{
		get { return string.IsNullOrEmpty(m_www.error) ? m_www.bytes : null; }
	}

	public string text
	{
		get { return string.IsNullOrEmpty(m_www.error) ? m_www.text : string.Empty; }
	}

	public void Close()
	{
		m_www.Dispose();
	}
}
