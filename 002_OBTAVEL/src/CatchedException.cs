using System;

namespace OBTAVEL
{
	// An exception caught and logged, with a note of where it was caught.
	public class CatchedException : Exception
	{
		public CatchedException(string prefix, Exception inner) : base(prefix + " " + inner?.Message, inner)
		{
		}

		public override string StackTrace => InnerException?.StackTrace ?? base.StackTrace;
	}
}
