// Stand-in for the Unity engine: Collider, the base of colliders. Keeps its settings; there is no
// physics, so nothing collides.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
}
