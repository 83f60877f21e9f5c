/*
 * Defines binary term trees for rewrite rules and the rules themselves, with structural equality,
 * hashing, ordering and text rendering. A term is either a Sym holding one Symbol or an App
 * holding two subterms, so every term is a binary tree whose leaves are symbols. Outside this
 * assembly, NewSym and NewApp are the only way to build terms, because the constructors are
 * internal. Comparison and equality walk the tree case by case: Sym sorts before App, and an App
 * compares its left child and then its right. RewriteRuleCase compares, hashes and tests equality
 * on its nonterminal, variable list and right-hand term, passing the comparer down into the term
 * methods.
 */
namespace ModelCheckLib
{
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructuredFormatDisplay("{show}")]
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class TermCase : IEquatable<TermCase>, IStructuralEquatable, IComparable<TermCase>, IComparable, IStructuralComparable
    {
        
        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot add cases. Tag,
        /// CompareTo, Equals and GetHashCode treat any instance that is not an App as a Sym and
        /// cast it accordingly.
        /// </summary>
        [DebuggerNonUserCode()]
        internal TermCase() {
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static TermCase NewSym(Symbol item) {
            return new Sym(item);
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSym {
            [DebuggerNonUserCode()]
            get {
                return this is Sym;
            }
        }
        
        /// <summary>
        /// Neither child is checked for null. An App with a null child later throws
        /// NullReferenceException in Equals, CompareTo or GetHashCode when that child is
        /// dereferenced.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static TermCase NewApp(TermCase item1, TermCase item2) {
            return new App(item1, item2);
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsApp {
            [DebuggerNonUserCode()]
            get {
                return this is App;
            }
        }
        
        /// <summary>
        /// Gives 0 for Sym and 1 for App, matching the case indices in the UnionCase attributes.
        /// The comparison methods subtract these values to order terms of different cases.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode()]
            get {
                if (this is App) {
                    return 1;
                }
                else {
                    
                    return 0;
                }
                
            }
        }
        
        /// <summary>
        /// Backs the DebuggerDisplay attribute ("nq" drops the quotes) by formatting the term with
        /// F# %A structured printing. Because of StructuredFormatDisplay, that printing goes
        /// through show.
        /// </summary>
        [SpecialName()]
        [DebuggerNonUserCode()]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TermCase, string>>(new PrintfFormat<FSharpFunc<TermCase, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        
        /// <summary>
        /// Null sorts before any term. Terms of the same case are compared by their contents, using
        /// the F# generic comparer for each child.
        /// </summary>
        public int CompareTo(TermCase obj) {
            if (this == null) {
                if (obj != null) {
                    return -1;
                }
                return 0;
            }
            else {
                if (obj == null) {
                    return 1;
                }
                else {
                    int thisTag = (this is App) ? 1 : 0;
                    int objTag = (obj is App) ? 1 : 0;
                    if (thisTag != objTag) {
                        // The result can only be -1 or 1. For example, a Sym against an App gives
                        // 0 - 1 = -1, so every Sym sorts before every App, whatever the symbols
                        // inside.
                        return thisTag - objTag;
                    }
                    else {
                        if (this is Sym) {
                            Sym thisSym = (Sym)this;
                            Sym objSym = (Sym)obj;
                            IComparer comparer = LanguagePrimitives.GenericComparer;
                            return thisSym.item.CompareTo((object)objSym.item, comparer);
                        }
                        else {
                            App thisApp = (App)this;
                            App objApp = (App)obj;
                            IComparer comparer = LanguagePrimitives.GenericComparer;
                            // Calls the children's CompareTo(object, IComparer), defined in the
                            // partial part below, so comparison recurses down the tree. The order
                            // is lexicographic: App(f,a) against App(g,a) is decided by f against
                            // g, and only when the left children compare equal does App(f,a)
                            // against App(f,b) go on to a against b.
                            int result = thisApp.item1.CompareTo((object)objApp.item1, comparer);
                            if (result < 0) {
                                return result;
                            }
                            else {
                                if (result > 0) {
                                    return result;
                                }
                                else {
                                    comparer = LanguagePrimitives.GenericComparer;
                                    return thisApp.item2.CompareTo((object)objApp.item2, comparer);
                                }
                                
                            }
                            
                        }
                        
                    }
                    
                }
                
            }
            
        }
        
        /// <summary>
        /// Casting an object that is not a TermCase throws InvalidCastException. Null passes the
        /// cast and gives 1.
        /// </summary>
        public int CompareTo(object obj) {
            return this.CompareTo((TermCase)obj);
        }
        
        /// <summary>
        /// The seed is 0 for a Sym and 1 for an App, so the two cases start from different values.
        /// For an App, the first step adds (1&lt;&lt;6)+(1&gt;&gt;2) = 64 to -1640531527 plus
        /// item2's hash. That result is then shifted and mixed with item1's hash. Because item2
        /// goes in before item1, swapping the children usually changes the hash. The additions wrap
        /// on overflow in C#'s default unchecked context.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this == null) {
                return 0;
            }
            else {
                int hash = 0;
                if (this is Sym) {
                    Sym sym = (Sym)this;
                    hash = 0;
                    hash = -1640531527 + (sym.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                else {
                    App app = (App)this;
                    hash = 1;
                    hash = -1640531527 + (app.item2.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (app.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                
            }
            
        }
        
        /// <summary>
        /// Sealed, and uses the F# generic equality comparer for the children. Subclasses cannot
        /// change hashing away from this structural scheme.
        /// </summary>
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// Rendering is delegated to TermRenderer.RenderTerm, with false as its first argument.
        /// ToString and F# %A printing, through StructuredFormatDisplay, both show this text.
        /// </summary>
        public string show {
            get {
                return global::App.ModelChecking.TermRenderer.RenderTerm(false, this);
            }
        }
        
        public override string ToString() {
            return this.show;
        }
        
        /// <summary>
        /// Null or any object that is not a TermCase gives false. Everything else goes to the
        /// structural Equals(TermCase) below.
        /// </summary>
        public sealed override bool Equals(object obj) {
            TermCase other = obj as TermCase;
            if (other != null) {
                return this.Equals(other);
            }
            else {
                return false;
            }
            
        }
        
        /// <summary>
        /// Debugger proxy for Sym. It exposes the symbol as Item, because the backing field is
        /// hidden from the debugger by DebuggerBrowsable(Never).
        /// </summary>
        [SpecialName()]
        internal class SymDebugView
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Sym _obj;
            
            [DebuggerNonUserCode()]
            public SymDebugView(Sym obj) {
                _obj = obj;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode()]
            public Symbol Item {
                get {
                    return _obj.item;
                }
            }
        }
        
        [DebuggerTypeProxy(typeof(TermCase.SymDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable()]
        [SpecialName()]
        public class Sym : TermCase
        {
            
            /// <summary>
            /// Read-only and set once in the constructor. Equality, ordering and hashing of a Sym
            /// all rest on this value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Symbol item;
            
            [DebuggerNonUserCode()]
            internal Sym(Symbol item) {
                this.item = item;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode()]
            public Symbol Item {
                get {
                    return item;
                }
            }
        }
        
        /// <summary>
        /// Debugger proxy for App. It shows the two children as Item1 and Item2 in place of the
        /// hidden fields.
        /// </summary>
        [SpecialName()]
        internal class AppDebugView
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly App _obj;
            
            [DebuggerNonUserCode()]
            public AppDebugView(App obj) {
                _obj = obj;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode()]
            public TermCase Item1 {
                get {
                    return _obj.item1;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode()]
            public TermCase Item2 {
                get {
                    return _obj.item2;
                }
            }
        }
        
        [DebuggerTypeProxy(typeof(TermCase.AppDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable()]
        [SpecialName()]
        public class App : TermCase
        {
            
            /// <summary>
            /// Left child. It comes first in ordering and equality, and is mixed into the hash
            /// last.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly TermCase item1;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly TermCase item2;
            
            [DebuggerNonUserCode()]
            internal App(TermCase item1, TermCase item2) {
                this.item1 = item1;
                this.item2 = item2;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode()]
            public TermCase Item1 {
                get {
                    return item1;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode()]
            public TermCase Item2 {
                get {
                    return item2;
                }
            }
        }
    }

    /// <summary>
    /// A rewrite rule: a nonterminal on the left, the variables it binds, and the term it rewrites
    /// to. Ordering and equality look at the fields in that order, and hashing mixes them in
    /// reverse.
    /// </summary>
    [StructuredFormatDisplay("{show}")]
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RewriteRuleCase : IEquatable<RewriteRuleCase>, IStructuralEquatable, IComparable<RewriteRuleCase>, IComparable, IStructuralComparable
    {
        
        /// <summary>
        /// The backing fields are internal and not readonly. The only place in this code that
        /// assigns them is the constructor, and the public properties only read them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal NonTerminal ruleNonTerminal;
        
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public NonTerminal LeftHandSide {
            get {
                return this.ruleNonTerminal;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Variable> ruleVariables;
        
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<Variable> Variables {
            get {
                return this.ruleVariables;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TermCase ruleRightHandSide;
        
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public TermCase RightHandSide {
            get {
                return this.ruleRightHandSide;
            }
        }
        
        /// <summary>
        /// Stores its arguments as given, with no validation. A null field makes the comparison,
        /// hashing and equality methods throw when they reach it.
        /// </summary>
        public RewriteRuleCase(NonTerminal nt, FSharpList<Variable> vars, TermCase rhs) {
            this.ruleNonTerminal = nt;
            this.ruleVariables = vars;
            this.ruleRightHandSide = rhs;
        }
        
        /// <summary>
        /// Lexicographic order: nonterminal first, then the variable list, then the right-hand
        /// term. Two rules with the same nonterminal and variables are ordered by TermCase
        /// comparison of their bodies. Null sorts before any rule.
        /// </summary>
        public int CompareTo(RewriteRuleCase obj) {
            if (this == null) {
                if (obj != null) {
                    return -1;
                }
            }
            else {
                if (obj == null) {
                    return 1;
                }
                else {
                    IComparer comparer = LanguagePrimitives.GenericComparer;
                    int byNonTerminal = this.ruleNonTerminal.CompareTo(obj.ruleNonTerminal, comparer);
                    if (byNonTerminal < 0) {
                        return byNonTerminal;
                    }
                    else {
                        if (byNonTerminal > 0) {
                            return byNonTerminal;
                        }
                        else {
                            // F# lists compare element by element, and a list that is a prefix of
                            // another sorts first. So rules with variables [x] come before those
                            // with [x; y] when the shared elements are equal.
                            int byVariables = this.ruleVariables.CompareTo(obj.ruleVariables, comparer);
                            if (byVariables < 0) {
                                return byVariables;
                            }
                            else {
                                if (byVariables > 0) {
                                    return byVariables;
                                }
                                else {
                                    return this.ruleRightHandSide.CompareTo(obj.ruleRightHandSide, comparer);
                                }
                                
                            }
                            
                        }
                        
                    }
                    
                }
                
            }
            return 0;
        }
        
        /// <summary>
        /// Casting an object that is not a RewriteRuleCase throws InvalidCastException. Null passes
        /// the cast and gives 1.
        /// </summary>
        public int CompareTo(object obj) {
            return this.CompareTo((RewriteRuleCase)obj);
        }
        
        /// <summary>
        /// Same order as CompareTo(RewriteRuleCase), but it uses the caller's comparer. That
        /// comparer reaches nested terms through TermCase.CompareTo(object, IComparer).
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            RewriteRuleCase other = (RewriteRuleCase)obj;
            if (this == null) {
                if ((RewriteRuleCase)obj != null) {
                    return -1;
                }
            }
            else {
                if ((RewriteRuleCase)obj == null) {
                    return 1;
                }
                else {
                    int byNonTerminal = this.ruleNonTerminal.CompareTo(other.ruleNonTerminal, comp);
                    if (byNonTerminal < 0) {
                        return byNonTerminal;
                    }
                    else {
                        if (byNonTerminal > 0) {
                            return byNonTerminal;
                        }
                        else {
                            int byVariables = this.ruleVariables.CompareTo(other.ruleVariables, comp);
                            if (byVariables < 0) {
                                return byVariables;
                            }
                            else {
                                if (byVariables > 0) {
                                    return byVariables;
                                }
                                else {
                                    return this.ruleRightHandSide.CompareTo(other.ruleRightHandSide, comp);
                                }
                                
                            }
                            
                        }
                        
                    }
                    
                }
                
            }
            return 0;
        }
        
        /// <summary>
        /// Starts from 0 and mixes in the right-hand side, then the variables, then the
        /// nonterminal, with the same constant-and-shift step that TermCase uses. Rules with equal
        /// fields under comp therefore get equal hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this == null) {
                return 0;
            }
            else {
                int hash = 0;
                hash = -1640531527 + (this.ruleRightHandSide.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.ruleVariables.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.ruleNonTerminal.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            
        }
        
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// Stops at the first field that differs: nonterminal, then variables, then right-hand
        /// term. Each field is checked with the supplied comparer, and any object that is not a
        /// RewriteRuleCase gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this == null) {
                return !(obj != null);
            }
            else {
                RewriteRuleCase other = obj as RewriteRuleCase;
                if (other != null) {
                    if (this.ruleNonTerminal.Equals(other.ruleNonTerminal, comp)) {
                        if (this.ruleVariables.Equals(other.ruleVariables, comp)) {
                            return this.ruleRightHandSide.Equals(other.ruleRightHandSide, comp);
                        }
                        else {
                            return false;
                        }
                        
                    }
                    else {
                        return false;
                    }
                    
                }
                else {
                    return false;
                }
                
            }
            
        }
        
        /// <summary>
        /// The format "%A %s --&gt; %A" is curried, one argument per slot. InvokeFast fills all
        /// three at once: the nonterminal, the variable list joined into one string, and the
        /// right-hand term. The term is printed with %A, which goes through TermCase.show.
        /// </summary>
        public string show {
            get {
                FSharpFunc<NonTerminal, FSharpFunc<string, FSharpFunc<TermCase, string>>> pf492 = PrintfModule.PrintFormatToStringThen<FSharpFunc<NonTerminal, FSharpFunc<string, FSharpFunc<TermCase, string>>>>(new PrintfFormat<FSharpFunc<NonTerminal, FSharpFunc<string, FSharpFunc<TermCase, string>>>, Unit, string, string>("%A %s --> %A"));
                return FSharpFunc<NonTerminal, string>.InvokeFast<TermCase, string>(new global::App.ModelChecking.HorsHelpers.NonTerminalTermCaseFunction(pf492), this.ruleNonTerminal, List.toStringWithDelims<Variable>("", " ", "", this.ruleVariables), this.ruleRightHandSide);
            }
        }
        
        /// <summary>
        /// Uses each field's own equality. The variable lists are compared with F# generic
        /// structural equality, element by element, and the right-hand terms with
        /// TermCase.Equals(TermCase).
        /// </summary>
        public bool Equals(RewriteRuleCase obj) {
            if (this == null) {
                return !(obj != null);
            }
            else {
                if (obj != null) {
                    if (this.ruleNonTerminal.Equals(obj.ruleNonTerminal)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Variable>>(this.ruleVariables, obj.ruleVariables)) {
                            return this.ruleRightHandSide.Equals(obj.ruleRightHandSide);
                        }
                        else {
                            return false;
                        }
                        
                    }
                    else {
                        return false;
                    }
                    
                }
                else {
                    return false;
                }
                
            }
            
        }
        
        /// <summary>
        /// Null and objects that are not a RewriteRuleCase give false. Otherwise it defers to the
        /// typed Equals.
        /// </summary>
        public override bool Equals(object obj) {
            RewriteRuleCase other = obj as RewriteRuleCase;
            if (other != null) {
                return this.Equals(other);
            }
            else {
                return false;
            }
            
        }
    }
    /// <summary>
    /// Structural equality and comparer-based ordering of terms, case by case as in CompareTo.
    /// </summary>
    public abstract partial class TermCase
    {
        /// <summary>
        /// Recursive structural equality. A Sym matches only a Sym with an equal symbol, and an App
        /// matches only an App whose left and then right children are equal. A case mismatch makes
        /// the as-cast yield null, so the result is false.
        /// </summary>
        public bool Equals(TermCase obj) {
            if (obj == null) {
                return false;
            }
            if (this is Sym) {
                Sym objSym = obj as Sym;
                return objSym != null && ((Sym)this).item.Equals(objSym.item);
            }
            App thisApp = (App)this;
            App objApp = obj as App;
            return objApp != null && thisApp.item1.Equals(objApp.item1) && thisApp.item2.Equals(objApp.item2);
        }

        /// <summary>
        /// Same case-by-case walk as Equals(TermCase), but it passes comp down to the symbols and
        /// to the children. That makes the whole tree use the caller's equality, for example from
        /// F# collections that use structural equality.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            TermCase other = obj as TermCase;
            if (other == null) {
                return false;
            }
            if (this is Sym) {
                Sym objSym = other as Sym;
                return objSym != null && ((Sym)this).item.Equals((object)objSym.item, comp);
            }
            App thisApp = (App)this;
            App objApp = other as App;
            return objApp != null && thisApp.item1.Equals((object)objApp.item1, comp) && thisApp.item2.Equals((object)objApp.item2, comp);
        }

        /// <summary>
        /// Entry point for recursive comparison. CompareTo(TermCase) calls it on children, and
        /// RewriteRuleCase calls it on right-hand sides. Null gives 1, and an object that is not a
        /// TermCase throws InvalidCastException at the cast.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            TermCase other = (TermCase)obj;
            if (other == null) {
                return 1;
            }
            int thisTag = this.Tag;
            int objTag = other.Tag;
            if (thisTag != objTag) {
                // The tags differ by exactly one, so this returns -1 when a Sym meets an App and 1
                // the other way round.
                return thisTag - objTag;
            }
            if (this is Sym) {
                return ((Sym)this).item.CompareTo((object)((Sym)other).item, comp);
            }
            App thisApp = (App)this;
            App objApp = (App)other;
            // Lexicographic like CompareTo(TermCase): any nonzero result from the left children
            // decides, and only a tie goes on to the right children.
            int result = thisApp.item1.CompareTo((object)objApp.item1, comp);
            if (result != 0) {
                return result;
            }
            return thisApp.item2.CompareTo((object)objApp.item2, comp);
        }
    }
}
