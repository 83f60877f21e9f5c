/*
 * Holds the command-line option state and the handlers that Mono.Options calls when it meets each
 * option. The static properties hand out ref cells taken from Cli.CommandLineSettings, and Parser
 * is the OptionSet the handlers are registered in. AddOptionHandler takes a prototype, a
 * description and a handler and adds them to Parser through ActionAdapter. Each handler class then
 * writes into one of these cells or into cells owned by Debug and Cfg. The parser calls the
 * handlers in the order the options appear, so for the plain setters a later occurrence overwrites
 * an earlier one.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ModelCheckLib;
using Mono.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.IO;

namespace ModelCheckApp
{
    public static class Options
    {
        /// <summary>
        /// Each property returns the ref cell itself rather than its value, so handlers and readers
        /// share state by writing and reading .contents.
        /// </summary>
        public static FSharpRef<bool> verbose
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.DebugEnabled;
            }
        }
        public static FSharpRef<int> timeout
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.TimeoutMs;
            }
        }
        public static FSharpRef<int> valtree
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.ValTree;
            }
        }
        public static FSharpRef<bool> runsemi
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.RunSemi;
            }
        }
        public static FSharpRef<bool> rundual
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.RunDual;
            }
        }
        public static FSharpRef<bool> info
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.Info;
            }
        }
        public static FSharpRef<bool> latex
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.Latex;
            }
        }
        public static FSharpRef<int> maxrounds
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.RoundLimit;
            }
        }
        public static FSharpRef<FSharpOption<FSharpSet<string>>> verboseFilter
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.DebugFilter;
            }
        }
        /// <summary>
        /// This is the OptionSet that AddOptionHandler fills and that HelpPrinter lists.
        /// </summary>
        public static OptionSet Parser
        {
            [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.CommandOptions;
            }
        }
        /// <summary>
        /// Adapts an F# string function to the System.Action delegate that Mono.Options expects.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ActionAdapter
        {
            public FSharpFunc<string, Unit> Handler;
            public ActionAdapter(FSharpFunc<string, Unit> handler)
            {
                this.Handler = handler;
            }
            internal void Invoke(string obj)
            {
                Handler.Invoke(obj);
            }
        }
        /// <summary>
        /// This is the registration entry point. The handler is wrapped in ActionAdapter so that
        /// Mono.Options can call it as an Action&lt;string&gt; with the option's value.
        /// </summary>
        [Serializable]
        internal class AddOptionHandler : FSharpFunc<Tuple<string, string, FSharpFunc<string, Unit>>, Unit>
        {
            internal AddOptionHandler()
            {
            }
            public override Unit Invoke(Tuple<string, string, FSharpFunc<string, Unit>> args)
            {
                string prototype =                        args.Item1;
                string description =                        args.Item2;
                FSharpFunc<string, Unit> handler =                        args.Item3;
                // Each call builds a new adapter and delegate, so registering the same handler
                // twice gives two independent entries.
                Options.Parser.Add(prototype, description, new System.Action<string>(new Options.ActionAdapter(handler).Invoke));
                return null;
            }
        }
        /// <summary>
        /// Prints the version line and returns; unlike HelpPrinter it does not end the process.
        /// </summary>
        [Serializable]
        internal class PrintVersionHandler : FSharpFunc<string, Unit>
        {
            internal PrintVersionHandler()
            {
            }
            public override Unit Invoke(string value)
            {
                PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string> format = new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("%s");
                return PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<string, Unit>>(Console.Out, format).Invoke(Version.@string);
            }
        }

        [Serializable]
        internal class InfoSetter : FSharpFunc<string, Unit>
        {
            internal InfoSetter()
            {
            }
            public override Unit Invoke(string value)
            {
                Options.info.contents = true;
                return null;
            }
        }
        [Serializable]
        internal class DebugVerboseSetter : FSharpFunc<string, Unit>
        {
            internal DebugVerboseSetter()
            {
            }
            public override Unit Invoke(string value)
            {
                Debug.verbose.contents = true;
                return null;
            }
        }
        /// <summary>
        /// Splits on commas and stores the names as a set in Debug.categories, replacing any
        /// earlier set. Duplicates collapse and empty pieces are kept: "a,b,a" gives {a, b}, and
        /// "a," gives {"", a}.
        /// </summary>
        [Serializable]
        internal class CategoriesSetter : FSharpFunc<string, Unit>
        {
            internal CategoriesSetter()
            {
            }
            public override Unit Invoke(string v)
            {
                string[] names = v.Split(new char[] { ',' });
                Debug.categories.contents = FSharpOption<FSharpSet<string>>.Some(new FSharpSet<string>(names));
                return null;
            }
        }
        [Serializable]
        internal class PrintGraphSetter : FSharpFunc<string, Unit>
        {
            internal PrintGraphSetter()
            {
            }
            public override Unit Invoke(string value)
            {
                Cfg.printGraph.contents = true;
                return null;
            }
        }
        /// <summary>
        /// ParseInt32 throws on text that is not an integer. In that case the cell keeps its
        /// previous value, because the assignment is never reached.
        /// </summary>
        [Serializable]
        internal class TimeoutSetter : FSharpFunc<string, Unit>
        {
            internal TimeoutSetter()
            {
            }
            public override Unit Invoke(string v)
            {
                Options.timeout.contents = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(v);
                return null;
            }
        }
        /// <summary>
        /// This is not a plain setter. When runsemi is false it turns runsemi on; when runsemi is
        /// already on, it turns rundual off instead. Starting with both false, two runs leave
        /// runsemi true and rundual false.
        /// </summary>
        [Serializable]
        internal class RunSemiToggle : FSharpFunc<string, Unit>
        {
            internal RunSemiToggle()
            {
            }
            public override Unit Invoke(string value)
            {
                if (Options.runsemi.contents)
                {
                    Options.rundual.contents = false;
                    return null;
                }
                Options.runsemi.contents = true;
                return null;
            }
        }
        /// <summary>
        /// Works like RunSemiToggle with the two cells swapped: a repeat while rundual is on clears
        /// runsemi and leaves rundual set.
        /// </summary>
        [Serializable]
        internal class RunDualToggle : FSharpFunc<string, Unit>
        {
            internal RunDualToggle()
            {
            }
            public override Unit Invoke(string value)
            {
                if (Options.rundual.contents)
                {
                    Options.runsemi.contents = false;
                    return null;
                }
                Options.rundual.contents = true;
                return null;
            }
        }
        [Serializable]
        internal class CfgVerboseSetter : FSharpFunc<string, Unit>
        {
            internal CfgVerboseSetter()
            {
            }
            public override Unit Invoke(string value)
            {
                Cfg.verbose.contents = true;
                return null;
            }
        }
        /// <summary>
        /// Assigns rather than ORs: the flag becomes true when its name is in the allowed set and
        /// false otherwise, so any earlier value is overwritten either way.
        /// </summary>
        [Serializable]
        internal class FlagSetMembership : FSharpFunc<Tuple<string, FSharpRef<bool>>, Unit>
        {
            public FSharpSet<string> AllowedNames;
            internal FlagSetMembership(FSharpSet<string> allowedNames)
            {
                this.AllowedNames = allowedNames;
            }
            public override Unit Invoke(Tuple<string, FSharpRef<bool>> args)
            {
                string name =                        args.Item1;
                FSharpRef<bool> flag =                        args.Item2;
                flag.contents = SetModule.Contains<string>(name, AllowedNames);
                return null;
            }
        }
        /// <summary>
        /// Replaces all four optimisation flags at once from a comma list. Each of order1,
        /// reifycache, trivial and weak is set by an exact name match, and other names are ignored.
        /// Example: "weak,order1" makes order1opt and weakopt true and reifyCacheOpt and trivialopt
        /// false.
        /// </summary>
        [Serializable]
        internal class FlagListParser : FSharpFunc<string, Unit>
        {
            internal FlagListParser()
            {
            }
            public override Unit Invoke(string v)
            {
                string[] parts = v.Split(new char[] { ',' });
                FSharpSet<string> names = new FSharpSet<string>(parts);
                ListModule.Iterate<Tuple<string, FSharpRef<bool>>>(new Options.FlagSetMembership(names), ListModule.OfArray<Tuple<string, FSharpRef<bool>>>(new Tuple<string, FSharpRef<bool>>[] { new Tuple<string, FSharpRef<bool>>("order1", Cfg.order1opt), new Tuple<string, FSharpRef<bool>>("reifycache", Cfg.reifyCacheOpt), new Tuple<string, FSharpRef<bool>>("trivial", Cfg.trivialopt), new Tuple<string, FSharpRef<bool>>("weak", Cfg.weakopt) }));
                return null;
            }
        }
        [Serializable]
        internal class ValtreeSetter : FSharpFunc<string, Unit>
        {
            internal ValtreeSetter()
            {
            }
            public override Unit Invoke(string v)
            {
                Options.valtree.contents = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(v);
                return null;
            }
        }
        /// <summary>
        /// As with TimeoutSetter, a value that is not an integer throws before the cell changes.
        /// </summary>
        [Serializable]
        internal class MaxRoundsSetter : FSharpFunc<string, Unit>
        {
            internal MaxRoundsSetter()
            {
            }
            public override Unit Invoke(string v)
            {
                Cfg.maxrounds.contents = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(v);
                return null;
            }
        }
        [Serializable]
        internal class TimingSetter : FSharpFunc<string, Unit>
        {
            internal TimingSetter()
            {
            }
            public override Unit Invoke(string value)
            {
                Cfg.timing.contents = true;
                return null;
            }
        }
        [Serializable]
        internal class LatexSetter : FSharpFunc<string, Unit>
        {
            internal LatexSetter()
            {
            }
            /// <summary>
            /// The latex cell is apart from Cfg.timing; either one makes Main print the time.
            /// </summary>
            public override Unit Invoke(string value)
            {
                Options.latex.contents = true;
                return null;
            }
        }
        [Serializable]
        internal class CertificateSetter : FSharpFunc<string, Unit>
        {
            internal CertificateSetter()
            {
            }
            public override Unit Invoke(string value)
            {
                Cfg.certificate.contents = true;
                return null;
            }
        }
        /// <summary>
        /// Prints the version and every option description registered in Parser, then ends the
        /// process with exit code 0 through Operators.Exit, so no later option is handled. The Unit
        /// return exists only to satisfy the function type.
        /// </summary>
        [Serializable]
        internal class HelpPrinter : FSharpFunc<string, Unit>
        {
            internal HelpPrinter()
            {
            }
            public override Unit Invoke(string value)
            {
                PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string> format = new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("%s");
                PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<string, Unit>>(Console.Out, format).Invoke(Version.@string);
                Options.Parser.WriteOptionDescriptions(Console.Out);
                return Operators.Exit<Unit>(0);
            }
        }
    }
}
