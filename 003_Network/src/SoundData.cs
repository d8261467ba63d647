/// <summary>
/// Sound clips the client plays by id (rows of the sound clip table).
/// </summary>
public static class SoundData
{
    public enum DefSoundID : uint
    {
        Item = 1,
        UseBugle = 2,
    }
}
