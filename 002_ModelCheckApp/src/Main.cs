using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ModelCheckApp;

public static partial class Program {
    /// <summary>
    /// The entry point: the options set their cells as they are parsed, and the one argument left
    /// over is the input file. With no argument at all the help text is printed.
    /// </summary>
    public static int Main(string[] argv) {
        FSharpList<string> files = ListModule.OfSeq(Options.Parser.Parse(argv.Length == 0 ? new[] { "--help" } : argv));
        if (files.IsEmpty) {
            return Cli.CommandLineSettings.ExitCode;
        }
        string file = files.Head;
        Tuple<ModelCheckLib.HORSC, ModelCheckLib.Automaton> input = ReadInput(file);
        if (input == null) {
            return 1;
        }
        if (Options.info.contents) {
            PrintInfo(file, input.Item1, input.Item2);
            return 0;
        }
        if (Options.valtree.contents > 0) {
            WriteValTree(input.Item1, Options.valtree.contents);
        }
        if (ModelCheckLib.Cfg.verbose.contents) {
            PrintVerbose(input.Item1, input.Item2);
        }
        BasicTypes.Result result = Check(input.Item1, input.Item2);
        Console.WriteLine(result.IsYes ? "Result: Yes" : result.IsNo ? "Result: No" : result.show);
        if (ModelCheckLib.Cfg.certificate.contents && result.IsYes) {
            PrintCertificate(input.Item1, input.Item2, result);
        }
        if (ModelCheckLib.Cfg.timing.contents || Options.latex.contents) {
            PrintTiming(file);
        }
        return Cli.CommandLineSettings.ExitCode;
    }
}
