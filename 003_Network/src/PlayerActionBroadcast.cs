/// <summary>
/// A player plays an animation that others see (move command 16), with the animation-event layers
/// to switch on while it plays.
/// </summary>
public class PlayerActionBroadcast
{
    public uint pid;
    public byte[] anim_name = new byte[type_define.MAX_NAMESIZE];
    public uint[] layer = new uint[4];

    public string AnimName
    {
        get { return Utf8Util.String(anim_name); }
        set { Utf8Util.CopyStringToByteArray(value, ref anim_name); }
    }
}
