using System;
using Microsoft.FSharp.Core;

namespace ModelCheckLib
{
    /// <summary>
    /// Checker option flags. Each property has only a getter and returns an FSharpRef cell from
    /// RuntimeState, so an option is changed by assigning the cell's Value.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Cfg
    {
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> verbose
        {
            get
            {
                // The boolean options map onto FirstFlag through SixteenthFlag in the order they
                // are declared here, and no two read the same field.
                return global::App.ModelChecking.RuntimeState.FirstFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> printGraph
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.SecondFlag;
            }
        }


        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> timing
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.ThirdFlag;
            }
        }


        /// <summary>
        /// The only integer option. It reads RuntimeState.Index and has no place in the flag
        /// numbering.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<int> maxrounds
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.Index;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> certificate
        {
            get
            {
                // Reads FourthFlag, not a fifth, because maxrounds declared just above takes no
                // flag number.
                return global::App.ModelChecking.RuntimeState.FourthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> checks
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.FifthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> trivialopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.SixthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> order1opt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.SeventhFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> canonicalopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.EighthFlag;
            }
        }


        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> nodeReifyOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.NinthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> reifyCacheOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.TenthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> pruneOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.EleventhFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> filterOpen
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.TwelfthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> badnessopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.ThirteenthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> leastopensopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.FourteenthFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> weakopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.FifteenthFlag;
            }
        }


        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> extGameOpt
        {
            get
            {
                // The last of the sixteen boolean options. The shown numbering ends at
                // SixteenthFlag.
                return global::App.ModelChecking.RuntimeState.SixteenthFlag;
            }
        }
    }
}
