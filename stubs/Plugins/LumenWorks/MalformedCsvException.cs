// Stand-in for LumenWorks CSV reader: the error a malformed CSV record raises (carried by ParseErrorEventArgs).
using System;

namespace LumenWorks.Csv
{
	public class MalformedCsvException : Exception
	{
		public MalformedCsvException(string message) : base(message)
		{
		}
	}
}
