/*
 * Rebuilds a symbol so that it keeps its identifier value but carries a new source span built from
 * a syntax identifier's file, line and column. The result has the same case as the input:
 * terminal, non-terminal or variable.
 */
namespace ModelCheckLib {
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using ModelCheckLib;
    using System;
    using System.Runtime.CompilerServices;

    [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SymbolModule {
        /// <summary>
        /// The argument counts {1, 1} let F# callers treat the method as curried, taking the symbol
        /// first and the syntax identifier second.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Symbol RebuildSymbol(Symbol s, global::HORSSyntax.SynIdent i) {
            Symbol.TerminalSymbol terminalSymbol;
            Terminal terminal;
            NonTerminal nonTerminal;
            Variable variable;
            // Pos is unpacked as file, line and column and wrapped as a Sourced span, which all
            // three branches below share.
            Tuple<string, int, int> tuple = i.Pos;
            int column = tuple.Item3;
            int line = tuple.Item2;
            string file = tuple.Item1;
            Identifier.Span span = Identifier.Span.NewSourced(new Identifier.SpanData(file, line, column));
            if (s is Symbol.TerminalSymbol) {
                terminalSymbol = (Symbol.TerminalSymbol)s;
                terminal = terminalSymbol.item;
                return Symbol.NewT(new Terminal(Identifier.IdentModule.mkSameWithSrcs(terminal.IdentValue, span)));
            }
            if (s is Symbol.NonTerminalSymbol) {
                Symbol.NonTerminalSymbol n = (Symbol.NonTerminalSymbol)s;
                nonTerminal = n.item;
                return Symbol.NewN(new NonTerminal(Identifier.IdentModule.mkSameWithSrcs(nonTerminal.IdentValue, span)));
            }
            // Any symbol that is neither a terminal nor a non-terminal is cast to VariableSymbol.
            // An input of another case would throw InvalidCastException here.
            Symbol.VariableSymbol v = (Symbol.VariableSymbol)s;
            variable = v.item;
            return Symbol.NewV(new Variable(Identifier.IdentModule.mkSameWithSrcs(variable.IdentValue, span)));
        }
   }
}
