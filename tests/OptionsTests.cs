/*
 * Checks the command-line options that add to the printed result: --certificate, --timing and
 * --latex. Each test runs the program through ProgramRun on an example file and matches the exact
 * output text.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Resolves the path of a bundled example file by name.
    /// </summary>
    static string Example(string name) => ProgramRun.Example(name);

    /// <summary>
    /// Keeps only the second item of ProgramRun.Run's result, which these tests treat as the
    /// printed text.
    /// </summary>
    static string Run(params string[] args) => ProgramRun.Run(args).Item2;

    [Fact]
    public void CertificateIsTheTypeEnvironmentOfTheYes()
    {
        // With -1 on yes.hrs, the output starts with the answer and then the type environment,
        // beginning with S typed by q0.
        Assert.StartsWith("Result: Yes\nGamma =\nS:\n  q0\n\nF:\n", Run("-1", "--certificate", Example("yes.hrs")));
        // The dual's answer comes with no type environment.
        string leaf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hrs");
        // A one-rule grammar S = c, whose transition for q on c has no successors, with q given
        // priority 0.
        File.WriteAllText(leaf, "{ S : o; c : o }\n{ S = c }\n{ q c -> }\n{ (q, 0) }\n");
        // Under -2 this still answers Yes, but the text that follows says there is no type
        // environment.
        Assert.StartsWith("Result: Yes\nNo type environment:", Run("-2", "--certificate", leaf));
    }

    [Fact]
    public void TimingPrintsTheTimeOfTheCheck()
    {
        string file = Example("yes.hrs");
        // The time is printed with exactly three decimals, and nothing else follows the line.
        Assert.Matches(@"^Result: Yes\nTime: \d+\.\d{3}s\n$", Run("-1", "--timing", file));
        // Regex.Escape lets path characters such as '.' match literally. In the verbatim pattern,
        // \\\\ matches the two backslashes that end a LaTeX table row.
        Assert.Matches("^Result: Yes\n" + Regex.Escape(file) + @" & \d+\.\d{3} \\\\\n$", Run("-1", "--latex", file));
    }
}
