/*
 * Drives a resource update as a Unity component. Create resets it, stores the server roots and the
 * local version file, and starts a coroutine. That coroutine fetches the version file from the
 * first root that answers usefully, then either finishes or offers a full package download or
 * per-file downloads. ConfirmDownload repeats the generation check to run the matching coroutine.
 * Both download paths use the shared StrictFileDownloader one file at a time, polling its isFinish
 * flag, and report through ResourcePrepare's finished or failed calls.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ResourceDownloader : MonoBehaviour {
	
	/// <summary>
	/// Versions carry a generation in the thousands: 3001 and 3999 are both generation 3.
	/// </summary>
	public const uint GEN_VERSION_BASE = 1000;
	
	
	public static uint getGenVersionNum(uint ver) {
		return ver / GEN_VERSION_BASE;
	}
	
	/// <summary>
	/// Drops the low three digits, so 3042 gives 3000; DoDownloadNewApkFile uses this as the server
	/// folder for the channel download info.
	/// </summary>
	public static uint getGenVersionFullNum(uint ver) {
		return (ver / GEN_VERSION_BASE) * GEN_VERSION_BASE;
	}
	
	/// <summary>
	/// Returns true only when the server generation is higher, for example local 2015 (generation
	/// 2) against server 3001 (generation 3). A higher server version in the same generation goes
	/// to the per-file path. Returns false until both version files are loaded.
	/// </summary>
	bool needUpdateApk() {
		if (m_VersionFileLocal == null) return false;
		if (m_VersionFileServer == null) return false;
		uint gen_local = getGenVersionNum(m_VersionFileLocal.ResourcesVersion);
		uint gen_server = getGenVersionNum(m_VersionFileServer.ResourcesVersion);
		return gen_server > gen_local;
	}
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to an instance only while the component
	/// exists.
	/// </summary>
	public static ResourceDownloader Me = null;
	private List<string> m_ResServerRootList = new List<string>();

	/// <summary>
	/// The first root from m_ResServerRootList that returned a usable version file; every later
	/// download URL is built on it.
	/// </summary>
	private string m_ResServerRoot = string.Empty;

	
	private ResourceVersionFile m_VersionFileServer = null;

	
	private ResourceVersionFile m_VersionFileLocal = null;

	/// <summary>
	/// Pending per-file downloads sorted by batch. DoDwonloadResourceList removes them from the
	/// front, so the remaining count also feeds progress.
	/// </summary>
	private List<ResourceVersion> m_UpgradeList = new List<ResourceVersion> ();
	
	private ResDownloadType m_ResDownloadType = ResDownloadType.DownloadNone;
	
	/// <summary>
	/// Entry count when the file-list download began; it is the denominator for progress.
	/// </summary>
	private uint m_TotalCount = 0;

    /// <summary>
    /// 检查版本，然后决定是否更新的总入口
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="ResServerRoot"></param>
    /// <param name="localVersion"></param>
	public static void Create( GameObject obj, List<string > ResServerRoot, ResourceVersionFile localVersion ) {
        // Reset runs before the fields are assigned because it clears the root list and nulls the
        // local version file; in the other order the coroutine would start with no roots.
        ResourceDownloader rd = CoreUtility.AttachUniqueComponent<ResourceDownloader>(obj);
        rd.Reset();
        rd.m_ResServerRootList = new List<string>(ResServerRoot);
       
		rd.m_VersionFileLocal = localVersion;
		rd.ReStart();
	}
	
	void Awake(){
		Me = this;
	}
	
	void OnDestroy(){
		Reset();
		Me = null;
	}
	
	
	/// <summary>
	/// 带类型的资源下载进度
	/// </summary>
	public ResDownloadType ResDownloadType{
		get{
			return m_ResDownloadType;
		}
	}
	
	/// <summary>
	/// 资源下载进度
	/// </summary>
	public float progress {
		get {
			if(m_ResDownloadType == ResDownloadType.DownloadNone) {
				return 0.0f;
			}
			
			if(m_ResDownloadType == ResDownloadType.DownloadCheckFile) {
				return 0.0f; 
			}
			
			if(m_ResDownloadType == ResDownloadType.DownloadApkFile) {
				return StrictFileDownloader.Me.progress;
			}
			
			if(m_ResDownloadType == ResDownloadType.DownloadSubResFile ){
				if(m_TotalCount == 0) {
					return 0.0f;
				}
				
				// Every file counts as an equal share regardless of size. The current file is
				// already off the list, so completed files are total minus remaining minus one.
				// With 4 files, 2 remaining and the current one half done: (4-2-1)*0.25 + 0.5*0.25
				// = 0.375.
				float progress_unit = 1.0f / (float)m_TotalCount;
				float finish_unit = (float)(m_TotalCount - m_UpgradeList.Count - 1) * progress_unit;
				finish_unit += StrictFileDownloader.Me.progress * progress_unit;
				finish_unit = Mathf.Clamp01(finish_unit);
				return finish_unit;
			}
			return 0.0f;
		}
	}
	
	/// <summary>
	/// 重置下载信息
	/// </summary>
	public void Reset() {
		// Clears the lists, the counter, both version files and the chosen root, but leaves
		// m_ResDownloadType unchanged.
		try 
		{
			m_UpgradeList.Clear();
			m_TotalCount = 0;
			m_VersionFileServer = null;
			m_VersionFileLocal = null;
			m_ResServerRoot = string.Empty;
			m_ResServerRootList.Clear();
		}
		catch( System.Exception ex )
		{
			Debug.LogException( ex );
		}
	}
	
	
	public void ReStart() {
		StopCoroutine("DoDownloadVersionFile");
		StartCoroutine(DoDownloadVersionFile());
	}
	
	void CompareAndBuildUpgradeList() {
		m_UpgradeList.Clear();
		// Only server entries are considered. Null entries and batch 200 or higher are skipped.
		// Entries missing locally are queued, and entries whose local version is older are queued
		// too.
		foreach( var server_res_ver in m_VersionFileServer.Versions.Values ) {
			if(server_res_ver == null) {
				continue;
			}
			
			if(server_res_ver.batch >= 200) {
				continue;
			}
			
			ResourceVersion local_res_ver = m_VersionFileLocal.GetResourceVersion(server_res_ver.url);
			if(local_res_ver == null) {
				m_UpgradeList.Add(server_res_ver);
			} else if(local_res_ver.version < server_res_ver.version) {
				try {
					// 为了屏蔽掉一些文件时库自动加上时间戳产生更新，所以先判断一下md5 
					if(CollectionTools.ArrayEqual(local_res_ver.md5_code, server_res_ver.md5_code)) {
						Debug.Log(server_res_ver.url + " md5 same, no update");
						m_VersionFileLocal.Versions[server_res_ver.url] = server_res_ver;
						continue;
					}
				} catch(System.Exception ex) {
					Debug.LogException(ex);
				}
				
				m_UpgradeList.Add(server_res_ver);
			}
		}
		
		// Orders downloads by ascending batch. List.Sort is not stable, so entries with equal
		// batch may come out in any order.
		m_UpgradeList.Sort(delegate(ResourceVersion a, ResourceVersion b) {
			return a.batch.CompareTo(b.batch);
		});
	}
	
	/// <summary>
	/// 下载资源总更新文件
	/// </summary>
	/// <returns>The download version file.</returns>
	IEnumerator DoDownloadVersionFile() {
		
		m_ResServerRoot = string.Empty;
		byte[] bytes = null;
		// Roots are tried in list order, and the file name is appended directly, so each root must
		// end with its own separator. A root is skipped when its body is empty or the peeked
		// version is 0.
		foreach (string url_root in m_ResServerRootList) {
			string url = url_root + ResourcePrepare.VersionCheckFileName;
			iWWW www = new iWWW(url);
			Debug.Log( url );
			yield return StartCoroutine(www);
			
			if(www.bytes == null || www.bytes.Length == 0) {
				www.Close();
				continue;
			}
			uint ver = ResourceVersionFile.PeekResourceVersion(www.bytes);
			
			if(ver == 0) {
				www.Close();
				continue;
			}
			
			m_ResServerRoot = url_root;
			bytes = www.bytes;
			www.Close();
			 break;
			
		}
		
		if(string.IsNullOrEmpty(m_ResServerRoot) || bytes == null) {
			Debug.LogError("DoDownloadVersionFile  resouce version download failed , can not connect ResServerRoot"); 
			ResourcePrepare.ResourceDownloadFailed();
			yield break;
		}
		
		uint ver_new = ResourceVersionFile.PeekResourceVersion(bytes);
		uint rel_time_code = ResourceVersionFile.PeedReleaseTimeCode(bytes);
		Debug.Log("Server Version := " + ver_new + " [ " + rel_time_code + " ]  , Local Version := " + m_VersionFileLocal.ResourcesVersion + " [ " + m_VersionFileLocal.ReleaseTimeCode + " ]");
		
		// A server version that is not higher counts as a finished update. For example, 3005
		// against local 3005 stops here, before the body is fully parsed.
		if(ver_new <= m_VersionFileLocal.ResourcesVersion) {
			ResourcePrepare.ResourceDownloadFinished();
			Debug.Log("Server Version less than local , Update Finish");
			yield break;
		}
		
		// An older release time code also ends as finished, even when the version number is
		// higher.
		if(rel_time_code < m_VersionFileLocal.ReleaseTimeCode) {
			ResourcePrepare.ResourceDownloadFinished();
			Debug.Log("Server Release Time Code less than local , Update Finish");
			yield break;
		}
		
		m_VersionFileServer = new ResourceVersionFile();
		m_VersionFileServer.BinaryLoad(bytes);
		
		ResourcePrepare.CheckNetState();
		
		// With no network, state is cleared and a retry prompt is shown instead of continuing.
		if(ResourcePrepare.NetState.Off == ResourcePrepare.GetNetState()) {
			Reset();
			ResourcePrepare.MessageBoxTryAgain();
			yield break;
		}
		
		bool isMobileNet = (ResourcePrepare.NetState.MobileOn == ResourcePrepare.GetNetState());
		
		if(needUpdateApk()) {
			// The package path continues only when the channel config has force_update equal to
			// "1". Otherwise the update counts as finished with nothing downloaded.
			if(!ChannelConfig1.HasKey("force_update") || !ChannelConfig1.GetValue("force_update").Equals("1")) {				
				Debug.Log("Force Update := false");
				ResourcePrepare.ResourceDownloadFinished();
				yield break;
			}
			// Downloaded resources are removed (.log files kept) before the confirmation panel
			// appears.
			ObbeLiaFileUtil.DeleteFileInDirectory(ResManager.AndroidResPathRoot);
			// The shown size starts at a fixed base plus the lengths of all server entries, not
			// only changed ones. It is divided by 1024*1024 and printed with two decimals.
			uint file_size = 31457280;
			foreach(ResourceVersion ver in m_VersionFileServer.Versions.Values) {
				file_size += ver.file_len;
			}
			float file_size1 = (float)file_size;
			file_size1 /= (1024 * 1024);
			
			ResourcePrepareUI.Me.ShowConfirmDownloadPanel("<龙之地下城>提醒您 \n更新啦！新加入了大小为 " + file_size1.ToString("F2") + "MB 全新玩法！建议在WIFI环境下更新。");
		} else {
			// An empty server list counts as failure, while an empty upgrade list after comparison
			// counts as finished.
			if(m_VersionFileServer.Versions.Count <= 0) {
				Debug.LogError("DoDownloadVersionFile m_VersionFileServer.Versions.Count <= 0"); 
				ResourcePrepare.ResourceDownloadFailed();
				yield break;	
			}
			
			CompareAndBuildUpgradeList();
			if(m_UpgradeList.Count <= 0) {
				Debug.LogError("DoDownloadVersionFile m_UpgradeList.Count := 0 , Update Finished"); 
				ResourcePrepare.ResourceDownloadFinished();
				yield break;	
			}
			// Only queued files count here; three files of 1048576 bytes each show as 3.00MB.
			uint file_size = 0;
			foreach(ResourceVersion ver in m_UpgradeList) {
				file_size += ver.file_len;
			}
			float file_size1 = (float)file_size;
			file_size1 /= (1024 * 1024);
			ResourcePrepareUI.Me.ShowConfirmDownloadPanel("<龙之地下城>提醒您 \n更新啦！新加入了大小为 " + file_size1.ToString("F2") + "MB 新内容！建议在WIFI环境下更新。");
		}
	}
	
	/// <summary>
	/// Does nothing until the server version file has been parsed, or after Reset has cleared it.
	/// </summary>
	public void ConfirmDownload() {
		
		if(m_VersionFileServer == null) {
			return;	
		}
		
		if(needUpdateApk()) {
			StartCoroutine(DoDownloadNewApkFile());
		} else {
			StartCoroutine(DoDwonloadResourceList());
		}
	}
	
	IEnumerator DoDwonloadResourceList()
    {
		ResourcePrepareUI.Me.SetVersionProgressVersion(m_VersionFileLocal.ResourcesVersion, m_VersionFileServer.ResourcesVersion);
		m_ResDownloadType = ResDownloadType.DownloadSubResFile;
		
		Debug.Log("Start DoDwonloadResourceList := " + m_UpgradeList.Count);
		// The denominator is fixed before any file is removed, so progress is measured against the
		// starting count.
		m_TotalCount = (uint)m_UpgradeList.Count;
		bool any_failed = false;
		while(m_UpgradeList.Count > 0) {
			ResourceVersion res = m_UpgradeList[0];
			m_UpgradeList.RemoveAt(0);
			
			if(res.batch >= 200) {
			} else {
				// The server path is root + entry version + "/" + relative path. Version 12 with
				// path ui/main.ab gives root + "12/ui/main.ab". The local path mirrors the
				// relative path under AndroidResPathRoot.
				string url = (m_ResServerRoot + res.version + "/" + res.url);
				string local_path = ResManager.AndroidResPathRoot + res.url;
				try {
					ResourceTools.CheckAndCreateFolder(local_path);
				
					StrictFileDownloader.Me.StartDownloadFile(url, local_path, res.file_len, CoreStringTools.BytesToHexString(res.md5_code));
				} catch(System.Exception ex) {
					Debug.LogError(ex.Message + " ==> DoDwonloadResourceList( " + url + " --> " + local_path + " )\n" + ex.StackTrace);
				}
				
				while(!StrictFileDownloader.Me.isFinish) {
					yield return new WaitForSeconds(0.1f);
				}
				
				
				// The error must be read before Reset, which clears it and sets isFinish false for
				// the next file.
				string error = StrictFileDownloader.Me.error;
				StrictFileDownloader.Me.Reset();
				if(string.IsNullOrEmpty(error)) {
					res.on_sdcard = true;
					// Only files that succeeded are written into the local version file, with
					// on_sdcard set.
					m_VersionFileLocal.Versions[res.url] = res;
				} else {
					Debug.LogError("ResourceDownloader.DoDwonloadResourceList( ' " + res.url + " ' ) Failed , isDone := false , " + error);
					any_failed = true;
				}
			}
		}
		
		// The overall version advances only when every file succeeded. The local file is saved
		// either way, so finished files keep their new versions and a later run queues only the
		// rest.
		if(!any_failed) {
			m_VersionFileLocal.ResourcesVersion = m_VersionFileServer.ResourcesVersion;
		}
		m_VersionFileLocal.BinarySave(ResManager.AndroidResPathRoot + ResourcePrepare.VersionCheckFileName);
		Debug.Log("Local Version File Saved , Version := " + m_VersionFileLocal.ResourcesVersion);
		
		// Registers every on_sdcard entry with ResManager, including entries from earlier runs.
		foreach(ResourceVersion ver in m_VersionFileLocal.Versions.Values) {
			if(ver.on_sdcard) {
				ResManager.AddResInfo(ver.url , true);
			}
		}
		ResourcePrepareUI.Me.SetVersionProgressVersion(m_VersionFileLocal.ResourcesVersion, 0);
		ResourcePrepare.ResourceDownloadFinished();
		// Destroying the component triggers OnDestroy, which resets state and clears Me.
		Destroy(this);
		
	}
	
	IEnumerator DoDownloadNewApkFile() {
		m_ResDownloadType = ResDownloadType.DownloadApkFile;
		
		// Channel info sits under the generation folder, so server version 3042 reads from root +
		// "3000/".
		uint ver = getGenVersionFullNum(m_VersionFileServer.ResourcesVersion);
		string url = m_ResServerRoot + ver + "/" + ResourcePrepare.ChannelDownloadInfo;
		Debug.Log("Start Download ChannelDownloadInfo := " + url);
		
		string strChannelDownloadInfo = string.Empty;
		int try_ct = 0;
		// Up to five attempts run back to back with no delay; the first one without an error ends
		// the loop.
		while(try_ct < 5) {
			try_ct ++;
			
			
			iWWW www = new  iWWW(url);
			yield return StartCoroutine(www);
			if(!string.IsNullOrEmpty(www.error)) {
				Debug.Log(www.error);
				www.Close();
			} else {
				strChannelDownloadInfo = www.text;
				www.Close();
				break;
			}
		}
		Debug.Log("strChannelDownloadInfo := \n" + strChannelDownloadInfo);
		
		if(string.IsNullOrEmpty(strChannelDownloadInfo)) {
			ResourcePrepare.ResourceDownloadFailed();
			yield break;
		}
		ChannelDownloadInfo info = new ChannelDownloadInfo();
		info.FromConfigText(strChannelDownloadInfo);
		
		url = info.GetValue("url");
		
		string md5 = info.GetValue("md5");
		string apk_len = info.GetValue("apk_len");
		uint apkLen = 0;
		// An absent or unparsable apk_len leaves 0, which turns off the downloader's length check
		// and progress.
		uint.TryParse(apk_len, out apkLen);
		string save_path = ResManager.AndroidResPathRoot + ver.ToString() + ResourcePrepare.ApkFileName;
		
		Debug.Log("Start Download Apk File From : " + url + " , To : " + save_path);
		
		// A missing url counts as a finished update, not a failure.
		if(string.IsNullOrEmpty(url)) {
			ResourcePrepare.ResourceDownloadFinished();
			yield break;
		}
		
		try {
			StrictFileDownloader.Me.StartDownloadFile(url, save_path, apkLen, md5);
		} catch(System.Exception ex) {
			Debug.LogException(ex);
			Debug.Log(ex.Message + ex.StackTrace);
		}
        
		while(!StrictFileDownloader.Me.isFinish) {
			yield return new WaitForSeconds(0.1f);
		}
		
		string error = StrictFileDownloader.Me.error;
		StrictFileDownloader.Me.Reset();
		if(!string.IsNullOrEmpty(error)) {
			Debug.LogError("ResourceDownloader.DoDownloadNewApkFile( ' " + url + " ' ) Failed , isDone := false , " + error);
			ResourcePrepare.ResourceDownloadFailed();
			yield break;
		}
		

		// Waits one second after a verified download before switching to the install state.
		yield return new WaitForSeconds(1.0f);
		m_ResDownloadType = ResDownloadType.InstallApkFile;
		
		Debug.Log("Start Install Apk File := " + save_path);
		
		try {
			// If the file exists, the install call runs and the application quits. If the file is
			// missing or the call throws, the error box offers retry or exit.
			if(File.Exists(save_path))
			{
				Debug.Log("Start Install Apk File Call Java := " + save_path);
				GameMainJavaUtil.InstallNewApkFile(save_path);
				Application.Quit();
				yield break;
			} else {
				Debug.Log("File Not Exists := " + save_path);
			}
		} catch(System.Exception ex) {
			Debug.Log(ex.Message + ex.StackTrace);
		}
		
		
		ResourcePrepareUI.Me.ShowMessageBox("错误",
			"游戏文件错误，无法进行安装，请重新尝试下载！",
			"重试",
			"退出",
			ResourcePrepare.MessageBoxTryAgain,
			ResourcePrepare.MessageBoxExit
		);
	}
}
