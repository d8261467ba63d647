// Stand-in for the Unity engine: Animation, the legacy animation player. It keeps its clips and one
// AnimationState each; Play, CrossFade and Blend switch states on and off at once (no fading, no
// pose is sampled) and the states' time runs on the game clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private List<AnimationClip> m_Animations = new List<AnimationClip>();
		[SerializeField] private List<string> m_Names = new List<string>();
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;
		[SerializeField] private bool m_PlayAutomatically = true;
		[SerializeField] private AnimationCullingType m_CullingType = AnimationCullingType.BasedOnRenderers;
		[NonSerialized] private List<AnimationState> m_States;

		private List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					for (int i = 0; i < m_Animations.Count; i++)
					{
						AnimationClip c = m_Animations[i];
						string n = i < m_Names.Count && m_Names[i] != null ? m_Names[i] : (c != null ? c.name : "");
						m_States.Add(new AnimationState(this, c, n));
					}
					if (m_Animation != null && m_States.Find(st => st.name == m_Animation.name) == null)
						AddClip(m_Animation, m_Animation.name);
				}
				return m_States;
			}
		}

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public AnimationCullingType cullingType { get { return m_CullingType; } set { m_CullingType = value; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		public int GetClipCount() { return States.Count; }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				return;
			RemoveState(newName);
			m_Animations.Add(clip);
			m_Names.Add(newName);
			States.Add(new AnimationState(this, clip, newName));
		}

		private void RemoveState(string name)
		{
			List<AnimationState> states = States;
			for (int i = states.Count - 1; i >= 0; i--)
			{
				if (states[i].name == name)
				{
					states.RemoveAt(i);
					if (i < m_Animations.Count) m_Animations.RemoveAt(i);
					if (i < m_Names.Count) m_Names.RemoveAt(i);
				}
			}
		}

		public void RemoveClip(string clipName) { RemoveState(clipName); }

		public void RemoveClip(AnimationClip clip)
		{
			List<AnimationState> states = States;
			for (int i = states.Count - 1; i >= 0; i--)
			{
				if (states[i].clip == clip)
				{
					states.RemoveAt(i);
					if (i < m_Animations.Count) m_Animations.RemoveAt(i);
					if (i < m_Names.Count) m_Names.RemoveAt(i);
				}
			}
		}

		// Turns the state on at full weight and the others off (all, or those of its layer).
		private bool Begin(string name, PlayMode mode, float weight)
		{
			AnimationState target = this[name];
			if (target == null)
				return false;
			foreach (AnimationState s in States)
			{
				if (ReferenceEquals(s, target))
					continue;
				if (mode == PlayMode.StopAll || s.layer == target.layer)
				{
					s.enabled = false;
					s.time = 0f;
					s.weight = 0f;
				}
			}
			target.enabled = true;
			target.weight = weight;
			return true;
		}

		public bool Play() { return m_Animation != null && Play(m_Animation.name, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_Animation != null && Play(m_Animation.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) { return Begin(animation, mode, 1f); }

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>
		/// fadeLength is ignored in this stub: the state goes to full weight at once and the states
		/// it stops are cut off, while Unity fades them over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Begin(animation, mode, 1f); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		/// <summary>
		/// In this stub targetWeight is set at once and fadeLength is ignored, while Unity moves
		/// the weight toward targetWeight over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null)
				return;
			s.enabled = true;
			s.weight = targetWeight;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return;
			s.enabled = false;
			s.time = 0f;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}
	}
}
