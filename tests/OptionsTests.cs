using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class OptionsTests
{
    static string Example(string name)
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "examples")))
            dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "examples", name);
    }

    /// <summary>Runs the program from default settings and gives its output; the options it sets
    /// are put back after.</summary>
    static string Run(params string[] args)
    {
        ModelCheckApp.Options.runsemi.contents = true;
        ModelCheckApp.Options.rundual.contents = true;
        TextWriter stdout = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(args);
        }
        finally
        {
            Console.SetOut(stdout);
            ModelCheckLib.Cfg.certificate.contents = false;
            ModelCheckLib.Cfg.timing.contents = false;
            ModelCheckApp.Options.latex.contents = false;
        }
        return output.ToString().Replace("\r", "");
    }

    [Fact]
    public void CertificateIsTheTypeEnvironmentOfTheYes()
    {
        Assert.StartsWith("Result: Yes\nGamma =\nS:\n  q0\n\nF:\n", Run("-1", "--certificate", Example("yes.hrs")));
        // The dual's answer comes with no type environment.
        string leaf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hrs");
        File.WriteAllText(leaf, "{ S : o; c : o }\n{ S = c }\n{ q c -> }\n{ (q, 0) }\n");
        Assert.StartsWith("Result: Yes\nNo type environment:", Run("-2", "--certificate", leaf));
    }

    [Fact]
    public void TimingPrintsTheTimeOfTheCheck()
    {
        string file = Example("yes.hrs");
        Assert.Matches(@"^Result: Yes\nTime: \d+\.\d{3}s\n$", Run("-1", "--timing", file));
        Assert.Matches("^Result: Yes\n" + Regex.Escape(file) + @" & \d+\.\d{3} \\\\\n$", Run("-1", "--latex", file));
    }
}
