// Stand-in for the Unity engine: Terrain. Keeps its settings; the ground is flat at height 0.
namespace UnityEngine
{
	public sealed class Terrain : Behaviour
	{
		[SerializeField] private float m_LegacyShininess = 0.078125f;
		[SerializeField] private Color m_LegacySpecular = Color.gray;

		// The first enabled terrain in the loaded objects, or null.
		public static Terrain activeTerrain { get { return (Terrain)FindObjectOfType(typeof(Terrain)); } }

		public float legacyShininess { get { return m_LegacyShininess; } set { m_LegacyShininess = value; } }
		public Color legacySpecular { get { return m_LegacySpecular; } set { m_LegacySpecular = value; } }

		public float SampleHeight(Vector3 worldPosition) { return 0f; }
	}
}
