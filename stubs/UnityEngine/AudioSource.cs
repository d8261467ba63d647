// Stand-in for the Unity engine: AudioSource. No sound is made: it keeps its settings, and a played
// clip counts as playing until its length has passed on the game clock (for ever when looping).
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private int m_Priority = 128;
		[SerializeField] private float m_MinDistance = 1f;
		[SerializeField] private float m_MaxDistance = 500f;
		[SerializeField] private AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
		[System.NonSerialized] private bool m_Playing;
		[System.NonSerialized] private float m_StartTime;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public int priority { get { return m_Priority; } set { m_Priority = Mathf.Clamp(value, 0, 256); } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Clip == null)
					return false;
				if (!m_Loop && Time.time >= m_StartTime + m_Clip.length)
					m_Playing = false;
				return m_Playing;
			}
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (m_Clip == null)
				return;
			m_Playing = true;
			m_StartTime = Time.time + delay;
		}

		public void Stop() { m_Playing = false; }
	}
}
