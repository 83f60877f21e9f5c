/*
 * Holds the runner's settings as ref cells with their defaults and builds the option parser that
 * fills them. The static constructor sets the defaults: a 60000 ms timeout, the csv format, an
 * empty tool filter and abbreviation off. It then registers five options through
 * Runner.Options.OptionRegistrar.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Mono.Options;
using Runner;

namespace Runner.Startup
{
	internal static class Options
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<FSharpList<Tool>> ToolFilter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<int> Timeout;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<Runner.Options.Format> OutputFormat;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpRef<bool> Abbreviated;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly OptionSet OptionParser;

		static Options()
		{
			ToolFilter = new FSharpRef<FSharpList<Tool>>(FSharpList<Tool>.Empty);
			Timeout = new FSharpRef<int>(60000);
			OutputFormat = new FSharpRef<Runner.Options.Format>(new Runner.Options.Format(", ", "\n", ".csv"));
			Abbreviated = new FSharpRef<bool>(false);
			// The parser must be assigned before the registration below. OptionRegistrar reaches
			// it through Runner.Options.Parser, which reads this field while this constructor is
			// still running.
			OptionParser = new OptionSet();
			// Each tuple holds a Mono.Options prototype, its help text and the setter called with
			// the option's value. h, ? and help are aliases of one option.
			SeqModule.Iterate<Tuple<string, string, FSharpFunc<string, Unit>>>(new Runner.Options.OptionRegistrar(), ListModule.OfArray<Tuple<string, string, FSharpFunc<string, Unit>>>(new Tuple<string, string, FSharpFunc<string, Unit>>[5]
			{
				new Tuple<string, string, FSharpFunc<string, Unit>>("tools=", "a comma separated list of tool names or the token \"regression\"", new Runner.Options.ToolFilterSetter()),
				new Tuple<string, string, FSharpFunc<string, Unit>>("timeout=", "set the hard time out on the benchmarks, in ms", new Runner.Options.TimeoutSetter()),
				new Tuple<string, string, FSharpFunc<string, Unit>>("output=", "set the output format to FORMAT chosen from {csv, tex}\nthe default is csv", new Runner.Options.FormatSetter()),
				new Tuple<string, string, FSharpFunc<string, Unit>>("abbrv", "output only abbreviated results", new Runner.Options.AbbreviateSetter()),
				new Tuple<string, string, FSharpFunc<string, Unit>>("h|?|help", "display this help!", new Runner.Options.HelpPrinter())
			}));
		}
	}
}
