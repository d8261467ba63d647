/// <summary>
/// Generic holders that bundle one to seven values into one object, so several values can travel as
/// a single argument, such as the System.Object argument the event handlers in these files take.
/// Each constructor assigns its parameters to the public fields in order, tN to argN, with no
/// checks; the fields stay writable afterwards.
/// </summary>
public class EventArgument<T>
{
    public T arg1;

    /// <summary>
    /// For a reference type the field refers to the same object the caller passed, so later changes
    /// to it show through.
    /// </summary>
    public EventArgument(T t)
    {
        arg1 = t;
    }
}

public class EventArgument<T1, T2>
{
    public T1 arg1;
    public T2 arg2;

    public EventArgument(T1 t1, T2 t2)
    {
        arg1 = t1;
        arg2 = t2;
    }
}
public class EventArgument<T1, T2, T3>
{
    public T1 arg1;
    public T2 arg2;
    public T3 arg3;
    public EventArgument(T1 t1, T2 t2, T3 t3)
    {
        arg1 = t1;
        arg2 = t2;
        arg3 = t3;
    }
}
/// <summary>
/// A handler receives these as System.Object and must cast back to exactly the same type arguments
/// to read the fields.
/// </summary>
public class EventArgument<T1, T2, T3, T4>
{
    public T1 arg1;
    public T2 arg2;
    public T3 arg3;
    public T4 arg4;
    public EventArgument(T1 t1, T2 t2, T3 t3, T4 t4)
    {
        arg1 = t1;
        arg2 = t2;
        arg3 = t3;
        arg4 = t4;
    }
}
public class EventArgument<T1, T2, T3, T4, T5>
{
    public T1 arg1;
    public T2 arg2;
    public T3 arg3;
    public T4 arg4;
    public T5 arg5;
    public EventArgument(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
    {
        arg1 = t1;
        arg2 = t2;
        arg3 = t3;
        arg4 = t4;
        arg5 = t5;
    }
}

public class EventArgument<T1, T2, T3, T4, T5, T6>
{
    public T1 arg1;
    public T2 arg2;
    public T3 arg3;
    public T4 arg4;
    public T5 arg5;
    public T6 arg6;
    public EventArgument(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6)
    {
        arg1 = t1;
        arg2 = t2;
        arg3 = t3;
        arg4 = t4;
        arg5 = t5;
        arg6 = t6;
    }
}

public class EventArgument<T1, T2, T3, T4, T5, T6, T7>
{
    public T1 arg1;
    public T2 arg2;
    public T3 arg3;
    public T4 arg4;
    public T5 arg5;
    public T6 arg6;
    public T7 arg7;
    public EventArgument(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6, T7 t7)
    {
        arg1 = t1;
        arg2 = t2;
        arg3 = t3;
        arg4 = t4;
        arg5 = t5;
        arg6 = t6;
        arg7 = t7;
    }
}
