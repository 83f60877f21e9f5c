/*
 * Models a rule that pairs a two-part left side (a, b) with a right side made of groups of (int,
 * a) pairs, and gives it structural equality, ordering, hashing and text display. Every
 * comparison, hash and equality member reads the left pair first and then the right-side groups.
 * Members that take an explicit IComparer or IEqualityComparer apply it to every component, while
 * the parameterless members use the F# generic defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Identifier;
using System.Numerics;
using HORSSyntax;

namespace ModelCheckLib {
    /// <summary>
    /// StructuredFormatDisplay makes F# %A formatting of a Transition print the show property.
    /// </summary>
    [Serializable]
    [StructuredFormatDisplay("{show}")]
    public sealed class Transition<a, b> : IEquatable<Transition<a, b>>, IStructuralEquatable, IComparable<Transition<a, b>>, IComparable, IStructuralComparable {
        /// <summary>
        /// Both fields are internal; code outside the assembly reads them only through the
        /// read-only Lhs and Rhs properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tuple<a, b> LhsPair;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<FSharpList<Tuple<int, a>>> RhsGroups;

        public Tuple<a, b> Lhs {
            get {
                return LhsPair;
            }
        }

        public FSharpList<FSharpList<Tuple<int, a>>> Rhs {
            get {
                return RhsGroups;
            }
        }

        /// <summary>
        /// Stores both references as given with no null check; a null lhs makes ordering, hashing
        /// and equality throw when Item1 is read.
        /// </summary>
        public Transition(Tuple<a, b> lhs, FSharpList<FSharpList<Tuple<int, a>>> rhs) {
            LhsPair = lhs;
            RhsGroups = rhs;
        }

        /// <summary>
        /// Orders lexicographically by Item1, then Item2, then RhsGroups. For example, left sides
        /// (1, "x") and (1, "y") tie on Item1, so the result comes from the string comparison and
        /// the right sides are never examined. A null obj makes this instance sort after it, so the
        /// method returns 1.
        /// </summary>
        public int CompareTo(Transition<a, b> obj) {
            if (this != null) {
                if (obj != null) {
                    int num;
                    var comparer = LanguagePrimitives.GenericComparer;
                    var tuple = LhsPair;
                    var tuple2 = obj.LhsPair;
                    var item = tuple.Item1;
                    var item2 = tuple.Item2;
                    var item3 = tuple2.Item1;
                    var item4 = tuple2.Item2;
                    var num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comparer, item, item3);
                    int num4;
                    if (num2 != 0) {
                        num4 = num2;
                    } else {
                        num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<b>(comparer, item2, item4);
                    }

                    num = num4;
                    if (num < 0) {
                        return num;
                    }
                    if (num > 0) {
                        return num;
                    }
                    // F# list comparison goes element by element, so a list that is a prefix of
                    // the other sorts first.
                    comparer = LanguagePrimitives.GenericComparer;
                    return RhsGroups.CompareTo(obj.RhsGroups, comparer);
                }
                return 1;
            }
            if (obj != null) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Anything that is not a Transition throws InvalidCastException; a null argument reaches
        /// the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo((Transition<a, b>)obj);
        }

        /// <summary>
        /// Uses the same order as the typed CompareTo, but passes the caller's comparer to every
        /// component instead of the generic one.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            var transition = (Transition<a, b>)obj;
            if (this != null) {
                if ((Transition<a, b>)obj != null) {
                    int num;
                    var tuple = LhsPair;
                    var tuple2 = transition.LhsPair;
                    var item = tuple.Item1;
                    var item2 = tuple.Item2;
                    var item3 = tuple2.Item1;
                    var item4 = tuple2.Item2;
                    var num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, item, item3);
                    int num4;
                    if (num2 != 0) {
                        num4 = num2;
                    } else {
                        num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<b>(comp, item2, item4);
                    }

                    num = num4;
                    if (num < 0) {
                        return num;
                    }
                    if (num > 0) {
                        return num;
                    }
                    return RhsGroups.CompareTo(transition.RhsGroups, comp);
                }
                return 1;
            }
            if ((Transition<a, b>)obj != null) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash of RhsGroups is folded in first: num starts at 0, so it becomes the constant
        /// plus that hash. The left pair is then mixed as (h1 * 33) xor h2, so h1 = 1 and h2 = 0
        /// give 33, and that value is added to the constant and a shifted mix of num.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null) {
                var num = 0;
                num = -1640531527 + (RhsGroups.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                var num2 = -1640531527;
                var tuple = LhsPair;
                var item = tuple.Item1;
                var item2 = tuple.Item2;
                var num3 = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, item);
                num = num2 + (((num3 << 5) + num3 ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<b>(comp, item2)) + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Hashes with the F# generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks Item1, then Item2, then RhsGroups, stopping at the first mismatch; an obj that is
        /// not a Transition gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this != null) {
                var transition = obj as Transition<a, b>;
                if (transition != null) {
                    var tuple = LhsPair;
                    var tuple2 = transition.LhsPair;
                    var item = tuple.Item1;
                    var item2 = tuple.Item2;
                    var item3 = tuple2.Item1;
                    var item4 = tuple2.Item2;
                    bool flag;
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, item, item3)) {
                        flag = LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<b>(comp, item2, item4);
                    } else {
                        flag = false;
                    }

                    if (flag) {
                        return RhsGroups.Equals(transition.RhsGroups, comp);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Formats the two left values with %A, then "--&gt;", then the string
        /// List.toStringWithDelims builds from RhsGroups with empty prefix and suffix and a space
        /// separator.
        /// </summary>
        public string show {
            get {
                var format = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<a, FSharpFunc<b, FSharpFunc<string, string>>>, Unit, string, string, Tuple<a, b, string>>("%A %A --> %s"));
                return FSharpFunc<a, b>.InvokeFast<string, string>(new App.ModelChecking.AutomatonHelpers.PairedStringClosure<a, b>(format), LhsPair.Item1, LhsPair.Item2, List.toStringWithDelims("", " ", "", RhsGroups));
            }
        }

        /// <summary>
        /// Compares whole tuples and then the groups in F# ER mode, where NaN counts as equal to
        /// itself.
        /// </summary>
        public bool Equals(Transition<a, b> obj) {
            if (this != null) {
                if (obj != null) {
                    var tuple = LhsPair;
                    var tuple2 = obj.LhsPair;
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<a, b>>(tuple, tuple2)) {
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpList<Tuple<int, a>>>>(RhsGroups, obj.RhsGroups);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Null or any non-Transition object gives false; otherwise the typed Equals decides.
        /// </summary>
        public sealed override bool Equals(object obj) {
            var transition = obj as Transition<a, b>;
            if (transition != null) {
                return Equals(transition);
            }
            return false;
        }
    }
}
