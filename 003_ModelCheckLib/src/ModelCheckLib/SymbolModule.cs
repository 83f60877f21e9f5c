namespace ModelCheckLib {
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using ModelCheckLib;
    using System;
    using System.Runtime.CompilerServices;

    [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SymbolModule {
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Symbol RebuildSymbol(Symbol s, global::HORSSyntax.SynIdent i) {
            Symbol.TerminalSymbol symbol3;
            Terminal terminal;
            NonTerminal nonTerminal;
            Variable variable;
            Tuple<string, int, int> tuple = i.Pos;
            int item = tuple.Item3;
            int num2 = tuple.Item2;
            string str = tuple.Item1;
            // The Pos fields go into the span in the order they are stored.
            Identifier.Span span = Identifier.Span.NewSourced(new Identifier.SpanData(str, num2, item));
            Symbol symbol = s;
            if (symbol is Symbol.TerminalSymbol) {
                symbol3 = (Symbol.TerminalSymbol)s;
                terminal = symbol3.item;
                return Symbol.NewT(new Terminal(Identifier.IdentModule.mkSameWithSrcs(terminal.IdentValue, span)));
            }
            if (symbol is Symbol.NonTerminalSymbol) {
                Symbol.NonTerminalSymbol n = (Symbol.NonTerminalSymbol)s;
                nonTerminal = n.item;
                return Symbol.NewN(new NonTerminal(Identifier.IdentModule.mkSameWithSrcs(nonTerminal.IdentValue, span)));
            }
            // Anything that is neither a terminal nor a non-terminal is cast as a variable. Any
            // other case would throw InvalidCastException.
            Symbol.VariableSymbol v = (Symbol.VariableSymbol)s;
            variable = v.item;
            return Symbol.NewV(new Variable(Identifier.IdentModule.mkSameWithSrcs(variable.IdentValue, span)));
        }
   }
}
