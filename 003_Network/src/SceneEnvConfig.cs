/// <summary>
/// Holds a scene name with rotate_x and rotate_y, which default to 45 and 270.
/// </summary>
public class SceneEnvConfig
{
    public string scene = "";
    public float rotate_x = 45.0f;
    public float rotate_y = 270.0f;
}
