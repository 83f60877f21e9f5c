/*
 * Runs Program.Main with --version and checks its exit code and the last line it prints, capturing
 * the console output in a StringWriter.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void VersionPrintsTheVersionLine()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        int rc = Program.Main(new[] { "--version" });
        // Console.Out is pointed back at the real standard output, with AutoFlush so later writes
        // are not held in a buffer.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Equal(0, rc);
        // Trim removes the final newline, so the text must end exactly with the version wording.
        Assert.EndsWith("(HORS/APT Model Checker), version 1.0.0", output.ToString().Trim());
    }
}
