/*
 * Downloads one file at a time through iWebClient on a coroutine, retrying and checking length and
 * an optional MD5. It exposes progress, isFinish and error for callers that poll.
 * StartDownloadFile cancels any running download through Reset before starting. Callers read error
 * once isFinish is true and then call Reset, which clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Security.Cryptography;

public class StrictFileDownloader : MonoBehaviour {
	public const int TRY_COUNT = 3;
	
	public static StrictFileDownloader Me = null;
	void Awake() {
		Me = this;	
	}
	
	void OnDestroy() {
		Me = null;
	}
	
	float m_progress = 0.0f;
	public float progress {
		get {
			return m_progress;	
		}
	}
	
	string m_url = String.Empty;
	public string url {
		get {
			return m_url;
		}
	}

	bool m_finish = false;
	public bool isFinish {
		get {
			return m_finish;	
		}
	}
	
	string m_error = string.Empty;
	public string error {
		get {
			return m_error;	
		}
	}
	
	Coroutine m_co = null;
	iWebClient m_wc = null;
	
	/// <summary>
	/// Stops the coroutine before closing its client, and afterwards isFinish is false again.
	/// </summary>
	public void Reset() {
		if(m_co != null) {
			StopCoroutine(m_co);
			m_co = null;
		}
		if(m_wc != null) {
			m_wc.Close();
			m_wc = null;
		}
		m_url = string.Empty;
		m_progress = 0.0f;
		m_finish = false;
		m_error = string.Empty;
	}
	
	public void StartDownloadFile(string url, string path, uint file_len, string md5_hex) {
		if(string.Empty != m_url) {
			Debug.Log("here is an file downloading " + m_url + " , now " + url);
		}
		
		Reset();
		
		m_co = StartCoroutine(DoDownloadFile( url, path, file_len, md5_hex));
	}
	
	IEnumerator DoDownloadFile( string url, string path, uint file_len, string md5_hex ) {
		m_url = url;
		int dl_ct = 0;
        while (true)
        {
			// Checked before each attempt and incremented after it, so at most four attempts run
			// (counts 0 to 3).
			if(dl_ct > TRY_COUNT) {
				break;	
			}
			
			iWebClient wc = new iWebClient();
			m_wc = wc;
			if(url.Contains("ftp")) {
				wc.SetFtpNameAndPwd(string.Empty, string.Empty);
			}
			wc.DownloadFileAsync(new Uri(url), path );
			while(!wc.isFinish) {
				if(file_len != 0) {
					// With file_len 2048 and 512 bytes received, progress is 0.25; it stays
					// unchanged when file_len is 0.
					m_progress = (float)wc.BytesReceived / (float)file_len;
				}
				yield return new WaitForSeconds(0.05f);
			}
			dl_ct ++;
			m_error = wc.ExceptionMessage;
			
			
			
			Debug.Log(url + " ReceiveLenght := " + wc.BytesReceived + " , FileLenght := " + file_len );
			// Zero bytes ends retrying at once with the client's message. An unfinished transfer
			// retries, and so does a length that differs from a nonzero file_len. Otherwise the
			// MD5, when given, decides.
			if(wc.BytesReceived == 0) {
				wc.Close();
				break;
			} else if(!wc.isDone) {
				wc.Close();
				continue;
			} else if(file_len != 0 && wc.BytesReceived != file_len) {
				wc.Close();
				if(string.IsNullOrEmpty(m_error)) {
					m_error = "length mismatch : " + path;
				}
				continue;
			} else {
				wc.Close();
				// A mismatched file is deleted before the retry.
				if(!string.IsNullOrEmpty(md5_hex) && !MatchesMd5(path, md5_hex)) {
					m_error = "md5 mismatch : " + path;
					try {
						File.Delete(path);
					} catch(Exception ex) {
						Debug.LogException(ex);
					}
					continue;
				}
				m_error = string.Empty;
				break;
			}
		}
		if(dl_ct > 1) {
			Debug.Log("Download File : " + url + " --> " + path + " , Finished , Try Count := " + dl_ct + " , Error := " + m_error);
		}
		m_wc = null;
		m_co = null;
		m_finish = true;
	}
	
	/// <summary>
	/// Compares hex digests ignoring case and dashes; any exception counts as a mismatch.
	/// </summary>
	private static bool MatchesMd5(string path, string md5_hex) {
		try {
			using (FileStream fs = File.OpenRead(path))
			using (MD5 md5 = MD5.Create()) {
				string actual = BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "");
				return string.Equals(actual, md5_hex.Trim().Replace("-", ""), StringComparison.OrdinalIgnoreCase);
			}
		} catch(Exception ex) {
			Debug.LogException(ex);
			return false;
		}
	}
}
