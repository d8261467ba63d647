/// <summary>
/// What ResourceDownloader is fetching.
/// </summary>
public enum ResDownloadType
{
	DownloadNone,
	DownloadCheckFile,
	DownloadApkFile,
	DownloadSubResFile,
	InstallApkFile
}
