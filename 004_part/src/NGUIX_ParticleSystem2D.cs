using UnityEngine;

/// <summary>
/// A particle emitter of UI sprites; ReStart starts emitting again from the beginning, StopEmit
/// stops new particles.
/// </summary>
public class NGUIX_ParticleSystem2D : MonoBehaviour
{
	public bool m_Emitting = true;

	public void ReStart()
	{
		m_Emitting = true;
	}

	public void StopEmit()
	{
		m_Emitting = false;
	}
}
