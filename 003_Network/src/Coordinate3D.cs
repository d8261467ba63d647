using UnityEngine;
using System.Reflection.Emit;


#if UNITY_EDITOR
using UnityEditor;
#endif

public struct Coordinate3D
{
    public CoordinateElement x;
    public CoordinateElement y;
    public CoordinateElement z;

    public int m_precision { get { return 100; } }//百分之一米

    public Vector3 XYZ
    {
        get { Vector3 v; get(out v.x, out v.z, out v.y); return v; }
        set { set(value.x, value.z, value.y); }
    }

    public Coordinate3D(float x, float y, float z)
        : this()
    {
        set(x, y, z);
    }

    public Coordinate3D(int x, int y, int z)
        : this()
    {
        set(x, y, z);
    }

    private void set(float x, float y, float z)
    {
        int x1 = (int)(x * m_precision);
        int y1 = (int)(y * m_precision);
        int z1 = (int)(z * m_precision);

        set(x1, y1, z1);
    }

    public void set(int x, int y, int z)
    {
        this.x.i = (short)(x / m_precision);
        this.x.i_mantissa = (sbyte)(x % m_precision);

        this.y.i = (short)(y / m_precision);
        this.y.i_mantissa = (sbyte)(y % m_precision);

        this.z.i = (short)(z / m_precision);
        this.z.i_mantissa = (sbyte)(z % m_precision);
    }

    private void get(out float x, out float y, out float z)
    {
        x = this.x.i + this.x.i_mantissa * 1.0f / m_precision;
        y = this.y.i + this.y.i_mantissa * 1.0f / m_precision;
        z = this.z.i + this.z.i_mantissa * 1.0f / m_precision;
    }

    public void get(out int x, out int y, out int z)
    {
        x = this.x.i * m_precision + this.x.i_mantissa;
        y = this.y.i * m_precision + this.y.i_mantissa;
        z = this.z.i * m_precision + this.z.i_mantissa;
    }

    public string print()
    {
        float x;
        float y;
        float z;
        get(out x, out y, out z);

        return "< " + x.ToString() + " , " + y.ToString() + " , " + z.ToString() + " >";
    }
};
