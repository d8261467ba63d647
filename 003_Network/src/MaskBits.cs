/*
 * Holds a width-by-height grid of flags in a row-major BitArray. Any lookup outside the grid or
 * beyond the array returns false.
 */
using System.Collections;

//  按位存储的遮罩数据
public class MaskBits
{
    public int width;
    public int height;
    public BitArray Bits;

    public bool check(int x, int y)
    {
        if (x < 0 || x >= width)
            return false;

        if (y < 0 || y >= height)
            return false;

        // Row-major order: with width 10, the cell (3, 2) is bit 23.
        int index = y * width + x;
        if (index >= Bits.Length)
            return false;

        return Bits[index];
    }

    public bool check(float x, float y)
    {
        // Takes normalized 0..1 input. With width 64, x=0.5 maps to column 32, while x=1.0 maps to
        // 64 and fails the range check.
        int ix = (int)(x * width);
        int iy = (int)(y * height);
        return check(ix, iy);
    }
}
