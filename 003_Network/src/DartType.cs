/// <summary>
/// Dart kinds, with DartType_None as the zero default, followed by Arraw and LandMine.
/// </summary>
public enum DartType
{
    DartType_None = 0,
    DartType_Arraw = 1,
    DartType_LandMine = 2,
}
