namespace meltelio
{
    /// <summary>
    /// One sort key of a select; negative, zero or positive as for IComparer.
    /// </summary>
    public interface IOrder
    {
        int Compare(object rcd_x, object rcd_y);
    }
}
