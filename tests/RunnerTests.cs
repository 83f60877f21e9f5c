/*
 * End-to-end tests that run Runner.exe under mono from its own output folder on the examples
 * folder, then read the results file it writes. Rows checks the exit code and splits that file
 * into cells. Benchmarks counts the .hrs inputs, and Says reruns ModelCheckApp to confirm a
 * verdict. The remaining tests call Runner.Program and Tools functions directly, covering name
 * ordering, statistics parsing, verdict parsing and agreement.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Runner;
using Xunit;

public class RunnerTests
{
    // The Runner runs in its own output folder, where its build put the tools.
    static readonly string RunnerDir = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("004_Runner", "bin"));
    /// <summary>
    /// The examples folder, four levels above the test output folder.
    /// </summary>
    static readonly string Examples = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../examples"));

    /// <summary>
    /// Starts the program under mono in RunnerDir and returns its exit code and standard error
    /// text; standard output is read in full but dropped.
    /// </summary>
    static Tuple<int, string> Run(string program, string args)
    {
        var spec = new ProcessStartInfo("mono", program + " " + args);
        spec.WorkingDirectory = RunnerDir;
        spec.UseShellExecute = false;
        spec.RedirectStandardOutput = true;
        spec.RedirectStandardError = true;
        var proc = Process.Start(spec);
        // Standard output is read to the end before standard error.
        proc.StandardOutput.ReadToEnd();
        var err = proc.StandardError.ReadToEnd();
        proc.WaitForExit();
        return Tuple.Create(proc.ExitCode, err);
    }

    /// <summary>
    /// Runs Runner.exe on the quoted examples path and requires exit code 0. It then reads the
    /// named results file from RunnerDir and splits each line on the exact separator string, not on
    /// single characters.
    /// </summary>
    static string[][] Rows(string args, string file, string colsep)
    {
        var r = Run("Runner.exe", args + " \"" + Examples + "\"");
        Assert.Equal(0, r.Item1);
        return File.ReadAllLines(Path.Combine(RunnerDir, file)).Select(l => l.Split(new[] { colsep }, StringSplitOptions.None)).ToArray();
    }

    /// <summary>
    /// Only the top folder is searched, so .hrs files in subfolders are not counted.
    /// </summary>
    static string[] Benchmarks(string sub)
    {
        return Directory.GetFiles(Path.Combine(Examples, sub), "*.hrs");
    }

    /// <summary>
    /// Runs the checker on one file and reports whether its output contains "Result: " followed by
    /// the verdict.
    /// </summary>
    static bool Says(string file, string verdict)
    {
        var spec = new ProcessStartInfo("mono", "tools/TravMC/ModelCheckApp.exe \"" + file + "\"");
        spec.WorkingDirectory = RunnerDir;
        spec.UseShellExecute = false;
        spec.RedirectStandardOutput = true;
        var proc = Process.Start(spec);
        var output = proc.StandardOutput.ReadToEnd();
        proc.WaitForExit();
        return output.Contains("Result: " + verdict);
    }

    [Fact]
    public void CsvHasHeaderStatisticsOfInfoAndVerdictsOfModelCheckApp()
    {
        // Header row, then one row per benchmark, with columns 1 to 7 holding statistics, 8 the
        // expected answer and 9 the TravMC cell.
        var rows = Rows("--tools=travmc", "results.csv", ", ");
        Assert.Equal(new[] { "benchmark", "rules", "order", "arity", "size", "states", "transitions", "priorities", "expected", "TravMC" }, rows[0]);
        var yes = Benchmarks("yes");
        // One header row plus one row per file in examples/yes and examples/no.
        Assert.Equal(1 + yes.Length + Benchmarks("no").Length, rows.Length);
        foreach (var row in rows.Skip(1))
        {
            // The expected column chooses the folder that the benchmark came from.
            var file = Path.Combine(Examples, row[8] == "Yes" ? "yes" : "no", row[0] + ".hrs");
            var spec = new ProcessStartInfo("mono", "tools/TravMC/ModelCheckApp.exe -i \"" + file + "\"") { WorkingDirectory = RunnerDir, UseShellExecute = false, RedirectStandardOutput = true };
            var info = Process.Start(spec).StandardOutput.ReadToEnd();
            // Runs the checker with -i and parses its statistics into seven strings that must
            // equal the row's columns 1 to 7.
            var s = Runner.Program.parseSort(info);
            Assert.Equal(new[] { s.Item1, s.Item2, s.Item3, s.Item4, s.Item5, s.Item6, s.Item7 }, row.Skip(1).Take(7).ToArray());
            // The tool cell uses Result.show's format, so a Yes benchmark gives something like
            // "Yes (0.42s)".
            Assert.StartsWith(row[8] + " (", row[9]);
            Assert.True(Says(file, row[8]));
        }
        // The yes benchmarks come first in the rows.
        Assert.All(rows.Skip(1).Take(yes.Length), row => Assert.Equal("Yes", row[8]));
    }

    [Fact]
    public void TexHasHeaderAndOneRowPerBenchmark()
    {
        var rows = Rows("--tools=travmc --output=tex", "results.tex", " & ");
        // The header's last cell ends with the LaTeX row end, written as "TravMC\\\\" in C#, which
        // is TravMC followed by two backslashes.
        Assert.Equal("TravMC\\\\", rows[0].Last());
        Assert.Equal(1 + Benchmarks("yes").Length + Benchmarks("no").Length, rows.Length);
        Assert.All(rows.Skip(1), row => Assert.Equal(10, row.Length));
    }

    [Fact]
    public void AbbrvGivesShortRows()
    {
        var rows = Rows("--tools=travmc --abbrv", "results.csv", ", ");
        // --abbrv keeps only benchmark, size, order, priorities, expected and the tool column, in
        // that order.
        Assert.Equal(new[] { "benchmark", "size", "order", "priorities", "expected", "TravMC" }, rows[0]);
        Assert.All(rows, row => Assert.Equal(6, row.Length));
    }

    [Fact]
    public void ToolPastTimeoutIsStoppedAndMarked()
    {
        var rows = Rows("--tools=travmc --timeout=1", "results.csv", ", ");
        // With a one-second limit, every TravMC cell is expected to read "timeout", which is
        // show's text for TimedOut.
        Assert.All(rows.Skip(1), row => Assert.Equal("timeout", row[9]));
    }

    [Fact]
    public void RegressionRunsReleasedAndDevelopmentBuild()
    {
        var rows = Rows("--tools=regression", "results.csv", ", ");
        // The regression set adds two tool columns after the nine fixed ones, and both must agree
        // with the expected answer.
        Assert.Equal(new[] { "TravMC", "TravMC-dev" }, rows[0].Skip(9));
        Assert.All(rows.Skip(1), row => { Assert.StartsWith(row[8] + " (", row[9]); Assert.StartsWith(row[8] + " (", row[10]); });
    }

    [Fact]
    public void NoTrivialVariantAnswersUnderItsOwnName()
    {
        var rows = Rows("--tools=travmc_notrivial", "results.csv", ", ");
        // The variant is reported under its own column name.
        Assert.Equal("TravMC-notrivial", rows[0][9]);
        Assert.All(rows.Skip(1), row => Assert.StartsWith(row[8] + " (", row[9]));
    }

    [Fact]
    public void TrecsaptStandInAnswersAsModelCheckApp()
    {
        var rows = Rows("--tools=trecsapt", "results.csv", ", ");
        Assert.Equal("TRecS-APT", rows[0][9]);
        // The TRecS-APT column gives answers that match the expected ones.
        Assert.All(rows.Skip(1), row => Assert.StartsWith(row[8] + " (", row[9]));
    }

    [Fact]
    public void UnknownToolIsRefused()
    {
        // The tool list is checked before anything runs, so the "." folder is never used; the
        // error goes to standard error with exit code 1.
        var r = Run("Runner.exe", "--tools=travmc,nosuchtool .");
        Assert.Equal(1, r.Item1);
        Assert.Contains("Error: never heard of a tool nosuchtool!", r.Item2);
    }

    [Fact]
    public void NamePartsOrderNumbersBeforeWordsBothWays()
    {
        // A word part sorts after a number part: "a-b" comes after "a-10".
        Assert.True(LanguagePrimitives.GenericComparison(Runner.Program.projection("a-b.hrs"), Runner.Program.projection("a-10.hrs")) > 0);
        Assert.True(LanguagePrimitives.GenericComparison(Runner.Program.projection("a-10.hrs"), Runner.Program.projection("a-b.hrs")) < 0);
        // Number parts compare as numbers, so 2 sorts before 10, even though the string "10" sorts
        // before "2".
        Assert.True(LanguagePrimitives.GenericComparison(Runner.Program.projection("a-2.hrs"), Runner.Program.projection("a-10.hrs")) < 0);
    }

    [Fact]
    public void ParseSortTakesTheLastSevenNumbers()
    {
        // The 12 in the file name is ignored because only the last seven numbers on the line are
        // taken.
        var s = Runner.Program.parseSort("ex-12.hrs: rules 3, order 2, arity 1, size 10, states 2, transitions 5, priorities 4\n");
        Assert.Equal(Tuple.Create("3", "2", "1", "10", "2", "5", "4"), s);
    }

    [Fact]
    public void TrecsVerdictUnsafeIsRejected()
    {
        // TRecS-APT's "unsafe" with empty standard error gives a rejection.
        Assert.True(Tools.trecsapt.parseResult.Invoke(Tuple.Create("unsafe", "")).IsDRejected);
    }

    [Fact]
    public void OppositeVerdictsDisagree()
    {
        // The timeout does not prevent the result: one Yes and one No are enough to make the fold
        // a disagreement.
        Assert.True(Runner.Program.agreement(ListModule.OfArray(new[] { Result.NewAccepted(1), Result.TimedOut, Result.NewRejected(1) })).IsDDisagree);
    }
}
