// Stand-in for LumenWorks CSV reader: what to do about a parse error (ParseErrorEventArgs.Action).
namespace LumenWorks.Csv
{
	public enum ParseErrorAction
	{
		RaiseEvent,
		AdvanceToNextLine,
		ThrowException,
	}
}
