/*
 * Defines two F# record types. TyVar is a numbered type variable. TvTypeExpr pairs a stem list of
 * TyVars with a State and an integer priority. Both implement structural equality, hashing and
 * ordering over their fields, and both offer a plain-text rendering and a TeX rendering. The
 * nested FSharpFunc subclasses wrap curried printf closures so the string, State and int arguments
 * can be applied one at a time. The show property uses the StringStateFormatCurry chain and toTex
 * uses the StringFormatForwarder chain; the two chains do the same steps.
 */
namespace ModelCheckLib {
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using static Inspect;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TvType {
        /// <summary>
        /// StructuredFormatDisplay("{show}") makes %A and F# printing render a value through its
        /// show property. Because instances compare and hash by content, two with equal stem, state
        /// and priority act as the same key in sets and dictionaries.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.RecordType), PrimitivePrint, StructuredFormatDisplay("{show}")]
        public sealed class TvTypeExpr : IEquatable<TvTypeExpr>, IComparable<TvTypeExpr>, IComparable, IStructuralEquatable, IStructuralComparable {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<TyVar> StemList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal State StateValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int PriorityValue;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpList<TyVar> stem { get { return this.StemList; } }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public State state { get { return this.StateValue; } }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int priority { get { return this.PriorityValue; } }
            public TvTypeExpr(FSharpList<TyVar> stem, State state, int priority) {
                this.StemList = stem;
                this.StateValue = state;
                this.PriorityValue = priority;
            }

            /// <summary>
            /// Compares stems first, using F# lexicographic list comparison, then states, then
            /// priorities, and returns the first nonzero result. Example: with equal stems and
            /// states and priorities 2 and 7, the result is -1. A null argument sorts below any
            /// instance, and two nulls compare equal.
            /// </summary>
            public int CompareTo(TvTypeExpr obj) {
                if (this != null) {
                    if (obj != null) {
                        int num;
                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        FSharpList<TyVar> stem = this.StemList;
                        FSharpList<TyVar> list2 = obj.StemList;
                        if ((num = stem.CompareTo(list2, genericComparer)) < 0) {
                            return num;
                        }
                        if (num > 0) {
                            return num;
                        }
                        genericComparer = LanguagePrimitives.GenericComparer;
                        int num2;
                        State state = this.StateValue;
                        State state2 = obj.StateValue;
                        if ((num2 = state.CompareTo(state2, genericComparer)) < 0) {
                            return num2;
                        }
                        if (num2 > 0) {
                            return num2;
                        }
                        genericComparer = LanguagePrimitives.GenericComparer;
                        int num3 = this.PriorityValue;
                        int num4 = obj.PriorityValue;
                        return ((num3 < num4) ? -1 : ((num3 > num4) ? 1 : 0));
                    }
                    return 1;
                }
                if (obj != null) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// A null argument reaches the typed overload and yields 1. An object of another type
            /// throws InvalidCastException at the cast.
            /// </summary>
            public int CompareTo(object obj) { return this.CompareTo((TvTypeExpr)obj); }
            /// <summary>
            /// Uses the same field order as the typed CompareTo, but passes the caller's comparer
            /// down to the stem and state comparisons instead of GenericComparer. This lets an
            /// enclosing structural comparison reach the nested values with its own comparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                TvTypeExpr objB = (TvTypeExpr)obj;
                if (this != null) {
                    if ((TvTypeExpr)obj != null) {
                        int num;
                        FSharpList<TyVar> stem = this.StemList;
                        FSharpList<TyVar> list2 = objB.StemList;
                        if ((num = stem.CompareTo(list2, comp)) < 0) {
                            return num;
                        }
                        if (num > 0) {
                            return num;
                        }
                        int num2;
                        State state = this.StateValue;
                        State state2 = objB.StateValue;
                        if ((num2 = state.CompareTo(state2, comp)) < 0) {
                            return num2;
                        }
                        if (num2 > 0) {
                            return num2;
                        }
                        int num3 = this.PriorityValue;
                        int num4 = objB.PriorityValue;
                        return ((num3 < num4) ? -1 : ((num3 > num4) ? 1 : 0));
                    }
                    return 1;
                }
                if ((TvTypeExpr)obj != null) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds the fields in the reverse of declaration order: priority, then state, then
            /// stem. Each step adds the field's hash to the running value shifted left 6 plus the
            /// running value shifted right 2, then adds the fixed constant. Because the order
            /// matters, swapping the steps changes every hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int num = 0;
                    num = -1640531527 + (this.PriorityValue + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.StateValue.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    return (-1640531527 + (this.StemList.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                }
                return 0;
            }

            /// <summary>
            /// Defaults the comparer to F# generic equality for the nested stem and state hashes.
            /// </summary>
            public override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            /// <summary>
            /// Any argument that is not a TvTypeExpr, including null, gives false. Otherwise stems
            /// are compared, then states with the given comparer, then priorities by value,
            /// stopping at the first mismatch.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    TvTypeExpr objB = obj as TvTypeExpr;
                    if (objB != null) {
                        FSharpList<TyVar> stem = this.StemList;
                        FSharpList<TyVar> list2 = objB.StemList;
                        if (stem.Equals(list2, comp)) {
                            State state = this.StateValue;
                            State state2 = objB.StateValue;
                            return (state.Equals(state2, comp) && (this.PriorityValue == objB.PriorityValue));
                        }
                        return false;
                    }
                    return false;
                }
                return (obj == null);
            }

            public string show {
                get {
                    // The delimited stem text is built before the emptiness check, but it is used
                    // only when the stem has elements. An empty stem contributes "" so the output
                    // starts directly with the state.
                    string str = List.toStringWithDelims<TyVar>("", " -> ", " -> ", this.StemList);
                    // The "(%s%A, %d)" format puts the stem text directly before the state with no
                    // separator of its own. Example: an empty stem with priority 4 gives "(" then
                    // the state's %A text then ", 4)".
                    FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> clo2 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>>, Unit, string, string, Tuple<string, State, int>>("(%s%A, %d)"));
                    StringStateFormatCurry curried = new StringStateFormatCurry(clo2);
                    string str1;
                    if (ListModule.IsEmpty<TyVar>(this.StemList)) {
                        str1 = "";
                    }
                    else {
                        str1 = str;
                    }
                    // InvokeFast applies the stem text, the state and the priority together.
                    // StringStateFormatCurry is a plain FSharpFunc, so the call works through it
                    // one argument at a time, via the StateFormatCurry and IntFormatWrapper it
                    // returns.
                    return FSharpFunc<string, State>.InvokeFast<int, string>(curried, str1, this.StateValue, this.PriorityValue);
                }
            }
            public string toTex {
                get {
                    // Each TyVar in the stem is turned into a string by a %A printf closure,
                    // wrapped so ListModule.Map can apply it to each element.
                    FSharpList<string> source = ListModule.Map<TyVar, string>(new TyVarFormatWrapper(PrintfModule.PrintFormatToStringThen<FSharpFunc<TyVar, string>>(new PrintfFormat<FSharpFunc<TyVar, string>, Unit, string, string, TyVar>("%A"))), this.StemList);
                    FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> clo2 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>>, Unit, string, string, Tuple<string, State, int>>("(%s%A, %d)"));
                    StringFormatForwarder forwarder = new StringFormatForwarder(clo2);
                    // The joined elements get " \to " between them and once more at the end, so
                    // two elements x and y give "x \to y \to ". An empty stem gives "", so the
                    // result begins with the state.
                    string str = ListModule.IsEmpty<string>(source) ? "" : (string.Join(" \\to ", SeqModule.ToArray<string>(source)) + " \\to ");
                    return FSharpFunc<string, State>.InvokeFast<int, string>(forwarder, str, this.StateValue, this.PriorityValue);
                }
            }
            public override string ToString() { return this.show; }
            /// <summary>
            /// Stems are compared with F# generic equality, states with their own Equals, and
            /// priorities by value. A null argument gives false, and the checks stop at the first
            /// field that differs.
            /// </summary>
            public bool Equals(TvTypeExpr obj) {
                if (this != null) {
                    if (obj != null) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<TyVar>>(this.StemList, obj.StemList)) {
                            if (this.StateValue.Equals(obj.StateValue)) return this.PriorityValue == obj.PriorityValue;
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return (obj == null);
            }

            /// <summary>
            /// Any argument that is not a TvTypeExpr, null included, yields false before any field
            /// is read.
            /// </summary>
            public sealed override bool Equals(object obj) {
                TvTypeExpr objB = obj as TvTypeExpr;
                if (objB != null) {
                    return this.Equals(objB);
                }
                return false;
            }
        }
        /// <summary>
        /// A type variable identified only by its int index. Equality, ordering and hashing all
        /// depend on that index alone, and StructuredFormatDisplay routes %A through show.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.RecordType), StructuredFormatDisplay("{show}")]
        public sealed class TyVar : IEquatable<TyVar>, IComparable<TyVar>, IComparable, IStructuralEquatable, IStructuralComparable {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int Index;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int value { get { return this.Index; } }
            public TyVar(int value) { this.Index = value; }
            /// <summary>
            /// Orders by numeric index, so the variable with index 2 compared with the one with
            /// index 5 gives -1. A null argument ranks below any instance.
            /// </summary>
            public int CompareTo(TyVar obj) {
                if (this != null) {
                    if (obj != null) {
                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        int index = this.Index;
                        int num4 = obj.Index;
                        return ((index < num4) ? -1 : ((index > num4) ? 1 : 0));
                    }
                    return 1;
                }
                if (obj != null) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Casts through IComparable&lt;TyVar&gt; to reach the typed overload. An object of
            /// another type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj) { var k = this as IComparable<TyVar>; return k.CompareTo((TyVar)obj); }
            /// <summary>
            /// A reference-equal argument returns 0 before the comparer is consulted. A null
            /// argument gives 1. Otherwise the two indices go to the supplied comparer as boxed
            /// objects.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) { TyVar other = (TyVar)obj; if (this == obj) { return 0; } else if (other == null) { return 1; } else { return comp.Compare(this.Index, other.Index); } }
            /// <summary>
            /// With the running value fixed at 0 the shift terms vanish, so the hash is the index
            /// plus -1640531527. For example, index 3 gives -1640531524.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int num = 0;
                    return (-1640531527 + (this.Index + ((num << 6) + (num >> 2))));
                }
                return 0;
            }

