// Stand-in for the Unity engine: AnimationState, one clip's playback state in an Animation. No pose
// is sampled; while enabled its time runs on the game clock at its speed, and a clip that does not
// loop stops at its end and rewinds, as the engine does.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		private readonly Animation m_Owner;
		private readonly AnimationClip m_Clip;
		private readonly string m_Name;
		private bool m_Enabled;
		private float m_Time;
		private float m_Stamp;
		private float m_Speed = 1f;
		private float m_Weight;
		private int m_Layer;
		private WrapMode m_WrapMode = WrapMode.Default;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Owner = owner;
			m_Clip = clip;
			m_Name = name;
		}

		public static implicit operator bool(AnimationState state) { return !ReferenceEquals(state, null); }

		public AnimationClip clip { get { return m_Clip; } }
		public string name { get { return m_Name; } }
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public float weight { get { return m_Weight; } set { m_Weight = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		private WrapMode EffectiveWrapMode
		{
			get
			{
				if (m_WrapMode != WrapMode.Default) return m_WrapMode;
				if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default) return m_Clip.wrapMode;
				return m_Owner != null ? m_Owner.wrapMode : WrapMode.Default;
			}
		}

		// Folds the time run since the last stamp into m_Time; ends a clip that does not loop.
		private void Advance()
		{
			float now = Time.time;
			if (m_Enabled)
			{
				m_Time += (now - m_Stamp) * m_Speed;
				WrapMode mode = EffectiveWrapMode;
				bool once = mode == WrapMode.Default || mode == WrapMode.Once;
				if (once && length > 0f && (m_Speed >= 0f ? m_Time >= length : m_Time <= 0f))
				{
					m_Enabled = false;
					m_Time = 0f;
				}
			}
			m_Stamp = now;
		}

		public bool enabled
		{
			get
			{
				Advance();
				return m_Enabled;
			}
			set
			{
				Advance();
				m_Enabled = value;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return m_Time;
			}
			set
			{
				Advance();
				m_Time = value;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_Speed; }
			set
			{
				Advance();
				m_Speed = value;
			}
		}
	}
}
