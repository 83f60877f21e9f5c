/*
 * Builds, once per process, the four Tool values the runner knows and works out whether it runs on
 * Mono. Each Tool pairs a display name with the path provider, command builder and result parser
 * made by Tools. It also carries an input file extension and a flag that is true only for
 * TRecS-APT.
 */
using System;
using Runner;

namespace Support
{
    internal static class ToolDefinitions
    {
        internal static readonly bool IsMono;
        internal static readonly Type MonoType;
        internal static readonly Tool TravmcTool;
        internal static readonly Tool TravmcDevTool;
        internal static readonly Tool TravmcNoTrivialTool;
        internal static readonly Tool TRecSAptTool;

        static ToolDefinitions()
        {
            // MonoType must be set before IsMono, because Tools.MonoRuntimeType reads it back from
            // this class. Type.GetType returns null when Mono.Runtime is absent, which makes
            // IsMono false.
            MonoType = Type.GetType("Mono.Runtime");
            IsMono = Tools.MonoRuntimeType != null;
            // The three TravMC variants share the ".hrs" input extension; each has its own display
            // name, so their columns can be told apart in the output.
            TravmcTool = new Tool("TravMC", Tools.CreatePathProvider<Instance>(), Tools.CreateCommandBuilder<Instance>(), Tools.CreateResultParser<string>(), ".hrs", false);
            TravmcDevTool = new Tool("TravMC-dev", Tools.CreateDevPathProvider<Instance>(), Tools.CreateDevCommandBuilder<Instance>(), Tools.CreateDevResultParser<string>(), ".hrs", false);
            TravmcNoTrivialTool = new Tool("TravMC-notrivial", Tools.CreateNoTrivialPathProvider<Instance>(), Tools.CreateNoTrivialCommandBuilder<Instance>(), Tools.CreateNoTrivialResultParser<string>(), ".hrs", false);
            TRecSAptTool = new Tool("TRecS-APT", Tools.CreateTRecSPathProvider<Instance>(), Tools.CreateTRecSCommandBuilder<Instance, string>(), Tools.CreateTRecSResultParser<string>(), ".aptmc", true);
        }
    }
}
