/// <summary>
/// The three game states HandlerManager switches between. Num bounds the valid ones; HandlerInvalid
/// is the state before the first switch.
/// </summary>
public enum HandlerType
{
	HandlerInvalid = -1,
	LOGINHANDLER,
	LOADHANDLER,
	RUNHANDLER,
	Num,

	HANDLERINVALID = HandlerInvalid,
	INVALIDHANDLERTYPE = HandlerInvalid,
	LoginHandler = LOGINHANDLER,
}
