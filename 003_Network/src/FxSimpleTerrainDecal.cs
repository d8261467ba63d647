using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Round decals laid on the ground under objects (blob shadows), all in one mesh on this object:
/// one quad of RADIUS a decal, raised m_DECAL_OFFSET above the point, at most m_MAX_DECAL of them.
/// The mesh is rebuilt in LateUpdate when a decal moved.
/// </summary>
public class FxSimpleTerrainDecal : MonoBehaviour
{
    protected float m_DECAL_OFFSET = 0.01f;
    protected int m_MAX_DECAL = 32;
    protected float RADIUS = 1.0f;
    /// <summary>
    /// When set, the ground height comes only from physics ray casts (not from the terrain).
    /// </summary>
    protected bool OnlyPhysicsRayCast = false;

    private Dictionary<ulong, Vector3> m_Decals = new Dictionary<ulong, Vector3>();
    private Mesh m_Mesh;
    private bool m_Dirty;

    public virtual void Start()
    {
    }

    protected void ReCreateMesh()
    {
        MeshFilter filter = CoreUtility.AttachUniqueComponent<MeshFilter>(gameObject);
        m_Mesh = new Mesh();
        filter.sharedMesh = m_Mesh;
        m_Dirty = true;
    }

    protected void SetDecalPosition(ulong id, Vector3 pos)
    {
        if (!m_Decals.ContainsKey(id) && m_Decals.Count >= m_MAX_DECAL)
            return;
        m_Decals[id] = pos + new Vector3(0, m_DECAL_OFFSET, 0);
        m_Dirty = true;
    }

    protected void RemoveDecal(ulong id)
    {
        m_Dirty |= m_Decals.Remove(id);
    }

    protected void ClearAll()
    {
        m_Decals.Clear();
        m_Dirty = true;
    }

    public virtual void LateUpdate()
    {
        if (!m_Dirty || null == m_Mesh)
            return;
        m_Dirty = false;
        Vector3[] vertices = new Vector3[m_Decals.Count * 4];
        int[] triangles = new int[m_Decals.Count * 6];
        int n = 0;
        foreach (Vector3 p in m_Decals.Values)
        {
            vertices[n * 4] = p + new Vector3(-RADIUS, 0, -RADIUS);
            vertices[n * 4 + 1] = p + new Vector3(-RADIUS, 0, RADIUS);
            vertices[n * 4 + 2] = p + new Vector3(RADIUS, 0, RADIUS);
            vertices[n * 4 + 3] = p + new Vector3(RADIUS, 0, -RADIUS);
            int[] quad = { 0, 1, 2, 0, 2, 3 };
            for (int i = 0; i < 6; i++)
                triangles[n * 6 + i] = n * 4 + quad[i];
            n++;
        }
        m_Mesh.Clear();
        m_Mesh.vertices = vertices;
        m_Mesh.triangles = triangles;
        m_Mesh.RecalculateBounds();
    }
}
