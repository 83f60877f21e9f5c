/*
 * Exposes the model checker's option switches as static properties of an F# module. Each property
 * returns a mutable FSharpRef cell held in RuntimeState, not a copy of its value. When a caller
 * sets a cell's contents, every later reader of the same RuntimeState field sees the new setting.
 * Options can therefore be both read and switched through Cfg without naming RuntimeState.
 */
using System;
using Microsoft.FSharp.Core;

namespace ModelCheckLib
{
    /// <summary>
    /// The Module mapping lets F# code refer to these as Cfg.verbose and so on, while C# code sees
    /// an ordinary static class.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Cfg
    {
        /// <summary>
        /// The Value mapping presents each property to F# as a module-level value. The getter runs
        /// on every access, but it only hands back whatever cell the field holds at that moment.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> verbose
        {
            get
            {
                // Each option reads the RuntimeState field of its own name.
                return global::App.ModelChecking.RuntimeState.Verbose;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> printGraph
        {
            get
            {
                // The cell itself is returned, so a caller that keeps it still sees later writes
                // made through Cfg or RuntimeState, as long as RuntimeState.PrintGraph is not
                // replaced with a different cell.
                return global::App.ModelChecking.RuntimeState.PrintGraph;
            }
        }


        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> timing
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.Timing;
            }
        }


        /// <summary>
        /// The only integer option.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<int> maxrounds
        {
            get
            {
                // No range check happens here. Any int stored in the cell, including zero or a
                // negative count, reaches the reader unchanged.
                return global::App.ModelChecking.RuntimeState.MaxRounds;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> certificate
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.Certificate;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> checks
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.Checks;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> trivialopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.TrivialOpt;
            }
        }

        /// <summary>
        /// No default or lazy creation is applied in any of these getters. A cell's starting
        /// contents are whatever RuntimeState put there.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> order1opt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.Order1Opt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> canonicalopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.CanonicalOpt;
            }
        }


        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> nodeReifyOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.NodeReifyOpt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> reifyCacheOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.ReifyCacheOpt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> pruneOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.PruneOpt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> filterOpen
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.FilterOpen;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> badnessopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.BadnessOpt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> leastopensopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.LeastOpensOpt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> weakopt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.WeakOpt;
            }
        }


        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<bool> extGameOpt
        {
            get
            {
                return global::App.ModelChecking.RuntimeState.ExtGameOpt;
            }
        }
    }
}
