/// <summary>
/// Holds one resource's dependency lists as strings: textures, sounds, shaders and prefabs.
/// </summary>
public class ResourceDepend
{
    public string ResName = "";
    public string Textures = "";
    public string Sounds = "";
    public string Shaders = "";
    public string Prefabs = "";
}
