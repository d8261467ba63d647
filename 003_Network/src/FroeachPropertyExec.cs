/// <summary>
/// Called for each property by EntityPropertyContainer.ForeachProperty.
/// </summary>
public delegate void FroeachPropertyExec(UtilProperty property);
