using UnityEngine;
using System.Collections.Generic;

public class ImitateMove
{
    // config id
    public int id;
    public List<Vector4> GetPoints()
    {
        List<Vector4> points = new List<Vector4>();
        
        uint[] nodes = CoreStringTools.StringToUInts(A, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            // Example: A = "1250=300=4000=1500" gives (12.5, 3, 40, 1.5). Any numbers after the
            // fourth are ignored.
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            // The fourth value is divided by 1000, not 100, so it has its own scale: 1500 becomes
            // 1.5.
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        // Same parse and scaling as for A. The order of these blocks sets the order of the points
        // in the list, and a skipped field leaves no gap.
        nodes = CoreStringTools.StringToUInts(B, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(C, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(D, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(E, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(F, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(G, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(H, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        nodes = CoreStringTools.StringToUInts(I, '=');
        if (null != nodes && nodes.Length >= 4)
        {
            float x = nodes[0] / 100f;
            float y = nodes[1] / 100f;
            float z = nodes[2] / 100f;
            float t = nodes[3] / 1000f;
            Vector4 node = new Vector4(x, y, z, t);
            points.Add(node);
        }

        // The list is empty when no field yields at least four numbers.
        return points;
    }

    /// <summary>
    /// Each field stays a raw string, and GetPoints parses it again on every call.
    /// </summary>
    public string A = "";
    public string B = "";
    public string C = "";
    public string D = "";
    public string E = "";
    public string F = "";
    public string G = "";
    public string H = "";
    public string I = "";
}
