/// <summary>
/// Owner of UtilProperty objects: finds them by ID and collects the ones that changed this frame.
/// </summary>
public interface IUtilPropertyContainer
{
    UtilProperty GetProperty(string PropertyID);

    void _AddDirtyProperty(UtilProperty property);
}
