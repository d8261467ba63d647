/// <summary>
/// One file of the resource version file. On the resource server it lies at
/// "&lt;root&gt;&lt;version&gt;/&lt;url&gt;"; downloaded, at ResManager.AndroidResPathRoot + url.
/// </summary>
public class ResourceVersion
{
	public string url = string.Empty;
	public uint version = 0;
	/// <summary>
	/// Download order; batches of 200 and up are never downloaded.
	/// </summary>
	public uint batch = 0;
	public uint file_len = 0;
	public byte[] md5_code = new byte[0];
	public bool on_sdcard = false;
}
