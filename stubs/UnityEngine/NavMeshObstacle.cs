// Stand-in for the Unity engine: NavMeshObstacle, keeps its shape settings; nothing is carved.
namespace UnityEngine
{
	/// <summary>
	/// Each property reads or writes its own serialized field, with no range checks. The defaults
	/// are a capsule with radius 0.5 and height 2.
	/// </summary>
	public sealed class NavMeshObstacle : Behaviour
	{
		[SerializeField] private NavMeshObstacleShape m_Shape = NavMeshObstacleShape.Capsule;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;
		[SerializeField] private Vector3 m_Size = Vector3.one;
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private bool m_Carve;
		[SerializeField] private bool m_CarveOnlyStationary = true;
		[SerializeField] private float m_MoveThreshold = 0.1f;
		[SerializeField] private float m_TimeToStationary = 0.5f;

		public NavMeshObstacleShape shape { get { return m_Shape; } set { m_Shape = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public bool carving { get { return m_Carve; } set { m_Carve = value; } }
		public bool carveOnlyStationary { get { return m_CarveOnlyStationary; } set { m_CarveOnlyStationary = value; } }
		public float carvingMoveThreshold { get { return m_MoveThreshold; } set { m_MoveThreshold = value; } }
		public float carvingTimeToStationary { get { return m_TimeToStationary; } set { m_TimeToStationary = value; } }
	}
}
