using System;
using System.IO;

/// <summary>
/// Runs ModelCheckApp in the test process. The program keeps its options in process-wide cells,
/// so each run starts from the defaults of the cells that the tests set.
/// </summary>
static class ProgramRun
{
    public static string Example(string name)
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "examples")))
            dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "examples", name);
    }

    public static string Input(string text)
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hrs");
        File.WriteAllText(file, text);
        return file;
    }

    /// <summary>Gives the exit code, the standard output and the error output.</summary>
    public static Tuple<int, string, string> Run(params string[] args)
    {
        ModelCheckApp.Options.runsemi.contents = true;
        ModelCheckApp.Options.rundual.contents = true;
        ModelCheckApp.Options.timeout.contents = -1;
        ModelCheckApp.Options.info.contents = false;
        ModelCheckApp.Options.valtree.contents = 0;
        ModelCheckApp.Options.latex.contents = false;
        ModelCheckLib.Cfg.maxrounds.contents = -1;
        ModelCheckLib.Cfg.certificate.contents = false;
        ModelCheckLib.Cfg.timing.contents = false;
        TextWriter stdout = Console.Out, stderr = Console.Error;
        StringWriter output = new StringWriter(), errors = new StringWriter();
        Console.SetOut(output);
        Console.SetError(errors);
        try
        {
            return Tuple.Create(Program.Main(args), output.ToString().Replace("\r", ""), errors.ToString());
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
    }
}
