namespace Network
{
    /// <summary>
    /// A handler for one received message; ServiceClient calls every handler registered for the
    /// message's number.
    /// </summary>
    public delegate void NetworkMessageParseCommand(Message msg);
}
