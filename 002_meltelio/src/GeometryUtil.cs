/*
 * Holds fixed geometry for a unit cube centred on the origin and for a 48-point ring of radius 0.5
 * in the XZ plane, and draws both as wireframes. The getters hand out the shared static arrays
 * themselves, and the drawing methods read the same arrays. The Debug variants push each local
 * point through the given matrix with MultiplyPoint and call Debug.DrawLine in world space. The
 * Gizmos variant instead sets Gizmos.matrix and Gizmos.color and draws in local space. Each
 * cylinder is built from the ring at y = 0 and a copy raised by Vector3.up, so it is one unit tall
 * before the matrix is applied.
 */
using UnityEngine;

public static class GeometryUtil
{
    /// <summary>
    /// Corner i has its x at +0.5 when bit 0 of i is set, y when bit 1 is set and z when bit 2 is
    /// set; for example, 5 (binary 101) is (0.5, -0.5, 0.5). The edge lists below rely on this
    /// numbering.
    /// </summary>
    private static Vector3[] CubeVertexs = new Vector3[]{
        new Vector3(-0.5f,-0.5f,-0.5f)
        ,new Vector3(0.5f,-0.5f,-0.5f)
        ,new Vector3(-0.5f,0.5f,-0.5f)
        ,new Vector3(0.5f,0.5f,-0.5f)
        ,new Vector3(-0.5f,-0.5f,0.5f)
        ,new Vector3(0.5f,-0.5f,0.5f)
        ,new Vector3(-0.5f,0.5f,0.5f)
        ,new Vector3(0.5f,0.5f,0.5f)
    };

    /// <summary>
    /// Twelve triangles as 36 indices, two per face, in the order -z, +z, -y, +x, +y, -x. The two
    /// triangles of each face share that face's diagonal, for example 0-3 on the -z face.
    /// </summary>
    private static int[] CubeIndices = new int[]{
        0,2,3, 3,1,0,
        4,5,7, 7,6,4,
        0,1,5, 5,4,0,
        1,3,7, 7,5,1,
        3,2,6, 6,7,3,
        2,0,4, 4,6,2
    };

    /// <summary>
    /// Points are 7.5 degrees apart (360 / 48) at y = 0, starting at +x and moving toward -z. The
    /// first point is not repeated at the end, so whoever walks the ring must draw the closing
    /// segment from the last point back to index 0.
    /// </summary>
    private static Vector3[] CycleVertexs = new Vector3[]{
        new Vector3(0.5f, 0, 0),
new Vector3(0.49572f, 0, -0.06526f),
new Vector3(0.48296f, 0, -0.12941f),
new Vector3(0.46194f, 0, -0.19134f),
new Vector3(0.43301f, 0, -0.25f),
new Vector3(0.39668f, 0, -0.30438f),
new Vector3(0.35355f, 0, -0.35355f),
new Vector3(0.30438f, 0, -0.39668f),
new Vector3(0.25f, 0, -0.43301f),
new Vector3(0.19134f, 0, -0.46194f),
new Vector3(0.12941f, 0, -0.48296f),
new Vector3(0.06526f, 0, -0.49572f),
new Vector3(0, 0, -0.5f),
new Vector3(-0.06526f, 0, -0.49572f),
new Vector3(-0.12941f, 0, -0.48296f),
new Vector3(-0.19134f, 0, -0.46194f),
new Vector3(-0.25f, 0, -0.43301f),
new Vector3(-0.30438f, 0, -0.39668f),
new Vector3(-0.35355f, 0, -0.35355f),
new Vector3(-0.39668f, 0, -0.30438f),
new Vector3(-0.43301f, 0, -0.25f),
new Vector3(-0.46194f, 0, -0.19134f),
new Vector3(-0.48296f, 0, -0.12941f),
new Vector3(-0.49572f, 0, -0.06526f),
new Vector3(-0.5f, 0, 0),
new Vector3(-0.49572f, 0, 0.06526f),
new Vector3(-0.48296f, 0, 0.12941f),
new Vector3(-0.46194f, 0, 0.19134f),
new Vector3(-0.43301f, 0, 0.25f),
new Vector3(-0.39668f, 0, 0.30438f),
new Vector3(-0.35355f, 0, 0.35355f),
new Vector3(-0.30438f, 0, 0.39668f),
new Vector3(-0.25f, 0, 0.43301f),
new Vector3(-0.19134f, 0, 0.46194f),
new Vector3(-0.12941f, 0, 0.48296f),
new Vector3(-0.06526f, 0, 0.49572f),
new Vector3(0, 0, 0.5f),
new Vector3(0.06526f, 0, 0.49572f),
new Vector3(0.12941f, 0, 0.48296f),
new Vector3(0.19134f, 0, 0.46194f),
new Vector3(0.25f, 0, 0.43301f),
new Vector3(0.30438f, 0, 0.39668f),
new Vector3(0.35355f, 0, 0.35355f),
new Vector3(0.39668f, 0, 0.30438f),
new Vector3(0.43301f, 0, 0.25f),
new Vector3(0.46194f, 0, 0.19134f),
new Vector3(0.48296f, 0, 0.12941f),
new Vector3(0.49572f, 0, 0.06526f),
    };

