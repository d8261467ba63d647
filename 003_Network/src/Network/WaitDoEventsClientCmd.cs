/*
 * Places WaitDoEventsClientCmd, a ushort wait index and time pair, in the Network namespace.
 */
namespace Network
{

public struct WaitDoEventsClientCmd
{
    public ushort wait_index;
    public ushort time;
}
}
