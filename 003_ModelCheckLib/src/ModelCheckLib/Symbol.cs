/*
 * Represents a grammar symbol as exactly one of three cases (terminal, nonterminal or variable),
 * each a nested subclass that wraps a single item of the matching type. Callers build values
 * through NewT, NewN and NewV and test the case with the Is properties or Tag, which numbers the
 * cases 0, 1 and 2. Equality, ordering and hashing all follow one pattern: compare Tag first, and
 * only when the tags match, cast both sides to the same case and defer to the wrapped items. The
 * show property and the debugger proxies expose the wrapped item for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.FSharp.Core;

namespace ModelCheckLib
{
    /// <summary>
    /// The internal constructor means the only subclasses are the three nested case classes, or
    /// others in this assembly, so the type tests below can treat terminal as the remaining case.
    /// </summary>
    [Serializable]
    [StructuredFormatDisplay("{show}")]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Symbol : IEquatable<Symbol>, System.Collections.IStructuralEquatable, IComparable<Symbol>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Not public so that code outside the assembly cannot add cases that Tag and the
        /// comparison methods would misclassify as terminals.
        /// </summary>
        [DebuggerNonUserCode]
        internal Symbol()
        {
        }

        /// <summary>
        /// Each factory allocates a fresh case object; two symbols built from equal items are equal
        /// under Equals but are not the same reference.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Symbol NewT(Terminal item)
        {
            return new TerminalSymbol(item);
        }

        /// <summary>
        /// The Is properties are plain type tests against the nested case classes and agree with
        /// Tag: IsTerminal is true exactly when Tag is 0.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTerminal
        {
            get
            {
                return this is TerminalSymbol;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Symbol NewN(NonTerminal item)
        {
            return new NonTerminalSymbol(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNonTerminal
        {
            get
            {
                return this is NonTerminalSymbol;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Symbol NewV(Variable item)
        {
            return new VariableSymbol(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsVariable
        {
            get
            {
                return this is VariableSymbol;
            }
        }

        /// <summary>
        /// Tag gives each case a fixed number that drives ordering and hashing: terminal 0,
        /// nonterminal 1, variable 2.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            get
            {
                Symbol _unmatched = this;
                // Terminal gets 0 by elimination, since it is neither of the two cases tested
                // explicitly.
                return ((_unmatched is Symbol.VariableSymbol) ? 2 : ((_unmatched is Symbol.NonTerminalSymbol) ? 1 : 0));
            }
        }

        /// <summary>
        /// Backs the DebuggerDisplay attribute by formatting the whole value with the F# printf
        /// pattern "%+0.8A".
        /// </summary>
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Symbol, string>>(new PrintfFormat<FSharpFunc<Symbol, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders first by case and then by the wrapped items, so every terminal sorts before every
        /// nonterminal, which sorts before every variable; a null argument sorts below any symbol.
        /// </summary>
        public int CompareTo(Symbol obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int number_this = this.Tag;
                    int number_that = obj.Tag;
                    // When the tags differ the result is their difference, e.g. a variable (2)
                    // against a terminal (0) gives 2, a positive value meaning this symbol is
                    // greater.
                    if (number_this == number_that)
                    {
                        Symbol _unmatched = this;
                        // With no comparer passed in, the items are compared with F#'s generic
                        // comparer; the overload taking an IComparer uses the caller's one
                        // instead.
                        IComparer comp = LanguagePrimitives.GenericComparer;

                        if (_unmatched is Symbol.NonTerminalSymbol)
                        {
                            NonTerminalSymbol thisCase = (NonTerminalSymbol)this;
                            NonTerminalSymbol objCase = (NonTerminalSymbol)obj;
                            return thisCase.item.CompareTo(objCase.item, comp);
                        }
                        else if (_unmatched is Symbol.VariableSymbol)
                        {
                            VariableSymbol thisCase = (VariableSymbol)this;
                            VariableSymbol objCase = (VariableSymbol)obj;
                            return thisCase.item.CompareTo(objCase.item, comp);
                        }
                        else
                        {
                            // Reached only for terminals, because equal tags guarantee obj is the
                            // same case as this, so the cast cannot fail.
                            TerminalSymbol thisCase = (TerminalSymbol)this;
                            TerminalSymbol objCase = (TerminalSymbol)obj;
                            return thisCase.item.CompareTo(objCase.item, comp);
                        }
                    }
                    else
                        return number_this - number_that;
                }
                else
                    return 1;
            }
            else if (obj != null)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException when obj is not a Symbol; a null obj passes the
        /// cast and sorts below this symbol.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((Symbol)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(Symbol), but the given comparer is passed down to the item
        /// comparison so structural comparison of nested values stays consistent.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Symbol _this;
            Symbol that;
            _this = this;
            that = (Symbol)obj;
            if (_this != null)
            {
                if (that != null)
                {
                    int number_this = _this.Tag;
                    int number_that = that.Tag;
                    if (number_this == number_that)
                    {
                        Symbol _unmatched = _this;

                        if (_unmatched is Symbol.NonTerminalSymbol)
                        {
                            NonTerminalSymbol thisCase = (NonTerminalSymbol)_this;
                            NonTerminalSymbol objCase = (NonTerminalSymbol)that;
                            return thisCase.item.CompareTo(objCase.item, comp);
                        }
                        else if (_unmatched is Symbol.VariableSymbol)
                        {
                            VariableSymbol thisCase = (VariableSymbol)_this;
                            VariableSymbol objCase = (VariableSymbol)that;
                            return thisCase.item.CompareTo(objCase.item, comp);
                        }
                        else
                        {
                            TerminalSymbol thisCase = (TerminalSymbol)_this;
                            TerminalSymbol objCase = (TerminalSymbol)that;
                            return thisCase.item.CompareTo(objCase.item, comp);
                        }
                    }
                    else
                        return number_this - number_that;
                }
                else
                    return 1;
            }
            else if (((Symbol)obj) != null)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Mixes the case number into the item's hash so equal items wrapped in different cases are
        /// likely to hash apart.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int combined_hash = 0;
                Symbol _unmatched = this;

                if (_unmatched is Symbol.NonTerminalSymbol)
                {
                    NonTerminalSymbol thisCase = (NonTerminalSymbol)this;
                    combined_hash = 1;
                    // For a nonterminal the seed 1 contributes (1 << 6) + (1 >> 2) = 64, so the
                    // hash is -1640531527 + itemHash + 64; a variable adds 128 and a terminal adds
                    // 0.
                    combined_hash = -1640531527 + (thisCase.item.GetHashCode(comp) + ((combined_hash << 6) + (combined_hash >> 2)));
                    return combined_hash;
                }
                else if (_unmatched is Symbol.VariableSymbol)
                {
                    VariableSymbol thisCase = (VariableSymbol)this;
                    combined_hash = 2;
                    combined_hash = -1640531527 + (thisCase.item.GetHashCode(comp) + ((combined_hash << 6) + (combined_hash >> 2)));
                    return combined_hash;
                }
                else
                {
                    TerminalSymbol thisCase = (TerminalSymbol)this;
                    combined_hash = 0;
                    combined_hash = -1640531527 + (thisCase.item.GetHashCode(comp) + ((combined_hash << 6) + (combined_hash >> 2)));
                    return combined_hash;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Sealed and routed through the generic equality comparer so that subclasses keep hashing
        /// in line with Equals.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality: true only when obj is a Symbol of the same case whose item equals
        /// this item under the given comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                // A non-Symbol obj, including null, becomes null here and the method returns
                // false.
                Symbol that = obj as Symbol;
                if (that != null)
                {
                    int num_1 = this.Tag;
                    int num_2 = that.Tag;
                    if (num_1 == num_2)
                    {
                        Symbol _unmatched = this;

                        if (_unmatched is Symbol.NonTerminalSymbol)
                            return ((NonTerminalSymbol)this).item.Equals(((NonTerminalSymbol)that).item, comp);
                        else if (_unmatched is Symbol.VariableSymbol)
                            return ((VariableSymbol)this).item.Equals(((VariableSymbol)that).item, comp);
                        else
                            return ((TerminalSymbol)this).item.Equals(((TerminalSymbol)that).item, comp);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Used by StructuredFormatDisplay, so F# formatting prints a symbol as its item's
        /// IdentValue without naming the case.
        /// </summary>
        public Identifier.Ident show
        {
            get
            {
                Symbol _unmatched = this;

                if (_unmatched is Symbol.NonTerminalSymbol)
                    return ((NonTerminalSymbol)this).item.IdentValue;
                else if (_unmatched is Symbol.VariableSymbol)
                    return ((VariableSymbol)this).item.IdentValue;
                else
                {
                    TerminalSymbol thisCase = (TerminalSymbol)this;
                    return thisCase.item.IdentValue;
                }
            }
        }

        /// <summary>
        /// Same case test as the comparer version, but the items are compared with their own
        /// Equals, which takes no comparer.
        /// </summary>
        public bool Equals(Symbol obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num_1 = this.Tag;
                    int num_2 = obj.Tag;
                    if (num_1 == num_2)
                    {
                        Symbol _unmatched = this;

                        if (_unmatched is Symbol.NonTerminalSymbol)
                            return ((NonTerminalSymbol)this).item.Equals(((NonTerminalSymbol)obj).item);
                        else if (_unmatched is Symbol.VariableSymbol)
                            return ((VariableSymbol)this).item.Equals(((VariableSymbol)obj).item);
                        else
                            return ((TerminalSymbol)this).item.Equals(((TerminalSymbol)obj).item);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Any object that is not a Symbol, null included, is unequal; otherwise the typed Equals
        /// decides.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            Symbol that = obj as Symbol;
            if (that != null)
                return this.Equals(that);
            else
                return false;
        }

        /// <summary>
        /// Case with Tag 0; the item it wraps is fixed at construction and read through Item.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(Symbol.TerminalSymbolProxy))]
        public class TerminalSymbol : Symbol
        {
            /// <summary>
            /// Readonly, so a symbol's hash and ordering cannot change after it is built, which
            /// keeps it usable as a dictionary key or in a sorted set.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Terminal item;

            [DebuggerNonUserCode]
            internal TerminalSymbol(Terminal item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Terminal Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with Tag 1, wrapping a NonTerminal the same way the terminal case wraps a Terminal.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(Symbol.NonTerminalSymbolProxy))]
        public class NonTerminalSymbol : Symbol
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NonTerminal item;

            [DebuggerNonUserCode]
            internal NonTerminalSymbol(NonTerminal item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public NonTerminal Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case with Tag 2, wrapping a Variable; it sorts after the other two cases.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(Symbol.VariableSymbolProxy))]
        public class VariableSymbol : Symbol
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Variable item;

            [DebuggerNonUserCode]
            internal VariableSymbol(Variable item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public Variable Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Debugger type proxies show each case as a single Item property, since the underlying
        /// item field is hidden from the debugger.
        /// </summary>
        internal class TerminalSymbolProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Symbol.TerminalSymbol _obj;

            [DebuggerNonUserCode]
            public TerminalSymbolProxy(Symbol.TerminalSymbol obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Terminal Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        internal class NonTerminalSymbolProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Symbol.NonTerminalSymbol _obj;

            [DebuggerNonUserCode]
            public NonTerminalSymbolProxy(Symbol.NonTerminalSymbol obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public NonTerminal Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        internal class VariableSymbolProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Symbol.VariableSymbol _obj;

            [DebuggerNonUserCode]
            public VariableSymbolProxy(Symbol.VariableSymbol obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public Variable Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }
    }
}
