// Stand-in for NcEffect (effect plug-in): names the prefab an effect attaches; it attaches nothing itself.
using UnityEngine;

public class NcAttachPrefab : MonoBehaviour
{
	public GameObject m_AttachPrefab;
}