            public override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    TyVar other = obj as TyVar;
                    if (other != null) return (this.Index == other.Index);
                    return false;
                }
                return (obj == null);
            }
            /// <summary>
            /// The "a%d" format renders index 3 as "a3". toTex renders the same index as
            /// "\alpha_{3}", and ToString gives the same text as show.
            /// </summary>
            public string show { get { return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("a%d")).Invoke(this.Index); } }
            public string toTex { get { return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("\\alpha_{%d}")).Invoke(this.Index); } }
            public override string ToString() { return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("a%d")).Invoke(this.Index); }
            public bool Equals(TyVar obj) {
                if (this != null) {
                    if (obj != null) return (this.Index == obj.Index);
                    return false;
                }
                return (obj == null);
            }

            public sealed override bool Equals(object obj) { TyVar objB = obj as TyVar; return (objB != null) ? this.Equals(objB) : false; }
        }
        /// <summary>
        /// Forwards each TyVar to the wrapped printf closure, which lets toTex map it over the stem
        /// list.
        /// </summary>
        [Serializable]
        internal class TyVarFormatWrapper : FSharpFunc<TyVar, string> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<TyVar, string> Inner;
            internal TyVarFormatWrapper(FSharpFunc<TyVar, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(TyVar arg10) { return this.Inner.Invoke(arg10); }
        }
        [Serializable]
        internal class IntFormatWrapper : FSharpFunc<int, string> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> Inner;
            internal IntFormatWrapper(FSharpFunc<int, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(int arg30) { return this.Inner.Invoke(arg30); }
        }
        /// <summary>
        /// Applying a State to the wrapped closure yields a partially applied function. This wraps
        /// it in an IntFormatWrapper, which the priority then completes into the final string.
        /// </summary>
        [Serializable]
        internal class StateFormatCurry : FSharpFunc<State, FSharpFunc<int, string>> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<State, FSharpFunc<int, string>> Inner;
            internal StateFormatCurry(FSharpFunc<State, FSharpFunc<int, string>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<int, string> Invoke(State arg20) {
                FSharpFunc<int, string> func = this.Inner.Invoke(arg20);
                return new IntFormatWrapper(func);
            }
        }
        /// <summary>
        /// First link of the show chain. Applying the stem text returns a StateFormatCurry, which
        /// waits for the state and then the priority.
        /// </summary>
        [Serializable]
        internal class StringStateFormatCurry : FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> Inner;
            internal StringStateFormatCurry(FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<State, FSharpFunc<int, string>> Invoke(string arg10) { FSharpFunc<State, FSharpFunc<int, string>> func = this.Inner.Invoke(arg10); return new StateFormatCurry(func); }
        }
        [Serializable]
        internal class IntFormatForwarder : FSharpFunc<int, string> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> Inner;
            internal IntFormatForwarder(FSharpFunc<int, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(int arg30) { return this.Inner.Invoke(arg30); }
        }
        [Serializable]
        internal class StateFormatForwarder : FSharpFunc<State, FSharpFunc<int, string>> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<State, FSharpFunc<int, string>> Inner;
            internal StateFormatForwarder(FSharpFunc<State, FSharpFunc<int, string>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<int, string> Invoke(State arg20) { FSharpFunc<int, string> func = this.Inner.Invoke(arg20); return new IntFormatForwarder(func); }
        }
        /// <summary>
        /// First link of the toTex chain. It takes the joined stem text and returns a
        /// StateFormatForwarder, whose IntFormatForwarder finishes with the priority, mirroring the
        /// show chain step for step.
        /// </summary>
        [Serializable]
        internal class StringFormatForwarder : FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> Inner;
            internal StringFormatForwarder(FSharpFunc<string, FSharpFunc<State, FSharpFunc<int, string>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<State, FSharpFunc<int, string>> Invoke(string arg10) { FSharpFunc<State, FSharpFunc<int, string>> func = this.Inner.Invoke(arg10); return new StateFormatForwarder(func); }
        }
    }
}
