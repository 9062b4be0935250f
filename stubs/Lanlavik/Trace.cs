// Stand-in for the maker's trace (Lanlavik framework), which can't be had here: it writes the level
// and the exception through System.Diagnostics.Trace.
using System;

namespace Lanlavik.Diagnostics
{
	public enum TraceLevel
	{
		Error
	}

	public static class Trace
	{
		public static void Write(Exception exception, TraceLevel level)
		{
			System.Diagnostics.Trace.WriteLine(exception, level.ToString());
		}
	}
}
