/// <summary>
/// A pair of values, compared by value (it serves as a dictionary key).
/// </summary>
public struct std_pair<T1, T2>
{
    public T1 first;
    public T2 second;

    public std_pair(T1 first, T2 second)
    {
        this.first = first;
        this.second = second;
    }
}
