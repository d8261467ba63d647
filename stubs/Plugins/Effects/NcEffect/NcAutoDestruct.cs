// Stand-in for NcEffect (effect plug-in): destroys its object m_fLifeTime seconds after it is enabled, plus
// m_fSmoothDestroyTime when it hides smoothly (the fade itself is not drawn). The times are read every frame,
// so setting m_fLifeTime to 0 ends the object on the next frame.
using UnityEngine;

public class NcAutoDestruct : MonoBehaviour
{
	public float m_fLifeTime;
	public float m_fSmoothDestroyTime;
	public bool m_bSmoothHide;
	public bool m_bMeshFilterOnlySmoothHide;

	private float m_fStartTime;
	private float m_fHideStartTime = -1;

	public static NcAutoDestruct CreateAutoDestruct(GameObject baseGameObject, float fLifeTime, float fDestroyTime,
		bool bSmoothHide, bool bMeshFilterOnlySmoothHide)
	{
		NcAutoDestruct c = baseGameObject.AddComponent<NcAutoDestruct>();
		c.m_fLifeTime = fLifeTime;
		c.m_fSmoothDestroyTime = fDestroyTime;
		c.m_bSmoothHide = bSmoothHide;
		c.m_bMeshFilterOnlySmoothHide = bMeshFilterOnlySmoothHide;
		return c;
	}

	private void OnEnable()
	{
		m_fStartTime = Time.time;
		m_fHideStartTime = -1;
	}

	private void Update()
	{
		if (m_fHideStartTime < 0)
		{
			if (Time.time - m_fStartTime < m_fLifeTime)
			{
				return;
			}
			m_fHideStartTime = Time.time;
		}
		if (!m_bSmoothHide || Time.time - m_fHideStartTime >= m_fSmoothDestroyTime)
		{
			Destroy(gameObject);
		}
	}
}
