/*
 * Holds process-wide settings as F# reference cells, each created once in the static constructor
 * with a default value. The fields are readonly but the cells are mutable, so other code changes a
 * setting by assigning the cell's contents rather than replacing the field, and every reader of
 * that field sees the new value.
 */
using System;
using Microsoft.FSharp.Core;
namespace App.ModelChecking {
  static class RuntimeState {
  	internal static readonly FSharpRef<bool> Verbose;
  	internal static readonly FSharpRef<bool> PrintGraph;
  	internal static readonly FSharpRef<bool> Timing;
  	internal static readonly FSharpRef<int> MaxRounds;
  	internal static readonly FSharpRef<bool> Certificate;
  	internal static readonly FSharpRef<bool> Checks;
  	internal static readonly FSharpRef<bool> TrivialOpt;
  	internal static readonly FSharpRef<bool> Order1Opt;
  	internal static readonly FSharpRef<bool> CanonicalOpt;
  	internal static readonly FSharpRef<bool> NodeReifyOpt;
  	internal static readonly FSharpRef<bool> ReifyCacheOpt;
  	internal static readonly FSharpRef<bool> PruneOpt;
  	internal static readonly FSharpRef<bool> FilterOpen;
  	internal static readonly FSharpRef<bool> BadnessOpt;
  	internal static readonly FSharpRef<bool> LeastOpensOpt;
  	internal static readonly FSharpRef<bool> WeakOpt;
  	internal static readonly FSharpRef<bool> ExtGameOpt;
  	internal static int init;
  	/// <summary>
  	/// The runtime runs this constructor before any field of the class is first read, so every cell
  	/// exists and holds its default by then.
  	/// </summary>
  	static RuntimeState () {
  		Verbose = new FSharpRef<bool>(false);
  		PrintGraph = new FSharpRef<bool>(false);
  		Timing = new FSharpRef<bool>(false);
  		// MaxRounds is the only integer cell and starts at -1; all other cells hold booleans.
  		MaxRounds = new FSharpRef<int>(- 1);
  		Certificate = new FSharpRef<bool>(false);
  		Checks = new FSharpRef<bool>(false);
  		// Only trivialopt, order1opt, reifyCacheOpt and weakopt default to true.
  		TrivialOpt = new FSharpRef<bool>(true);
  		Order1Opt = new FSharpRef<bool>(true);
  		CanonicalOpt = new FSharpRef<bool>(false);
  		NodeReifyOpt = new FSharpRef<bool>(false);
  		ReifyCacheOpt = new FSharpRef<bool>(true);
  		PruneOpt = new FSharpRef<bool>(false);
  		FilterOpen = new FSharpRef<bool>(false);
  		BadnessOpt = new FSharpRef<bool>(false);
  		LeastOpensOpt = new FSharpRef<bool>(false);
  		WeakOpt = new FSharpRef<bool>(true);
  		ExtGameOpt = new FSharpRef<bool>(false);
  	}
  }
}
