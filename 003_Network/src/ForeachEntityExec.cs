/// <summary>
/// Per-entity callback that takes an EntityComponent and returns a bool.
/// </summary>
public delegate bool ForeachEntityExec(EntityComponent entity);
