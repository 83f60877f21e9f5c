/*
 * Runs benchmark tools and writes their results as delimited rows. mkOutput appends one row of
 * fixed columns for a benchmark file to a results file, and agreement folds a list of results into
 * one Decision through DecisionFolder. doSorting starts the travmc tool on one benchmark inside an
 * F# async workflow limited to ten seconds, reads its whole standard output and hands it to
 * parseSort, falling back to seven empty strings on any failure. projection turns a file name into
 * a list of IntOrString parts whose numeric parts compare numerically. Many nested classes are F#
 * function objects that adapt .NET delegates, process events and curried calls for these steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Runner
{
    public static partial class Program
    {
        /// <summary>
        /// Combines all results into one verdict by folding DecisionFolder over the list, starting
        /// from DUnknown. An empty list gives DUnknown, and [Accepted; Rejected] steps DUnknown to
        /// DAccepted and then to DDisagree.
        /// </summary>
        public static Decision agreement(FSharpList<Result> ds)
        {
            return ListModule.Fold<Result, Decision>(new DecisionFolder(), Decision.DUnknown, ds);
        }

        /// <summary>
        /// Appends one row for a benchmark to resultsFile. The string parameters are written as
        /// given, while fn contributes only its file name without directory or extension, so
        /// "dir/a-3.txt" becomes "a-3".
        /// </summary>
        public static void mkOutput(Instance i,
                                    string resultsFile, string fn,
                                    string rules, string order, string arity, string size, string states, string transitions, string priorities,
                                    FSharpList<Result> results
            )
        {
            var a = agreement(results);
            // Column order is fixed, and the report's columns depend on it. Abbreviated mode
            // writes name, size, order, priorities, expected(i), then one column per result. Full mode
            // writes name, rules, order, arity, size, states, transitions, priorities, expected(i), then
            // results. The number of result columns follows the length of results.
            var ls = Options.abbrv.contents ?
                        FSharpList<string>.Cons(Path.GetFileNameWithoutExtension(fn),
                        FSharpList<string>.Cons(size,
                        FSharpList<string>.Cons(order,
                        FSharpList<string>.Cons(priorities,
                        FSharpList<string>.Cons(expected(i),
                        ListModule.Map<Result, string>(new ResultShowSelector(), results)))))) :
                        FSharpList<string>.Cons(Path.GetFileNameWithoutExtension(fn),
                        FSharpList<string>.Cons(rules,
                        FSharpList<string>.Cons(order,
                        FSharpList<string>.Cons(arity,
                        FSharpList<string>.Cons(size,
                        FSharpList<string>.Cons(states,
                        FSharpList<string>.Cons(transitions,
                        FSharpList<string>.Cons(priorities,
                        FSharpList<string>.Cons(expected(i),
                        ListModule.Map<Result, string>(new ResultShowProjector(), results))))))))));
            // The columns go to List.intersperse together with Options.format.contents.colsep, are
            // concatenated, and are ended with rowsep, so each call adds one row; AppendAllText
            // creates the file if it does not exist yet.
            File.AppendAllText(resultsFile,
                string.Concat(List.intersperse<string>(ls, Options.format.contents.colsep)) + Options.format.contents.rowsep);
        }

        /// <summary>
        /// Runs the travmc tool on one benchmark and returns the seven strings parseSort makes from
        /// its standard output. Any exception, including a run that takes longer than ten seconds,
        /// yields a tuple of seven empty strings instead, so a timeout and a failure to start look
        /// the same to the caller.
        /// </summary>
        public static Tuple<String, String, String, String, String, String, String> doSorting(String bmark)
        {
            var spec = new ProcessStartInfo();
            // The released build, started as the travmc tool starts it (through mono under Mono).
            // The path is relative, so it resolves against the process working directory, not the
            // location of the executable.
            spec.FileName = Tools.travmc.exe.Invoke(Instance.Yes);
            // The benchmark path is wrapped in double quotes after " -i " and given to the
            // function that Tools.travmc.args returns for Instance.Yes, which builds the final
            // argument string; the quotes keep a path with spaces as one argument.
            spec.Arguments = Tools.travmc.args.Invoke(Instance.Yes).Invoke(" -i \"" + bmark + "\"");
            // Both streams must be redirected, and UseShellExecute turned off, before
            // StandardOutput can be read in ProcessRunAsync. Standard error is read there too,
            // and dropped.
            spec.RedirectStandardOutput = true;
            spec.RedirectStandardError = true;
            spec.UseShellExecute = false;

            // Delay wraps ProcessRunAsync, so nothing is printed and no process is started until
            // RunSynchronously runs the workflow.
            var task = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<string, string, string, string, string, string, string>>(new ProcessRunAsync(spec));
            try
            {
                // The 10000 is a timeout in milliseconds; when it passes, RunSynchronously throws
                // TimeoutException, which the catch below turns into empty columns. The null
                // leaves the cancellation token at its default.
                return FSharpAsync.RunSynchronously(task, FSharpOption<int>.Some(10000), null);
            } 
            catch (Exception) {
                // Reached on any exception from the workflow: the tool cannot be started, the
                // process fails, the timeout passes, or parseSort throws.
                return new Tuple<string, string, string, string, string, string, string>("", "", "", "", "", "", "");
            }
        }

        /// <summary>
        /// Makes an IntV when the whole string parses as an int and a StrV otherwise. int.TryParse
        /// uses the current culture and allows a leading sign and surrounding whitespace, so "-4"
        /// gives IntV -4, while "4x" and values beyond the int range, such as "3000000000", give
        /// StrV.
        /// </summary>
        internal static IntOrString ParseIntOrString(string s)
        {
            int k = 0;
            return int.TryParse(s, out k) ? IntOrString.NewIntV(k) : IntOrString.NewStrV(s);
        }

        public static FSharpList<IntOrString> projection(string s)
        {
            // Splits the file name, without directory and extension, at each hyphen and parses
            // every part: "suite-12-b.txt" gives [StrV "suite"; IntV 12; StrV "b"], and a name
            // without hyphens gives a one-element list. Because IntV parts compare numerically,
            // "x-2" orders before "x-10" when two such lists are compared element by element,
            // unlike a plain string comparison.
            return ListModule.OfArray(Regex.Split(Path.GetFileNameWithoutExtension(s), "-").Select(Program.ParseIntOrString).ToArray());
        }

        /// <summary>
        /// Step function for agreement: the state moves from DUnknown to the first definite
        /// Accepted or Rejected result, and to DDisagree as soon as a later result contradicts it.
        /// </summary>
        internal class DecisionFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Decision, Result, Decision>
        {
            internal DecisionFolder() { }

            public override Decision Invoke(Decision d, Result x)
            {
                // A result of any other kind leaves the state unchanged, so a list holding such a
                // result followed by a Rejected one ends at DRejected.
                if (d.IsDUnknown) return x.IsAccepted ? Decision.DAccepted : x.IsRejected ? Decision.DRejected : d;
                if (d.IsDAccepted) return x.IsRejected ? Decision.DDisagree : d;
                if (d.IsDRejected) return x.IsAccepted ? Decision.DDisagree : d;
                // Reached for DDisagree and for any other state, which therefore stays fixed for
                // the rest of the fold.
                return d;
            }
        }

        /// <summary>
        /// Maps a Result to its show text for the result columns of the abbreviated row;
        /// ResultShowProjector does the same for the full row.
        /// </summary>
        internal class ResultShowSelector : FSharpFunc<Result, string>
        {
            internal ResultShowSelector() { }

            public override string Invoke(Result x)
            {
                return x.show;
            }
        }

        internal class ResultShowProjector : FSharpFunc<Result, string>
        {
            internal ResultShowProjector() { }

            public override string Invoke(Result x)
            {
                return x.show;
            }
        }

        /// <summary>
        /// Wraps a one-string function, forwarding each call with its string unchanged to Inner.
        /// </summary>
        internal class CurriedStringAction : FSharpFunc<string, Unit>
        {
            public FSharpFunc<string, Unit> Inner;

            internal CurriedStringAction(FSharpFunc<string, Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Curries a two-string function: Invoke(a) returns a CurriedStringAction over
        /// Inner.Invoke(a), so a second call with b runs Inner(a)(b).
        /// </summary>
        internal class CurriedStringActionFactory : FSharpFunc<string, FSharpFunc<string, Unit>>
        {
            public FSharpFunc<string, FSharpFunc<string, Unit>> Inner;

            internal CurriedStringActionFactory(FSharpFunc<string, FSharpFunc<string, Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, Unit> Invoke(string value)
            {
                return new CurriedStringAction(Inner.Invoke(value));
            }
        }

        /// <summary>
        /// Adds the given handler to proc.Exited; together with ProcessExitedUnsubscriber, which
        /// removes a handler, it gives the add and remove operations for an event over Exited.
        /// </summary>
        internal class ProcessExitedSubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Process proc;

            internal ProcessExitedSubscriber(Process proc)
            {
                this.proc = proc;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                proc.Exited += eventDelegate;
                return null;
            }
        }

        internal class ProcessExitedUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Process proc;

            internal ProcessExitedUnsubscriber(Process proc)
            {
                this.proc = proc;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                proc.Exited -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried F# callback and exposes Invoke with the EventHandler signature, so an F#
        /// function can be attached where a .NET delegate is needed.
        /// </summary>
        internal sealed class EventHandlerAdapter
        {
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, EventArgs e)
            {
                // InvokeFast passes sender and e in one call when callback is a two-argument
                // closure, and otherwise applies them one after the other.
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a new EventHandler around a fresh EventHandlerAdapter for each callback; since
        /// each call yields a different delegate, removing a handler later needs the very delegate
        /// object that was added.
        /// </summary>
        internal class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal EventHandlerFactory() { }

            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                return new EventHandler(new EventHandlerAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Stops the shared Stopwatch when called, freezing its elapsed time at that moment; the
        /// event arguments are ignored.
        /// </summary>
        internal class StopwatchStopper : FSharpFunc<EventArgs, Unit>
        {
            public Stopwatch stopwatch;

            internal StopwatchStopper(Stopwatch stopwatch)
            {
                this.stopwatch = stopwatch;
            }

            public override Unit Invoke(EventArgs args)
            {
                stopwatch.Stop();
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to proc.OutputDataReceived; the handler only fires once
        /// BeginOutputReadLine has started asynchronous reading of standard output.
        /// </summary>
        internal class OutputDataSubscriber : FSharpFunc<DataReceivedEventHandler, Unit>
        {
            public Process proc;

            internal OutputDataSubscriber(Process proc)
            {
                this.proc = proc;
            }

            public override Unit Invoke(DataReceivedEventHandler eventDelegate)
            {
                proc.OutputDataReceived += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from proc.OutputDataReceived; removal matches by delegate identity, so
        /// it must be the same delegate that was added.
        /// </summary>
        internal class OutputDataUnsubscriber : FSharpFunc<DataReceivedEventHandler, Unit>
        {
            public Process proc;

            internal OutputDataUnsubscriber(Process proc)
            {
                this.proc = proc;
            }

            public override Unit Invoke(DataReceivedEventHandler eventDelegate)
            {
                proc.OutputDataReceived -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback to DataReceivedEventHandler in the same way
        /// EventHandlerAdapter does for EventHandler; each event carries one line of output.
        /// </summary>
        internal sealed class DataReceivedAdapter
        {
            public FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>> callback;

            public DataReceivedAdapter(FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, DataReceivedEventArgs e)
            {
                FSharpFunc<object, DataReceivedEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a fresh DataReceivedEventHandler around a new DataReceivedAdapter for each
        /// callback.
        /// </summary>
        internal class DataReceivedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>>, DataReceivedEventHandler>
        {
            internal DataReceivedHandlerFactory() { }

            public override DataReceivedEventHandler Invoke(FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>> callback)
            {
                return new DataReceivedEventHandler(new DataReceivedAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Collects output lines into an FSharpRef shared with whoever created it, so that holder
        /// can read the text gathered so far.
        /// </summary>
        internal class OutputAppender : FSharpFunc<DataReceivedEventArgs, Unit>
        {
            public FSharpRef<string> @out;

            internal OutputAppender(FSharpRef<string> @out)
            {
                this.@out = @out;
            }

            public override Unit Invoke(DataReceivedEventArgs drea)
            {
                // Each line is added after a newline, so starting from contents x, the lines a and
                // b give x, newline, a, newline, b. When the stream ends the event arrives with
                // Data null, which concatenates as nothing and leaves one more trailing newline.
                @out.contents = @out.contents + "\n" + drea.Data;
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to proc.ErrorDataReceived; it fires only once BeginErrorReadLine
        /// has started reading standard error.
        /// </summary>
        internal class ErrorDataSubscriber : FSharpFunc<DataReceivedEventHandler, Unit>
        {
            public Process proc;

            internal ErrorDataSubscriber(Process proc)
            {
                this.proc = proc;
            }

            public override Unit Invoke(DataReceivedEventHandler eventDelegate)
            {
                proc.ErrorDataReceived += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from proc.ErrorDataReceived, matched by delegate identity.
        /// </summary>
        internal class ErrorDataUnsubscriber : FSharpFunc<DataReceivedEventHandler, Unit>
        {
            public Process proc;

            internal ErrorDataUnsubscriber(Process proc)
            {
                this.proc = proc;
            }

            public override Unit Invoke(DataReceivedEventHandler eventDelegate)
            {
                proc.ErrorDataReceived -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback to DataReceivedEventHandler exactly as DataReceivedAdapter
        /// does.
        /// </summary>
        internal sealed class DataReceivedCallbackAdapter
        {
            public FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>> callback;

            public DataReceivedCallbackAdapter(FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, DataReceivedEventArgs e)
            {
                FSharpFunc<object, DataReceivedEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Builds a fresh DataReceivedEventHandler around a new DataReceivedCallbackAdapter for
        /// each callback.
        /// </summary>
        internal class DataReceivedCallbackFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>>, DataReceivedEventHandler>
        {
            internal DataReceivedCallbackFactory() { }

            public override DataReceivedEventHandler Invoke(FSharpFunc<object, FSharpFunc<DataReceivedEventArgs, Unit>> callback)
            {
                return new DataReceivedEventHandler(new DataReceivedCallbackAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Collects standard error lines into a shared FSharpRef by the same rule as
        /// OutputAppender, including the extra trailing newline at end of stream.
        /// </summary>
        internal class ErrorAppender : FSharpFunc<DataReceivedEventArgs, Unit>
        {
            public FSharpRef<string> err;

            internal ErrorAppender(FSharpRef<string> err)
            {
                this.err = err;
            }

            public override Unit Invoke(DataReceivedEventArgs drea)
            {
                err.contents = err.contents + "\n" + drea.Data;
                return null;
            }
        }

        /// <summary>
        /// Forwards a string to the one-string function it wraps.
        /// </summary>
        internal class StringCallbackInvoker : FSharpFunc<string, Unit>
        {
            public FSharpFunc<string, Unit> Inner;

            internal StringCallbackInvoker(FSharpFunc<string, Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Curries a two-string function like CurriedStringActionFactory; ProcessRunAsync uses it
        /// to apply the print function to the file name and the arguments.
        /// </summary>
        internal class StringCallbackCurrier : FSharpFunc<string, FSharpFunc<string, Unit>>
        {
            public FSharpFunc<string, FSharpFunc<string, Unit>> Inner;

            internal StringCallbackCurrier(FSharpFunc<string, FSharpFunc<string, Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, Unit> Invoke(string value)
            {
                return new StringCallbackInvoker(Inner.Invoke(value));
            }
        }

        /// <summary>
        /// The body of the doSorting workflow: prints the command, runs the process to completion
        /// and parses its output. All work happens synchronously inside Invoke, and the process is
        /// disposed when Invoke returns.
        /// </summary>
        internal class ProcessRunAsync : FSharpFunc<Unit, FSharpAsync<Tuple<string, string, string, string, string, string, string>>>
        {
            /// <summary>
            /// The start settings built by doSorting, with both streams redirected and
            /// UseShellExecute off.
            /// </summary>
            public ProcessStartInfo spec;

            internal ProcessRunAsync(ProcessStartInfo spec)
            {
                this.spec = spec;
            }

            public override FSharpAsync<Tuple<string, string, string, string, string, string, string>> Invoke(Unit unit)
            {
                // The format's type makes print take two strings, the file name and then the
                // arguments, and write them with a newline to Console.Out.
                var format = new PrintfFormat<FSharpFunc<string, FSharpFunc<string, Unit>>, TextWriter, Unit, Unit, Tuple<string, string>>("Running %s %s");
                var print = PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<string, FSharpFunc<string, Unit>>>(Console.Out, format);
                // Printing comes before starting the process, so the command shows up on the
                // console even when Process.Start throws.
                FSharpFunc<string, string>.InvokeFast<Unit>(new StringCallbackCurrier(print), spec.FileName, spec.Arguments);
                using var proc = Process.Start(spec);
                // Standard output is read to the end before WaitForExit, and standard error is
                // drained meanwhile. Waiting first, or leaving either unread, could deadlock once
                // the child fills a pipe buffer. The whole output is parsed as one string.
                proc.BeginErrorReadLine();
                // Blocks until the child closes its standard output, which normally happens when
                // it exits.
                var line = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                // Return only wraps the already parsed tuple; an exception from parseSort
                // propagates to the catch in doSorting.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(parseSort(line));
            }
        }

        /// <summary>
        /// A value that is either an int (IntV) or a string (StrV), with equality, hashing and
        /// ordering based on the case and then the payload. Code outside this assembly can create
        /// instances only through NewIntV and NewStrV, because the constructors are internal.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CustomComparisonAttribute]
        [Microsoft.FSharp.Core.StructuralEqualityAttribute]
        [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public abstract class IntOrString : IEquatable<IntOrString>, System.Collections.IStructuralEquatable, IComparable {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal IntOrString() { }
            
            [Serializable]
            [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Runner.Program.IntOrString.IntVDebugProxy))]
            [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
            public class IntV : Runner.Program.IntOrString {
                /// <summary>
                /// The int payload, read through Item; readonly, so an IntV never changes after
                /// construction.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int item;

                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal IntV(int item) {
                    this.item = item;
                }
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public int Item {
                    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    get {
                        return this.item;
                    }
                }
            }
            
            [Serializable]
            [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(Runner.Program.IntOrString.StrVDebugProxy))]
            [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
            public class StrV : Runner.Program.IntOrString {
                /// <summary>
                /// The string payload, read through Item; it may be null when NewStrV receives
                /// null.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly string item;

                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal StrV(string item) {
                    this.item = item;
                }
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public string Item {
                    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    get {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Shows an IntV's payload under Item when the debugger displays it.
            /// </summary>
            internal class IntVDebugProxy {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Runner.Program.IntOrString.IntV _obj;

                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public IntVDebugProxy(Runner.Program.IntOrString.IntV obj) {
                    _obj = obj;
                }
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public int Item {
                    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    get {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Shows a StrV's payload under Item when the debugger displays it.
            /// </summary>
            internal class StrVDebugProxy {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Runner.Program.IntOrString.StrV _obj;

                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public StrVDebugProxy(Runner.Program.IntOrString.StrV obj) {
                    _obj = obj;
                }
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public string Item {
                    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    get {
                        return _obj.item;
                    }
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            public static Runner.Program.IntOrString NewIntV(int item) {
                return new Runner.Program.IntOrString.IntV(item);
            }
            
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            public static Runner.Program.IntOrString NewStrV(string item) {
                return new Runner.Program.IntOrString.StrV(item);
            }
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIntV {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    return this is Runner.Program.IntOrString.IntV;
                }
            }
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStrV {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    return this is Runner.Program.IntOrString.StrV;
                }
            }
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Tag {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get {
                    // Tag is 0 for IntV and 1 for StrV; Equals compares tags first, so the two
                    // cases are never equal, even IntV 5 and StrV "5".
                    if (this is Runner.Program.IntOrString.StrV) {
                        return 1;
                    }
                    else {
                        return 0;
                    }
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal object __DebugDisplay() {
                // The debugger's display text comes from the structured %+0.8A format applied to
                // this value.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Runner.Program.IntOrString, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Runner.Program.IntOrString, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String>("%+0.8A")).Invoke(this);
            }
            
            /// <summary>
            /// Seeds num with the tag, 0 or 1, then adds the payload hash, a fixed constant and
            /// shifted copies of the seed. For IntV 7 the shifts of 0 add nothing, so the hash is
            /// the constant plus 7; a null string payload counts as 0.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp) {
                if ((object)this != null) {
                    int num = 0;
                    if (this is Runner.Program.IntOrString.IntV) {
                        var intCase = ((Runner.Program.IntOrString.IntV)this);
                        num = 0;
                        num = -1640531527 + (intCase.item + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    else {
                        var strCase = ((Runner.Program.IntOrString.StrV)this);
                        num = 1;
                        num = -1640531527 + (((strCase.item != null) ? strCase.item.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                }
                else {
                    return 0;
                }
            }
            
            /// <summary>
            /// Delegates to the comparer overload with the F# generic equality comparer, so both
            /// hash methods return the same number.
            /// </summary>
            public sealed override int GetHashCode() {
                return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            
            /// <summary>
            /// Accepts any object: a null, a non-IntOrString value or a different case gives false,
            /// and StrV payloads compare with ordinal String.Equals.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
                if ((object)this != null) {
                    var that = obj as Runner.Program.IntOrString;
                    if (that != null) {
                        if ((this.Tag == that.Tag)) {
                            if (this is Runner.Program.IntOrString.IntV) {
                                var self = ((Runner.Program.IntOrString.IntV)this);
                                var other = ((Runner.Program.IntOrString.IntV)that);
                                return (self.item == other.item);
                            }
                            else {
                                var self = ((Runner.Program.IntOrString.StrV)this);
                                var other = ((Runner.Program.IntOrString.StrV)that);
                                return System.String.Equals(self.item, other.item);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return (obj == null);
                }
            }
            
            /// <summary>
            /// Mixed cases order by case: every IntV comes before every StrV. Within one case,
            /// strings compare by ordinal and ints by numeric value.
            /// </summary>
            int System.IComparable.CompareTo(object o) {
                // UnboxGeneric throws InvalidCastException when o is an object of another type.
                var other = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Runner.Program.IntOrString>(o);
                if (this is Runner.Program.IntOrString.StrV) {
                    var self = ((Runner.Program.IntOrString.StrV)this);
                    if (other is Runner.Program.IntOrString.StrV) {
                        var otherStr = ((Runner.Program.IntOrString.StrV)other);
                        return System.String.CompareOrdinal(self.item, otherStr.item);
                    }
                    else {
                        return 1;
                    }
                }
                else {
                    var self = ((Runner.Program.IntOrString.IntV)this);
                    if (other is Runner.Program.IntOrString.IntV) {
                        var otherInt = ((Runner.Program.IntOrString.IntV)other);
                        return self.item.CompareTo(otherInt.item);
                    }
                    else {
                        // For example, comparing IntV 5 with StrV "5" returns -1.
                        return -1;
                    }
                }
            }
            
            /// <summary>
            /// Equal values have the same tag and payload, which also gives them the same hash from
            /// GetHashCode.
            /// </summary>
            public bool Equals(Runner.Program.IntOrString obj) {
                if ((object)this != null) {
                    if (obj != null) {
                        if ((this.Tag == obj.Tag)) {
                            if (this is Runner.Program.IntOrString.IntV) {
                                var self = ((Runner.Program.IntOrString.IntV)this);
                                var other = ((Runner.Program.IntOrString.IntV)obj);
                                return (self.item == other.item);
                            }
                            else {
                                var self = ((Runner.Program.IntOrString.StrV)this);
                                var other = ((Runner.Program.IntOrString.StrV)obj);
                                return System.String.Equals(self.item, other.item);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return (obj == null);
                }
            }
            
            /// <summary>
            /// Casts and forwards to the typed Equals, so both overloads agree; anything that is
            /// not an IntOrString is unequal.
            /// </summary>
            public sealed override bool Equals(object obj) {
                var that = obj as Runner.Program.IntOrString;
                if (that != null) {
                    return Equals(that);
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Selects the tool's name, for example for header columns.
        /// </summary>
        internal class ToolNameSelector : FSharpFunc<Tool, string>
        {
            internal ToolNameSelector() { }

            public override string Invoke(Tool t)
            {
                return t.name;
            }
        }

        /// <summary>
        /// Wraps projection as an F# function so it can be passed where an F# function from a
        /// string to a list is expected; ProjectionParserAlt does the same.
        /// </summary>
        internal class ProjectionParser : FSharpFunc<string, FSharpList<IntOrString>>
        {
            internal ProjectionParser() { }

            public override FSharpList<IntOrString> Invoke(string s)
            {
                return projection(s);
            }
        }

        /// <summary>
        /// Binds one benchmark file and, when applied to a tool, runs doBMark with Instance.Yes for
        /// that tool and file; mapping it over a list of tools gives one Result per tool, in the
        /// tools' order.
        /// </summary>
        internal class YesBenchmarkRunner : FSharpFunc<Tool, Result>
        {
            public string file;

            internal YesBenchmarkRunner(string file)
            {
                this.file = file;
            }

            public override Result Invoke(Tool t)
            {
                return doBMark(Instance.Yes, t, file);
            }
        }

        internal class ProjectionParserAlt : FSharpFunc<string, FSharpList<IntOrString>>
        {
            internal ProjectionParserAlt() { }

            public override FSharpList<IntOrString> Invoke(string s)
            {
                return projection(s);
            }
        }

        /// <summary>
        /// Binds one benchmark file and runs doBMark with Instance.No for whichever tool it is
        /// applied to, mirroring YesBenchmarkRunner.
        /// </summary>
        internal class NoBenchmarkRunner : FSharpFunc<Tool, Result>
        {
            public string file;

            internal NoBenchmarkRunner(string file)
            {
                this.file = file;
            }

            public override Result Invoke(Tool t)
            {
                return doBMark(Instance.No, t, file);
            }
        }
    }
}
