/*
 * Reads a scheme and an automaton from a file and serves the command-line options that report on
 * them: statistics, a verbose dump, a reduction graph, a certificate and the time taken. ReadInput
 * comes first, and its non-null pair feeds every other method. Check starts the semi-algorithm on
 * the automaton, its dual on the automaton with raised priorities, or both, as
 * ModelCheckApp.Options asks, and returns whichever verdict arrives first. The nested FSharpFunc
 * classes let C# call F# printf formatters and folds. Each one takes a single argument, passes it
 * to Inner, and wraps the partial result in the next smaller adapter, so InvokeFast can supply
 * several arguments in one call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static BasicTypes;
using ModelCheckLib;
using HORSSyntax;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core.CompilerServices;
using ModelCheckApp;

public static partial class Program {
    /// <summary>
    /// Applies HORSCModule.reduce n times, feeding each result into the next call. For example, n =
    /// 2 returns reduce(reduce(t)), and n = 0 returns t as given.
    /// </summary>
    internal static TermCase ReduceTimes(HORSC horsc, int n, TermCase t) {
        while (n != 0) {
            t = HORSCModule.reduce(horsc, t);
            n = n - 1;
        }
        return t;
    }

    /// <summary>
    /// Reads FILE and builds the scheme and the automaton from it, the identifiers classified by
    /// the naming convention. Bad input prints its message on the error stream and gives null: a
    /// syntax error as file(line,col): what was expected.
    /// </summary>
    internal static Tuple<HORSC, ModelCheckLib.Automaton> ReadInput(string file) {
        try {
            // Parses the whole file into a pair: the scheme's syntax and the automaton's syntax.
            // The result is either Success or Failure, and the as-cast below tells them apart.
            FParsec.CharParsers.ParserResult<Tuple<SynScheme, SynPAutomaton>, Unit> r = HORSSyntax.Parser.parseFile(file);
            var failure = r as FParsec.CharParsers.ParserResult<Tuple<SynScheme, SynPAutomaton>, Unit>.Failure;
            if (failure != null) {
                // The text of an FParsec error starts with a line giving the place; the rest
                // says what was expected.
                FParsec.Error.ParserError error = HORSSyntax.Parser.furthest(failure.Item2);
                string text = error.ToString();
                FParsec.Position pos = error.Position;
                // Builds a curried writer that takes a string, an int, an int and a string, and
                // prints them to the error stream as one line.
                FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>> print = PrintfModule.PrintFormatLineToTextWriter(Console.Error, new PrintfFormat<FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>>, System.IO.TextWriter, Unit, Unit>("%s(%d,%d): %s"));
                // The substring after the first newline drops FParsec's position line; Trim and
                // Replace then fold the rest into a single line. Position.Line and Column are
                // 64-bit, so they are narrowed to int for %d.
                FSharpFunc<string, int>.InvokeFast(new Program.StringIntIntStringSinkFunc(print), pos.StreamName, (int)pos.Line, (int)pos.Column, text.Substring(text.IndexOf('\n') + 1).Trim().Replace("\n", " "));
                return null;
            }
            // Failure has been ruled out, so the cast to Success cannot fail here. Item1 holds the
            // scheme's syntax and the automaton's syntax.
            Tuple<SynScheme, SynPAutomaton> syn = ((FParsec.CharParsers.ParserResult<Tuple<SynScheme, SynPAutomaton>, Unit>.Success)r).Item1;
            // The same three classifiers go to both ofSyntax calls, so the scheme and the
            // automaton sort identifiers in the same way.
            var classify = App.ModelChecking.SymbolMaps.ClassifierTuple;
            HORSC horsc = HORSCModule.ofSyntax(syn.Item1, classify.Item1, classify.Item2, classify.Item3);
            // The automaton is built against the terminal set of the already-built scheme, so the
            // scheme has to be made first.
            ModelCheckLib.Automaton calA = AutomatonModule.ofSyntax(syn.Item2, Map.domain(horsc.terminals.Env), classify.Item1, classify.Item2, classify.Item3);
            return new Tuple<HORSC, ModelCheckLib.Automaton>(horsc, calA);
        } catch (Exception e) {
            // Any exception, including one thrown by either ofSyntax, gives only its message and
            // then null, exactly like a syntax error. Callers test for null.
            Console.Error.WriteLine(e.Message);
            return null;
        }
    }

    /// <summary>
    /// -i: one line with FILE and the seven figures rules, order, arity, size, states,
    /// transitions and priorities. Order and arity are the largest over the non-terminals' sorts,
    /// the arity also over the terminals'; size counts the symbols of the right-hand sides;
    /// transitions counts (state, terminal) pairs; priorities counts distinct priorities.
    /// </summary>
    internal static void PrintInfo(string file, HORSC horsc, ModelCheckLib.Automaton calA) {
        // horsc.rules maps each non-terminal to its list of rules. Taking each list and
        // concatenating them gives every rule once, so rules.Length is the rule count.
        FSharpList<RewriteRuleCase> rules = ListModule.Concat(ListModule.Map(new Program.NonTerminalRulesSecondFunc(), MapModule.ToList(horsc.rules)));
        // Folds over the non-terminals' sorts starting from (0, 0), giving (largest arity, largest
        // order). For example, sorts with (arity 2, order 1) and (arity 1, order 3) yield (2, 3).
        Tuple<uint, uint> arityOrder = MapModule.Fold(new Program.PairToCurriedArityOrderFunc(), new Tuple<uint, uint>(0u, 0u), horsc.nonTerminals.Env);
        // Continues the arity maximum over the terminals' sorts, starting from the non-terminals'
        // maximum. The order is taken from non-terminals only.
        uint arity = MapModule.Fold(new Program.MaxArityFoldFunc(), arityOrder.Item1, horsc.terminals.Env);
        int size = 0;
        foreach (RewriteRuleCase r in rules)
            size += TermCaseModule.size(r.RightHandSide);
        // calA.states pairs each state with its priority. Collecting the priorities into a set
        // counts repeats once, so priorities 0, 1, 1 give 2.
        int priorities = SetModule.Count(SetModule.OfList(ListModule.Map(new Program.StateCountItem2Func(), MapModule.ToList(calA.states))));
        // This format has no line end and ends in a space, so the automaton figures printed next
        // stay on the same line. The fields are FILE, rules, order, arity and size, in that order.
        var print = PrintfModule.PrintFormatToTextWriter(Console.Out, new PrintfFormat<FSharpFunc<string, FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>>>, System.IO.TextWriter, Unit, Unit>("%s %d %d %d %d "));
        FSharpFunc<string, int>.InvokeFast(new Program.StringIntUintUintIntActionFunc(print), file, rules.Length, arityOrder.Item2, arity, size);
        // Ends the line with states, transitions and priorities.
        var printAutomaton = PrintfModule.PrintFormatLineToTextWriter(Console.Out, new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>>, System.IO.TextWriter, Unit, Unit>("%d %d %d"));
        FSharpFunc<int, int>.InvokeFast(new Program.IntIntIntActionFunc(printAutomaton), calA.states.Count, calA.transitions.Count, priorities);
    }

    /// <summary>--valtree=N: the term after N parallel head reductions of the start symbol, as a graph in valtree.gv.</summary>
    internal static void WriteValTree(HORSC horsc, int n) {
        // Starts from the start non-terminal as a bare symbol term and reduces it n times.
        TermCase t = ReduceTimes(horsc, n, TermCase.NewSym(Symbol.NewN(horsc.start)));
        System.IO.File.WriteAllText("valtree.gv", "digraph valtree {\n" + TermCaseModule.ToDotNodes(t, "0") + "\n}\n");
    }

    /// <summary>-v: the scheme and the automaton, each through its own show.</summary>
    internal static void PrintVerbose(HORSC horsc, ModelCheckLib.Automaton calA) {
        // %A is F#'s structured formatter, and the line writer adds a final line end after the
        // second value.
        var print = PrintfModule.PrintFormatLineToTextWriter(Console.Out, new PrintfFormat<FSharpFunc<HORSC, FSharpFunc<ModelCheckLib.Automaton, Unit>>, System.IO.TextWriter, Unit, Unit>("%A\n%A"));
        FSharpFunc<HORSC, ModelCheckLib.Automaton>.InvokeFast(new Program.HorscAutomatonSinkFunc(print), horsc, calA);
    }

    /// <summary>
    /// --certificate: the type environment of a Yes, when it types the start symbol at the initial
    /// state. A Yes of the dual check (its No counted the other way round) comes with no type
    /// environment, which is said instead.
    /// </summary>
    internal static void PrintCertificate(HORSC horsc, ModelCheckLib.Automaton calA, BasicTypes.Result result) {
        // The cast expects a Yes and throws on any other verdict, so callers pass only a Yes. Its
        // Item maps non-terminals to sets of types, and a missing start symbol gives null (None).
        FSharpOption<FSharpSet<ModelCheckLib.IntTypeADT.IntType>> types = MapModule.TryFind(horsc.start, ((BasicTypes.Result.Yes)result).Item);
        // A Yes made by DualVerdict carries an empty map, so it lands in the second branch, as
        // does a map whose start-symbol types all end outside the initial state.
        Console.WriteLine(types != null && SetModule.Exists(new Program.IntTypeAutomatonPredicate(calA), types.Value)
            ? result.show : "No type environment: the dual check answered (-1 runs the check that finds one)");
    }

    /// <summary>
    /// --timing: the time of the model check (Algorithm.totalTimer, restarted as a check starts);
    /// --latex: the same as a LaTeX table row after FILE.
    /// </summary>
    internal static void PrintTiming(string file) {
        // The invariant culture keeps '.' as the decimal separator whatever the locale, so 1.5
        // seconds prints as "1.500".
        string seconds = Algorithm.totalTimer.Elapsed.TotalSeconds.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
        if (ModelCheckApp.Options.latex.contents) {
            // The C# escapes leave two backslashes, the LaTeX row end, as in "file & 1.500 \\".
            var print = PrintfModule.PrintFormatLineToTextWriter(Console.Out, new PrintfFormat<FSharpFunc<string, FSharpFunc<string, Unit>>, System.IO.TextWriter, Unit, Unit>("%s & %s \\\\"));
            FSharpFunc<string, string>.InvokeFast(new Program.StringCurriedSink(print), file, seconds);
        } else {
            Console.WriteLine("Time: " + seconds + "s");
        }
    }

    /// <summary>
    /// The last link of a curried writer chain; it hands the final argument to the writer, which
    /// prints.
    /// </summary>
    internal class StringSinkFunc : FSharpFunc<string, Unit> {
        public FSharpFunc<string, Unit> Inner;
        internal StringSinkFunc(FSharpFunc<string, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(string value) {
            return Inner.Invoke(value);
        }
    }

    /// <summary>
    /// Middle link: applies its int to Inner and wraps the remaining one-argument function, so the
    /// chain stays made of these adapters.
    /// </summary>
    internal class IntStringSinkFunc : FSharpFunc<int, FSharpFunc<string, Unit>> {
        public FSharpFunc<int, FSharpFunc<string, Unit>> Inner;
        internal IntStringSinkFunc(FSharpFunc<int, FSharpFunc<string, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<string, Unit> Invoke(int value) {
            FSharpFunc<string, Unit> next = Inner.Invoke(value);
            return new Program.StringSinkFunc(next);
        }
    }

    internal class IntIntStringSinkFunc : FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>> {
        public FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>> Inner;
        internal IntIntStringSinkFunc(FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<string, Unit>> Invoke(int value) {
            FSharpFunc<int, FSharpFunc<string, Unit>> next = Inner.Invoke(value);
            return new Program.IntStringSinkFunc(next);
        }
    }

    /// <summary>
    /// Outermost adapter for ReadInput's error line. Applying the file name starts a chain of three
    /// more links (int, int, string) that ends in printing.
    /// </summary>
    internal class StringIntIntStringSinkFunc : FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>> {
        public FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>> Inner;
        internal StringIntIntStringSinkFunc(FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>> Invoke(string value) {
            FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>> next = Inner.Invoke(value);
            return new Program.IntIntStringSinkFunc(next);
        }
    }

    internal class CharSinkFunc : FSharpFunc<char, Unit> {
        public FSharpFunc<char, Unit> Inner;
        internal CharSinkFunc(FSharpFunc<char, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(char value) {
            return Inner.Invoke(value);
        }
    }

    internal class IntCharSinkFunc : FSharpFunc<int, FSharpFunc<char, Unit>> {
        public FSharpFunc<int, FSharpFunc<char, Unit>> Inner;
        internal IntCharSinkFunc(FSharpFunc<int, FSharpFunc<char, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<char, Unit> Invoke(int value) {
            FSharpFunc<char, Unit> next = Inner.Invoke(value);
            return new Program.CharSinkFunc(next);
        }
    }

    internal class IntIntCharSinkFunc : FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>> {
        public FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>> Inner;
        internal IntIntCharSinkFunc(FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<char, Unit>> Invoke(int value) {
            FSharpFunc<int, FSharpFunc<char, Unit>> next = Inner.Invoke(value);
            return new Program.IntCharSinkFunc(next);
        }
    }

    internal class StringIntIntCharSinkFunc : FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>>> {
        public FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>>> Inner;
        internal StringIntIntCharSinkFunc(FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>> Invoke(string value) {
            FSharpFunc<int, FSharpFunc<int, FSharpFunc<char, Unit>>> next = Inner.Invoke(value);
            return new Program.IntIntCharSinkFunc(next);
        }
    }

    internal class SortSinkFunc : FSharpFunc<HORSSyntax.Sort, Unit> {
        public FSharpFunc<HORSSyntax.Sort, Unit> Inner;
        internal SortSinkFunc(FSharpFunc<HORSSyntax.Sort, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(HORSSyntax.Sort value) {
            return Inner.Invoke(value);
        }
    }

    internal class SortSortSinkFunc : FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>> {
        public FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>> Inner;
        internal SortSortSinkFunc(FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<HORSSyntax.Sort, Unit> Invoke(HORSSyntax.Sort value) {
            FSharpFunc<HORSSyntax.Sort, Unit> next = Inner.Invoke(value);
            return new Program.SortSinkFunc(next);
        }
    }

    internal class SynTermSortSortFunc : FSharpFunc<HORSSyntax.SynTerm, FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>>> {
        public FSharpFunc<HORSSyntax.SynTerm, FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>>> Inner;
        internal SynTermSortSortFunc(FSharpFunc<HORSSyntax.SynTerm, FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>> Invoke(HORSSyntax.SynTerm value) {
            FSharpFunc<HORSSyntax.Sort, FSharpFunc<HORSSyntax.Sort, Unit>> next = Inner.Invoke(value);
            return new Program.SortSortSinkFunc(next);
        }
    }

    /// <summary>
    /// Last link for PrintVerbose; printing happens when the automaton arrives.
    /// </summary>
    internal class AutomatonSinkFunc : FSharpFunc<ModelCheckLib.Automaton, Unit> {
        public FSharpFunc<ModelCheckLib.Automaton, Unit> Inner;
        internal AutomatonSinkFunc(FSharpFunc<ModelCheckLib.Automaton, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(ModelCheckLib.Automaton value) {
            return Inner.Invoke(value);
        }
    }

    /// <summary>
    /// Takes the scheme first, then returns an adapter that waits for the automaton.
    /// </summary>
    internal class HorscAutomatonSinkFunc : FSharpFunc<HORSC, FSharpFunc<ModelCheckLib.Automaton, Unit>> {
        public FSharpFunc<HORSC, FSharpFunc<ModelCheckLib.Automaton, Unit>> Inner;
        internal HorscAutomatonSinkFunc(FSharpFunc<HORSC, FSharpFunc<ModelCheckLib.Automaton, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<ModelCheckLib.Automaton, Unit> Invoke(HORSC value) {
            FSharpFunc<ModelCheckLib.Automaton, Unit> next = Inner.Invoke(value);
            return new Program.AutomatonSinkFunc(next);
        }
    }

    internal class StateCountSndFunc : FSharpFunc<Tuple<ModelCheckLib.State, int>, int> {
        internal StateCountSndFunc() {
        }
        public override int Invoke(Tuple<ModelCheckLib.State, int> tuple) {
            return Operators.Snd<ModelCheckLib.State, int>(tuple);
        }
    }

    internal class SetCountFunc : FSharpFunc<FSharpSet<int>, int> {
        internal SetCountFunc() {
        }
        public override int Invoke(FSharpSet<int> @set) {
            return SetModule.Count<int>(@set);
        }
    }

    internal class SortOrderFunc : FSharpFunc<HORSSyntax.Sort, uint> {
        internal SortOrderFunc() {
        }
        public override uint Invoke(HORSSyntax.Sort t) {
            return HORSSyntax.SortModule.order(t);
        }
    }

    internal class NonTerminalSortSecondFunc : FSharpFunc<Tuple<ModelCheckLib.NonTerminal, HORSSyntax.Sort>, HORSSyntax.Sort> {
        internal NonTerminalSortSecondFunc() {
        }
        public override HORSSyntax.Sort Invoke(Tuple<ModelCheckLib.NonTerminal, HORSSyntax.Sort> tuple) {
            return tuple.Item2;
        }
    }

    /// <summary>
    /// Keeps only the rule list from a (non-terminal, rules) pair, for the flattening in PrintInfo.
    /// </summary>
    internal class NonTerminalRulesSecondFunc : FSharpFunc<Tuple<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>, FSharpList<ModelCheckLib.RewriteRuleCase>> {
        internal NonTerminalRulesSecondFunc() {
        }
        public override FSharpList<ModelCheckLib.RewriteRuleCase> Invoke(Tuple<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>> tuple) {
            return tuple.Item2;
        }
    }

    internal class IntActionFunc : FSharpFunc<int, Unit> {
        public FSharpFunc<int, Unit> Inner;
        internal IntActionFunc(FSharpFunc<int, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(int value) {
            return Inner.Invoke(value);
        }
    }

    internal class IntIntActionFunc : FSharpFunc<int, FSharpFunc<int, Unit>> {
        public FSharpFunc<int, FSharpFunc<int, Unit>> Inner;
        internal IntIntActionFunc(FSharpFunc<int, FSharpFunc<int, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, Unit> Invoke(int value) {
            FSharpFunc<int, Unit> next = Inner.Invoke(value);
            return new Program.IntActionFunc(next);
        }
    }

    internal class UintIntIntActionFunc : FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>> {
        public FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>> Inner;
        internal UintIntIntActionFunc(FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(uint value) {
            FSharpFunc<int, FSharpFunc<int, Unit>> next = Inner.Invoke(value);
            return new Program.IntIntActionFunc(next);
        }
    }

    internal class StringUintIntIntActionFunc : FSharpFunc<string, FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>>> {
        public FSharpFunc<string, FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>>> Inner;
        internal StringUintIntIntActionFunc(FSharpFunc<string, FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>> Invoke(string value) {
            FSharpFunc<uint, FSharpFunc<int, FSharpFunc<int, Unit>>> next = Inner.Invoke(value);
            return new Program.UintIntIntActionFunc(next);
        }
    }

    /// <summary>
    /// A two-argument fold step that holds the running maxima in MaxArity and MaxOrder. It returns
    /// a new pair instead of changing its fields. For example, maxima (1, 2) and a sort with arity
    /// 3 and order 1 give (3, 2).
    /// </summary>
    internal class MaxArityOrderPairFunc : OptimizedClosures.FSharpFunc<ModelCheckLib.NonTerminal, HORSSyntax.Sort, Tuple<uint, uint>> {
        public uint MaxArity;
        public uint MaxOrder;
        internal MaxArityOrderPairFunc(uint maxArity, uint maxOrder) {
            this.MaxArity = maxArity;
            this.MaxOrder = maxOrder;
        }
        public override Tuple<uint, uint> Invoke(ModelCheckLib.NonTerminal nonTerminal, HORSSyntax.Sort s) {
            uint arity = HORSSyntax.SortModule.arity(s);
            uint order = HORSSyntax.SortModule.order(s);
            uint newArity;
            if (arity > MaxArity) {
                newArity = arity;
            } else {
                newArity = MaxArity;
            }
            uint newOrder;
            if (order > MaxOrder) {
                newOrder = order;
            } else {
                newOrder = MaxOrder;
            }
            return new Tuple<uint, uint>(newArity, newOrder);
        }
    }

    /// <summary>
    /// MapModule.Fold passes the accumulator first. This turns the pair into a step closure seeded
    /// with both maxima, which then takes the key and the sort.
    /// </summary>
    internal class PairToCurriedArityOrderFunc : FSharpFunc<Tuple<uint, uint>, FSharpFunc<ModelCheckLib.NonTerminal, FSharpFunc<HORSSyntax.Sort, Tuple<uint, uint>>>> {
        internal PairToCurriedArityOrderFunc() {
        }
        public override FSharpFunc<ModelCheckLib.NonTerminal, FSharpFunc<HORSSyntax.Sort, Tuple<uint, uint>>> Invoke(Tuple<uint, uint> pair) {
            uint arity = pair.Item1;
            uint order = pair.Item2;
            return new Program.MaxArityOrderPairFunc(arity, order);
        }
    }

    /// <summary>
    /// Three-argument fold step over the terminals: the terminal is ignored and the larger arity is
    /// kept. For example, n = 2 and a sort of arity 3 give 3.
    /// </summary>
    internal class MaxArityFoldFunc : OptimizedClosures.FSharpFunc<uint, ModelCheckLib.Terminal, HORSSyntax.Sort, uint> {
        internal MaxArityFoldFunc() {
        }
        public override uint Invoke(uint n, ModelCheckLib.Terminal terminal, HORSSyntax.Sort s) {
            uint arity = HORSSyntax.SortModule.arity(s);
            if (arity > n) {
                return arity;
            }
            return n;
        }
    }

    internal class SortOrderMapFunc : FSharpFunc<HORSSyntax.Sort, uint> {
        internal SortOrderMapFunc() {
        }
        public override uint Invoke(HORSSyntax.Sort t) {
            return HORSSyntax.SortModule.order(t);
        }
    }

    internal class NonTerminalSortPickFunc : FSharpFunc<Tuple<ModelCheckLib.NonTerminal, HORSSyntax.Sort>, HORSSyntax.Sort> {
        internal NonTerminalSortPickFunc() {
        }
        public override HORSSyntax.Sort Invoke(Tuple<ModelCheckLib.NonTerminal, HORSSyntax.Sort> tuple) {
            return tuple.Item2;
        }
    }

    /// <summary>
    /// Takes the priority from a (state, priority) pair produced by MapModule.ToList.
    /// </summary>
    internal class StateCountItem2Func : FSharpFunc<Tuple<ModelCheckLib.State, int>, int> {
        internal StateCountItem2Func() {
        }
        public override int Invoke(Tuple<ModelCheckLib.State, int> tuple) {
            return tuple.Item2;
        }
    }

    /// <summary>
    /// Last link of the chain behind PrintInfo's first line; the final int is the size.
    /// </summary>
    internal class IntActionWrapper : FSharpFunc<int, Unit> {
        public FSharpFunc<int, Unit> Inner;
        internal IntActionWrapper(FSharpFunc<int, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(int value) {
            return Inner.Invoke(value);
        }
    }

    internal class UintIntActionWrapper : FSharpFunc<uint, FSharpFunc<int, Unit>> {
        public FSharpFunc<uint, FSharpFunc<int, Unit>> Inner;
        internal UintIntActionWrapper(FSharpFunc<uint, FSharpFunc<int, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, Unit> Invoke(uint value) {
            FSharpFunc<int, Unit> next = Inner.Invoke(value);
            return new Program.IntActionWrapper(next);
        }
    }

    internal class UintUintIntActionFunc : FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>> {
        public FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>> Inner;
        internal UintUintIntActionFunc(FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<uint, FSharpFunc<int, Unit>> Invoke(uint value) {
            FSharpFunc<uint, FSharpFunc<int, Unit>> next = Inner.Invoke(value);
            return new Program.UintIntActionWrapper(next);
        }
    }

    internal class IntUintUintIntActionFunc : FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>> {
        public FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>> Inner;
        internal IntUintUintIntActionFunc(FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>> Invoke(int value) {
            FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>> next = Inner.Invoke(value);
            return new Program.UintUintIntActionFunc(next);
        }
    }

    /// <summary>
    /// Outermost adapter for PrintInfo's first line. It takes FILE, then the rule count (int),
    /// order (uint), arity (uint) and size (int) through the nested links.
    /// </summary>
    internal class StringIntUintUintIntActionFunc : FSharpFunc<string, FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>>> {
        public FSharpFunc<string, FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>>> Inner;
        internal StringIntUintUintIntActionFunc(FSharpFunc<string, FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>> Invoke(string value) {
            FSharpFunc<int, FSharpFunc<uint, FSharpFunc<uint, FSharpFunc<int, Unit>>>> next = Inner.Invoke(value);
            return new Program.IntUintUintIntActionFunc(next);
        }
    }

    internal class IntActionPassThrough : FSharpFunc<int, Unit> {
        public FSharpFunc<int, Unit> Inner;
        internal IntActionPassThrough(FSharpFunc<int, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(int value) {
            return Inner.Invoke(value);
        }
    }

    internal class IntIntActionWrapper : FSharpFunc<int, FSharpFunc<int, Unit>> {
        public FSharpFunc<int, FSharpFunc<int, Unit>> Inner;
        internal IntIntActionWrapper(FSharpFunc<int, FSharpFunc<int, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, Unit> Invoke(int value) {
            FSharpFunc<int, Unit> next = Inner.Invoke(value);
            return new Program.IntActionPassThrough(next);
        }
    }

    /// <summary>
    /// Outermost adapter for the automaton figures. Its links end in IntActionPassThrough, where
    /// the priority count triggers printing.
    /// </summary>
    internal class IntIntIntActionFunc : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>> {
        public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>> Inner;
        internal IntIntIntActionFunc(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(int value) {
            FSharpFunc<int, FSharpFunc<int, Unit>> next = Inner.Invoke(value);
            return new Program.IntIntActionWrapper(next);
        }
    }

    /// <summary>
    /// Holds the inputs so the check can run as a Func on a pool task. Both maps passed to
    /// Algorithm.check are empty.
    /// </summary>
    internal sealed class PlainCheckRunner {
        public HORSC horsc;
        public ModelCheckLib.Automaton calA;
        public PlainCheckRunner(HORSC horsc, ModelCheckLib.Automaton calA) {
            this.horsc = horsc;
            this.calA = calA;
        }
        internal BasicTypes.Result Invoke() {
            return Algorithm.check(horsc, MapModule.Empty<ModelCheckLib.Terminal, ModelCheckLib.State>(), MapModule.Empty<ModelCheckLib.State, ModelCheckLib.Terminal>(), calA);
        }
    }

    /// <summary>
    /// Same as PlainCheckRunner, but with the automaton with raised priorities.
    /// </summary>
    internal sealed class DualCheckRunner {
        public HORSC horsc;
        public ModelCheckLib.Automaton calAop;
        public DualCheckRunner(HORSC horsc, ModelCheckLib.Automaton calAop) {
            this.horsc = horsc;
            this.calAop = calAop;
        }
        internal BasicTypes.Result Invoke() {
            return Algorithm.check(horsc, MapModule.Empty<ModelCheckLib.Terminal, ModelCheckLib.State>(), MapModule.Empty<ModelCheckLib.State, ModelCheckLib.Terminal>(), calAop);
        }
    }

    /// <summary>
    /// A hand-run state machine that yields at most two tasks. StepIndex 0 starts the
    /// semi-algorithm task if runsemi is set (step 1). Step 1, or step 0 without runsemi, starts
    /// the dual task if rundual is set (step 2). Step 2 or 3 ends the sequence. Each task starts as
    /// soon as it is yielded, so both run at once.
    /// </summary>
    internal sealed class CheckTaskSequence : GeneratedSequenceBase<Task> {
        public HORSC horsc;
        public ModelCheckLib.Automaton calA;
        public ModelCheckLib.Automaton calAop;
        public int StepIndex;
        public Task current;
        public CheckTaskSequence(HORSC horsc, ModelCheckLib.Automaton calA, ModelCheckLib.Automaton calAop, int stepIndex, Task current) {
            this.horsc = horsc;
            this.calA = calA;
            this.calAop = calAop;
            this.StepIndex = stepIndex;
            this.current = current;
        }
        /// <summary>
        /// Returns 1 when current holds a new task and 0 when the sequence has ended. With neither
        /// option set, nothing is yielded.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<Task> next) {
            switch (StepIndex) {
            case 1:
                break;
            case 2:
                StepIndex = 3;
                current = null;
                return 0;
            case 3:
                current = null;
                return 0;
            default:
                if (ModelCheckApp.Options.runsemi.contents) {
                    StepIndex = 1;
                    current = Task.Factory.StartNew<BasicTypes.Result>(new Func<BasicTypes.Result>(new Program.PlainCheckRunner(horsc, calA).Invoke));
                    return 1;
                }
                break;
            }
            if (ModelCheckApp.Options.rundual.contents) {
                StepIndex = 2;
                current = Task.Factory.StartNew<BasicTypes.Result>(new Func<BasicTypes.Result>(new Program.DualCheckRunner(horsc, calAop).Invoke));
                return 1;
            }
            StepIndex = 3;
            current = null;
            return 0;
        }
        /// <summary>
        /// Moving to step 3 makes every later GenerateNext end at once.
        /// </summary>
        public override void Close() {
            StepIndex = 3;
        }
        public override bool CheckClose {
            get {
                return false;
            }
        }
        public override Task LastGenerated {
            get {
                return current;
            }
        }
        /// <summary>
        /// A fresh enumerator starts over at step 0 with the same inputs, so enumerating again
        /// starts new tasks.
        /// </summary>
        public override IEnumerator<Task> GetFreshEnumerator() {
            return new Program.CheckTaskSequence(horsc, calA, calAop, 0, null);
        }
    }

    /// <summary>
    /// A verdict of the check on the dual automaton, counted for the automaton itself: the dual
    /// accepts exactly the trees the automaton rejects. An error stays an error.
    /// </summary>
    internal static BasicTypes.Result DualVerdict(BasicTypes.Result r) {
        // The dual and the automaton disagree on every tree, so Yes and No swap. The Yes given for
        // a dual No carries an empty type environment.
        if (r.IsYes) {
            return BasicTypes.Result.No;
        }
        if (r.IsNo) {
            return BasicTypes.Result.NewYes(MapModule.Empty<ModelCheckLib.NonTerminal, FSharpSet<ModelCheckLib.IntTypeADT.IntType>>());
        }
        return r;
    }

    /// <summary>
    /// Runs the checks CheckTaskSequence starts (the semi-algorithm on calA, its dual on
    /// IncrementPriorities calA, as runsemi and rundual ask) and returns the first verdict, the
    /// dual's counted the other way round. With a timeout set, no verdict in time is an error.
    /// </summary>
    internal static BasicTypes.Result Check(HORSC horsc, ModelCheckLib.Automaton calA) {
        // The dual check runs on the same automaton with its priorities raised by
        // IncrementPriorities.
        ModelCheckLib.Automaton calAop = AutomatonModule.IncrementPriorities(calA);
        List<Microsoft.FSharp.Control.FSharpAsync<BasicTypes.Result>> checks = new List<Microsoft.FSharp.Control.FSharpAsync<BasicTypes.Result>>();
        foreach (Task t in new CheckTaskSequence(horsc, calA, calAop, 0, null)) {
            // Each task comes from StartNew<Result>, so the cast back to Task<Result> holds.
            Task<BasicTypes.Result> task = (Task<BasicTypes.Result>)t;
            // The semi-algorithm's task, when it runs, comes first.
            if (!(ModelCheckApp.Options.runsemi.contents && checks.Count == 0)) {
                // Every task except a leading semi-algorithm task is a dual check, so its verdict
                // is flipped through DualVerdict once it finishes.
                task = task.ContinueWith<BasicTypes.Result>(d => DualVerdict(d.Result));
            }
            // Wraps each task as an F# async, so AsyncChoice.Choose can race them.
            checks.Add(Microsoft.FSharp.Control.FSharpAsync.AwaitTask(task));
        }
        // The checks cannot be cancelled, so the first answer is waited for as a task, which a
        // timeout can leave behind.
        Task<BasicTypes.Result> first = Microsoft.FSharp.Control.FSharpAsync.StartAsTask(AsyncChoice.Choose(checks), null, null);
        // Task.Wait takes milliseconds, so the timeout is read as milliseconds, and any negative
        // value becomes -1 (wait forever). If the time runs out, the verdict is the error
        // "Timeout".
        return first.Wait(ModelCheckApp.Options.timeout.contents < 0 ? -1 : ModelCheckApp.Options.timeout.contents)
            ? first.Result : BasicTypes.Result.NewError("Timeout");
    }

    internal partial class IntTypeAutomatonPredicate : FSharpFunc<ModelCheckLib.IntTypeADT.IntType, bool> {
        public ModelCheckLib.Automaton calA;
        internal IntTypeAutomatonPredicate(ModelCheckLib.Automaton calA) {
            this.calA = calA;
        }
        /// <summary>
        /// Whether t ends in the automaton's initial state: a type environment is a certificate
        /// when it gives the start symbol such a type.
        /// </summary>
        public override bool Invoke(ModelCheckLib.IntTypeADT.IntType t) {
            // Uses F# structural equality on states to compare the state of t with calA.initial.
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ModelCheckLib.State>(ModelCheckLib.IntTypeADT.IntTypeModule.state(t), calA.initial);
        }
    }

    /// <summary>
    /// Last link of the --latex row writer; the time string finishes it.
    /// </summary>
    internal class StringSinkWrapper : FSharpFunc<string, Unit> {
        public FSharpFunc<string, Unit> Inner;
        internal StringSinkWrapper(FSharpFunc<string, Unit> inner) {
            this.Inner = inner;
        }
        public override Unit Invoke(string value) {
            return Inner.Invoke(value);
        }
    }

    /// <summary>
    /// Takes FILE first, then returns an adapter that waits for the seconds string.
    /// </summary>
    internal class StringCurriedSink : FSharpFunc<string, FSharpFunc<string, Unit>> {
        public FSharpFunc<string, FSharpFunc<string, Unit>> Inner;
        internal StringCurriedSink(FSharpFunc<string, FSharpFunc<string, Unit>> inner) {
            this.Inner = inner;
        }
        public override FSharpFunc<string, Unit> Invoke(string value) {
            FSharpFunc<string, Unit> next = Inner.Invoke(value);
            return new Program.StringSinkWrapper(next);
        }
    }
}
