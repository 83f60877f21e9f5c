using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Ident = Identifier.Ident;

namespace HORSSyntax
{
    /// <summary>
    /// A sort: the base sort o of trees, or an arrow from a domain sort to a codomain sort.
    /// Equality and ordering are structural (tag first, then the parts). It carries no F# union
    /// attributes, so that F#'s %A printing goes through show.
    /// </summary>
    [Serializable]
    [StructuredFormatDisplay("{show}")]
    public abstract class Sort : IEquatable<Sort>, IStructuralEquatable, IComparable<Sort>, IComparable, IStructuralComparable
    {
        internal static readonly Sort _unique_O = new _O();

        internal Sort()
        {
        }

        public static Sort O => _unique_O;

        public static Sort NewSArrow(Sort item1, Sort item2) => new SArrow(item1, item2);

        public bool IsO => this is _O;

        public bool IsSArrow => this is SArrow;

        public int Tag => this is SArrow ? 1 : 0;

        /// <summary>o, or d -> c with a parenthesised arrow domain: (o -> o) -> o.</summary>
        public string show
        {
            get
            {
                SArrow a = this as SArrow;
                if (a == null)
                    return "o";
                return (a.Item1 is SArrow ? "(" + a.Item1.show + ")" : a.Item1.show) + " -> " + a.Item2.show;
            }
        }

        public override string ToString() => this.show;

        public int CompareTo(object obj, IComparer comp)
        {
            Sort that = (Sort)obj;
            if (that == null)
                return 1;
            if (this.Tag != that.Tag)
                return this.Tag - that.Tag;
            SArrow a = this as SArrow;
            if (a == null)
                return 0;
            SArrow b = (SArrow)that;
            int c = a.Item1.CompareTo(b.Item1, comp);
            return c != 0 ? c : a.Item2.CompareTo(b.Item2, comp);
        }

