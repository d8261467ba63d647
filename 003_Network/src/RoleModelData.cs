/// <summary>
/// Holds a role's ids, name and model, cloth and weapon names.
/// </summary>
public class RoleModelData
{
	public uint role_id;
	public uint sex_id;
	public string Name = "";
	public string Model = "";
	public string clothmodel = "";
	public string weapon = "";
}
