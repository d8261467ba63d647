using System;
using UnityEngine;

/// <summary>
/// The boot's screen: a message box, the confirm-download panel, the download progress and
/// version, and the state line. Its widgets are its children (the first scene holds them):
/// MessageBox (Title, Content, OkButton/Label, CancelButton/Label), ConfirmDownload (Content,
/// OkButton), Progress (UISlider), Version and State (UILabel).
/// </summary>
public class ResourcePrepareUI : MonoBehaviour
{
	public static ResourcePrepareUI Me = null;

	GameObject m_MessageBox;
	GameObject m_ConfirmDownload;
	UISlider m_Progress;
	Action m_OnOk;
	Action m_OnCancel;

	void Awake()
	{
		Me = this;
		m_MessageBox = CoreUtility.findGameObject(gameObject, "MessageBox");
		m_ConfirmDownload = CoreUtility.findGameObject(gameObject, "ConfirmDownload");
		m_Progress = CoreUtility.findGameObjectComponent<UISlider>(gameObject, "Progress");

		UIEventListener.Get(CoreUtility.findGameObjectX(m_MessageBox, "OkButton")).onClick = delegate(GameObject go) {
			m_MessageBox.SetActive(false);
			if (null != m_OnOk) m_OnOk();
		};
		UIEventListener.Get(CoreUtility.findGameObjectX(m_MessageBox, "CancelButton")).onClick = delegate(GameObject go) {
			m_MessageBox.SetActive(false);
			if (null != m_OnCancel) m_OnCancel();
		};
		UIEventListener.Get(CoreUtility.findGameObjectX(m_ConfirmDownload, "OkButton")).onClick = delegate(GameObject go) {
			m_ConfirmDownload.SetActive(false);
			if (ResourceDownloader.Me) ResourceDownloader.Me.ConfirmDownload();
		};
	}

	void OnDestroy()
	{
		if (Me == this)
		{
			Me = null;
		}
	}

	void Update()
	{
		if (ResourceDownloader.Me)
		{
			m_Progress.value = ResourceDownloader.Me.progress;
		}
		// The game sets this once its own loading is done; the boot's screen then closes.
		if (ResManager.IsNeedClosePrepareUI)
		{
			gameObject.SetActive(false);
		}
	}

	void SetLabel(GameObject root, string path, string text)
	{
		CoreUtility.findGameObjectComponentX<UILabel>(root, path).text = text;
	}

	public void ShowMessageBox(string title, string content, string ok, string cancel, Action onOk, Action onCancel)
	{
		Debug.Log("MessageBox: " + title + " : " + content);
		SetLabel(m_MessageBox, "Title", title);
		SetLabel(m_MessageBox, "Content", content);
		SetLabel(m_MessageBox, "OkButton.Label", ok);
		SetLabel(m_MessageBox, "CancelButton.Label", cancel);
		m_OnOk = onOk;
		m_OnCancel = onCancel;
		m_MessageBox.SetActive(true);
	}

	public void ShowConfirmDownloadPanel(string content)
	{
		Debug.Log("ConfirmDownload: " + content);
		SetLabel(m_ConfirmDownload, "Content", content);
		m_ConfirmDownload.SetActive(true);
	}

	/// <summary>
	/// Shows "local -> server" as 1.234-style versions; a server version of 0 shows the local one only.
	/// </summary>
	public void SetVersionProgressVersion(uint local, uint server)
	{
		string text = (local * 0.001f).ToString("F3");
		if (0 != server)
		{
			text += " -> " + (server * 0.001f).ToString("F3");
		}
		SetLabel(gameObject, "Version", text);
	}

	public void StartLoadGameMain()
	{
		SetLabel(gameObject, "State", "正在进入游戏");
	}
}
