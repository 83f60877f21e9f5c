using Microsoft.FSharp.Core;

/// <summary>
/// Log levels, least severe first. App.ModelChecking.LogState holds the minimum level (Error by default).
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Log
{
    public enum Level
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
