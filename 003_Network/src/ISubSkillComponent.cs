/// <summary>
/// The interface EntitySubSkillComponent serves (see its EntityComponent attribute).
/// </summary>
public interface ISubSkillComponent
{
}
