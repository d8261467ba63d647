// The first scene as the host example builds it (in Unity it came from the scene file): the root
// with BackgroundWorker and ResourcePrepare, the boot's screen under UIRootPanel/UICameraRoot, and
// the children BuildMainObject looks up by name. The tests build the same scene.
using System;
using UnityEngine;

public static class FirstScene
{
	static GameObject Add(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.parent = parent.transform;
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	static GameObject Button(GameObject parent, string name, string text = "")
	{
		GameObject go = Add(parent, name, typeof(BoxCollider));
		Add(go, "Label", typeof(UILabel)).GetComponent<UILabel>().text = text;
		return go;
	}

	/// <summary>Builds the scene; ResourcePrepare.Awake has read the channel config when it returns.</summary>
	public static GameObject Create()
	{
		GameObject main = Add(null, "Main", typeof(BackgroundWorker));
		GameObject uiRoot = Add(main, "UIRootPanel", typeof(UIRoot), typeof(UIPanel));
		GameObject uiCamera = Add(uiRoot, "UICameraRoot", typeof(Camera), typeof(UICamera));
		// NGUI's 2D UI: the root scaled so one unit is one pixel of the screen's height, an orthographic camera.
		uiRoot.transform.localScale = Vector3.one * (2f / Screen.height);
		Camera camera = uiCamera.GetComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		camera.nearClipPlane = -10f;
		camera.farClipPlane = 10f;

		GameObject prepare = Add(uiCamera, "ResourcePrepareUI");
		GameObject box = Add(prepare, "MessageBox");
		Add(box, "Title", typeof(UILabel));
		Add(box, "Content", typeof(UILabel));
		Button(box, "OkButton");
		Button(box, "CancelButton");
		box.SetActive(false);
		GameObject confirm = Add(prepare, "ConfirmDownload");
		Add(confirm, "Content", typeof(UILabel));
		Button(confirm, "OkButton", "确定");
		confirm.SetActive(false);
		Add(prepare, "Progress", typeof(UISlider));
		Add(prepare, "Version", typeof(UILabel));
		Add(prepare, "State", typeof(UILabel));
		prepare.AddComponent<ResourcePrepareUI>();

		// PanelManager (on UIRootPanel) keeps the loaded atlases under this node.
		Add(uiRoot, "_UI_Resource_Root_");
		Add(main, "ShadowPlane");
		Add(main, "OperaShadowPlane");
		Add(main, "EasyTouch");
		Add(main, "GameSet");
		Add(Add(main, "CameraRoot"), "MainCamera", typeof(Camera)).tag = "MainCamera";

		main.AddComponent<ResourcePrepare>();
		return main;
	}
}
