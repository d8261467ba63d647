/// <summary>
/// Animation layer sent with the transform (bianshen) broadcast.
/// </summary>
public enum DragonSoulChangeAnimLayer
{
    BianShen = 1,
}
