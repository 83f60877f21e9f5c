/*
 * Describes how the runner launches each model checker and reads its verdict. ToolDefinitions
 * builds each tool from three F# functions made here. A path provider gives the program to start,
 * a command builder gives the argument string from an input and an option string, and a result
 * parser turns the tool's output text into a Decision. Under Mono every path provider returns
 * "mono" and the command builder puts the tool's assembly path at the front of the arguments.
 * Elsewhere the path provider names the executable itself. The public properties hand out the Tool
 * values held by ToolDefinitions.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Support;

namespace Runner
{
    public static class Tools
    {
        /// <summary>
        /// Each Invoke reads this value, which ToolDefinitions works out once when that class is
        /// first used.
        /// </summary>
        internal static bool isRunningOnMono
        {
            get { return ToolDefinitions.IsMono; }
        }

        /// <summary>
        /// ToolDefinitions reads this back while computing IsMono, so MonoType must already hold
        /// Mono's runtime type, or null off Mono, at that step.
        /// </summary>
        internal static Type MonoRuntimeType
        {
            get { return ToolDefinitions.MonoType; }
        }

        public static Tool travmc
        {
            get { return ToolDefinitions.TravmcTool; }
        }

        /// <summary>
        /// The factories are generic so that ToolDefinitions can fix the input and context types.
        /// None of the functions they build looks at its input or at the context in Item2.
        /// </summary>
        internal static FSharpFunc<TInput, string> CreatePathProvider<TInput>()
        {
            return new ToolPathProvider<TInput>();
        }

        internal static FSharpFunc<TInput, FSharpFunc<string, string>> CreateCommandBuilder<TInput>()
        {
            return new ToolCommandBuilder<TInput>();
        }

        internal static FSharpFunc<Tuple<string, TContext>, Decision> CreateResultParser<TContext>()
        {
            return new ResultParser<TContext>();
        }

        public static Tool travmc_dev
        {
            get { return ToolDefinitions.TravmcDevTool; }
        }

        internal static FSharpFunc<TInput, string> CreateDevPathProvider<TInput>()
        {
            return new DevToolPathProvider<TInput>();
        }

        internal static FSharpFunc<TInput, FSharpFunc<string, string>> CreateDevCommandBuilder<TInput>()
        {
            return new DevToolCommandBuilder<TInput>();
        }

        internal static FSharpFunc<Tuple<string, TContext>, Decision> CreateDevResultParser<TContext>()
        {
            return new DevResultParser<TContext>();
        }

        public static Tool travmc_notrivial
        {
            get { return ToolDefinitions.TravmcNoTrivialTool; }
        }

        internal static FSharpFunc<TInput, string> CreateNoTrivialPathProvider<TInput>()
        {
            return new NoTrivialToolPathProvider<TInput>();
        }

        internal static FSharpFunc<TInput, FSharpFunc<string, string>> CreateNoTrivialCommandBuilder<TInput>()
        {
            return new NoTrivialToolCommandBuilder<TInput>();
        }

        internal static FSharpFunc<Tuple<string, TContext>, Decision> CreateNoTrivialResultParser<TContext>()
        {
            return new NoTrivialResultParser<TContext>();
        }

        public static Tool trecsapt
        {
            get { return ToolDefinitions.TRecSAptTool; }
        }

        internal static FSharpFunc<TInput, string> CreateTRecSPathProvider<TInput>()
        {
            return new TRecSPathProvider<TInput>();
        }

        internal static FSharpFunc<TInput, FSharpFunc<TOption, string>> CreateTRecSCommandBuilder<TInput, TOption>()
        {
            return new TRecSCommandBuilder<TInput, TOption>();
        }

        internal static FSharpFunc<Tuple<string, TContext>, Decision> CreateTRecSResultParser<TContext>()
        {
            return new TRecSResultParser<TContext>();
        }

        [Serializable]
        internal class ToolPathProvider<TInput> : FSharpFunc<TInput, string>
        {
            internal ToolPathProvider()
            {
            }

            public override string Invoke(TInput input)
            {
                if (isRunningOnMono)
                {
                    return "mono";
                }
                return "tools\\TravMC\\ModelCheckApp.exe";
            }
        }

        [Serializable]
        internal class ToolCommandBuilder<TInput> : OptimizedClosures.FSharpFunc<TInput, string, string>
        {
            internal ToolCommandBuilder()
            {
            }

            /// <summary>
            /// Off Mono the option string passes through unchanged, because the path provider
            /// already names the executable.
            /// </summary>
            public override string Invoke(TInput input, string opt)
            {
                if (isRunningOnMono)
                {
                    // opt begins with its own separating space.
                    return "tools/TravMC/ModelCheckApp.exe" + opt;
                }
                return opt;
            }
        }

        [Serializable]
        internal class ResultParser<TContext> : FSharpFunc<Tuple<string, TContext>, Decision>
        {
            internal ResultParser()
            {
            }

            /// <summary>
            /// Both patterns are searched case-insensitively, and Yes is checked first, so output
            /// containing both "Result: Yes" and "Result: No" gives DAccepted. Output with neither,
            /// including empty output, gives DUnknown.
            /// </summary>
            public override Decision Invoke(Tuple<string, TContext> result)
            {
                string output = result.Item1;
                bool accepted = Regex.Match(output, "Result: Yes", RegexOptions.IgnoreCase).Success;
                bool rejected = Regex.Match(output, "Result: No", RegexOptions.IgnoreCase).Success;
                if (accepted)
                {
                    return Decision.DAccepted;
                }
                if (rejected)
                {
                    return Decision.DRejected;
                }
                return Decision.DUnknown;
            }
        }

        [Serializable]
        internal class DevToolPathProvider<TInput> : FSharpFunc<TInput, string>
        {
            internal DevToolPathProvider()
            {
            }

            /// <summary>
            /// Follows the same launch scheme as ToolPathProvider but points at the ModelCheckApp
            /// release build path. Under Mono the command builder below repeats that path at the
            /// front of the arguments.
            /// </summary>
            public override string Invoke(TInput input)
            {
                if (isRunningOnMono)
                {
                    return "mono";
                }
                return "../ModelCheckApp/ModelCheckApp/bin/Release/ModelCheckApp.exe";
            }
        }

        [Serializable]
        internal class DevToolCommandBuilder<TInput> : OptimizedClosures.FSharpFunc<TInput, string, string>
        {
            internal DevToolCommandBuilder()
            {
            }

            public override string Invoke(TInput input, string opt)
            {
                if (isRunningOnMono)
                {
                    return "../ModelCheckApp/ModelCheckApp/bin/Release/ModelCheckApp.exe" + opt;
                }
                return opt;
            }
        }

        [Serializable]
        internal class DevResultParser<TContext> : FSharpFunc<Tuple<string, TContext>, Decision>
        {
            internal DevResultParser()
            {
            }

            /// <summary>
            /// Reaches its decision by the same rules as ResultParser.
            /// </summary>
            public override Decision Invoke(Tuple<string, TContext> result)
            {
                string output = result.Item1;
                bool accepted = Regex.Match(output, "Result: Yes", RegexOptions.IgnoreCase).Success;
                bool rejected = Regex.Match(output, "Result: No", RegexOptions.IgnoreCase).Success;
                if (accepted)
                {
                    return Decision.DAccepted;
                }
                if (rejected)
                {
                    return Decision.DRejected;
                }
                return Decision.DUnknown;
            }
        }

        [Serializable]
        internal class NoTrivialToolPathProvider<TInput> : FSharpFunc<TInput, string>
        {
            internal NoTrivialToolPathProvider()
            {
            }

            public override string Invoke(TInput input)
            {
                if (isRunningOnMono)
                {
                    return "mono";
                }
                return "tools\\TravMC\\ModelCheckApp.exe";
            }
        }

        [Serializable]
        internal class NoTrivialToolCommandBuilder<TInput> : OptimizedClosures.FSharpFunc<TInput, string, string>
        {
            internal NoTrivialToolCommandBuilder()
            {
            }

            /// <summary>
            /// Puts "--opts=order1,weak,trivial" and a space before the option string. Under Mono
            /// it also adds the assembly path and another space in front. For opt "file.hrs" the
            /// result is "--opts=order1,weak,trivial file.hrs" off Mono and
            /// "tools/TravMC/ModelCheckApp.exe --opts=order1,weak,trivial file.hrs" on Mono.
            /// </summary>
            public override string Invoke(TInput input, string opt)
            {
                string options = string.Format("--opts=order1,weak,trivial {0}", opt);
                if (isRunningOnMono)
                {
                    return "tools/TravMC/ModelCheckApp.exe " + options;
                }
                return options;
            }
        }

        [Serializable]
        internal class NoTrivialResultParser<TContext> : FSharpFunc<Tuple<string, TContext>, Decision>
        {
            internal NoTrivialResultParser()
            {
            }

            /// <summary>
            /// Reaches its decision by the same rules as ResultParser.
            /// </summary>
            public override Decision Invoke(Tuple<string, TContext> result)
            {
                string output = result.Item1;
                bool accepted = Regex.Match(output, "Result: Yes", RegexOptions.IgnoreCase).Success;
                bool rejected = Regex.Match(output, "Result: No", RegexOptions.IgnoreCase).Success;
                if (accepted)
                {
                    return Decision.DAccepted;
                }
                if (rejected)
                {
                    return Decision.DRejected;
                }
                return Decision.DUnknown;
            }
        }

        [Serializable]
        internal class TRecSPathProvider<TInput> : FSharpFunc<TInput, string>
        {
            internal TRecSPathProvider()
            {
            }

            public override string Invoke(TInput input)
            {
                if (isRunningOnMono)
                {
                    return "mono";
                }
                return "tools/TRecS-APT-v5_1c/TRecS-APT.exe";
            }
        }

        [Serializable]
        internal class TRecSCommandBuilder<TInput, TOption> : OptimizedClosures.FSharpFunc<TInput, TOption, string>
        {
            internal TRecSCommandBuilder()
            {
            }

            /// <summary>
            /// The TOption value is joined by string concatenation, so its ToString text follows
            /// "--opts=tresapt" with no space added. For opt " a.aptmc" the result off Mono is
            /// "--opts=tresapt a.aptmc".
            /// </summary>
            public override string Invoke(TInput input, TOption opt)
            {
                // As for the other tools, under Mono the path provider returns "mono" and the
                // assembly path leads the arguments.
                if (isRunningOnMono)
                {
                    return "tools/TRecS-APT-v5_1c/TRecS-APT.exe --opts=tresapt" + opt;
                }
                return "--opts=tresapt" + opt;
            }
        }

        [Serializable]
        internal class TRecSResultParser<TContext> : FSharpFunc<Tuple<string, TContext>, Decision>
        {
            internal TRecSResultParser()
            {
            }

            /// <summary>
            /// Both searches are case-sensitive. "unsafe" is tested before "safe" because any
            /// output containing "unsafe" also matches "safe". For "result: unsafe" both matches
            /// succeed and the answer is DRejected, "result: safe" gives DAccepted, and output with
            /// neither word gives DUnknown.
            /// </summary>
            public override Decision Invoke(Tuple<string, TContext> result)
            {
                string output = result.Item1;
                bool safe = Regex.Match(output, "safe").Success;
                if (Regex.Match(output, "unsafe").Success)
                {
                    return Decision.DRejected;
                }
                if (safe)
                {
                    return Decision.DAccepted;
                }
                return Decision.DUnknown;
            }
        }
    }
}
