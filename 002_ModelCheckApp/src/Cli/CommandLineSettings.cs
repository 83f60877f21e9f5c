using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Mono.Options;
using OptionEntry = System.Tuple<string, string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>>;
using VersionFormatter = Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>>;

namespace Cli
{
  /// <summary>
  /// Settings of the model checker as given on the command line, along with the set of accepted options.
  /// </summary>
  internal static class CommandLineSettings
  {
    internal static readonly string VersionText;
    internal static readonly VersionFormatter VersionTemplate;
    /// <summary>
    /// Settings are held in F# ref cells, so the option handlers can change them after the readonly
    /// fields are set here.
    /// </summary>
    internal static readonly FSharpRef<bool> DebugEnabled;
    internal static readonly FSharpRef<int> TimeoutMs;
    internal static readonly FSharpRef<int> ValTree;
    internal static readonly FSharpRef<bool> RunSemi;
    internal static readonly FSharpRef<bool> RunDual;
    internal static readonly FSharpRef<bool> Info;
    internal static readonly FSharpRef<bool> Latex;
    internal static readonly FSharpRef<int> RoundLimit;
    internal static readonly FSharpRef<FSharpOption<FSharpSet<string>>> DebugFilter;
    internal static readonly OptionSet CommandOptions;
    internal static int ExitCode;

    static CommandLineSettings()
    {
      // Version information as a single string.
      VersionTemplate = PrintfModule.PrintFormatToStringThen<VersionFormatter>(
        new PrintfFormat<VersionFormatter, Unit, string, string, System.Tuple<string, string, string, string>>("%s, version %s.%s.%s"));
      // The curried formatter takes the name and three version parts in order, so these arguments
      // give "TravMC2 (HORS/APT Model Checker), version 1.0.0".
      VersionText = FSharpFunc<string, string>.InvokeFast<string, string, string>(
        new ModelCheckApp.Version.StringFuncCurry4(), "TravMC2 (HORS/APT Model Checker)", "1", "0", "0");

      DebugEnabled = new FSharpRef<bool>(false);
      // A negative value stands for no limit; the "timeout=" switch is the only way to set one.
      TimeoutMs = new FSharpRef<int>(-1); // No default - timeout "infinite"
      // Zero writes no value tree; "valtree=" gives the number of head reductions.
      ValTree = new FSharpRef<int>(0);

      // Both checks run; the "1" and "2" switches leave just one of them.
      RunSemi = new FSharpRef<bool>(true);
      RunDual = new FSharpRef<bool>(true);

      Info = new FSharpRef<bool>(false);
      Latex = new FSharpRef<bool>(false);
      // As with the timeout, -1 means the round count is unbounded ("rounds=" sets Cfg.maxrounds).
      RoundLimit = new FSharpRef<int>(-1); // default is infinity
      // A null option is F# None: no debug filter applies until "dfilter=" is given.
      DebugFilter = new FSharpRef<FSharpOption<FSharpSet<string>>>(null);

      CommandOptions = new OptionSet();

      // Help is printed from this list's order, so a new switch should go where it belongs in the
      // help text.
      FSharpList<OptionEntry> options = ListModule.OfArray(new OptionEntry[]
      {
        new OptionEntry("version", "display versioning information", new ModelCheckApp.Options.PrintVersionHandler()),
        new OptionEntry("i|info", "print information about example in question, and exit", new ModelCheckApp.Options.InfoSetter()),
        new OptionEntry("d|debug", "enable debug output", new ModelCheckApp.Options.DebugVerboseSetter()),
        new OptionEntry("dfilter=", "apply a comma-separated {FILTER} to verbose output", new ModelCheckApp.Options.CategoriesSetter()),
        new OptionEntry("g|graph", "dump the final graph and other information", new ModelCheckApp.Options.PrintGraphSetter()),
        new OptionEntry("timeout=", "set a {TIMEOUT} in ms  (default off)", new ModelCheckApp.Options.TimeoutSetter()),
        new OptionEntry("1", "run just the semi-algorithm", new ModelCheckApp.Options.RunSemiToggle()),
        new OptionEntry("2", "run just the dual semi-algorithm", new ModelCheckApp.Options.RunDualToggle()),
        new OptionEntry("v", "set ModelCheckLib to verbose mode", new ModelCheckApp.Options.CfgVerboseSetter()),
        new OptionEntry("opts=", "Select optimisations using comma-separated list from\n" + "order1,weak,reifycache,trivial (default: all are on)", new ModelCheckApp.Options.FlagListParser()),
        new OptionEntry("valtree=", "print a prefix of the value tree after {VALTREE} parallel\n" + "head reductions to the file 'valtree.gv'", new ModelCheckApp.Options.ValtreeSetter()),
        new OptionEntry("rounds=", "maximum number of rounds to run before exiting", new ModelCheckApp.Options.MaxRoundsSetter()),
        new OptionEntry("timing", "enable printing of model checking time", new ModelCheckApp.Options.TimingSetter()),
        new OptionEntry("latex", "print the timing information as a latex table row", new ModelCheckApp.Options.LatexSetter()),
        new OptionEntry("certificate", "display the found parity-consistent type environment", new ModelCheckApp.Options.CertificateSetter()),
        new OptionEntry("h|?|help", "display this help!", new ModelCheckApp.Options.HelpPrinter())
      });

      // Registering runs inside the static constructor, so every switch is in CommandOptions
      // before any caller can reach the class; each tuple supplies the Mono.Options prototype, its help
      // text and the handler called with the option value.
      SeqModule.Iterate<OptionEntry>(new ModelCheckApp.Options.AddOptionHandler(), options);
    }
  }
}
