/*
 * Holds three shared integer counters as mutable F# reference cells, each set to zero by the
 * static constructor. The fields are readonly, so callers change each cell's Contents rather than
 * replacing the cell.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace App.ModelChecking
{
	internal static class SharedCounters
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<int> NodeIdCounter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<int> HitCounter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<int> MissCounter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int init;

		static SharedCounters()
		{
			NodeIdCounter = new FSharpRef<int>(0);
			HitCounter = new FSharpRef<int>(0);
			MissCounter = new FSharpRef<int>(0);
		}
	}
}
