/*
 * Keeps shared logging settings in mutable F# reference cells: the output writer, starting as
 * Console.Out, and the minimum level, starting at Error.
 */
namespace App.ModelChecking
{
    using Microsoft.FSharp.Core;
    using System;
    using System.Diagnostics;
    using System.IO;

    internal static class LogState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpRef<TextWriter> Writer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpRef<Log.Level> MinimumLevel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int init;

        static LogState()
        {
            Writer = new FSharpRef<TextWriter>(Console.Out);
            MinimumLevel = new FSharpRef<Log.Level>(Log.Level.Error);
        }
    }
}
