using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using HORSSyntax;

// The program reads the classifiers (App.ModelChecking.SymbolMaps) and the value tree printer
// (TermCaseModule.ToDotNodes), which are internal here.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ModelCheckApp")]

namespace ModelCheckLib
{
    /// <summary>
    /// Tells what an identifier of the input stands for, by the naming convention: a name with an
    /// upper-case initial is a non-terminal, one with a lower-case initial a terminal. A state is
    /// only ever read where a state stands, so any name is one.
    /// </summary>
    [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ClassificationModule
    {
        /// <summary>
        /// Adds to m the symbol that make builds for i, carrying the place where i is written.
        /// </summary>
        public static FSharpMap<SynIdent, T> mkSym<T>(FSharpFunc<Identifier.Ident, T> make, FSharpFunc<T, Identifier.Ident> name, FSharpMap<SynIdent, T> m, SynIdent i)
        {
            Identifier.Span span = Identifier.Span.NewSourced(new Identifier.SpanData(i.Pos.Item1, i.Pos.Item2, i.Pos.Item3));
            return m.Add(i, make.Invoke(Identifier.IdentModule.mkSameWithSrcs(name.Invoke(make.Invoke(i.Name)), span)));
        }

        [Serializable]
        internal class NonTerminalConventionFunc : FSharpFunc<SynIdent, FSharpOption<NonTerminal>>
        {
            internal NonTerminalConventionFunc()
            {
            }

            public override FSharpOption<NonTerminal> Invoke(SynIdent i)
            {
                return char.IsUpper(i.Name.SrcString[0]) ? FSharpOption<NonTerminal>.Some(new NonTerminal(i.Name)) : null;
            }
        }

        [Serializable]
        internal class TerminalConventionFunc : FSharpFunc<SynIdent, FSharpOption<Terminal>>
        {
            internal TerminalConventionFunc()
            {
            }

            public override FSharpOption<Terminal> Invoke(SynIdent i)
            {
                return char.IsLower(i.Name.SrcString[0]) ? FSharpOption<Terminal>.Some(new Terminal(i.Name)) : null;
            }
        }

        [Serializable]
        internal class StateConventionFunc : FSharpFunc<SynIdent, FSharpOption<State>>
        {
            internal StateConventionFunc()
            {
            }

            public override FSharpOption<State> Invoke(SynIdent i)
            {
                return FSharpOption<State>.Some(new State(i.Name));
            }
        }
    }
}
