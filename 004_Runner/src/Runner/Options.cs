/*
 * Turns command-line option values into the runner's shared settings. Startup.Options lists the
 * options and registers each one through OptionRegistrar with a single Mono.Options parser. The
 * setter classes here are the callbacks; each writes the .contents of a ref cell that
 * Startup.Options owns and the properties below expose. toolOfString and formatOfString map names
 * to values and end the process with exit code 1 on an unknown name. Format holds the cell
 * separator, row separator and file extension used for output.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Mono.Options;

namespace Runner
{
    public static class Options
    {
        /// <summary>
        /// The input is lowered before matching, so "TravMC" and "travmc" both give Tools.travmc.
        /// Any other name prints an error and ends the process; Exit never returns, and its type
        /// argument only lets the call stand as the return value.
        /// </summary>
        public static Tool toolOfString(string s)
        {
            string name = s.ToLower();
            if (string.Equals(name, "travmc"))
            {
                return Tools.travmc;
            }
            if (string.Equals(name, "travmc_notrivial"))
            {
                return Tools.travmc_notrivial;
            }
            if (string.Equals(name, "travmc_dev"))
            {
                return Tools.travmc_dev;
            }
            if (string.Equals(name, "trecsapt"))
            {
                return Tools.trecsapt;
            }
            Console.Error.WriteLine("Error: never heard of a tool {0}!", s);
            return Operators.Exit<Tool>(1);
        }

        /// <summary>
        /// Accepts "tex" or "csv" in any case. The tex format puts " &amp; " between cells and ends
        /// each row with two backslashes and a newline, which is the LaTeX row break.
        /// </summary>
        public static Format formatOfString(string s)
        {
            string name = s.ToLower();
            if (string.Equals(name, "tex"))
            {
                return new Format(" & ", "\\\\\n", ".tex");
            }
            if (string.Equals(name, "csv"))
            {
                // Must stay identical to the default built in Startup.Options so that choosing csv
                // explicitly and omitting the option compare equal.
                return new Format(", ", "\n", ".csv");
            }
            Console.Error.WriteLine("Error: never heard of a format {0}!", s);
            return Operators.Exit<Format>(1);
        }

        /// <summary>
        /// These getters hand out the very ref cells held by Startup.Options, so a setter writing
        /// .contents through them changes the value every other reader sees.
        /// </summary>
        public static FSharpRef<FSharpList<Tool>> toolFilter
        {
            get { return Startup.Options.ToolFilter; }
        }

        public static FSharpRef<int> timeout
        {
            get { return Startup.Options.Timeout; }
        }

        public static FSharpRef<Format> format
        {
            get { return Startup.Options.OutputFormat; }
        }

        public static FSharpRef<bool> abbrv
        {
            get { return Startup.Options.Abbreviated; }
        }

        public static OptionSet Parser
        {
            get { return Startup.Options.OptionParser; }
        }

        [Serializable]
        public sealed class Format : IEquatable<Format>, IStructuralEquatable, IComparable<Format>, IComparable, IStructuralComparable
        {
            internal string columnSeparator;
            internal string rowSeparator;
            internal string extension;

            public string colsep
            {
                get { return columnSeparator; }
            }

            public string rowsep
            {
                get { return rowSeparator; }
            }

            public string extens
            {
                get { return extension; }
            }

            public Format(string colsep, string rowsep, string extens)
            {
                columnSeparator = colsep;
                rowSeparator = rowsep;
                extension = extens;
            }

            /// <summary>
            /// Orders by column separator, then row separator, then extension, comparing ordinal
            /// character codes. A null argument returns 1, so it sorts before this instance.
            /// </summary>
            public int CompareTo(Format obj)
            {
                if (obj == null)
                {
                    return 1;
                }
                int result = string.CompareOrdinal(columnSeparator, obj.columnSeparator);
                if (result != 0)
                {
                    return result;
                }
                result = string.CompareOrdinal(rowSeparator, obj.rowSeparator);
                if (result != 0)
                {
                    return result;
                }
                return string.CompareOrdinal(extension, obj.extension);
            }

            /// <summary>
            /// The cast throws InvalidCastException for an object that is not a Format, while null
            /// reaches the typed overload as null. The next overload ignores its IComparer.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Format)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((Format)obj);
            }

            /// <summary>
            /// Folds the fields in the order extension, row separator, column separator into a
            /// running value that starts at 0. Each step adds the field's hash and shifted copies
            /// of the running value to a fixed constant, and a null field counts as 0. The comparer
            /// is not used, so the hash depends only on the three strings that Equals compares.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                foreach (string field in new[] { extension, rowSeparator, columnSeparator })
                {
                    int fieldHash = field != null ? field.GetHashCode() : 0;
                    hash = -1640531527 + (fieldHash + ((hash << 6) + (hash >> 2)));
                }
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return Equals(obj as Format);
            }

            public bool Equals(Format obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return string.Equals(columnSeparator, obj.columnSeparator)
                    && string.Equals(rowSeparator, obj.rowSeparator)
                    && string.Equals(extension, obj.extension);
            }

            public override bool Equals(object obj)
            {
                Format other = obj as Format;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        /// <summary>
        /// Adapts an F# string-to-unit function to a method that can back an Action&lt;string&gt;
        /// for Mono.Options.
        /// </summary>
        [Serializable]
        internal sealed class OptionCallback
        {
            public FSharpFunc<string, Unit> callback;

            public OptionCallback(FSharpFunc<string, Unit> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(string obj)
            {
                callback.Invoke(obj);
            }
        }

        /// <summary>
        /// Adds one (prototype, description, callback) entry to the shared parser. A prototype
        /// ending in = makes Mono.Options require a value for that option. The F# callback is
        /// wrapped so the parser can call it as an Action&lt;string&gt;, and null is how F#
        /// represents unit.
        /// </summary>
        [Serializable]
        internal class OptionRegistrar : FSharpFunc<Tuple<string, string, FSharpFunc<string, Unit>>, Unit>
        {
            internal OptionRegistrar()
            {
            }

            public override Unit Invoke(Tuple<string, string, FSharpFunc<string, Unit>> option)
            {
                Parser.Add(option.Item1, option.Item2, new Action<string>(new OptionCallback(option.Item3).Invoke));
                return null;
            }
        }

        [Serializable]
        internal class ToolFilterSetter : FSharpFunc<string, Unit>
        {
            internal ToolFilterSetter()
            {
            }

            /// <summary>
            /// Replaces the whole filter with the named tools in the order given, so
            /// "TravMC,trecsapt" gives [travmc; trecsapt]. Names are not trimmed. Because each
            /// piece goes through toolOfString, "travmc, trecsapt" or a trailing comma ends the
            /// process.
            /// </summary>
            public override Unit Invoke(string ts)
            {
                // The token "regression" stands for the released and the development build.
                if (string.Equals(ts.ToLower(), "regression"))
                {
                    ts = "travmc,travmc_dev";
                }
                string[] names = ts.Split(new char[] { ',' });
                Tool[] tools = new Tool[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    tools[i] = toolOfString(names[i]);
                }
                toolFilter.contents = ListModule.OfArray(tools);
                return null;
            }
        }

        [Serializable]
        internal class TimeoutSetter : FSharpFunc<string, Unit>
        {
            internal TimeoutSetter()
            {
            }

            /// <summary>
            /// Stores the value as milliseconds. int.Parse throws on text that is not an integer,
            /// and zero or negative values are stored as given.
            /// </summary>
            public override Unit Invoke(string t)
            {
                timeout.contents = int.Parse(t);
                return null;
            }
        }

        [Serializable]
        internal class FormatSetter : FSharpFunc<string, Unit>
        {
            internal FormatSetter()
            {
            }

            public override Unit Invoke(string s)
            {
                format.contents = formatOfString(s);
                return null;
            }
        }

        [Serializable]
        internal class AbbreviateSetter : FSharpFunc<string, Unit>
        {
            internal AbbreviateSetter()
            {
            }

            /// <summary>
            /// The abbrv prototype has no =, so the option is a flag. The value passed in is
            /// ignored, and the setting can only be turned on.
            /// </summary>
            public override Unit Invoke(string value)
            {
                abbrv.contents = true;
                return null;
            }
        }

        [Serializable]
        internal class HelpPrinter : FSharpFunc<string, Unit>
        {
            internal HelpPrinter()
            {
            }

            /// <summary>
            /// Writes every registered option and its description to standard output, then ends the
            /// process with code 0, so nothing after option parsing runs.
            /// </summary>
            public override Unit Invoke(string value)
            {
                Parser.WriteOptionDescriptions(Console.Out);
                return Operators.Exit<Unit>(0);
            }
        }
    }
}