    /// <summary>
    /// Returns the static array itself, so a caller that writes into it changes the cube for every
    /// later caller and for the draw methods.
    /// </summary>
    public static Vector3[] Cube_GetVertexs()
    {
        return CubeVertexs;
    }

    public static int[] Cube_GetIndices()
    {
        return CubeIndices;
    }

    public static Vector3[] Cycle_GetVertexs()
    {
        return CycleVertexs;
    }

    /// <summary>
    /// Each of the 12 lines joins two corners whose indices differ in exactly one bit, which gives
    /// exactly the cube's edges with no diagonals.
    /// </summary>
    public static void DebugDrawWireCube0(Matrix4x4 trs, Color color)
    {
        Vector3[] verts = CubeVertexs;

        // 8 verts
        // 12 lines
        Debug.DrawLine(trs.MultiplyPoint(verts[0]), trs.MultiplyPoint(verts[1]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[0]), trs.MultiplyPoint(verts[2]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[0]), trs.MultiplyPoint(verts[4]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[1]), trs.MultiplyPoint(verts[3]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[1]), trs.MultiplyPoint(verts[5]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[2]), trs.MultiplyPoint(verts[6]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[2]), trs.MultiplyPoint(verts[3]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[3]), trs.MultiplyPoint(verts[7]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[4]), trs.MultiplyPoint(verts[6]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[4]), trs.MultiplyPoint(verts[5]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[5]), trs.MultiplyPoint(verts[7]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[6]), trs.MultiplyPoint(verts[7]), color);
    }

    /// <summary>
    /// Traces the three sides of every triangle in CubeIndices, 36 lines in all. Face diagonals
    /// therefore appear, and each cube edge is drawn twice because it belongs to two faces.
    /// </summary>
    public static void DebugDrawWireCube1(Matrix4x4 trs, Color color)
    {
        int[] indices = CubeIndices;
        Vector3[] verts = CubeVertexs;
        // 12 is the triangle count, CubeIndices.Length / 3; idx is the first of each triangle's
        // three indices.
        for (int i = 0; i < 12; i++)
        {
            int idx = i * 3;
            Debug.DrawLine(trs.MultiplyPoint(verts[indices[idx]]), trs.MultiplyPoint(verts[indices[idx + 1]]), color);
            Debug.DrawLine(trs.MultiplyPoint(verts[indices[idx + 1]]), trs.MultiplyPoint(verts[indices[idx + 2]]), color);
            Debug.DrawLine(trs.MultiplyPoint(verts[indices[idx]]), trs.MultiplyPoint(verts[indices[idx + 2]]), color);
        }
    }

    /// <summary>
    /// Draws a bottom ring, a top ring one unit up, and vertical lines at every second ring point,
    /// all mapped through trs.
    /// </summary>
    public static void DebugDrawWireCylinder(Matrix4x4 trs, Color color)
    {
        Vector3[] verts = GeometryUtil.Cycle_GetVertexs();
        int count = verts.Length;

        // The loop stops one short so that verts[i + 1] stays in range. Since i runs from 0 to 46,
        // the even-index test draws 24 verticals at points 0, 2, ..., 46.
        for (int i = 0; i < count - 1; i++)
        {
            Debug.DrawLine(trs.MultiplyPoint(verts[i]), trs.MultiplyPoint(verts[i + 1]), color);
            Debug.DrawLine(trs.MultiplyPoint(verts[i] + Vector3.up), trs.MultiplyPoint(verts[i + 1] + Vector3.up), color);
            if (i % 2 == 0)
            {
                Debug.DrawLine(trs.MultiplyPoint(verts[i]), trs.MultiplyPoint(verts[i] + Vector3.up), color);
            }
        }
        
        // Closes both rings with the segment between the last point and the first, which the loop
        // never reaches.
        Debug.DrawLine(trs.MultiplyPoint(verts[0]), trs.MultiplyPoint(verts[count - 1]), color);
        Debug.DrawLine(trs.MultiplyPoint(verts[0] + Vector3.up), trs.MultiplyPoint(verts[count - 1] + Vector3.up), color);
    }

    /// <summary>
    /// Gives the same shape as DebugDrawWireCylinder, but the transform is applied through
    /// Gizmos.matrix, so local points are passed directly. Gizmos.matrix and Gizmos.color are left
    /// set afterwards, which affects any gizmo drawn next.
    /// </summary>
    public static void GizmosDrawWireCylinder(Matrix4x4 trs, Color color)
    {
        Vector3[] verts = GeometryUtil.Cycle_GetVertexs();
        int count = verts.Length;

        Gizmos.matrix = trs;
        Gizmos.color = color;
        for (int i = 0; i < count - 1; i++)
        {            
            Gizmos.DrawLine(verts[i], verts[i + 1]);
            Gizmos.DrawLine(verts[i] + Vector3.up, verts[i + 1] + Vector3.up);
            if (i % 2 == 0)
            {
                Gizmos.DrawLine(verts[i], verts[i] + Vector3.up);
            }
        }
        
        Gizmos.DrawLine(verts[0], verts[count - 1]);
        Gizmos.DrawLine(verts[0] + Vector3.up, verts[count - 1] + Vector3.up);
    }
}
