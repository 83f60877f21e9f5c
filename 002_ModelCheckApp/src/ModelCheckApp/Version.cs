/*
 * Exposes the program's version text and a curried function of four strings, both read from
 * Cli.CommandLineSettings. StringFuncCurry4, StringFuncCurry3, StringFuncCurry2 and
 * InnerStringFunc form a chain of adapters. Each takes one string, applies the function it wraps,
 * and wraps the partial result in the next adapter down. Applying StringFuncCurry4 to a, b, c and
 * d in turn therefore gives the same string as Composer applied to those four values.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using HORSSyntax;
using System;
namespace ModelCheckApp
{
    public static class Version
    {
        public static string @string
        {
        [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.VersionText;
            }
        }
        /// <summary>
        /// The getter reads the settings on every access. StringFuncCurry4 fetches it at its first
        /// application, not when the adapter is constructed.
        /// </summary>
        internal static FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Composer
        {
        [CompilationMapping(SourceConstructFlags.Value)]
            get
            {
                return Cli.CommandLineSettings.VersionTemplate;
            }
        }
        /// <summary>
        /// This is the last link in the chain: it forwards the fourth string to the wrapped
        /// function and returns the finished string.
        /// </summary>
        [Serializable]
        internal class InnerStringFunc : FSharpFunc<string, string>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            internal InnerStringFunc(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }
        [Serializable]
        internal class StringFuncCurry2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;
            internal StringFuncCurry2(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> next = Inner.Invoke(value);
                return new Version.InnerStringFunc(next);
            }
        }
        [Serializable]
        internal class StringFuncCurry3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;
            internal StringFuncCurry3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string value)
            {
                FSharpFunc<string, FSharpFunc<string, string>> next = Inner.Invoke(value);
                return new Version.StringFuncCurry2(next);
            }
        }
        [Serializable]
        internal class StringFuncCurry4 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            internal StringFuncCurry4()
            {
            }
            /// <summary>
            /// Each step calls the wrapped function with one string at once, so the underlying
            /// composer receives its arguments one at a time, as they arrive.
            /// </summary>
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string value)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> next =
                    Version.Composer.Invoke(value);
                return new Version.StringFuncCurry3(next);
            }
        }
    }
}
