/*
 * Defines the values the benchmark runner passes around: a tool description, the expected answer
 * of a benchmark, the verdict read from a tool's output, and the outcome of one timed run.
 * Instance and Decision are tag-based cases whose values are fixed static singletons. Result is a
 * small class hierarchy in which Accepted, Rejected and Unknown carry the elapsed seconds, while
 * TimedOut has no payload. Result.show turns an outcome into the text of a report cell, which the
 * tests compare against the runner's CSV columns.
 */
using System;
using Microsoft.FSharp.Core;

namespace Runner
{
    /// <summary>
    /// A benchmark tool: its display name, the program to start and its argument string for an
    /// instance and a benchmark argument, the reader of its (output, error) text, and the input
    /// extension it reads. The last flag is set only for TRecS-APT; nothing reads it.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Tool
    {
        /// <summary>
        /// Stores each argument unchanged, with no checks. exe picks the program per Instance, and
        /// args is curried: it takes the Instance first, then the benchmark argument string.
        /// </summary>
        public Tool(string name, FSharpFunc<Instance, string> exe, FSharpFunc<Instance, FSharpFunc<string, string>> args, FSharpFunc<Tuple<string, string>, Decision> parseResult, string ext, bool flag)
        {
            this.name = name;
            this.exe = exe;
            this.args = args;
            this.parseResult = parseResult;
            this.ext = ext;
            this.flag = flag;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string name { get; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpFunc<Instance, string> exe { get; }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpFunc<Instance, FSharpFunc<string, string>> args { get; }

        /// <summary>
        /// Takes the (standard output, standard error) pair of a finished run; for example, the
        /// tests expect TRecS-APT's ("unsafe", "") to give DRejected.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpFunc<Tuple<string, string>, Decision> parseResult { get; }

        /// <summary>
        /// The file extension of the input this tool reads.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public string ext { get; }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public bool flag { get; }
    }

    /// <summary>
    /// The expected answer of a benchmark: Yes (the property holds) or No.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Instance
    {
        /// <summary>
        /// The only two instances the property getters hand out, so Yes always returns the same
        /// object.
        /// </summary>
        internal static readonly Instance _unique_Yes = new Instance(0);
        internal static readonly Instance _unique_No = new Instance(1);
        /// <summary>
        /// 0 means Yes and 1 means No; IsYes, IsNo and Tag all read this field.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Internal, so code outside the assembly cannot create a third tag.
        /// </summary>
        internal Instance(int tag)
        {
            _tag = tag;
        }

        public int Tag => _tag;

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Instance Yes => _unique_Yes;

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Instance No => _unique_No;

        public bool IsYes => _tag == 0;

        public bool IsNo => _tag == 1;
    }

    /// <summary>
    /// What a tool's output says, and the fold of several of them (Program.agreement).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Decision
    {
        /// <summary>
        /// Tags 0 to 3 follow the declaration order of the case properties below, and each case is
        /// one shared instance.
        /// </summary>
        internal static readonly Decision _unique_DUnknown = new Decision(0);
        internal static readonly Decision _unique_DAccepted = new Decision(1);
        internal static readonly Decision _unique_DRejected = new Decision(2);
        internal static readonly Decision _unique_DDisagree = new Decision(3);
        /// <summary>
        /// IsDUnknown through IsDDisagree each compare this field with their own tag, so exactly
        /// one of them is true.
        /// </summary>
        internal readonly int _tag;

        internal Decision(int tag)
        {
            _tag = tag;
        }

        public int Tag => _tag;

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Decision DUnknown => _unique_DUnknown;

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Decision DAccepted => _unique_DAccepted;

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Decision DRejected => _unique_DRejected;

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static Decision DDisagree => _unique_DDisagree;

        public bool IsDUnknown => _tag == 0;

        public bool IsDAccepted => _tag == 1;

        public bool IsDRejected => _tag == 2;

        public bool IsDDisagree => _tag == 3;
    }

    /// <summary>
    /// One tool's run on one benchmark: Accepted, Rejected or Unknown with the seconds it took,
    /// or TimedOut when it was stopped at the time-out.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Result
    {
        /// <summary>
        /// A single shared TimedOut value. The timed cases are new objects on every New… call,
        /// because they carry a number.
        /// </summary>
        internal static readonly Result _unique_TimedOut = new _TimedOut();

        /// <summary>
        /// Internal, so the only subclasses are the nested ones here.
        /// </summary>
        internal Result()
        {
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Result NewAccepted(double item) => new Accepted(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Result NewRejected(double item) => new Rejected(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Result NewUnknown(double item) => new Unknown(item);

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static Result TimedOut => _unique_TimedOut;

        public bool IsAccepted => this is Accepted;

        public bool IsRejected => this is Rejected;

        public bool IsUnknown => this is Unknown;

        /// <summary>
        /// Tested by type rather than by reference, so any _TimedOut instance counts, not just the
        /// shared one.
        /// </summary>
        public bool IsTimedOut => this is _TimedOut;

        /// <summary>The report cell: "Yes (0.42s)", "No (0.42s)", "? (0.42s)" or "timeout".</summary>
        public string show
        {
            get
            {
                // This is checked first because _TimedOut is the only case not derived from Timed,
                // which makes the cast below valid for every other case.
                if (this is _TimedOut)
                    return "timeout";
                // Accepted maps to "Yes", Rejected to "No", and the remaining timed case, Unknown,
                // to "?".
                string verdict = this is Accepted ? "Yes" : this is Rejected ? "No" : "?";
                // InvariantCulture keeps the decimal point a '.' whatever the machine locale. The
                // 0.00 format rounds to two places, so 0.4167 seconds prints as "Yes (0.42s)".
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1:0.00}s)", verdict, ((Timed)this).item);
            }
        }

        /// <summary>
        /// The shared base of the three cases that carry a duration, which gives show one place to
        /// read the seconds from.
        /// </summary>
        [Serializable]
        public abstract class Timed : Result
        {
            /// <summary>
            /// The elapsed time in seconds, as used by show; it is set once in the constructor.
            /// </summary>
            internal readonly double item;

            internal Timed(double item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public double Item => item;
        }

        [Serializable]
        public sealed class Accepted : Timed
        {
            internal Accepted(double item) : base(item)
            {
            }
        }

        [Serializable]
        public sealed class Rejected : Timed
        {
            internal Rejected(double item) : base(item)
            {
            }
        }

        [Serializable]
        public sealed class Unknown : Timed
        {
            internal Unknown(double item) : base(item)
            {
            }
        }

        /// <summary>
        /// Internal, so callers outside the assembly only get this case through Result.TimedOut.
        /// </summary>
        [Serializable]
        internal sealed class _TimedOut : Result
        {
        }
    }
}
