/*
 * Defines the value types that record where an identifier came from and who it is: a
 * file/row/column position, a two-case span that is either a real source position or a marker for
 * code with no source location, and an identifier that pairs a numeric id with its text and span.
 * The position and span types get full structural equality, hashing and ordering that look at
 * every field. A span compares by its case first and only then by the position it wraps. The
 * identifier overrides all of that and uses only its numeric id for equality, hashing and
 * ordering, so two identifiers with different text or spans still count as the same when their ids
 * match.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Identifier
{
    /// <summary>
    /// Immutable source position: a file name plus a starting row and column, set once by the
    /// constructor and never changed. Equality, hashing and ordering all look at the same three
    /// fields, so values that are equal also hash the same and compare as 0.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class SpanData : IEquatable<SpanData>, System.Collections.IStructuralEquatable, IComparable<SpanData>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Backing fields are hidden from the debugger; the read-only properties below expose them.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string fileName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int startRow;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int startCol;
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public string Filename
        {
            get
            {
                return this.fileName;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public int StartRow
        {
            get
            {
                return this.startRow;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public int StartCol
        {
            get
            {
                return this.startCol;
            }
        }
        /// <summary>
        /// No range checks are made: a null file name and negative or zero row and column values
        /// are stored as given.
        /// </summary>
        public SpanData(string filename, int startRow, int startCol)
        {
            this.fileName = filename;
            this.startRow = startRow;
            this.startCol = startCol;
        }
        /// <summary>
        /// Orders by file name first (ordinal, character-code order), then row, then column, so
        /// positions sort by file and then by reading order inside it. Example: ("a.fs",3,5)
        /// against ("a.fs",3,9) gives a name result of 0, equal rows, then 5 &lt; 9, so -1.
        /// </summary>
        public int CompareTo(SpanData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int compareVal;
                    // CompareOrdinal's raw result is returned as-is, so a file-name difference can
                    // give any negative or positive value, not just -1 or 1. Callers should test
                    // only the sign.
                    compareVal = string.CompareOrdinal(this.fileName, obj.fileName);
                    if (compareVal < 0)
                    {
                        return compareVal;
                    }
                    else
                    {
                        if (compareVal > 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            // Rows are reduced to -1, 0 or 1 with explicit comparisons rather than
                            // subtraction, so extreme int values cannot overflow into the wrong
                            // sign.
                            int rowCompare;
                            int thisRow = this.startRow;
                            int otherRow = obj.startRow;
                            if (thisRow < otherRow)
                            {
                                rowCompare = -1;
                            }
                            else
                            {
                                rowCompare = thisRow > otherRow ? 1 : 0;
                            }
                            if (rowCompare < 0)
                            {
                                return rowCompare;
                            }
                            else
                            {
                                if (rowCompare > 0)
                                {
                                    return rowCompare;
                                }
                                else
                                {
                                    // The column is reached only when both file name and row tie.
                                    // Example: ("b.fs",7,2) against ("b.fs",7,2) returns 0.
                                    int thisCol = this.startCol;
                                    int otherCol = obj.startCol;
                                    if (thisCol < otherCol)
                                    {
                                        return -1;
                                    }
                                    else
                                    {
                                        return thisCol > otherCol ? 1 : 0;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A null argument sorts before any instance, so the instance compares as
                    // greater.
                    return 1;
                }
            }
            else
            {
                // Reached only when this is null, which cannot happen in an ordinary instance
                // call. The two nulls tie.
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Non-generic entry point. A null argument casts to null and yields 1. A non-SpanData
        /// argument makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((SpanData)obj);
        }
        /// <summary>
        /// Same ordering as the typed CompareTo. The comparer argument is not used, because all
        /// three fields are compared directly.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SpanData spanData = (SpanData)obj;
            if (this != null)
            {
                if (spanData != null)
                {
                    int compareVal = string.CompareOrdinal(this.fileName, spanData.fileName);
                    if (compareVal < 0)
                    {
                        return compareVal;
                    }
                    else
                    {
                        if (compareVal > 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            int rowCompare;
                            int thisRow = this.startRow;
                            int otherRow = spanData.startRow;
                            if (thisRow < otherRow)
                            {
                                rowCompare = -1;
                            }
                            else
                            {
                                rowCompare = thisRow > otherRow ? 1 : 0;
                            }
                            if (rowCompare < 0)
                            {
                                return rowCompare;
                            }
                            else
                            {
                                if (rowCompare > 0)
                                {
                                    return rowCompare;
                                }
                                else
                                {
                                    int thisCol = this.startCol;
                                    int otherCol = spanData.startCol;
                                    if (thisCol < otherCol)
                                    {
                                        return -1;
                                    }
                                    else
                                    {
                                        return thisCol > otherCol ? 1 : 0;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (spanData != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Mixes the column, then the row, then the file name's hash into one running value. Each
        /// step adds a fixed constant, the new field, and the previous value shifted left 6 and
        /// right 2. Field order changes the result. The comparer argument is ignored.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // With num starting at 0, the first step is simply the constant plus startCol.
                // Integer overflow wraps silently in the default unchecked context.
                num = -1640531527 + (this.startCol + (num << 6) + (num >> 2));
                num = -1640531527 + (this.startRow + (num << 6) + (num >> 2));
                // A null file name adds 0 in place of a string hash, so hashing a position with no
                // file name does not throw.
                num = -1640531527 + (((this.fileName == null) ? 0 : this.fileName.GetHashCode()) + (num << 6) + (num >> 2));
                return num;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Delegates to the structural overload with the F# generic equality comparer. That
        /// overload ignores the comparer, so both give the same hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Structural equality: true only for another SpanData with the same file name (ordinal
        /// string equality, nulls equal to each other) and the same row and column. Any other type,
        /// or null, gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SpanData spanData = obj as SpanData;
                if (spanData != null)
                {
                    // string.Equals treats two null file names as equal, which matches the hash
                    // treating null as 0.
                    if (string.Equals(this.fileName, spanData.fileName))
                    {
                        if (this.startRow == spanData.startRow)
                        {
                            return this.startCol == spanData.startCol;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Only reachable when this is null; the result is true only if the other side is
                // also null.
                return ((obj == null) ? true : false);
            }
        }
        #region Equality comparer
        /// <summary>
        /// Typed equality with the same field-by-field rule as the structural overload, so
        /// IEquatable callers and structural callers agree.
        /// </summary>
        public bool Equals(SpanData obj)
        {
            if (this != null)
            {
                if ((obj) != null)
                {
                    if (string.Equals(this.fileName, obj.fileName))
                    {
                        if (this.startRow == obj.startRow)
                        {
                            return this.startCol == obj.startCol;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return ((obj == null) ? true : false);
            }
        }
        /// <summary>
        /// A non-SpanData or null argument fails the as-cast and gives false before the typed
        /// overload is reached.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SpanData spanData = obj as SpanData;
            if ((spanData) != null)
            {
                return this.Equals(spanData);
            }
            else
            {
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Two-case union over source locations. Generated marks code with no position and carries no
    /// data. Sourced wraps one SpanData. Tag is 0 for Generated and 1 for Sourced. Comparison sorts
    /// every Generated before every Sourced, and positions are compared only when both sides are
    /// Sourced.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class Span : IEquatable<Span>, System.Collections.IStructuralEquatable, IComparable<Span>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Single shared Generated instance, created once when the type initializes and returned by
        /// the Generated property. Equality does not depend on this sharing, because any two
        /// Generated values compare as equal by tag.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Span _unique_Generated = new Span._Generated();
        /// <summary>
        /// The internal constructor keeps subclasses inside this assembly, so the only cases are
        /// the two nested ones.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal Span()
        {
        }
        /// <summary>
        /// Always returns the same cached instance instead of allocating a new one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static Span Generated
        {
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            get
            {
                return Span._unique_Generated;
            }
        }
        /// <summary>
        /// Case test by runtime type; the result is true only for the Generated subclass.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsGenerated
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                if (this is Span._Generated)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Allocates a new Sourced each call. The item is not checked, so a null SpanData can be
        /// wrapped.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static Span NewSourced(SpanData item)
        {
            return new Span.Sourced(item);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSourced
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                if (this is Span.Sourced)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Any value that is not Sourced reports 0. The comparison and equality methods use the
        /// same 0/1 numbering, so Tag order is sort order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                int result;
                if (this is Span.Sourced)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }
        }
        /// <summary>
        /// Builds the debugger display string using F#'s %A structured formatting with the + and
        /// 0.8 modifiers, applied to this span.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Span, string>>(new PrintfFormat<FSharpFunc<Span, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Ordering by case first: differing tags return thisTag - otherTag, so Generated against
        /// Sourced gives 0 - 1 = -1. Two Generated values tie at 0. Two Sourced values defer to
        /// their positions.
        /// </summary>
        public int CompareTo(Span obj)
        {
            if (this != null)
            {
                if ((obj) != null)
                {
                    // The tag is recomputed by type test instead of reading Tag, with the same 0/1
                    // values.
                    int thisTag = (this is Span.Sourced) ? 1 : 0;
                    int otherTag = (obj is Span.Sourced) ? 1 : 0;
                    if (thisTag == otherTag)
                    {
                        if (this is Span.Sourced)
                        {
                            Span.Sourced thisSourced = (Span.Sourced)this;
                            Span.Sourced otherSourced = (Span.Sourced)obj;
                            IComparer comp = LanguagePrimitives.GenericComparer;
                            // The typed overload supplies F#'s generic comparer itself, since no
                            // comparer is passed in. SpanData ignores it anyway.
                            return thisSourced.item.CompareTo(otherSourced.item, comp);
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        // The difference is always -1 or 1 here, since tags are only 0 or 1 and
                        // are known to differ.
                        return thisTag - otherTag;
                    }
                }
                else
                {
                    // A null argument sorts before any instance.
                    return 1;
                }
            }
            else
            {
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// A null argument yields 1. A non-Span argument makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((Span)obj);
        }
        /// <summary>
        /// Structural ordering with the same rules as the typed overload. The caller's comparer is
        /// passed through to the wrapped positions.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Span span = (Span)obj;
            if (this != null)
            {
                if (span != null)
                {
                    int thisTag = (this is Span.Sourced) ? 1 : 0;
                    int otherTag = (span is Span.Sourced) ? 1 : 0;
                    if (thisTag == otherTag)
                    {
                        if (this is Span.Sourced)
                        {
                            Span.Sourced thisSourced = (Span.Sourced)this;
                            Span.Sourced otherSourced = (Span.Sourced)span;
                            return thisSourced.item.CompareTo(otherSourced.item, comp);
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        return thisTag - otherTag;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (span != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Every Generated hashes to 0. A Sourced starts from its tag 1 and mixes in its position's
        /// hash with the same constant-and-shift step SpanData uses. Example: num = 1 gives 1
        /// &lt;&lt; 6 = 64 and 1 &gt;&gt; 2 = 0, so the hash is the constant + item hash + 64.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is Span._Generated)
                {
                    // Fixed hash for the dataless case, so every Generated value lands in the same
                    // bucket, as equality requires.
                    num = 0;
                    return num;
                }
                else
                {
                    // The cast holds because this class has only two cases.
                    Span.Sourced sourced = (Span.Sourced)this;
                    num = 1;
                    num = -1640531527 + (sourced.item.GetHashCode(comp) + (num << 6) + (num >> 2));
                    return num;
                }
            }
            else
            {
                return 0;
            }
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Structural equality: both sides must be Span and have the same tag. Two Generated values
        /// are always equal, and two Sourced values are equal when their positions are.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                Span span = obj as Span;
                if (span != null)
                {
                    int thisTag = (this is Span.Sourced) ? 1 : 0;
                    int otherTag = (span is Span.Sourced) ? 1 : 0;
                    if (thisTag == otherTag)
                    {
                        if (this is Span.Sourced)
                        {
                            Span.Sourced thisSourced = (Span.Sourced)this;
                            Span.Sourced otherSourced = (Span.Sourced)span;
                            // Delegates to SpanData's structural equality, which does not use the
                            // comparer.
                            return thisSourced.item.Equals(otherSourced.item, comp);
                        }
                        else
                        {
                            // Generated carries no data, so a matching tag alone decides equality.
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return ((obj == null) ? true : false);
            }
        }
        #region Equality comparer
        /// <summary>
        /// Typed equality with the same case-then-position rule, using SpanData's typed Equals for
        /// Sourced values.
        /// </summary>
        public bool Equals(Span obj)
        {
            if (this != null)
            {
                if ((obj) != null)
                {
                    int thisTag = (this is Span.Sourced) ? 1 : 0;
                    int otherTag = (obj is Span.Sourced) ? 1 : 0;
                    if (thisTag == otherTag)
                    {
                        if (this is Span.Sourced)
                        {
                            Span.Sourced thisSourced = (Span.Sourced)this;
                            Span.Sourced otherSourced = (Span.Sourced)obj;
                            return thisSourced.item.Equals(otherSourced.item);
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return ((obj == null) ? true : false);
            }
        }
        /// <summary>
        /// Non-Span or null arguments give false without reaching the typed overload.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Span span = obj as Span;
            if (span != null)
            {
                return this.Equals(span);
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Dataless case; in practice its only instance is the one cached in _unique_Generated.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerTypeProxy(typeof(Span.GeneratedDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _Generated : Span
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal _Generated()
            {
            }
        }

        /// <summary>
        /// Case carrying a source position. The item is set in the constructor and is read-only
        /// afterwards.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerTypeProxy(typeof(Span.SourcedDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Sourced : Span
        {
            /// <summary>
            /// Read directly by the outer type's comparison, equality and hashing code, and by the
            /// debugger view.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly SpanData item;
            [System.Diagnostics.DebuggerNonUserCode]
            internal Sourced(SpanData item)
            {
                this.item = item;
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public SpanData Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for the Generated case. It shows no members, since the case has no data.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class GeneratedDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Span._Generated _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public GeneratedDebugView(Span._Generated obj)
            {
                this._obj = obj;
            }
        }

        /// <summary>
        /// Debugger proxy for Sourced values; it exposes only the wrapped position.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class SourcedDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Span.Sourced _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public SourcedDebugView(Span.Sourced obj)
            {
                this._obj = obj;
            }
            /// <summary>
            /// Reads the wrapped item straight from the proxied instance.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public SpanData Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }
    }

    /// <summary>
    /// Identifier record whose equality, hashing and ordering depend only on UniqId. Text and span
    /// are for display and location only. StructuredFormatDisplay and ToString both render it as
    /// its source text.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CustomEquality]
    [Microsoft.FSharp.Core.CustomComparison]
    [Microsoft.FSharp.Core.StructuredFormatDisplay("{SrcString}")]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class Ident : IComparable
    {
        /// <summary>
        /// The key for all identity operations here: Equals, GetHashCode and CompareTo read only
        /// this field.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int uniqueId;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string sourceText;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Span sourceSpan;
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public int UniqId
        {
            get
            {
                return this.uniqueId;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public string SrcString
        {
            get
            {
                return this.sourceText;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public Span SrcSpan
        {
            get
            {
                return this.sourceSpan;
            }
        }
        /// <summary>
        /// Nothing is checked. The caller must keep ids distinct for identifiers that should
        /// differ, because equal ids make identifiers equal whatever their text.
        /// </summary>
        public Ident(int uniqId, string srcString, Span srcSpan)
        {
            this.uniqueId = uniqId;
            this.sourceText = srcString;
            this.sourceSpan = srcSpan;
        }
        /// <summary>
        /// Returns the raw source text, which may be null if the constructor was given null.
        /// </summary>
        public override string ToString()
        {
            return this.sourceText;
        }
        /// <summary>
        /// The argument is unboxed to Ident and only the ids are compared. Example:
        /// Ident(4,"x",Generated) equals Ident(4,"y",some Sourced span).
        /// </summary>
        public override bool Equals(object that)
        {
            Ident ident = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Ident>(that);
            return this.uniqueId == ident.uniqueId;
        }
        /// <summary>
        /// Using the id as the hash keeps hashing consistent with the id-only Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.uniqueId;
        }
        /// <summary>
        /// Orders by id with int.CompareTo, so identifiers sort by UniqId and not by name.
        /// </summary>
        public int CompareTo(object that)
        {
            return this.uniqueId.CompareTo(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Ident>(that).uniqueId);
        }
        /// <summary>
        /// The explicit interface implementation has the same body as the public method, so
        /// IComparable callers get the same id order.
        /// </summary>
        int IComparable.CompareTo(object that)
        {
            return this.uniqueId.CompareTo(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Ident>(that).uniqueId);
        }
    }
}
