using System;
using FParsec;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Identifier;

namespace HORSSyntax
{
    using P = FSharpFunc<CharStream<Unit>, Reply<Unit>>;

    /// <summary>
    /// Reads an input file: four blocks in braces, each list separated by ';'.
    /// <code>
    /// { S : o; F : (o -> o) -> o; a : o -> o -> o; b : o -> o; c : o }   sorts
    /// { S = F b; F f = a (f c) (F f) }                                    rules, the first for the start symbol
    /// { q0 a -> (1, q0) (2, q1) | (2, q0); q0 b -> (1, q1); q1 c -> }     transitions, disjuncts separated by '|'
    /// { (q0, 2) (q1, 1) }                                                 priorities
    /// </code>
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Parser
    {
        static FSharpFunc<CharStream<Unit>, Reply<T>> Tok<T>(FSharpFunc<CharStream<Unit>, Reply<T>> p) => Primitives.op_DotGreaterGreater(p, CharParsers.spaces<Unit>());

        static FSharpFunc<CharStream<Unit>, Reply<B>> Map<A, B>(FSharpFunc<CharStream<Unit>, Reply<A>> p, Func<A, B> f) => Primitives.op_BarGreaterGreater(p, FSharpFunc<A, B>.FromConverter(x => f(x)));

        /// <summary>An identifier read by p, with the file, line and column where it starts.</summary>
        static FSharpFunc<CharStream<Unit>, Reply<SynIdent>> Ident(FSharpFunc<CharStream<Unit>, Reply<Ident>> p) =>
            Map(Primitives.op_DotGreaterGreaterDot(CharParsers.getPosition<Unit>(), p),
                t => new SynIdent(t.Item2, new Tuple<string, int, int>(t.Item1.StreamName, (int)t.Item1.Line, (int)t.Item1.Column)));

        static FSharpFunc<CharStream<Unit>, Reply<FSharpList<T>>> Block<T>(FSharpFunc<CharStream<Unit>, Reply<T>> p) =>
            Parsers.pInBraces(Primitives.sepEndBy(p, Tok(Parsers.pSemicolon)));

        public static readonly FSharpFunc<CharStream<Unit>, Reply<Sort>> pSort;
        public static readonly FSharpFunc<CharStream<Unit>, Reply<SynTerm>> pTerm;
        public static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<SynScheme, SynPAutomaton>>> pFile;

        static Parser()
        {
            var sortRef = Primitives.createParserForwardedToRef<Sort, Unit>();
            var sortAtom = Primitives.op_LessBarGreater(Map(Tok(CharParsers.pstring<Unit>("o")), _ => Sort.O), Parsers.pInParens(sortRef.Item1));
            pSort = Map(Primitives.op_DotGreaterGreaterDot(sortAtom, Primitives.opt(Primitives.op_GreaterGreaterDot(Tok(Parsers.pArrow), sortRef.Item1))),
                t => t.Item2 == null ? t.Item1 : Sort.NewSArrow(t.Item1, t.Item2.Value));
            sortRef.Item2.contents = pSort;

            var termRef = Primitives.createParserForwardedToRef<SynTerm, Unit>();
            var termAtom = Primitives.op_LessBarGreater(Map(Ident(IdentModule.Parsers.pIdent), SynTerm.NewSym), Parsers.pInParens(termRef.Item1));
            pTerm = Map(Primitives.many1(termAtom), ts => ListModule.Reduce(FSharpFunc<SynTerm, FSharpFunc<SynTerm, SynTerm>>.FromConverter(f => FSharpFunc<SynTerm, SynTerm>.FromConverter(a => SynTerm.NewApp(f, a))), ts));
            termRef.Item2.contents = pTerm;

            // x : sort
            var decl = Primitives.op_DotGreaterGreaterDot(Primitives.op_DotGreaterGreater(Ident(IdentModule.Parsers.pIdent), Tok(Parsers.pColon)), pSort);
            // F x y = term
            var rule = Map(Primitives.op_DotGreaterGreaterDot(Primitives.op_DotGreaterGreater(Primitives.op_DotGreaterGreaterDot(Ident(IdentModule.Parsers.pIdentU), Primitives.many(Ident(IdentModule.Parsers.pIdent))), Tok(Parsers.pEq)), pTerm),
                t => new SynRule(t.Item1.Item1, t.Item1.Item2, t.Item2));
            // q a -> (1, q1) (2, q2) | (1, q3): one transition per disjunct
            var conj = Primitives.many(Parsers.pair(Tok(CharParsers.pint32<Unit>()), Ident(IdentModule.Parsers.pIdent)));
            var trans = Map(Primitives.op_DotGreaterGreaterDot(Primitives.op_DotGreaterGreater(Primitives.op_DotGreaterGreaterDot(Ident(IdentModule.Parsers.pIdent), Ident(IdentModule.Parsers.pIdentL)), Tok(Parsers.pArrow)), Primitives.sepBy(conj, Tok(Parsers.pBar))),
                t => ListModule.Map(FSharpFunc<FSharpList<Tuple<int, SynIdent>>, SynTransition>.FromConverter(succs => new SynTransition(t.Item1.Item1, t.Item1.Item2, succs)), t.Item2));
            // (q, 2)
            var prio = Parsers.pPair(Ident(IdentModule.Parsers.pIdent), Tok(CharParsers.pint32<Unit>()));

            var all = Primitives.op_DotGreaterGreaterDot(Primitives.op_DotGreaterGreaterDot(Block(decl), Block(rule)), Primitives.op_DotGreaterGreaterDot(Block(trans), Parsers.pInBraces(Primitives.many(prio))));
            pFile = Map(Primitives.op_DotGreaterGreater(Primitives.op_GreaterGreaterDot(CharParsers.spaces<Unit>(), all), CharParsers.eof<Unit>()),
                t => new Tuple<SynScheme, SynPAutomaton>(
                    new SynScheme(new SortEnv<SynIdent>(MapModule.OfList(t.Item1.Item1)), t.Item1.Item2),
                    new SynPAutomaton(ListModule.Concat(t.Item2.Item1), t.Item2.Item2)));
        }

        /// <summary>
        /// The error where the parser got furthest. Braces and parentheses backtrack when they do
        /// not close, so FParsec reports a failure inside them as nested under the opening one.
        /// </summary>
        public static FParsec.Error.ParserError furthest(FParsec.Error.ParserError e)
        {
            FParsec.Error.ParserError best = e;
            for (ErrorMessageList l = e.Messages; l != null; l = l.Tail)
            {
                ErrorMessage.NestedError n = l.Head as ErrorMessage.NestedError;
                ErrorMessage.CompoundError c = l.Head as ErrorMessage.CompoundError;
                FParsec.Error.ParserError inner = n != null ? furthest(new FParsec.Error.ParserError(n.Position, n.UserState, n.Messages))
                    : c != null && c.NestedErrorMessages != null ? furthest(new FParsec.Error.ParserError(c.NestedErrorPosition, c.NestedErrorUserState, c.NestedErrorMessages)) : null;
                if (inner != null && inner.Position.Index > best.Position.Index)
                    best = inner;
            }
            return best;
        }

        /// <summary>Reads and parses the file; a failure carries FParsec's position and message.</summary>
        public static CharParsers.ParserResult<Tuple<SynScheme, SynPAutomaton>, Unit> parseFile(string file)
        {
            return CharParsers.runParserOnFile(pFile, null, file, System.Text.Encoding.UTF8);
        }
    }
}
