/*
 * Starts one file download on a WebClient and lets the caller poll its state. DownloadFileAsync
 * hooks a progress handler that updates the byte count and a completion handler that records
 * either an error message or success, then raises the finish flag. Close cancels and disposes the
 * client.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

/// <summary>
/// A file download in the background, polled each frame: isFinish once it has ended,
/// isDone if it ended well, BytesReceived and ExceptionMessage.
/// </summary>
public class iWebClient
{
	WebClient m_Client = new WebClient();
	volatile bool m_Finish = false;
	volatile bool m_Done = false;
	/// <summary>
	/// A long is written and read only through Interlocked, so a poll never sees half of an update.
	/// </summary>
	long m_BytesReceived = 0;
	string m_ExceptionMessage = string.Empty;

	public bool isFinish
	{
		get { return m_Finish; }
	}

	public bool isDone
	{
		get { return m_Done; }
	}

	public long BytesReceived
	{
		get { return System.Threading.Interlocked.Read(ref m_BytesReceived); }
	}

	public string ExceptionMessage
	{
		get { return m_ExceptionMessage; }
	}

	public void SetFtpNameAndPwd(string name, string pwd)
	{
		m_Client.Credentials = new NetworkCredential(name, pwd);
	}

	public void DownloadFileAsync(Uri uri, string path)
	{
		m_Client.DownloadProgressChanged += delegate(object sender, DownloadProgressChangedEventArgs e) {
			System.Threading.Interlocked.Exchange(ref m_BytesReceived, e.BytesReceived);
		};
		m_Client.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs e) {
			if (null != e.Error)
			{
				m_ExceptionMessage = e.Error.Message;
			}
			else if (e.Cancelled)
			{
				m_ExceptionMessage = "download cancelled";
			}
			else
			{
				// On success the count becomes the saved file's length, even if the last progress
				// event reported less.
				System.Threading.Interlocked.Exchange(ref m_BytesReceived, new FileInfo(path).Length);
				m_Done = true;
			}
			// Set last, after the message and m_Done, so a caller that sees isFinish also sees the
			// outcome.
			m_Finish = true;
		};
		m_Client.DownloadFileAsync(uri, path);
	}

	public void Close()
	{
		m_Client.CancelAsync();
		m_Client.Dispose();
	}
}
