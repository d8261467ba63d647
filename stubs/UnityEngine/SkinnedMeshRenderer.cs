// Stand-in for the Unity engine: SkinnedMeshRenderer. Keeps its mesh and bones; BakeMesh copies the
// shared mesh as it stands (no skinning).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Mesh m_Mesh;
		[SerializeField] private Transform[] m_Bones = new Transform[0];
		[SerializeField] private Transform m_RootBone;
		[SerializeField] private bool m_UpdateWhenOffscreen;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
		public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
		public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }

		public void BakeMesh(Mesh mesh)
		{
			if (mesh == null)
				return;
			if (m_Mesh != null)
				mesh.CopyFrom(m_Mesh);
			else
				mesh.Clear();
		}
	}
}
