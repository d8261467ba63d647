// Stand-in for the Unity engine: AsyncOperation, a background job a coroutine can wait on.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone { get { return m_IsDone; } }

		public float progress { get { return m_IsDone ? 1f : m_Progress; } }

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}
}
