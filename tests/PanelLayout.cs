using System.IO;
using Network;
using UnityEngine;

// The screens' tests: a panel's layout as the panel manager would load it, and a request read back.
static class PanelLayout
{
	// The layout loaded under the UI camera and handed to the panel, which is not shown yet.
	public static GameObject Load(GameObject uiCamera, string panel)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "ui/layout_" + panel + ".unity3d"));
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(bundle.mainAsset);
		go.transform.parent = uiCamera.transform;
		PanelManager.GetPanel(panel).gameObject = go;
		return go;
	}

	// The layout loaded and the panel shown.
	public static GameObject Open(GameObject uiCamera, string panel)
	{
		GameObject go = Load(uiCamera, panel);
		PanelManager.GetPanel(panel).ShowPanel();
		UnityPlayer.Step(0.05f);
		return go;
	}

	public static T Read<T>(Message msg) where T : new()
	{
		T cmd = new T();
		msg.ReadStruct(ref cmd);
		return cmd;
	}
}
