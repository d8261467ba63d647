/// <summary>
/// How the camera mask panel shows itself.
/// </summary>
public enum PanelOpenMode
{
    ShowAndSetAlphaMode = 0,
    GradInGradOut = 1,
}
