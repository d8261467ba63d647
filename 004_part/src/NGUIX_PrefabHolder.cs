/*
 * Holds a prefab array; GetAt returns null for any index outside it instead of throwing.
 */
using UnityEngine;

public class NGUIX_PrefabHolder : MonoBehaviour {
    public GameObject[] m_Prefabs;

    public GameObject GetAt(int idx)
    {
        if (idx < 0 || idx >= m_Prefabs.Length)
            return null;
        return m_Prefabs[idx];
    }
}
