/// <summary>
/// One coordinate part, held as a short i plus an sbyte i_mantissa.
/// </summary>
public struct CoordinateElement
{
	public short i;
	public sbyte i_mantissa;
}