        public int CompareTo(Sort obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => this.CompareTo((Sort)obj, LanguagePrimitives.GenericComparer);

        public int GetHashCode(IEqualityComparer comp)
        {
            SArrow a = this as SArrow;
            if (a == null)
                return 0;
            int num = 1;
            num = -1640531527 + (a.Item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            return -1640531527 + (a.Item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        }

        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Sort that = obj as Sort;
            return that != null && this.CompareTo(that, LanguagePrimitives.GenericComparer) == 0;
        }

        public bool Equals(Sort obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        public sealed override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        [Serializable]
        internal class _O : Sort
        {
        }

        [Serializable]
        public class SArrow : Sort
        {
            internal readonly Sort item1;
            internal readonly Sort item2;

            internal SArrow(Sort item1, Sort item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
            public Sort Item1 => this.item1;
            public Sort Item2 => this.item2;
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SortModule
    {
        /// <summary>The order of o is 0; of d -> c it is the larger of order d + 1 and order c.</summary>
        public static uint order(Sort s)
        {
            Sort.SArrow a = s as Sort.SArrow;
            if (a == null)
                return 0u;
            return Math.Max(order(a.Item1) + 1u, order(a.Item2));
        }

        /// <summary>The number of arguments: arrows along the codomain.</summary>
        public static uint arity(Sort s)
        {
            Sort.SArrow a = s as Sort.SArrow;
            return a == null ? 0u : 1u + arity(a.Item2);
        }
    }

    /// <summary>A table of sorts, compared and hashed structurally through its map.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SortEnv<T> : IEquatable<SortEnv<T>>, IStructuralEquatable, IComparable<SortEnv<T>>, IComparable, IStructuralComparable
    {
        internal readonly FSharpMap<T, Sort> env;

        public SortEnv(FSharpMap<T, Sort> env)
        {
            this.env = env;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpMap<T, Sort> Env => this.env;

        public int CompareTo(object obj, IComparer comp)
        {
            SortEnv<T> that = (SortEnv<T>)obj;
            if (that == null)
                return 1;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<T, Sort>>(comp, this.env, that.env);
        }

        public int CompareTo(SortEnv<T> obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int GetHashCode(IEqualityComparer comp) => -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<T, Sort>>(comp, this.env);

        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            SortEnv<T> that = obj as SortEnv<T>;
            return that != null && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<T, Sort>>(comp, this.env, that.env);
        }

        public bool Equals(SortEnv<T> obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        public sealed override bool Equals(object obj) => this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// An identifier as written at one place of the input. Equality and ordering go through the
    /// name alone, so the occurrences of one name at different places are one key.
    /// </summary>
    [Serializable]
    [StructuredFormatDisplay("{Name}")]
    [CustomEquality]
    [CustomComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SynIdent : IEquatable<SynIdent>, IComparable<SynIdent>, IComparable
    {
        internal readonly Ident name;
        internal readonly Tuple<string, int, int> pos;

        public SynIdent(Ident name, Tuple<string, int, int> pos)
        {
            this.name = name;
            this.pos = pos;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Ident Name => this.name;

        /// <summary>File, line and column.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Tuple<string, int, int> Pos => this.pos;

        public override string ToString() => this.name.ToString();

        public int CompareTo(SynIdent obj) => this.name.CompareTo(obj.name);

        public int CompareTo(object obj) => this.CompareTo((SynIdent)obj);

        public override int GetHashCode() => this.name.GetHashCode();

        public bool Equals(SynIdent obj) => obj != null && this.name.Equals(obj.name);

        public override bool Equals(object obj) => this.Equals(obj as SynIdent);
    }

    /// <summary>A term: an identifier, or an application of a term to an argument term.</summary>
    [Serializable]
    public abstract class SynTerm
    {
        internal SynTerm()
        {
        }

        public static SynTerm NewSym(SynIdent item) => new Sym(item);

        public static SynTerm NewApp(SynTerm item1, SynTerm item2) => new App(item1, item2);

        [Serializable]
        public class Sym : SynTerm
        {
            internal readonly SynIdent item;

            internal Sym(SynIdent item)
            {
                this.item = item;
            }
            public SynIdent Item => this.item;
        }

        [Serializable]
        public class App : SynTerm
        {
            internal readonly SynTerm item1;
            internal readonly SynTerm item2;

            internal App(SynTerm item1, SynTerm item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
            public SynTerm Item1 => this.item1;
            public SynTerm Item2 => this.item2;
        }
    }

    /// <summary>A rewrite rule: Head Vars = Rhs.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SynRule
    {
        public SynRule(SynIdent head, FSharpList<SynIdent> vars, SynTerm rhs)
        {
            this.Head = head;
            this.Vars = vars;
            this.Rhs = rhs;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public SynIdent Head { get; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<SynIdent> Vars { get; }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public SynTerm Rhs { get; }
    }

    /// <summary>
    /// A scheme: the sorts of its terminals and non-terminals (Cxt) and its rules, the first of
    /// which rewrites the start symbol.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SynScheme
    {
        public SynScheme(SortEnv<SynIdent> cxt, FSharpList<SynRule> rules)
        {
            this.Cxt = cxt;
            this.Rules = rules;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public SortEnv<SynIdent> Cxt { get; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<SynRule> Rules { get; }
    }

    /// <summary>
    /// One disjunct of the transition of State on Symbol: a conjunction of (direction, state)
    /// pairs. Several transitions with the same State and Symbol are the disjuncts.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SynTransition
    {
        public SynTransition(SynIdent state, SynIdent symbol, FSharpList<Tuple<int, SynIdent>> succs)
        {
            this.State = state;
            this.Symbol = symbol;
            this.Succs = succs;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public SynIdent State { get; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public SynIdent Symbol { get; }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<Tuple<int, SynIdent>> Succs { get; }
    }

    /// <summary>
    /// An alternating parity automaton: its transitions, the first of which is from the initial
    /// state, and the priorities of its states.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SynPAutomaton
    {
        public SynPAutomaton(FSharpList<SynTransition> transitions, FSharpList<Tuple<SynIdent, int>> priorities)
        {
            this.Transitions = transitions;
            this.Priorities = priorities;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpList<SynTransition> Transitions { get; }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<Tuple<SynIdent, int>> Priorities { get; }
    }
}
