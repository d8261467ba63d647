/*
 * Exercises the NGUI extension components on a stepped player loop. Each test builds bare
 * GameObjects, fills the public fields and static handler hooks a component reads, advances time
 * with UnityPlayer.Step, and asserts on children, sprites, alpha, colliders or the calls the hooks
 * recorded. Tests that assign a static hook clear it in finally, because the hooks outlive the
 * test and later tests in the shared collection would otherwise call into them. Objects are mostly
 * created inactive and switched on after they are configured, so Awake and OnEnable see the filled
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// 004_part: the NGUI extensions as the game's panels use them, on the engine's player loop.
[Collection("UnityPlayer")]
public class Part004Tests
{
	/// <summary>
	/// xUnit builds a new instance for every fact, so this Reset runs before each test and no
	/// stepped time or scene state carries over from the test before.
	/// </summary>
	public Part004Tests()
	{
		UnityPlayer.Reset();
	}

	/// <summary>
	/// Each camera culls only its own layer: layer 8 gives the mask 1 &lt;&lt; 8 = 256, which is
	/// why the UI objects below are also put on layer 8.
	/// </summary>
	static Camera MakeCamera(string name, int layer)
	{
		var go = new GameObject(name);
		go.layer = layer;
		Camera cam = go.AddComponent<Camera>();
		cam.cullingMask = 1 << layer;
		return cam;
	}

	[Fact]
	public void AirtFontText_ShowsDigitSpritesThatRiseAndFade()
	{
		// The tag makes this camera the one Camera.main returns; it culls layer 0 only, leaving
		// layer 8 to the UI camera.
		MakeCamera("Main", 0).gameObject.tag = "MainCamera";
		Camera ui = MakeCamera("UICamera", 8);
		var root = new GameObject("Damage");
		root.layer = 8;
		root.transform.parent = ui.transform;
		AirtFontText airt = root.AddComponent<AirtFontText>();
		var info = new AirtFontText.AirtTextInfo { fontScale = 1f, fontColor = Color.red, prefix = "num_" };

		// The value 507 is laid out as one sprite per decimal digit, under children named by
		// position, each sprite name being the prefix plus the digit: "num_5", "num_0", "num_7". A
		// child "3" would mean a fourth digit, which 507 does not have.
		GameObject row = airt.Add(new Vector3(0f, 0f, 10f), 507, info, 0f);

		var names = new List<string>();
		foreach (string child in new[] { "0", "1", "2" })
			names.Add(row.transform.Find(child).GetComponent<UISprite>().spriteName);
		Assert.Equal(new[] { "num_5", "num_0", "num_7" }, names.ToArray());
		Assert.Null(row.transform.Find("3"));

		UIWidget widget = row.GetComponent<UIWidget>();
		// The steps add up: at 0.5 s alpha is still 1, at 2.0 s the row has risen and is partly
		// faded, and at 3.5 s it is past the curves' last key.
		UnityPlayer.Step(0.5f);
		float y1 = row.transform.localPosition.y;
		Assert.Equal(1f, widget.alpha, 2);
		UnityPlayer.Step(1.5f);
		Assert.True(row.transform.localPosition.y > y1);
		Assert.InRange(widget.alpha, 0.01f, 0.99f);
		Assert.True(airt.isVisible);

		// Past the curves' last key (3 s) the row is hidden and pooled.
		UnityPlayer.Step(1.5f);
		Assert.False(row.activeSelf);
		Assert.False(airt.isVisible);
	}

	[Fact]
	public void HudTextAgent_ShowsTextThroughHandlersUntilCurvesEnd()
	{
		Camera ui = MakeCamera("UICamera", 8);
		var go = new GameObject("HUD");
		go.layer = 8;
		NGUIX_HUDTextAgent agent = go.AddComponent<NGUIX_HUDTextAgent>();
		// The third argument given to Add reaches this handler as uid, so "+25" and 3 become the
		// label "+25#3".
		agent.InitEntryHandler = (entry, uid) => entry.label.text = entry.val + "#" + uid;
		// Although this handler puts the label at zero and returns true, the test still expects a
		// positive y after one second of stepping.
		agent.UpdateEntryPositionHandler = (entry, a) => { entry.label.cachedTransform.localPosition = Vector3.zero; return true; };

		agent.Add(1ul, "+25", 3, 0f);
		UnityPlayer.Step(1.0f);

		UILabel label = go.GetComponentInChildren<UILabel>();
		Assert.Equal("+25#3", label.text);
		Assert.True(label.cachedTransform.localPosition.y > 0f);
		// With 3.5 s elapsed in all, the agent reports itself hidden and its label's object is
		// deactivated.
		UnityPlayer.Step(2.5f);
		Assert.False(agent.isVisible);
		Assert.False(label.gameObject.activeSelf);
	}

	[Fact]
	public void CreateAsChildren_AddsPrefabsOnceAndRemovesItself()
	{
		var prefab = new GameObject("Item");
		var holder = new GameObject("List");
		// The holder stays inactive while the fields are set, since Unity defers Awake and Start
		// of an inactive object until it is switched on.
		holder.SetActive(false);
		NGUIX_CreateAsChildren create = holder.AddComponent<NGUIX_CreateAsChildren>();
		create.m_Prefabs = new[] { prefab, prefab };
		create.m_CreateTime = NGUIX_CreateAsChildren.CreateTime.OnStart;
		NGUIX_RepeatCreateAsChildren repeat = holder.AddComponent<NGUIX_RepeatCreateAsChildren>();
		repeat.m_Prefab = prefab;
		repeat.Count = 3;
		repeat.m_Active = true;

		holder.SetActive(true);
		// Two steps give Start a frame to run and the components' removal of themselves a frame to
		// take effect.
		UnityPlayer.Step(0.1f);
		UnityPlayer.Step(0.1f);

		// Three repeated copies plus the two list entries give five children; the same prefab
		// listed twice is instantiated twice.
		Assert.Equal(5, holder.transform.childCount);
		Assert.Null(holder.GetComponent<NGUIX_CreateAsChildren>());
		Assert.Null(holder.GetComponent<NGUIX_RepeatCreateAsChildren>());
		// The repeat ran on Awake (active copies), the list on Start (inactive ones).
		Assert.True(holder.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(holder.transform.GetChild(4).gameObject.activeSelf);
	}

	[Fact]
	public void ToggleGroup_ReportsTheToggleThatIsOn()
	{
		var go = new GameObject("Tabs");
		NGUIX_ToggleGroupValueChanged group = go.AddComponent<NGUIX_ToggleGroupValueChanged>();
		UIToggle a = new GameObject("A").AddComponent<UIToggle>();
		UIToggle b = new GameObject("B").AddComponent<UIToggle>();
		group.ToggleGroup = new[] { a, b };
		string seen = null;
		EventDelegate.Add(group.onGroupValueChange, () => seen = group.CurrentActiveToggle.name);

		// With neither toggle on, the group fires no delegate, so seen stays null.
		group.OnGroupValueChanged();
		Assert.Null(seen);
		b.value = true;
		group.OnGroupValueChanged();

		Assert.Equal("B", seen);
		// After the delegates have run, CurrentActiveToggle is null again: it holds the toggle
		// only during the notification.
		Assert.Null(group.CurrentActiveToggle);
	}

	[Fact]
	public void AnchorToUISprite_PlacesAtPixelOfSprite()
	{
		UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		atlas.spriteList.Add(new UISpriteData { name = "map", width = 100, height = 64 });
		UISprite sprite = new GameObject("Map").AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = "map";
		sprite.width = 200;
		sprite.height = 100;
		NGUIX_AnchorToUISprite anchor = new GameObject("Flag").AddComponent<NGUIX_AnchorToUISprite>();
		anchor.AnchorSprite = sprite;
		anchor.x = 75;
		anchor.y = 16;

		// Both expected values fit the pixel minus half the atlas size, scaled by widget size over
		// atlas size: (75 − 50) × 200/100 = 50 and (16 − 32) × 100/64 = −25.
		anchor.Reposition();

		Assert.Equal(new Vector3(50f, -25f, 0f), anchor.transform.localPosition);
	}

	[Fact]
	public void PrefabHolder_GivesNullOutOfRange()
	{
		NGUIX_PrefabHolder holder = new GameObject("Holder").AddComponent<NGUIX_PrefabHolder>();
		var prefab = new GameObject("P");
		holder.m_Prefabs = new[] { prefab };

		// Index 0 is the one prefab; 1, just past the end, and −1 both give null instead of
		// throwing.
		Assert.Same(prefab, holder.GetAt(0));
		Assert.Null(holder.GetAt(1));
		Assert.Null(holder.GetAt(-1));
	}

	[Fact]
	public void AudioClipLoader_PlaysClipTheHandlerDelivers()
	{
		var requested = new List<string>();
		AudioClip clip = AudioClip.Create("hit", 10, 1, 8000, false);
		// The handler records the requested name and delivers the clip at once, so the AudioSource
		// holds it within the same step.
		SDAudioClipLoader.CustomHandler = (name, onLoad) => { requested.Add(name); onLoad(name, clip); };
		// Sound effects on (a settings test before may have left them off).
		SDAudioClipLoader.VolumeScale = 1f;
		try
		{
			var go = new GameObject("Fx");
			// Kept inactive while AudioClipName is set, so the request made once the object is
			// active already uses that name.
			go.SetActive(false);
			SDAudioClipLoader loader = go.AddComponent<SDAudioClipLoader>();
			loader.AudioClipName = "hit";
			go.SetActive(true);
			UnityPlayer.Step(0.1f);

			Assert.Equal(new[] { "hit" }, requested.ToArray());
			Assert.Same(clip, go.GetComponent<AudioSource>().clip);
			Assert.True(go.GetComponent<AudioSource>().isPlaying);

			// Sound effects switched off: nothing is requested.
			SDAudioClipLoader.VolumeScale = 0f;
			loader.Play();
			// Still one entry: Play with a zero volume scale makes no request at all.
			Assert.Single(requested);
		}
		finally
		{
			SDAudioClipLoader.CustomHandler = null;
			SDAudioClipLoader.VolumeScale = 1f;
		}
	}

	[Fact]
	public void CustomLabelStyle_AppliesHandlerAndSurvivesItsErrors()
	{
		var styled = new List<string>();
		// The handler throws for "bad"; the test only passes if that exception does not escape
		// SetLabelStyle.
		NGUIX_CustomLabelStyle.SetLabelStyleHandler = s => { styled.Add(s.LabelStyle); if (s.LabelStyle == "bad") throw new System.Exception("no style"); };
		try
		{
			var go = new GameObject("Label");
			NGUIX_CustomLabelStyle style = go.AddComponent<NGUIX_CustomLabelStyle>();
			style.LabelStyle = "title";
			// The first style is applied after one step, with no explicit SetLabelStyle call.
			UnityPlayer.Step(0.1f);
			style.LabelStyle = "bad";
			style.SetLabelStyle();

			Assert.Equal(new[] { "title", "bad" }, styled.ToArray());
		}
		finally
		{
			NGUIX_CustomLabelStyle.SetLabelStyleHandler = null;
		}
	}

	[Fact]
	public void UIControlEnable_UnlocksByLevelAndGuide()
	{
		// Every control gets level condition 10 and a guide condition equal to its own id; only id
		// 2 is marked to hide.
		NGUIX_UIControlEnableComponent.SetUIControlEnableInfoHandler = c =>
		{
			c.m_LevelCondition = 10;
			c.m_GuideCondition = c.m_Id;
			c.m_Hide = c.m_Id == 2;
			return true;
		};
		try
		{
			var button = new GameObject("Button");
			button.AddComponent<BoxCollider>();
			button.SetActive(false);
			button.AddComponent<NGUIX_UIControlEnableComponent>().m_Id = 1;
			button.SetActive(true);
			var hidden = new GameObject("Hidden");
			hidden.SetActive(false);
			hidden.AddComponent<NGUIX_UIControlEnableComponent>().m_Id = 2;
			hidden.SetActive(true);

			BoxCollider collider = button.GetComponent<BoxCollider>();
			// Before any check, the button's collider is already off and the id-2 object
			// deactivated.
			Assert.False(collider.enabled);
			Assert.False(hidden.activeSelf);

			// Level 10 with guide 1 not in the list keeps the button off; level 10 with guide 2
			// listed makes the hidden object visible again.
			NGUIX_UIControlEnableComponent.CheckEnable(10, new List<int>());
			NGUIX_UIControlEnableComponent.CheckVisible(10, new List<int> { 2 });
			Assert.False(collider.enabled);
			Assert.True(hidden.activeSelf);

			NGUIX_UIControlEnableComponent.CheckEnable(10, new List<int> { 1 });
			Assert.True(collider.enabled);
			// Dropping to level 9 disables the button although guide 1 is still listed, so both
			// conditions are checked on every call.
			NGUIX_UIControlEnableComponent.CheckEnable(9, new List<int> { 1 });
			Assert.False(collider.enabled);

			Object.DestroyImmediate(button);
			Object.DestroyImmediate(hidden);
		}
		finally
		{
			NGUIX_UIControlEnableComponent.SetUIControlEnableInfoHandler = null;
		}
	}

	[Fact]
	public void EnableEventTrigger_RunsDelegatesOnShowAndHide()
	{
		var go = new GameObject("Panel");
		go.SetActive(false);
		NGUIX_UIEnableEventTrigger trigger = go.AddComponent<NGUIX_UIEnableEventTrigger>();
		var calls = new List<string>();
		EventDelegate.Add(trigger.onEnable, () => calls.Add("on"));
		EventDelegate.Add(trigger.onDisable, () => calls.Add("off"));

		go.SetActive(true);
		go.SetActive(false);

		Assert.Equal(new[] { "on", "off" }, calls.ToArray());
	}

	/// <summary>
	/// The panel's method is looked up by the name in FunctionName, so the private OnGridClick is
	/// still reached with the clicked object.
	/// </summary>
	class TestPanel : MonoBehaviour
	{
		public List<object> Got = new List<object>();
		void OnGridClick(GameObject obj) { Got.Add(obj); }
		public void ShowPanel() { Got.Add("shown"); }
	}

	[Fact]
	public void UIPanelMessage_ClickCallsPanelFunctionWithClickedObject()
	{
		TestPanel panel = new GameObject("WelfarePanel").AddComponent<TestPanel>();
		NGUIX_UIPanelMessage.GetPanelByNameHandler = name => name == "WelfarePanel" ? panel : null;
		try
		{
			var grid = new GameObject("PackageBagGrid");
			NGUIX_UIPanelMessage msg = grid.AddComponent<NGUIX_UIPanelMessage>();
			msg.LogicPanelName = "WelfarePanel";
			msg.FunctionName = "OnGridClick";

			// A click on the grid calls the named function on the panel the name handler returns;
			// an unknown panel or an unknown function adds nothing to Got and throws nothing.
			UICamera.Notify(grid, "OnClick", null);
			NGUIX_UIPanelMessage.Send1("WelfarePanel", "ShowPanel", null);
			NGUIX_UIPanelMessage.Send1("NoPanel", "ShowPanel", null);
			NGUIX_UIPanelMessage.Send1("WelfarePanel", "NoFunction", null);

			Assert.Equal(new object[] { grid, "shown" }, panel.Got.ToArray());
		}
		finally
		{
			NGUIX_UIPanelMessage.GetPanelByNameHandler = null;
		}
	}

	[Fact]
	public void UITextureHolder_ShowsLoadedTextureAndDropsStaleOnes()
	{
		var pending = new Dictionary<string, NGUIX_UITextureHolder.UITextureLoadedCallback>();
		var released = new List<string>();
		NGUIX_UITextureHolder.LoadHandle = (name, cb) => pending[name] = cb;
		NGUIX_UITextureHolder.ReleaseHandle = (name, wait) => released.Add(name);
		try
		{
			var go = new GameObject("BackTexture");
			UITexture tex = go.AddComponent<UITexture>();
			NGUIX_UITextureHolder holder = go.AddComponent<NGUIX_UITextureHolder>();
			var a = new Texture2D(2, 2);
			var b = new Texture2D(2, 2);

			// The second request is made before the first load completes; when the first texture
			// arrives it is not shown and its name is released, and only the second one is
			// applied.
			holder.ChangeTexture("ready_01");
			holder.ChangeTexture("ready_02");
			pending["ready_01"]("ready_01", a);
			Assert.Null(tex.mainTexture);
			pending["ready_02"]("ready_02", b);

			Assert.Same(b, tex.mainTexture);
			Assert.Equal("ready_02", holder.TextureName);
			Assert.Equal(new[] { "ready_01" }, released.ToArray());
		}
		finally
		{
			NGUIX_UITextureHolder.LoadHandle = null;
			NGUIX_UITextureHolder.ReleaseHandle = null;
		}
	}

	[Fact]
	public void UIUserData_AttachToKeepsOneComponent()
	{
		var go = new GameObject("Friend");
		// A second AttachTo returns the component already on the object instead of adding another.
		NGUIX_UIUserData data = NGUIX_UIUserData.AttachTo(go);
		data.IntValue = 42;

		Assert.Same(data, NGUIX_UIUserData.AttachTo(go));
		Assert.Single(go.GetComponents<NGUIX_UIUserData>());
	}
}
