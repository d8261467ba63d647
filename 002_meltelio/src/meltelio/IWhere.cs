namespace meltelio
{
    /// <summary>
    /// One condition of a select; the record is passed untyped, as the record lists hold any type.
    /// </summary>
    public interface IWhere
    {
        bool IsMatch(object record);
    }
}
