/*
 * Runs the startup resource check that comes before the game logic loads. Once a network is
 * present, it picks the newer of the packaged and external-storage version files and fetches a
 * newline-separated list of resource server URLs from the channel's download_url. It then hands
 * both to ResourceDownloader. The static ResourceDownloadFinished and ResourceDownloadFailed end
 * the check and reach the live instance through _this, set in Awake. On finish, it loads
 * GameMain.dii from bytes and attaches its MainObject type to this GameObject; failures show
 * message boxes whose buttons retry, quit, or delete downloaded files and quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Reflection;

public class ResourcePrepare : MonoBehaviour
{
    /// <summary>
    /// Looked up twice in DoLoadLocalVersionFile: once under the packaged path and once under
    /// AndroidResPathRoot.
    /// </summary>
    public const string VersionCheckFileName = "resource_version.chk";
    public const string ApkFileName = "com.ObbeLia.DragonShift.apk";
    public const string ChannelDownloadInfo = "channel_download_info.txt";

    public enum NetState : int 
    {
        Off,
        On,
        MobileOn,
        WifiOn
    }

    /// <summary>
    /// 资源服务器的 URL 用于指定从何处下载资源更新文件
    /// </summary>
    public static string ResourceServerListURL = string.Empty;
    /// <summary>
    /// Written only by CheckNetState; until then it holds the enum default, Off.
    /// </summary>
    static NetState m_NetState;

    /// <summary>
    /// Set by DoLoadLocalVersionFile and left null when neither copy loads. It is passed to
    /// ResourceDownloader and later used to register external resources and to check the GameMain
    /// md5.
    /// </summary>
    ResourceVersionFile m_LocalResourceVersionFile;

    /// <summary>
    /// Filled by DoDownloadResourceServerList; cleared at the start of each download attempt.
    /// </summary>
    public List<string> ResourceServerURLList = new List<string>();


    public static string StreammingResPath
    {
        get
        {
            return Application.streamingAssetsPath + "/yd_res/";
        }
    }

    /// <summary>
    /// Gets the state of the net.
    /// </summary>
    /// <returns>The net state.</returns>
    public static NetState GetNetState()
    {
        return m_NetState;
    }

    /// <summary>
    /// Checks run in priority order, so a device reporting both Wi-Fi and mobile data is recorded
    /// as WifiOn.
    /// </summary>
    public static void CheckNetState()
    {
        if (GameMainJavaUtil.isWifiConnected)
        {
            m_NetState = ResourcePrepare.NetState.WifiOn;
        }
        else if (GameMainJavaUtil.isMobileConnected)
        {
            m_NetState = ResourcePrepare.NetState.MobileOn;
        }
        else if (GameMainJavaUtil.isNetConnected)
        {
            m_NetState = ResourcePrepare.NetState.On;
        }
        else
        {
            m_NetState = ResourcePrepare.NetState.Off;
        }
    }

    /// <summary>
    /// Lets the static callbacks reach the component; each of them checks it for null first.
    /// </summary>
    static ResourcePrepare _this;

    void Awake()
    {
        _this = this;
        // The channel config is read here, before Start, so download_url is already set when
        // DoPrepare first checks it.
        ChannelConfig1.ReadChannelConfig();
        ResourceServerListURL = ChannelConfig1.GetValue("download_url");
    }

    

    IEnumerator Start()
    {
        // The downloader component is attached before the first network check, and a short pause
        // follows before that check.
        CoreUtility.AttachUniqueComponent<StrictFileDownloader>(gameObject);

        yield return new WaitForSeconds(0.2f);
        MessageBoxTryAgain();
    }

    /// <summary>
    /// The retry button calls this method again, so the box keeps reappearing until a connection is
    /// found. A missing _this means nothing starts.
    /// </summary>
    public static void MessageBoxTryAgain()
    {
        CheckNetState();
        if (ResourcePrepare.NetState.Off == GetNetState())
        {
            ResourcePrepareUI.Me.ShowMessageBox("错误",
            "网络未连接,请设置网络后重试！",
            "重试",
            "退出",
            MessageBoxTryAgain,
            MessageBoxExit
            );
        }
        else
        {
            if (_this)
                _this.StartCoroutine(_this.DoPrepare());
        }
    }

    public static void MessageBoxExit()
    {
        Application.Quit();
    }

    IEnumerator DoPrepare()
    {
        // With no server list URL configured, the download step is skipped and the game starts
        // with whatever resources are already local.
        if (String.IsNullOrEmpty(ResourceServerListURL))
        {
            ResourceDownloadFinished();
            yield break;
        }

        yield return StartCoroutine(DoLoadLocalVersionFile());
        Debug.Log("Local Resource File is " + ((null == m_LocalResourceVersionFile) ? "null" : "not null"));
        yield return StartCoroutine(DoDownloadResourceServerList());
        // When the list is empty, DoDownloadResourceServerList has already called
        // ResourceDownloadFinished, so this only logs.
        if (ResourceServerURLList.Count <= 0)
        {
            Debug.LogError("Server List is null");
            yield break;
        }
    }

    IEnumerator DoLoadLocalVersionFile()
    {
        WWW www = new WWW(ResManager.WWW_Path(VersionCheckFileName));

        yield return www;
        Debug.Log(www.url);
        ResourceVersionFile apkVersionFile = null;
        if (www.error == null && www.bytes != null)
        {
            apkVersionFile = new ResourceVersionFile();
            apkVersionFile.BinaryLoad(www.bytes);
        }

        www.Dispose();
        WWW www1 = new WWW("file://" + ResManager.AndroidResPathRoot + VersionCheckFileName);

        yield return www1;
        Debug.Log(www1.url);

        ResourceVersionFile sdcardVersionFile = null;
        if (www1.error == null && www1.bytes != null)
        {
            sdcardVersionFile = new ResourceVersionFile();
            sdcardVersionFile.BinaryLoad(www1.bytes);
        }

        www1.Dispose();

        // If neither version file loads, the coroutine ends with m_LocalResourceVersionFile still
        // null.
        if (null == apkVersionFile && null == sdcardVersionFile)
        {
            if (ResourcePrepareUI.Me)
            {
                ResourcePrepareUI.Me.ShowMessageBox("错误",
                "游戏文件错误，请重新下载最新版本游戏客户端安装！",
                "确定",
                "退出",
                MessageBoxExit,
                MessageBoxExit
                );
            }
            yield break;
        }

        if (null == sdcardVersionFile)
        {
            m_LocalResourceVersionFile = apkVersionFile;
            Debug.Log("Local Resource Version is in apk 1");
        }
        else if (null == apkVersionFile)
        {
            m_LocalResourceVersionFile = sdcardVersionFile;
            Debug.Log("Local Resource Version is on sdcard 2");
        }
        else
        {
            // The external copy wins only when both its version and its release time code are at
            // least the packaged ones. Example: external 5/100 against packaged 5/120 selects the
            // packaged file.
            if (sdcardVersionFile.ResourcesVersion >= apkVersionFile.ResourcesVersion
                && sdcardVersionFile.ReleaseTimeCode >= apkVersionFile.ReleaseTimeCode
                )
            {
                m_LocalResourceVersionFile = sdcardVersionFile;
                Debug.Log("Local Resource Version is on sdcard 3");
            }
            else
            {
                m_LocalResourceVersionFile = apkVersionFile;
                Debug.Log("Local Resource Version is in apk  4");
            }
        }

        yield break;
    }



    IEnumerator DoDownloadResourceServerList()
    {
        ResourceServerURLList.Clear();

        string res_server_list = string.Empty;

        int try_ct = 0;
        Debug.Log("DoDownloadResourceServerList(" + ResourceServerListURL + ")");
        // Up to five attempts. A network error or a decoding exception moves on to the next
        // attempt, and success breaks out. After five failures, res_server_list stays empty.
        while (try_ct < 5)
        {
            try_ct++;
            iWWW www = new iWWW(ResourceServerListURL);
            yield return StartCoroutine(www);
            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                www.Close();
            }
            else
            {
                try
                {
                    res_server_list = Utf8Util.String(www.bytes);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    www.Close();
                    continue;
                }

                www.Close();
                break;
            }
        }

        Debug.Log("ResourceServerList := " + res_server_list);
        try
        {
            // Splitting on both '\r' and '\n' and dropping empty entries handles CRLF text, so
            // "a\r\nb\r\n" yields ["a","b"]. An empty string yields no entries, which leads to the
            // start-game branch below.
            string[] _list = res_server_list.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (null != _list)
            {
                ResourceServerURLList.AddRange(_list);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        if (ResourceServerURLList.Count > 0)
        {
            Debug.Log("start downloading  ResourceDownloader.Create");
            ResourceDownloader.Create(gameObject, ResourceServerURLList, m_LocalResourceVersionFile);
        }
        else
        {
            Debug.LogError("ResourceServerURLList download failed, start game");
            ResourceDownloadFinished();
        }
    }

    /// <summary>
    /// Removes the downloader and offers only an exit; both buttons quit.
    /// </summary>
    public static void ResourceDownloadFailed()
    {
        if (_this)
        {
            GameObject.DestroyImmediate(_this.GetComponent<ResourceDownloader>());
        }

        if (ResourcePrepareUI.Me)
        {
            ResourcePrepareUI.Me.ShowMessageBox("错误",
            "游戏版本检查错误，无法继续！",
            "确定",
            "取消",
            MessageBoxExit,
            MessageBoxExit
            );
        }

    }

    /// <summary>
    /// Registers every version entry flagged on_sdcard with ResManager before removing the
    /// downloader and starting the game. The load coroutine runs on BackgroundWorker, and nothing
    /// starts if that object is absent.
    /// </summary>
    public static void ResourceDownloadFinished()
    {
        if (_this)
        {
            if (null != _this.m_LocalResourceVersionFile)
            {
                foreach (ResourceVersion ver in _this.m_LocalResourceVersionFile.Versions.Values)
                {
                    if (ver.on_sdcard)
                    {
                        ResManager.AddResInfo(ver.url, true);
                    }
                }
            }

            ResourceDownloader d = _this.GetComponent<ResourceDownloader>();

            if (d)
            {
                GameObject.DestroyImmediate(d);
            }
        }

        if (BackgroundWorker.Me)
        {
            BackgroundWorker.Me.StartCoroutine(LoadLogicDllStartGame());
        }

    }

    static IEnumerator LoadLogicDllStartGame()
    {
        if (null == _this)
        {
            yield break;
        }

        if (ResourcePrepareUI.Me)
        {
            ResourcePrepareUI.Me.StartLoadGameMain();
        }

        string game_main_dll = "GameMain.dii";

        byte[] game_main_bytes = null;
        // The external copy is tried only when ResManager lists it as on the SD card and the file
        // actually exists.
        if (ResManager.IsResOnSDCard(game_main_dll) && File.Exists(ResManager.AndroidResPathRoot + game_main_dll))
        {
            WWW www = new WWW("file://" + ResManager.AndroidResPathRoot + game_main_dll);
            yield return www;
            game_main_bytes = www.bytes;
            // Only a copy whose md5 the version list holds is loaded; else the packaged one is.
            ResourceVersion game_main_ver = (null == _this.m_LocalResourceVersionFile) ? null : _this.m_LocalResourceVersionFile.GetResourceVersion(game_main_dll);
            if (null == game_main_ver || !CollectionTools.ArrayEqual(ResourceTools.BufferMD5(game_main_bytes), game_main_ver.md5_code))
                game_main_bytes = null;
            if (null != game_main_bytes)
            {
                Debug.Log("on sdcard");
            }
            else
            {
                Debug.LogError("load from sdcard game main failed!");
            }
        }

        // This fallback covers three cases: no external copy, a failed md5 check, or a missing
        // version entry. It reads the DLL from ResManager.RawPath.
        if (null == game_main_bytes)
        {
            WWW www = new WWW(ResManager.RawPath + game_main_dll);
            yield return www;
            game_main_bytes = www.bytes;
            www.Dispose();
            Debug.Log("load dll from streamming path");
        }

        if (null != game_main_bytes)
        {
            Assembly game_main = null;
            try
            {
                // The assembly is loaded from raw bytes. "MainObject" is looked up without a
                // namespace, and the type is added as a component to this GameObject. Success
                // returns here; an exception, a null assembly or a missing type all fall through
                // to the error box.
                game_main = System.Reflection.Assembly.Load(game_main_bytes);

                if (null != game_main)
                {
                    Type tpMainObject = game_main.GetType("MainObject");

                    if (null != tpMainObject)
                    {
                        _this.gameObject.AddComponent(tpMainObject);
                        yield break;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        if (ResourcePrepareUI.Me)
        {
            ResourcePrepareUI.Me.ShowMessageBox("错误",
            "游戏资源错误，点击确定自动删除已下载资源后重新启动游戏！",
            "确定",
            "退出",
            DeleteResourceFolderAndExit,
            DeleteResourceFolderAndExit
            );
        }
        else
        {
            DeleteResourceFolderAndExit();
        }

        yield break;
    }

    /// <summary>
    /// Deletes the files under AndroidResPathRoot, so on the next launch the external version file
    /// is gone and the packaged one is used.
    /// </summary>
    static void DeleteResourceFolderAndExit()
    {
        ObbeLiaFileUtil.DeleteFileInDirectory(ResManager.AndroidResPathRoot);
		MessageBoxExit();
    }

}
