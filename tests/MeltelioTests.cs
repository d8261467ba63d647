/*
 * Checks the record loaders (CSV, JSON, INI and a binary index), the query, trie, bit and angle
 * helpers, the singletons and the SD camera, effect, animation and editor components against fixed
 * expected values. Each test builds its own input: text files written by TempFile, lists of Row,
 * or GameObjects carrying the component under test. Where a component acts per frame, the test
 * advances time with UnityPlayer.Step. The constructor resets UnityPlayer before every test.
 * TestEntity and MakeEntity give effect bindings an entity with a known id.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using meltelio;
using trie.AlgoLib;
using UnityEngine;
using Xunit;

// 002_meltelio: record loading, queries, tries, the helpers and the SD camera and effect parts, as
// the game calls them.
[Collection("UnityPlayer")]
public partial class MeltelioTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test in the
	/// class.
	/// </summary>
	public MeltelioTests()
	{
		UnityPlayer.Reset();
	}

	/// <summary>
	/// The file goes in the temp directory under a "meltelio_" prefix and is overwritten if it
	/// exists, so a test that reruns starts from the same text.
	/// </summary>
	static string TempFile(string name, string text)
	{
		string path = Path.Combine(Path.GetTempPath(), "meltelio_" + name);
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>
	/// Plain target type for the CSV and query tests; its field names match the CSV header
	/// "Id,Level,Name", and Name defaults to "" rather than null.
	/// </summary>
	public class Row
	{
		public int Id;
		public int Level;
		public string Name = "";
	}

	[Fact]
	public void RecordCsv_LoadsTableIntoDictionaryAsRcdDoes()
	{
		// IconSource is a game table RCD loads by its "id" column.
		string path = TempFile("icon.csv", "id,name,Imageset,Image\r\n1,Sword,\"Items, weapons\",sword_01\r\n\r\n2,\"Say \"\"hi\"\"\",Items,shield_02\r\n");
		// The text has a quoted field with a comma, a blank line and doubled quotes; the test
		// expects the blank line to give no record and "" to read as one quote, giving 2 entries
		// keyed by id.
		var dic = new Dictionary<uint, IconSource>();

		string err = RecordCSV.ReadFromCsvFileDic(path, dic, typeof(IconSource), "id", false, true);

		Assert.Equal("", err);
		Assert.Equal(2, dic.Count);
		Assert.Equal("Items, weapons", dic[1].Imageset);
		Assert.Equal("Say \"hi\"", dic[2].name);
		Assert.Equal("shield_02", dic[2].Image);
	}

	[Fact]
	public void RecordCsv_MalformedLineIsSkippedAndReported()
	{
		string path = TempFile("bad.csv", "Id,Level,Name\n1,5,a\n2,x,b\n3,\"7\"z,c\n4,1\n5,9,e\n");
		var list = new List<object>();

		// With the fourth argument false, bad lines are skipped and reading goes on, so Ids 1 and
		// 5 are kept.
		string err = RecordCSV.ReadFromCsvFileList(path, list, typeof(Row), false, true);

		// Line 3 has a bad number, line 4 text after a quote, line 5 too few fields.
		Assert.Contains("line 5", err);
		Assert.Equal(new[] { 1, 5 }, list.ConvertAll(r => ((Row)r).Id).ToArray());

		list.Clear();
		err = RecordCSV.ReadFromCsvFileList(path, list, typeof(Row), true, true);
		Assert.Contains("line 3", err);
		Assert.Single(list);
	}

	[Fact]
	public void RecordJson_FillsRecordsThroughMiniJson()
	{
		string path = TempFile("icon.json", "[{\"id\":7,\"name\":\"Bow\",\"Image\":\"bow\"},{\"id\":7,\"name\":\"Dup\"},3]");
		var dic = new Dictionary<uint, IconSource>();

		string err = RecordJson.ReadFromJsonFile(path, dic, "id");

		// The repeated key is reported and the first record kept; the bare 3 is skipped.
		Assert.Contains("exception", err);
		Assert.Single(dic);
		Assert.Equal("Bow", dic[7].name);
		Assert.Equal("bow", dic[7].Image);
	}

	[Fact]
	public void RecordIni_LoadKeepsFirstKeyAndCutsComments()
	{
		string path = TempFile("set.ini", "top=1\n[ Audio ] x\nvol=5 \\ max\n\\skip=1\nvol=9\n=none\n");
		// Expected parse: "top" sits in the unnamed section ""; "[ Audio ] x" names section
		// "Audio" with the spaces and trailing text dropped; a backslash starts a comment, so
		// "vol=5 \ max" gives "5" and "\skip=1" gives nothing; the later vol=9 does not replace 5.
		var ini = new RecordINI();

		ini.LoadFromFile(path);

		Assert.Equal("1", ini.GetKeyValue("", "top"));
		Assert.Equal("5", ini.GetKeyValue("Audio", "vol"));
		Assert.Null(ini.GetKeyValue("Audio", "skip"));
		// A missing section gives "", while a missing key in a present section gives null.
		Assert.Equal("", ini.GetKeyValue("Video", "vol"));
	}

	[Fact]
	public void RecordIni_ABackslashInAValue_SurvivesSaveAndLoad()
	{
		string path = TempFile("paths.ini", "");
		var ini = new RecordINI();
		// Backslash is the comment mark on load and a bracket opens a section name, so these two
		// values check that saving writes them so that loading reads them back unchanged.
		ini.SetKeyValue("Paths", "save", "C:\\games\\save\\");
		ini.SetKeyValue("Paths", "slots", "[1,2]");
		ini.SaveToFile(path);

		var back = new RecordINI();
		back.LoadFromFile(path);

		Assert.Equal("C:\\games\\save\\", back.GetKeyValue("Paths", "save"));
		Assert.Equal("[1,2]", back.GetKeyValue("Paths", "slots"));
	}

	[Fact]
	public void JsonObject_ReadsFieldsAndLists()
	{
		var json = new JsonObject(MiniJSON.Json.Deserialize("{\"hp\":\"120\",\"names\":[\"a\",\"b\"],\"big\":70000}"));
		var names = new List<string>();

		// The test expects "120" as a string to read as int 120; 70000 is out of range for short,
		// so it gives null, as does an absent field.
		json.GetListField_string("names", names);

		Assert.Equal(120, json.GetField<int>("hp"));
		Assert.Null(json.GetField<short>("big"));
		Assert.Null(json.GetField<int>("none"));
		Assert.Equal(new[] { "a", "b" }, names.ToArray());
	}

	[Fact]
	public void DataIndex_ReadsBackWhatItWrote()
	{
		var src = new DataIndex { m_url = "ui/a.unity3d", m_pkg_off = 12, capacity = 64, m_pkg_len = 40, m_src_len = 90 };
		var ms = new MemoryStream();
		src.write(new BinaryWriter(ms));
		ms.Position = 0;
		var dst = new DataIndex();

		// The fields are compared in the order url, offset, capacity, packed length, source
		// length, the layout write produces and the 1.0 reader takes.
		dst.read_version_1_0(new BinaryReader(ms));

		Assert.Equal("ui/a.unity3d", dst.m_url);
		Assert.Equal(new uint[] { 12, 64, 40, 90 }, new[] { dst.m_pkg_off, dst.capacity, dst.m_pkg_len, dst.m_src_len });
	}

	[Fact]
	public void Query_SelectsInRangeAndOrdersDescThenAsc()
	{
		var rows = new List<Row> { new Row { Id = 1, Level = 3 }, new Row { Id = 2, Level = 5 }, new Row { Id = 3, Level = 5 }, new Row { Id = 4, Level = 9 } };

		// The range is inclusive, so Levels 3, 5 and 5 pass and 9 fails. Ordering by Level
		// descending, then Id ascending, gives (2,L5), (3,L5), (1,L3), so the order is 2, 3, 1.
		List<Row> hit = Record_Select_Where_Order.SelectMath_where(rows, new IWhere[] { new WhereBetweenLU<Row, int>("Level", 3, 5) }, true);
		Record_Select_Where_Order.Order(hit, new IOrder[] { new Order<Row>("Level", true), new Order<Row>("Id") });

		Assert.Equal(new[] { 2, 3, 1 }, hit.ConvertAll(r => r.Id).ToArray());
	}

	[Fact]
	public void Query_WithNoMatchGivesEmptyList()
	{
		var rows = new List<Row> { new Row { Id = 1, Level = 3 } };

		// A long value never matches an int field, and an empty OR list matches nothing.
		Assert.Empty(Record_Select_Where_Order.SelectMath_where(rows, new IWhere[] { new WhereEqual<Row, long>("Level", 3L) }, true));
		Assert.Empty(Record_Select_Where_Order.SelectMath_where(rows, new IWhere[0], false));
		Assert.Single(Record_Select_Where_Order.SelectMath_where(rows, new IWhere[] { new WhereEqual<Row, int>("Level", 3) }, true));
	}

	[Fact]
	public void StringTrie_FindsLongestWordAtStartAndMisses()
	{
		var trie = new StringTrie();
		// Matches must begin at the start of the text: "abcd" finds the longest stored key "abc",
		// and "xabc" finds none, leaving the ref value as it was.
		trie.Add("ab", "ab");
		trie.Add("abc", "abc");
		string word = "none";

		Assert.True(trie.TryGetValueEx("abcd", ref word));
		Assert.Equal("abc", word);
		Assert.False(trie.TryGetValueEx("xabc", ref word));
		Assert.Equal("abc", word);
		// "a" is only a prefix on the path to "ab", not a stored key.
		Assert.False(trie.ContainsKey("a"));
		Assert.True(trie.ContainsKey("ab"));
	}

	[Fact]
	public void UnionTools_SplitsAndJoinsSignedHalves()
	{
		short high, low;
		// -2 as a short has high byte 0xFF and low byte 0xFE, which read as sbytes -1 and -2.
		UnionTools.reduce((short)-2, out sbyte h8, out sbyte l8);
		UnionTools.reduce(UnionTools.merge((short)3, (short)4), out high, out low);

		Assert.Equal(-1, h8);
		Assert.Equal(-2, l8);
		Assert.Equal(3, high);
		Assert.Equal(4, low);
		// The first argument becomes the high 32 bits, so 5 and 6 give 0x0000000500000006.
		Assert.Equal(0x0000000500000006UL, UnionTools.merge(5u, 6u));
	}

	[Fact]
	public void MathTools_FoldsAnglesAndKeepsBits()
	{
		// Angles fold into the -180..180 range by whole turns: -270 + 360 = 90 and 540 - 360 =
		// 180.
		Assert.Equal(90f, MathTools.AngleIn180(-270f));
		Assert.Equal(180f, MathTools.AngleIn180(540f));
		uint bits = MathTools.set_bit(0u, 3);
		Assert.True(MathTools.has_bit(bits, 3));
		Assert.Equal(0u, MathTools.clr_bit(bits, 3));
		// The value is scaled by 100 and truncated: 1.239 becomes 123.9, then 123, not 124.
		Assert.Equal(123, MathTools.FloatToInt_p2(1.239f));
	}

	[Fact]
	public void IOUtil_SaveCreatesMissingFileAndTruncates()
	{
		string path = Path.Combine(Path.GetTempPath(), "meltelio_io.txt");
		File.Delete(path);

		// An empty string means success; the shorter second write must truncate, leaving "ab" and
		// not "abng text".
		Assert.Equal("", IOUtil.SaveContent(path, "long text"));
		Assert.Equal("", IOUtil.SaveContent(path, "ab"));
		Assert.Equal("ab", File.ReadAllText(path));
		// The path treats a file as a directory, so the save fails and returns a non-empty
		// message.
		Assert.NotEqual("", IOUtil.SaveContent(Path.Combine(path, "x"), "c"));
	}

	class Base { void Hidden() { } }
	class Derived : Base { }

	[Fact]
	public void ReflectionUtil_FindsPrivateMethodOfBaseOnlyWhenAsked()
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Hidden is private to Base, and DeclaredOnly on Derived hides it; the last argument set
		// to true makes the search walk up to the base type.
		Assert.NotNull(ReflectionUtil.GetMethod(typeof(Derived), "Hidden", flags, true));
		Assert.Null(ReflectionUtil.GetMethod(typeof(Derived), "Hidden", flags, false));
	}

	class One { }

	[Fact]
	public void Singletons_LazyAndExplicit()
	{
		// TSingleton creates its instance on first access. TSingletonX only has one after
		// CreateSingleton, and a second create keeps the first instance.
		Assert.Same(TSingleton<One>.Me, TSingleton<One>.Me);
		TSingletonX<One>.DestroySingleton();
		Assert.Null(TSingletonX<One>.Me);
		TSingletonX<One>.CreateSingleton();
		One first = TSingletonX<One>.Me;
		TSingletonX<One>.CreateSingleton();
		Assert.Same(first, TSingletonX<One>.Me);
	}

	[Fact]
	public void EntityAngle_IntegerFacingRoundTrips()
	{
		Assert.Equal(52832, SD_EntityAngle.dir_f2i(-1.0f));
		SD_EntityAngle angle = SD_EntityAngle.from_dir(15708);
		Assert.InRange(angle.view.z, 0.999f, 1.001f);
		// Integer facing and direction vector round-trip within ±2 units.
		Assert.InRange(angle.to_dir(), 15706, 15710);
	}

	[Fact]
	public void CameraSystem_ModesOnlyRiseOperaSwapsLayersShakeMovesCamera()
	{
		SDCameraSystem sys = new GameObject("CameraRoot").AddComponent<SDCameraSystem>();
		Camera cam = new GameObject("MainCamera").AddComponent<Camera>();
		cam.transform.parent = sys.transform;
		cam.cullingMask = LayerDefine.MakeMask(LayerDefine.Entity);
		sys.m_RealCamera = cam;
		sys.m_CameraRoot = sys.transform;

		// Pushing a mode already present returns false. Opera mode replaces the culling mask with
		// the opera layer, and popping ThirdPerson while opera is on top leaves opera on top.
		Assert.True(sys.PushCameraMode(SDCameraMode.ThirdPerson));
		Assert.False(sys.PushCameraMode(SDCameraMode.ThirdPerson));
		Assert.True(sys.PushCameraMode(SDCameraMode.OPERA_CAMERA));
		Assert.Equal(LayerDefine.MakeMask(LayerDefine.SDOpera), cam.cullingMask);
		sys.PopCameraMode(SDCameraMode.ThirdPerson);
		Assert.Equal(SDCameraMode.OperaCamera, sys.TopCameraMode);
		sys.RemoveCameraMode(SDCameraMode.SDOpera);
		Assert.Equal(SDCameraMode.ThirdPerson, sys.TopCameraMode);
		Assert.Equal(LayerDefine.MakeMask(LayerDefine.Entity), cam.cullingMask);

		// Length 10 at pitch 30 puts the camera 8.66 out and 5 up from the pillar top.
		sys.PillarHeight = 2f;
		sys.PoleLength = 10f;
		sys.PolePitchAngle = 30f;
		// Target x = 1, pillar top y = 2: x = 1 + 10·cos30 = 9.66 and y = 2 + 10·sin30 = 7.
		sys.UpdateCamera(new Vector3(1f, 0f, 0f), true);
		Assert.Equal(9.66f, sys.transform.position.x, 2);
		Assert.Equal(7f, sys.transform.position.y, 2);

		SDCameraShake shake = new GameObject("Quake").AddComponent<SDCameraShake>();
		shake.transform.position = new Vector3(1f, 0f, 0f);
		shake.ShakeList = new[] { new SDCameraShake.ShakeInfo { Axis = SDCameraShake.ShakeAxisEnum.TransY, ValueScale = 2f, Curve = AnimationCurve.Constant(0f, 10f, 1f) } };
		UnityPlayer.Step(0.1f);
		// A Y-axis shake with scale 2 on a curve held at 1 moves the camera's local position up by
		// 2.
		Assert.Equal(new Vector3(0f, 2f, 0f), cam.transform.localPosition);
	}

	[Fact]
	public void EffectQuality_HidesTaggedObjectsByLevel()
	{
		var low = new GameObject("Low");
		low.AddComponent<SDEffectQualityController>().m_Quality = SDEffectQuality.LowHide;
		var middle = new GameObject("Middle");
		middle.AddComponent<SDEffectQualityController>().m_Quality = SDEffectQuality.MiddleHide;
		try
		{
			// Setting the static level toggles objects that already exist: MiddleHide hides the
			// MiddleHide object and leaves the LowHide one active.
			SDEffectQualityController.CurrentQuality = SDEffectQuality.MiddleHide;
			Assert.True(low.activeSelf);
			Assert.False(middle.activeSelf);

			SDEffectQualityController.CurrentQuality = SDEffectQuality.LowHide;
			Assert.False(low.activeSelf);
		}
		finally
		{
			// The static level outlives the test, so it is put back to None even if an assertion
			// fails.
			SDEffectQualityController.CurrentQuality = SDEffectQuality.None;
		}
	}

	[Fact]
	public void GameTimeZoom_MultipliesLiveCurvesUntilTheyEnd()
	{
		foreach (float value in new[] { 0.5f, 0.4f })
		{
			SDEffectGameTimeZoom zoom = new GameObject("Zoom").AddComponent<SDEffectGameTimeZoom>();
			zoom.ZoomTime = 0.5f;
			zoom.ZoomCurve = AnimationCurve.Constant(0f, 1f, value);
		}
		UnityPlayer.Step(0.1f);

		SDEffectGameTimeZoom.UpdateTimeScale();
		// Live zooms multiply: 0.5 × 0.4 = 0.2.
		Assert.Equal(0.2f, Time.timeScale, 3);

		// Kept at least 2 seconds, then each curve ends itself.
		UnityPlayer.Step(2.5f);
		Assert.Equal(1f, SDEffectGameTimeZoom.GameTimeZoom);
	}

	[Fact]
	public void RandomTarget_OffsetTurnsWithTheTarget()
	{
		var go = new GameObject("Target");
		go.SetActive(false);
		SDRandomTarget target = go.AddComponent<SDRandomTarget>();
		// Equal min and max make the random offset exactly (1,0,0).
		target.MinOffset = target.MaxOffset = new Vector3(1f, 0f, 0f);
		go.SetActive(true);
		go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

		Vector3 pos = target.TargetPosition(EntityTargetVirtualNodeEnum.en_Virtual_None);

		// A 90° yaw turns local +x into world -z, so the target at the origin gives (0,0,-1).
		Assert.Equal(0f, pos.x, 3);
		Assert.Equal(-1f, pos.z, 3);
	}

	[Fact]
	public void NgAnimation_ReplacesClipAtIndexKeepingOrder()
	{
		Animation anim = new GameObject("Model").AddComponent<Animation>();
		foreach (string name in new[] { "idle", "run", "die" })
			anim.AddClip(new AnimationClip { name = name }, name);

		// Replacing index 1 keeps idle at 0 and die at 2; index 3 is past the end and gives null.
		NgAnimation.SetAnimation(anim, 1, new AnimationClip { name = "walk" });

		Assert.Equal("walk", NgAnimation.GetAnimationByIndex(anim, 1).clip.name);
		Assert.Equal("die", NgAnimation.GetAnimationByIndex(anim, 2).clip.name);
		Assert.Null(NgAnimation.GetAnimationByIndex(anim, 3));
	}

	[Fact]
	public void EditorControllers_FocusCameraAndKeepTheirOwnAgent()
	{
		var camGo = new GameObject("EditorCamera");
		camGo.AddComponent<Camera>();
		SDEditorCameraController cam = camGo.AddComponent<SDEditorCameraController>();
		SDEditorTransformController gizmo = new GameObject("Gizmo").AddComponent<SDEditorTransformController>();
		SDEditorTransformTargetAgent agent = new GameObject("Agent").AddComponent<SDEditorTransformTargetAgent>();
		agent.AgentPosition = new Vector3(1f, 0f, 0f);

		cam.FocusTo(agent.AgentPosition);
		UnityPlayer.Step(0.05f);
		gizmo.AttachTargetAgent(agent);
		// Detaching with an agent that is not the attached one leaves the attachment in place;
		// only the attached agent detaches it.
		gizmo.CheckAndDetachTargetAgent(new EditorTransformAgent_Position());

		// Yaw -90 and pitch 45 at distance 8: behind and above the focus, looking at it.
		Assert.Equal(5.657f, camGo.transform.position.y, 2);
		// 8 × sin45 = 5.657 up and 8 × cos45 = 5.657 back along -z.
		Assert.Equal(-5.657f, camGo.transform.position.z, 2);
		Assert.Equal(0.707f, camGo.transform.forward.z, 2);
		Assert.Equal(new Vector3(1f, 0f, 0f), gizmo.TargetAgentPosition);
		gizmo.CheckAndDetachTargetAgent(agent);
		Assert.False(gizmo.HasTargetAgent);
	}

	/// <summary>
	/// Stands in for a game entity: the id and main-player flag come from settable fields, and
	/// events sent to it are recorded in Events.
	/// </summary>
	class TestEntity : SDEntityTargetEffect_
	{
		public ulong Id;
		public bool Main;
		public List<int> Events = new List<int>();
		public override ulong EntityId { get { return Id; } }
		public override bool IsMainPlayer { get { return Main; } }
		public override void SendEventToEntity(int entity_event, object arg) { Events.Add(entity_event); }
	}

	static TestEntity MakeEntity(ulong id, Vector3 pos)
	{
		TestEntity entity = new GameObject("Entity" + id).AddComponent<TestEntity>();
		entity.Id = id;
		entity.transform.position = pos;
		return entity;
	}

	[Fact]
	public void XffectBind_AimsLayerAtEntityAndBackAtItselfWhenItGoes()
	{
		TestEntity entity = MakeEntity(5, new Vector3(2f, 0f, 0f));
		var fx = new GameObject("Lightning");
		Xft.EffectLayer layer = fx.AddComponent<Xft.EffectLayer>();
		SDEntityTargetXffectBind bind = fx.AddComponent<SDEntityTargetXffectBind>();
		bind.m_EntityId = 5;
		bind.BindLineEndObject = true;

		// One step lets the bind look up entity 5 and set the layer's line end to its transform;
		// FaceObject stays unset.
		UnityPlayer.Step(0.05f);
		Assert.Same(entity.transform, layer.LineEndObj);
		Assert.Null(layer.FaceObject);

		Object.DestroyImmediate(entity.gameObject);
		Assert.Null(SDEntityTargetEffect_.Find(5));
		// Once the entity is destroyed and Find no longer returns it, the line end falls back to
		// the effect's own transform.
		Assert.Same(fx.transform, layer.LineEndObj);
	}
}
