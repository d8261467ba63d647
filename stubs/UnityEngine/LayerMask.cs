// Stand-in for the Unity engine: LayerMask and the project's layer names (a small table the host may change).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
				"NGUI", "MainPlayer", "Entity", "UIEntity", "AirWall", "SDOpera", "EditorObject" };
			names.CopyTo(s_Names, 0);
		}

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_Names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer < 0 || layer >= 32 ? "" : s_Names[layer] ?? "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0)
					mask |= 1 << l;
			}
			return mask;
		}

		/// <summary>Host: names layer (0 to 31); null removes the name.</summary>
		public static void SetLayerName(int layer, string layerName) { s_Names[layer] = layerName; }
	}
}
