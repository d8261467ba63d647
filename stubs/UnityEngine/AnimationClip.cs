// Stand-in for the Unity engine: AnimationClip, a named clip with its length; no curves are sampled.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField] private float m_Length;
		[SerializeField] private float m_FrameRate = 30f;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;

		public AnimationClip()
		{
		}

		public float length { get { return m_Length; } set { m_Length = value; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}
}
