/*
 * Keeps one run's timing and counting state in process-wide shared objects and defines the
 * per-round record that stores it. The static TimingState constructor creates every shared object
 * once. Timing's properties hand out those same instances, so a change made through one reader is
 * seen by all. stop freezes a timer's stopwatch and pushes its elapsed milliseconds onto that
 * timer's lap list. addNewCell appends a new RoundInfo to the shared store. RoundInfo has
 * structural equality, hashing and ordering: tree size decides first, then the remaining fields in
 * declaration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace ModelCheckLib
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Timing
    {
        /// <summary>
        /// Each read returns the same FSharpRef from TimingState, so writing its contents changes
        /// the one shared counter rather than a copy. It starts at 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<Int32> hits { get { return App.ModelChecking.TimingState.HitCounter; } }

        /// <summary>
        /// The shared counter paired with hits, also starting at 0 and returned as the same
        /// instance on every read.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<Int32> misses { get { return App.ModelChecking.TimingState.MissCounter; } }

        /// <summary>
        /// One stopwatch shared by all callers, created stopped with zero elapsed time.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static Stopwatch reifyTimer { get { return App.ModelChecking.TimingState.ReifyStopwatch; } }

        /// <summary>
        /// A shared ref cell holding an F# list of doubles, initially the empty list; replacing its
        /// contents is visible to every reader.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpRef<FSharpList<Double>> reifyTimes { get { return App.ModelChecking.TimingState.ReifyTimeLog; } }

        /// <summary>
        /// Stopwatch.Stop does not reset the stopwatch, so a timer started again after this call
        /// adds to the same total. Each recorded lap is therefore cumulative time, not the length
        /// of one interval.
        /// </summary>
        public static void stop(Timer t)
        {
            t.Watch.Stop();
            FSharpRef<FSharpList<double>> laps = t.Laps;
            TimeSpan elapsed = t.Watch.Elapsed;
            // Cons puts the newest reading at the head. For example, laps [10.0] with 2.5 ms
            // elapsed becomes [2.5; 10.0], so the list reads newest first.
            laps.contents = FSharpList<double>.Cons(elapsed.TotalMilliseconds, t.Laps.contents);
        }

        /// <summary>
        /// The order after tree size: the remaining fields in declaration order, the first
        /// difference deciding.
        /// </summary>
        internal static int CompareRemainingFields(RoundInfo @this, RoundInfo obj, Unit unitVar)
        {
            // Each step runs only while all earlier fields tie, so for a given pair at most one
            // non-zero result is produced. Example: with equal expansion times, termination-check
            // times 4 and 9 give a negative result, and the later fields are never compared.
            int num = @this.expansionTimeValue.CompareTo(obj.expansionTimeValue);
            if (num == 0) num = @this.terminationCheckValue.CompareTo(obj.terminationCheckValue);
            if (num == 0) num = @this.maximalSubsetMinValue.CompareTo(obj.maximalSubsetMinValue);
            if (num == 0) num = @this.maximalSubsetMaxValue.CompareTo(obj.maximalSubsetMaxValue);
            if (num == 0) num = @this.bronKerboschValue.CompareTo(obj.bronKerboschValue);
            if (num == 0) num = @this.reificationValue.CompareTo(obj.reificationValue);
            if (num == 0) num = @this.gameTimeValue.CompareTo(obj.gameTimeValue);
            return num;
        }

        /// <summary>
        /// num is the (non-negative) tree size comparison: a positive one decides, a tie goes on to
        /// the remaining fields.
        /// </summary>
        internal static int CompareRemainingFieldsWithComparer(RoundInfo @this, RoundInfo obj, int num, Unit unitVar)
        {
            // The caller has already returned on a negative tree-size result, so num here is 0 or
            // 1. A value of 1 means this record's tree is larger.
            return num > 0 ? num : CompareRemainingFields(@this, obj, unitVar);
        }

        /// <summary>
        /// Folds value into the running hash using shifts and a fixed additive constant. C# integer
        /// arithmetic is unchecked by default, so overflow wraps instead of throwing. Example: hash
        /// 0 and value 5 give 5 - 1640531527 = -1640531522.
        /// </summary>
        private static int CombineHash(int hash, int value)
        {
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        /// <summary>
        /// Fields are folded from last declared to first, so gameTime goes in first and treeSize
        /// last. Because of the shifts, swapping two field values usually changes the hash. The int
        /// fields enter as they are. The long fields are hashed through comp first.
        /// </summary>
        internal static int ComputeRoundHash(IEqualityComparer comp, RoundInfo @this, Unit unitVar)
        {
            int hash = 0;
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<long>(comp, @this.gameTimeValue));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<long>(comp, @this.reificationValue));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<long>(comp, @this.bronKerboschValue));
            hash = CombineHash(hash, @this.maximalSubsetMaxValue);
            hash = CombineHash(hash, @this.maximalSubsetMinValue);
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<long>(comp, @this.terminationCheckValue));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<long>(comp, @this.expansionTimeValue));
            hash = CombineHash(hash, @this.treeSizeValue);
            return hash;
        }

        /// <summary>
        /// Returns false for null or for any object that is not a RoundInfo. Otherwise all eight
        /// fields must match exactly, which keeps it consistent with ComputeRoundHash: equal
        /// records always hash alike.
        /// </summary>
        internal static bool RoundInfoEquals(RoundInfo @this, object obj, Unit unitVar)
        {
            RoundInfo other = obj as RoundInfo;
            if (other == null) {
                return false;
            }
            return @this.treeSizeValue == other.treeSizeValue
                && @this.expansionTimeValue == other.expansionTimeValue
                && @this.terminationCheckValue == other.terminationCheckValue
                && @this.maximalSubsetMinValue == other.maximalSubsetMinValue
                && @this.maximalSubsetMaxValue == other.maximalSubsetMaxValue
                && @this.bronKerboschValue == other.bronKerboschValue
                && @this.reificationValue == other.reificationValue
                && @this.gameTimeValue == other.gameTimeValue;
        }

        /// <summary>
        /// An immutable record of one round's measurements. It is never changed after construction,
        /// so a new instance is needed to record a different value.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class RoundInfo : IEquatable<RoundInfo>, IStructuralEquatable, IComparable<RoundInfo>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int treeSizeValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Int64 expansionTimeValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Int64 terminationCheckValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int maximalSubsetMinValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int maximalSubsetMaxValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Int64 bronKerboschValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Int64 reificationValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Int64 gameTimeValue;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int treeSize { get { return this.treeSizeValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Int64 expansionTime { get { return this.expansionTimeValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public Int64 terminationCheckTime { get { return this.terminationCheckValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int maximalSubsetMin { get { return this.maximalSubsetMinValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public int maximalSubsetMax { get { return this.maximalSubsetMaxValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public Int64 bronKerboschTime { get { return this.bronKerboschValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public Int64 reificationTime { get { return this.reificationValue;  } }

            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public Int64 gameTime { get { return this.gameTimeValue;  } }

            /// <summary>
            /// Stores every argument as given, with no range or ordering checks; for example, min
            /// is allowed to exceed max.
            /// </summary>
            public RoundInfo(int treeSize, Int64 expansionTime, Int64 terminationCheckTime, int maximalSubsetMin, int maximalSubsetMax, Int64 bronKerboschTime, Int64 reificationTime, Int64 gameTime)
            {
                this.treeSizeValue = treeSize;
                this.expansionTimeValue = expansionTime;
                this.terminationCheckValue = terminationCheckTime;
                this.maximalSubsetMinValue = maximalSubsetMin;
                this.maximalSubsetMaxValue = maximalSubsetMax;
                this.bronKerboschValue = bronKerboschTime;
                this.reificationValue = reificationTime;
                this.gameTimeValue = gameTime;
            }

            /// <summary>
            /// Null sorts before any instance, and two nulls compare equal. The tree-size
            /// comparison returns its sign directly; only a tie defers to CompareRemainingFields.
            /// </summary>
            public int CompareTo(RoundInfo obj)
            {
                if((object)this == null) {
                    return ((object)obj != null) ? -1 : 0;
                }
                else if((object)obj == null) {
                    return 1;
                }
                else {
                    int num;
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    num = genericComparer.Compare(this.treeSizeValue, obj.treeSizeValue);
                    if(num < 0) {
                        return num;
                    }
                    else if(num > 0) {
                        return num;
                    }
                    else {
                        return Timing.CompareRemainingFields(this, obj, null);
                    }
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException when obj is a non-null object of another type.
            /// A null obj becomes a null RoundInfo and compares as greater, returning 1.
            /// </summary>
            public int CompareTo(object obj)
            { return this.CompareTo((RoundInfo)obj); }

            /// <summary>
            /// Follows the same order as CompareTo(RoundInfo), but compares the tree sizes
            /// directly. The comp argument is not passed on to the field comparisons.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                RoundInfo roundInfo = (RoundInfo)obj;
                if((object)this == null) {
                    return ((object)roundInfo != null) ? -1 : 0;
                }
                else if((object)roundInfo == null) {
                    return 1;
                }
                else {
                    int num;
                    int treeSize = this.treeSizeValue;
                    num = roundInfo.treeSizeValue;
                    // Reduces the result to -1, 0 or 1. For example, tree sizes 3 and 5 give -1,
                    // which is returned at once.
                    num = (treeSize < num) ? -1 : ((treeSize > num) ? 1 : 0);
                    if(num < 0) {
                        return num;
                    }
                    else {
                        return Timing.CompareRemainingFieldsWithComparer(this, roundInfo, num, null);
                    }
                }
            }

            /// <summary>
            /// comp affects only how the long fields are hashed, inside ComputeRoundHash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                return (this != null) ? Timing.ComputeRoundHash(comp, this, null) : 0;
            }

            public override sealed int GetHashCode()
            { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

            /// <summary>
            /// Field equality is exact, so comp has no effect on the result.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            { return ((this != null) ? Timing.RoundInfoEquals(this, obj, null) : ((object)obj == null)); }

            public bool Equals(RoundInfo obj)
            {
                // Two nulls are equal, and null never equals an instance. Otherwise fields are
                // checked in declaration order, stopping at the first mismatch.
                return (((object)this != null) ? (((object)obj != null) ? ((this.treeSizeValue == obj.treeSizeValue) ? ((this.expansionTimeValue == obj.expansionTimeValue) ? ((this.terminationCheckValue == obj.terminationCheckValue) ? ((this.maximalSubsetMinValue == obj.maximalSubsetMinValue) ? ((this.maximalSubsetMaxValue == obj.maximalSubsetMaxValue) ? ((this.bronKerboschValue == obj.bronKerboschValue) ? ((this.reificationValue == obj.reificationValue) ? this.gameTimeValue == obj.gameTimeValue : false) : false) : false) : false) : false) : false) : false) : false) : ((object)obj == null));
            }

            public override sealed bool Equals(object obj)
            {
                RoundInfo roundInfo;
                // Any other type, or null, gives false without reaching the field checks.
                return (((roundInfo = (obj as RoundInfo)) != null) ? this.Equals(roundInfo) : false);
            }
        }

        /// <summary>
        /// The single shared list of rounds. Every read returns the same List instance from
        /// TimingState.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static List<RoundInfo> store { get { return App.ModelChecking.TimingState.RoundStore;  } }

        /// <summary>
        /// Starts min at Int32.MaxValue and max at Int32.MinValue. Every int is at most the first
        /// and at least the second, so a running minimum or maximum taken against these yields the
        /// first observed value. All times and the tree size start at zero.
        /// </summary>
        public static void addNewCell()
        {
            Timing.store.Add(new RoundInfo(0, (long)0, (long)0, Int32.MaxValue, Int32.MinValue, (long)0, (long)0, (long)0));
        }
    }
}

namespace App.ModelChecking
{
    /// <summary>
    /// The stopwatch behind Algorithm.totalTimer, created once.
    /// </summary>
    static class AlgorithmState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Stopwatch Clock = new Stopwatch();
    }

    /// <summary>
    /// Owns the objects that Timing's properties expose, so all readers share one set for the whole
    /// process.
    /// </summary>
    static class TimingState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpRef<int> HitCounter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpRef<int> MissCounter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly System.Diagnostics.Stopwatch ReifyStopwatch;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> ReifyTimeLog;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly System.Collections.Generic.List<ModelCheckLib.Timing.RoundInfo> RoundStore;

        /// <summary>
        /// The runtime runs this once, before the first access to any TimingState member. Every
        /// field is therefore already set when a Timing property reads it.
        /// </summary>
        static TimingState()
        {
            TimingState.HitCounter = new FSharpRef<Int32>(0);
            TimingState.MissCounter = new FSharpRef<Int32>(0);
            TimingState.ReifyStopwatch = new Stopwatch();
            TimingState.ReifyTimeLog = new FSharpRef<FSharpList<Double>>(FSharpList<Double>.Empty);
            TimingState.RoundStore = new List<ModelCheckLib.Timing.RoundInfo>();
        }
    }
}
