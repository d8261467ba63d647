/*
 * Drapes a mesh onto the colliders below it. Start copies the original vertices. Each pass then
 * moves every original vertex into world space, casts a ray straight down to find the ground
 * height, and writes the vertex back in local space. The pass runs once in Start and again every
 * LateUpdate unless OnlyCastOnStart is set.
 */
using UnityEngine;
using System;

//贴花基类，拷贝自DecalEffect，完善Mesh部分，进行单独移植，独立动画；
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("SDEffect/SDMeshDecalEffectY")]
public class SDMeshDecalEffectY : MonoBehaviour 
{
    public LayerMask m_LayerMask;

    public float Offset = 0.03f;
    public float RayHeight = 4;
    public float RayLenght = 20;

    //是否只计算一次
    public bool OnlyCastOnStart = false;

    protected Mesh m_SourceMesh;
    protected Vector3[] m_Vertex;
    protected Vector3[] m_SourceVertex;

    // Use this for initialization
    public virtual void Start () 
    {
        //投机取巧,用于编辑器时拖拽脚本到编辑器中生成mesh
        if (GetComponent<MeshFilter>())
        {
            // A missing filter or mesh removes the component before any data is built.
            if (null == GetComponent<MeshFilter>().mesh)
            {
                DestroyImmediate(this);
                return;
            }
        }
        else
        {
            DestroyImmediate(this);
            return;
        }

        InitData();
        RayCastY();
    }

    void InitData()
    {
        // MeshFilter.mesh returns this renderer's own mesh instance, so any other users of the
        // shared asset are left unchanged.
        m_SourceMesh = GetComponent<MeshFilter>().mesh;
        m_Vertex = m_SourceMesh.vertices;
        // Each pass starts from this untouched copy, so heights do not build up across frames.
        m_SourceVertex = new Vector3[m_Vertex.Length];
        Array.Copy(m_Vertex, 0, m_SourceVertex, 0, m_Vertex.Length);
    }

    public virtual void LateUpdate()
    {
        if (OnlyCastOnStart)
            return;
        RayCastY();
    }

    public virtual float GetPhysicsHeight(Vector3 point)
    {
        // Example: a vertex at y = 1 with RayHeight 4 casts from y = 5, and RayLenght 20 lets the
        // ray reach y = -15. On a miss, the vertex keeps its own height.
        Ray r = new Ray(point + Vector3.up * RayHeight, Vector3.down);
        RaycastHit rhit;
        if (Physics.Raycast(r, out rhit, RayLenght, m_LayerMask))
        {
            return rhit.point.y;
        }
        return point.y;
    }

    protected virtual void RayCastY()
    {
        Vector3 mypos = transform.position;

        Matrix4x4 matrix = transform.localToWorldMatrix;
        //射线的方向是世界坐标Y朝下；
        int c = m_SourceVertex.Length;
        for (int i = 0; i < c; ++i)
        {
            // The height is found in world space, then the point is turned back into a local
            // mesh vertex so the renderer's transform is applied only once.
            m_Vertex[i] = matrix.MultiplyPoint(m_SourceVertex[i]);
            m_Vertex[i].y = GetPhysicsHeight(m_Vertex[i]);
            m_Vertex[i] = transform.InverseTransformPoint(m_Vertex[i]);
        }
        // The mesh vertex array is replaced once, after every vertex has been placed.
        m_SourceMesh.vertices = m_Vertex;
    }
}
