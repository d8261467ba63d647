// Stand-in for the Unity engine: Mesh, geometry arrays kept as the code sets them; bounds are
// worked out from the vertices.
namespace UnityEngine
{
	/// <summary>
	/// The arrays are copied in and out on every get and set, and setting vertices refreshes the
	/// bounds through RecalculateBounds.
	/// </summary>
	public sealed class Mesh : Object
	{
		[SerializeField] private Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] private Vector3[] m_Normals = new Vector3[0];
		[SerializeField] private Vector2[] m_UV = new Vector2[0];
		[SerializeField] private Color[] m_Colors = new Color[0];
		[SerializeField] private int[] m_Triangles = new int[0];
		[SerializeField] private Bounds m_Bounds;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); } }
		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++)
				b.Encapsulate(m_Vertices[i]);
			m_Bounds = b;
		}

		/// <summary>
		/// The body is empty, so normals stay as set, unlike Unity, which computes them from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }

		internal void CopyFrom(Mesh other)
		{
			m_Vertices = (Vector3[])other.m_Vertices.Clone();
			m_Normals = (Vector3[])other.m_Normals.Clone();
			m_UV = (Vector2[])other.m_UV.Clone();
			m_Colors = (Color[])other.m_Colors.Clone();
			m_Triangles = (int[])other.m_Triangles.Clone();
			m_Bounds = other.m_Bounds;
		}

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.CopyFrom(this);
			return copy;
		}
	}
}
