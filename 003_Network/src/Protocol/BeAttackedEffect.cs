namespace Protocol
{
    /// <summary>
    /// Sent when an entity is hit; the client reads it and keeps nothing from it.
    /// </summary>
    public struct BeAttackedEffect
    {
    }
}
