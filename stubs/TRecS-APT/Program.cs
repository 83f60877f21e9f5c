// Stand-in for TRecS-APT, an outside model checker that cannot be had here. It is NOT that tool:
// given "--opts=tresapt FILE.aptmc" (as the Runner's trecsapt tool starts it), it hands the
// benchmark's .hrs file of the same name to the released ModelCheckApp under tools/TravMC/
// (relative to the working folder) and prints "safe" for "Result: Yes", "unsafe" for
// "Result: No", and nothing else, so that the Runner's TRecSResultParser can read it.
using System;
using System.Diagnostics;
using System.IO;

namespace TRecSAptStandIn
{
    public static class Program
    {
        public static int Main(string[] argv)
        {
            var hrs = Path.ChangeExtension(argv[argv.Length - 1], ".hrs");
            var spec = new ProcessStartInfo("mono", "tools/TravMC/ModelCheckApp.exe \"" + hrs + "\"");
            spec.UseShellExecute = false;
            spec.RedirectStandardOutput = true;
            var proc = Process.Start(spec);
            var output = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            if (output.Contains("Result: Yes"))
                Console.WriteLine("safe");
            else if (output.Contains("Result: No"))
                Console.WriteLine("unsafe");
            return 0;
        }
    }
}
