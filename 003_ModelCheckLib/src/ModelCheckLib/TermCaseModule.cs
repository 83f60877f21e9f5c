using Microsoft.FSharp.Core;
using System;
using Microsoft.FSharp.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core.CompilerServices;
using System.Linq;

namespace ModelCheckLib
{
    [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class TermCaseModule
    {
        /// <summary>
        /// Walks down the function side of nested applications and conses each argument onto acc;
        /// the outermost argument is met first and so ends up last. For App(App(f,a),b), acc
        /// becomes [b], then [a; b], and u reaches f. The leftmost leaf is cast to a symbol.
        /// </summary>
        internal static Tuple<Symbol, FSharpList<TermCase>> SplitApplication(FSharpList<TermCase> acc, TermCase u)
        {
            TermCase arg;
            while (u is TermCase.App)
            {
                arg = ((TermCase.App)u).item2;
                FSharpList<TermCase> acc2 = FSharpList<TermCase>.Cons(arg, acc);
                u = ((TermCase.App)u).item1;
                acc = acc2;
            }
            Symbol head = ((TermCase.Sym)u).item;
            return new Tuple<Symbol, FSharpList<TermCase>>(head, acc);
        }

        /// <summary>The head symbol of t and its arguments in order: f a b gives f with [a; b].</summary>
        public static Tuple<Symbol, FSharpList<TermCase>> @long(TermCase t)
        {
            // An empty starting accumulator means a bare symbol yields an empty argument list.
            return TermCaseModule.SplitApplication(FSharpList<TermCase>.Empty, t);
        }

        /// <summary>
        /// Turns a term of the input into a term of the checker. An identifier is a variable if the
        /// rule binds it, else a non-terminal or a terminal as the classifiers say; each symbol
        /// carries the place where it is written.
        /// </summary>
        public static TermCase ofSyntax(FSharpFunc<HORSSyntax.SynIdent, FSharpOption<Variable>> vmap, FSharpFunc<HORSSyntax.SynIdent, FSharpOption<NonTerminal>> ntmap, FSharpFunc<HORSSyntax.SynIdent, FSharpOption<Terminal>> tmap, FSharpFunc<HORSSyntax.SynIdent, FSharpOption<State>> smap, HORSSyntax.SynTerm t)
        {
            if (t is HORSSyntax.SynTerm.App)
            {
                HORSSyntax.SynTerm.App a = (HORSSyntax.SynTerm.App)t;
                return TermCase.NewApp(ofSyntax(vmap, ntmap, tmap, smap, a.Item1), ofSyntax(vmap, ntmap, tmap, smap, a.Item2));
            }
            HORSSyntax.SynIdent i = ((HORSSyntax.SynTerm.Sym)t).Item;
            FSharpOption<Variable> v = vmap.Invoke(i);
            // Lookups run in a fixed order: variable, then non-terminal, then terminal. A later
            // map is not consulted once an earlier one matches. An F# None option is null, hence
            // the null tests.
            FSharpOption<NonTerminal> n = v == null ? ntmap.Invoke(i) : null;
            FSharpOption<Terminal> c = v == null && n == null ? tmap.Invoke(i) : null;
            // An identifier that no map recognises aborts the whole conversion; the message starts
            // with the three components of i.Pos, followed by the name.
            if (v == null && n == null && c == null)
                throw new Exception(string.Format("{0}({1},{2}): '{3}' is neither a variable, a non-terminal nor a terminal", i.Pos.Item1, i.Pos.Item2, i.Pos.Item3, i.Name));
            Symbol s = v != null ? Symbol.NewV(v.Value) : n != null ? Symbol.NewN(n.Value) : Symbol.NewT(c.Value);
            return TermCase.NewSym(SymbolModule.RebuildSymbol(s, i));
        }

        /// <summary>
        /// Replaces every variable leaf that is a key of sub with its mapped term and rebuilds
        /// applications around the results. Unmapped variables, terminals and non-terminals come
        /// back as the same objects. A substituted term is not searched again, so any variables
        /// inside it stay as they are.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static TermCase substitute(TermCase t, FSharpMap<Variable, TermCase> sub)
        {
            Symbol sym;
            if (t is TermCase.Sym && (sym = ((TermCase.Sym)t).item) is Symbol.VariableSymbol)
            {
                Variable v = ((Symbol.VariableSymbol)sym).item;
                if (MapModule.ContainsKey<Variable, TermCase>(v, sub))
                {
                    Variable key = ((Symbol.VariableSymbol)sym).item;
                    return sub[key];
                }
            }
            if (t is TermCase.App)
            {
                TermCase arg = ((TermCase.App)t).item2;
                TermCase fun = ((TermCase.App)t).item1;
                return TermCase.NewApp(TermCaseModule.substitute(fun, sub), TermCaseModule.substitute(arg, sub));
            }
            return t;
        }

        /// <summary>
        /// Only a bare symbol counts here; an application headed by a variable gives false, and the
        /// same holds for the other tests.
        /// </summary>
        public static bool isVariable(TermCase t)
        {
            Symbol item;
            return t is TermCase.Sym && (item = ((TermCase.Sym)t).item) is Symbol.VariableSymbol;
        }

        public static bool isTerminal(TermCase t)
        {
            Symbol item;
            return t is TermCase.Sym && (item = ((TermCase.Sym)t).item) is Symbol.TerminalSymbol;
        }

        public static bool isNonTerminal(TermCase t)
        {
            Symbol item;
            return t is TermCase.Sym && (item = ((TermCase.Sym)t).item) is Symbol.NonTerminalSymbol;
        }

        public static bool isApp(TermCase t)
        {
            return t is TermCase.App;
        }

        /// <summary>
        /// Counts symbol leaves only, since an application adds nothing of its own: f a b has size
        /// 3, and a bare symbol has size 1.
        /// </summary>
        public static int size(TermCase t)
        {
            if (t is TermCase.App)
            {
                TermCase arg = ((TermCase.App)t).item2;
                TermCase fun = ((TermCase.App)t).item1;
                return TermCaseModule.size(fun) + TermCaseModule.size(arg);
            }
            return 1;
        }

        /// <summary>
        /// The returned function maps an argument index n to a DOT edge from node id to node id
        /// followed by n.
        /// </summary>
        internal static FSharpFunc<T, string> MakeEdgeFormatter<T>(string id)
        {
            return new EdgeLabelFormatter<T>(id);
        }

        /// <summary>
        /// A term headed by a terminal becomes one labelled node, then one edge per argument, then
        /// each argument's own lines, with argument i named id followed by i. A term headed by a
        /// variable or non-terminal becomes a single node labelled with the whole term and has no
        /// children.
        /// </summary>
        internal static string ToDotNodes(TermCase t, string id)
        {
            Tuple<Symbol, FSharpList<TermCase>> tuple = TermCaseModule.@long(t);
            Symbol head = tuple.Item1;
            FSharpList<TermCase> args = tuple.Item2;
            if (head is Symbol.TerminalSymbol)
            {
                Terminal terminal = ((Symbol.TerminalSymbol)head).item;
                string first = FSharpFunc<string, Terminal>.InvokeFast<string>(new CurriedTerminalWrapper(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<Terminal, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<Terminal, string>>, Unit, string, string, Tuple<string, Terminal>>("node%s [label=\"%A\"];"))), id, terminal);
                // The range covers 0 to args.Length - 1 and is empty for no arguments, so a bare
                // terminal yields only its node line. With id "0" and args [a; b], the output is
                // the node line, then node0 -> node00; and node0 -> node01;, then the lines of a
                // under "00" and of b under "01", joined by newlines.
                return string.Join("\n", Enumerable.ToArray<string>(FSharpList<string>.Cons(first, Operators.op_Append<string>(ListModule.Map<int, string>(TermCaseModule.MakeEdgeFormatter<int>(id), SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, args.Length - 1)))), ListModule.MapIndexed<TermCase, string>(new IndexedNodeWriter(id), args)))));
            }
            // The %A label prints the full term, arguments included.
            return FSharpFunc<string, TermCase>.InvokeFast<string>(new CurriedTermWrapper(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<TermCase, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<TermCase, string>>, Unit, string, string, Tuple<string, TermCase>>("node%s [label=\"%A\"];"))), id, t);
        }

        /// <summary>
        /// Second stage of CurriedStringWrapper; it passes one string on to Inner.
        /// </summary>
        [Serializable]
        internal class StringFunctionWrapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            internal StringFunctionWrapper(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                return this.Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Applies Inner to the first string and wraps the function it returns, so a two-argument
        /// %s %s format can be called through InvokeFast.
        /// </summary>
        [Serializable]
        internal class CurriedStringWrapper : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;

            internal CurriedStringWrapper(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> next = this.Inner.Invoke(value);
                return new StringFunctionWrapper(next);
            }
        }

        /// <summary>
        /// Holds the parent id; n is turned into text with ToString and appended, so index 3 under
        /// id "0" gives node0 -&gt; node03;.
        /// </summary>
        [Serializable]
        internal class EdgeLabelFormatter<T> : FSharpFunc<T, string>
        {
            public string id;

            internal EdgeLabelFormatter(string id)
            {
                this.id = id;
            }

            public override string Invoke(T n)
            {
                return FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringWrapper(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("node%s -> node%s;"))), this.id, string.Concat(this.id, n.ToString()));
            }
        }

        /// <summary>
        /// Second stage of CurriedTerminalWrapper; it passes the terminal on to Inner.
        /// </summary>
        [Serializable]
        internal class TerminalFunctionWrapper : FSharpFunc<Terminal, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Terminal, string> Inner;

            internal TerminalFunctionWrapper(FSharpFunc<Terminal, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(Terminal value)
            {
                return this.Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Feeds the id and then the terminal to the terminal node format, in that order.
        /// </summary>
        [Serializable]
        internal class CurriedTerminalWrapper : FSharpFunc<string, FSharpFunc<Terminal, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<Terminal, string>> Inner;

            internal CurriedTerminalWrapper(FSharpFunc<string, FSharpFunc<Terminal, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<Terminal, string> Invoke(string value)
            {
                FSharpFunc<Terminal, string> next = this.Inner.Invoke(value);
                return new TerminalFunctionWrapper(next);
            }
        }

        /// <summary>
        /// Called by MapIndexed for each argument; it recurses under id followed by i, the same
        /// name that EdgeLabelFormatter targets.
        /// </summary>
        [Serializable]
        internal class IndexedNodeWriter : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, TermCase, string>
        {
            public string id;

            internal IndexedNodeWriter(string id)
            {
                this.id = id;
            }

            public override string Invoke(int i, TermCase t)
            {
                return TermCaseModule.ToDotNodes(t, string.Concat(this.id, i.ToString()));
            }
        }

        /// <summary>
        /// Second stage of CurriedTermWrapper; it passes the term on to Inner.
        /// </summary>
        [Serializable]
        internal class TermFunctionWrapper : FSharpFunc<TermCase, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TermCase, string> Inner;

            internal TermFunctionWrapper(FSharpFunc<TermCase, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(TermCase value)
            {
                return this.Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Feeds the id and then the whole term to the node format used for non-terminal and
        /// variable heads.
        /// </summary>
        [Serializable]
        internal class CurriedTermWrapper : FSharpFunc<string, FSharpFunc<TermCase, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<TermCase, string>> Inner;

            internal CurriedTermWrapper(FSharpFunc<string, FSharpFunc<TermCase, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<TermCase, string> Invoke(string value)
            {
                FSharpFunc<TermCase, string> next = this.Inner.Invoke(value);
                return new TermFunctionWrapper(next);
            }
        }
    }
}
