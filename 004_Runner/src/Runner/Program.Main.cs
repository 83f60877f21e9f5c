using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Runner
{
    public static partial class Program
    {
        /// <summary>
        /// The column of the expected answer.
        /// </summary>
        public static string expected(Instance i)
        {
            return i.IsYes ? "Yes" : "No";
        }

        /// <summary>
        /// Reads back what "ModelCheckApp -i FILE" prints: its last seven whole numbers, in the
        /// order rules, order, arity, size, states, transitions, priorities. Fewer than seven
        /// throws, which doSorting turns into empty fields.
        /// </summary>
        public static Tuple<string, string, string, string, string, string, string> parseSort(string output)
        {
            var ns = Regex.Matches(output, "[0-9]+").Cast<Match>().Select(m => m.Value).Reverse().Take(7).Reverse().ToArray();
            return new Tuple<string, string, string, string, string, string, string>(ns[0], ns[1], ns[2], ns[3], ns[4], ns[5], ns[6]);
        }

        /// <summary>
        /// Runs tool t on the benchmark file (with the tool's own extension), collecting its output
        /// and error lines. A run still going after Options.timeout ms is killed and gives TimedOut;
        /// otherwise the tool's reader decides, timed until the process exits.
        /// </summary>
        public static Result doBMark(Instance i, Tool t, string file)
        {
            var spec = new ProcessStartInfo(t.exe.Invoke(i), t.args.Invoke(i).Invoke(" \"" + Path.ChangeExtension(file, t.ext) + "\""));
            spec.RedirectStandardOutput = true;
            spec.RedirectStandardError = true;
            spec.UseShellExecute = false;
            var format = new PrintfFormat<FSharpFunc<string, FSharpFunc<string, Unit>>, TextWriter, Unit, Unit, Tuple<string, string>>("Running %s %s");
            var print = PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<string, FSharpFunc<string, Unit>>>(Console.Out, format);
            FSharpFunc<string, string>.InvokeFast<Unit>(new CurriedStringActionFactory(print), spec.FileName, spec.Arguments);
            using var proc = new Process();
            proc.StartInfo = spec;
            proc.EnableRaisingEvents = true;
            var @out = new FSharpRef<string>("");
            var err = new FSharpRef<string>("");
            var sw = new Stopwatch();
            CommonExtensions.AddToObservable<EventArgs>(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new ProcessExitedSubscriber(proc), new ProcessExitedUnsubscriber(proc), new EventHandlerFactory()), new StopwatchStopper(sw));
            CommonExtensions.AddToObservable<DataReceivedEventArgs>(RuntimeHelpers.CreateEvent<DataReceivedEventHandler, DataReceivedEventArgs>(new OutputDataSubscriber(proc), new OutputDataUnsubscriber(proc), new DataReceivedHandlerFactory()), new OutputAppender(@out));
            CommonExtensions.AddToObservable<DataReceivedEventArgs>(RuntimeHelpers.CreateEvent<DataReceivedEventHandler, DataReceivedEventArgs>(new ErrorDataSubscriber(proc), new ErrorDataUnsubscriber(proc), new DataReceivedCallbackFactory()), new ErrorAppender(err));
            sw.Start();
            proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            if (!proc.WaitForExit(Options.timeout.contents))
            {
                proc.Kill();
                proc.WaitForExit();
                return Result.TimedOut;
            }
            // The parameterless wait also waits for the last output and error lines.
            proc.WaitForExit();
            var d = t.parseResult.Invoke(new Tuple<string, string>(@out.contents, err.contents));
            var secs = sw.Elapsed.TotalSeconds;
            return d.IsDAccepted ? Result.NewAccepted(secs) : d.IsDRejected ? Result.NewRejected(secs) : Result.NewUnknown(secs);
        }

        /// <summary>
        /// mono Runner.exe [options] DIR: runs the chosen tools on DIR/yes/*.hrs (expected Yes),
        /// then on DIR/no/*.hrs (expected No), each sorted by projection, and writes a header and
        /// one row per benchmark to results.csv or results.tex in the working folder.
        /// </summary>
        [EntryPoint]
        public static int Main(string[] argv)
        {
            var rest = Options.Parser.Parse(argv);
            var dir = rest.Count > 0 ? rest[0] : ".";
            var tools = Options.toolFilter.contents;
            var resultsFile = "results" + Options.format.contents.extens;
            var columns = Options.abbrv.contents ?
                new[] { "benchmark", "size", "order", "priorities", "expected" } :
                new[] { "benchmark", "rules", "order", "arity", "size", "states", "transitions", "priorities", "expected" };
            var header = ListModule.Append(ListModule.OfArray(columns), ListModule.Map(new ToolNameSelector(), tools));
            File.WriteAllText(resultsFile, string.Concat(List.intersperse<string>(header, Options.format.contents.colsep)) + Options.format.contents.rowsep);
            foreach (var file in ListModule.SortBy(new ProjectionParser(), ListModule.OfArray(Directory.GetFiles(Path.Combine(dir, "yes"), "*.hrs"))))
            {
                var s = doSorting(file);
                mkOutput(Instance.Yes, resultsFile, file, s.Item1, s.Item2, s.Item3, s.Item4, s.Item5, s.Item6, s.Item7, ListModule.Map(new YesBenchmarkRunner(file), tools));
            }
            foreach (var file in ListModule.SortBy(new ProjectionParserAlt(), ListModule.OfArray(Directory.GetFiles(Path.Combine(dir, "no"), "*.hrs"))))
            {
                var s = doSorting(file);
                mkOutput(Instance.No, resultsFile, file, s.Item1, s.Item2, s.Item3, s.Item4, s.Item5, s.Item6, s.Item7, ListModule.Map(new NoBenchmarkRunner(file), tools));
            }
            return 0;
        }
    }
}
