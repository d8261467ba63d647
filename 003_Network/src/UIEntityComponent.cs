/// <summary>
/// Adds an empty ModelMeshName property during pre-initialisation.
/// </summary>
public class UIEntityComponent : EntityComponent
{
    public override void OnPreInit()
    {
        SetAddProperty("ModelMeshName", "");
    }
}
