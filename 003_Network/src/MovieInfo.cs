using System;

/// <summary>
/// Holds one movie frame: group, texture, text and sound.
/// </summary>
public class MovieInfo
{
    public UInt32 Id;
    public UInt32 Group;
    public String Texture = "";
    public String Content = "";
    public String Sound = "";
}
