/*
 * Represents types that are either an atom holding a State or an arrow from a set of (type,
 * priority) pairs to a result type. Each node is reached through an IntType handle, which carries
 * a numeric id. Intern gives every distinct node one handle through a shared dictionary and
 * counter. As a result, handles compare by reference and order by id, while node equality,
 * ordering and hashing only look one level down at those handles. subtype and its set helpers walk
 * arrows, matching argument components of equal priority contravariantly and results covariantly.
 * Decompose and state take handles apart, and the closure classes feed the printf-style text that
 * Format builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

//------------------------------------------------
//Exposed Functions

namespace ModelCheckLib
{
  public static partial class IntTypeADT
  {
    /// <summary>
    /// Splits a handle into its node. An atom gives Choice2Of2 with its State. Any other node is
    /// cast to Arrow and gives Choice1Of2 with the argument set and the result handle, so callers
    /// can match on the shape without the internal node classes.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public static FSharpChoice<Tuple<FSharpSet<Tuple<IntType, int>>, IntType>, State> Decompose(IntType type)
    {
      IntTypeImpl.Atom atom = type.item2 as IntTypeImpl.Atom;
      if (atom != null)
      {
        return FSharpChoice<Tuple<FSharpSet<Tuple<IntType, int>>, IntType>, State>.NewChoice2Of2(atom.item);
      }
      IntTypeImpl.Arrow arrow = (IntTypeImpl.Arrow)type.item2;
      return FSharpChoice<Tuple<FSharpSet<Tuple<IntType, int>>, IntType>, State>.NewChoice1Of2(new Tuple<FSharpSet<Tuple<IntType, int>>, IntType>(arrow.item1, arrow.item2));
    }

    /// <summary>
    /// Node with two cases, Arrow at tag 0 and Atom at tag 1. Its child types are held as IntType
    /// handles, so the equality, ordering and hashing below examine only this node and defer to the
    /// handles for everything deeper.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    [global::System.Serializable]
    public abstract class IntTypeImpl : IEquatable<IntTypeImpl>, IStructuralEquatable, IComparable<IntTypeImpl>, IComparable, IStructuralComparable
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal IntTypeImpl() { }

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      internal static IntTypeImpl NewArrow(FSharpSet<Tuple<IntType, int>> item1, IntType item2) => new Arrow(item1, item2);

      [global::System.Diagnostics.DebuggerNonUserCode()]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool IsArrow { [global::System.Diagnostics.DebuggerNonUserCode()] get { return this is Arrow; } }

      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      internal static IntTypeImpl NewAtom(State item) => new Atom(item);

      [global::System.Diagnostics.DebuggerNonUserCode()]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool IsAtom { [global::System.Diagnostics.DebuggerNonUserCode()] get { return this is Atom; } }

      /// <summary>
      /// Tag follows case order, 0 for Arrow and 1 for Atom. The comparison methods subtract tags,
      /// so every Arrow sorts before every Atom.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode()]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int Tag { [global::System.Diagnostics.DebuggerNonUserCode()] get { return this is Atom ? 1 : 0; } }

      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<IntTypeImpl, string>>(new PrintfFormat<FSharpFunc<IntTypeImpl, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

      /// <summary>
      /// A null argument ranks below this node. Nodes of different cases compare by tag: an Arrow
      /// against an Atom gives 0 - 1 = -1. Two arrows compare argument sets first and result
      /// handles only on a tie. Two atoms defer to State's own comparison. Because IntType orders
      /// by Id, arrow order follows the order in which the child handles were interned.
      /// </summary>
      public int CompareTo(IntTypeImpl obj)
      {
        if (obj == null)
        {
          return 1;
        }
        int thisTag = Tag;
        int objTag = obj.Tag;
        if (thisTag != objTag)
        {
          return thisTag - objTag;
        }
        Arrow arrow = this as Arrow;
        if (arrow != null)
        {
          Arrow other = (Arrow)obj;
          int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<Tuple<IntType, int>>>(LanguagePrimitives.GenericComparer, arrow.item1, other.item1);
          if (result != 0)
          {
            return result;
          }
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<IntType>(LanguagePrimitives.GenericComparer, arrow.item2, other.item2);
        }
        return ((Atom)this).item.CompareTo((object)((Atom)obj).item, LanguagePrimitives.GenericComparer);
      }

      /// <summary>
      /// The cast throws InvalidCastException for a non-null object that is not an IntTypeImpl.
      /// Null passes the cast and reaches the null branch, giving 1.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((IntTypeImpl)obj);

      /// <summary>
      /// Same ordering as CompareTo(IntTypeImpl), but the caller's comparer is passed down to the
      /// argument set, the result handle and the State.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        IntTypeImpl target = (IntTypeImpl)obj;
        if (target == null)
        {
          return 1;
        }
        int thisTag = Tag;
        int objTag = target.Tag;
        if (thisTag != objTag)
        {
          return thisTag - objTag;
        }
        Arrow arrow = this as Arrow;
        if (arrow != null)
        {
          Arrow other = (Arrow)target;
          int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<Tuple<IntType, int>>>(comp, arrow.item1, other.item1);
          if (result != 0)
          {
            return result;
          }
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<IntType>(comp, arrow.item2, other.item2);
        }
        return ((Atom)this).item.CompareTo((object)((Atom)target).item, comp);
      }

      /// <summary>
      /// For an arrow, the seed 0 is mixed first with the result handle's hash and then with the
      /// argument set's hash. For an atom, the seed 1 contributes (1 &lt;&lt; 6) + (1 &gt;&gt; 2) =
      /// 64, so the hash is the constant plus the State hash plus 64. The handle hashes come from
      /// IntType.GetHashCode, which is identity-based and matches IntType's reference equality.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        Arrow arrow = this as Arrow;
        if (arrow != null)
        {
          int hash = 0;
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IntType>(comp, arrow.item2) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<Tuple<IntType, int>>>(comp, arrow.item1) + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        int atomHash = 1;
        atomHash = -1640531527 + (((Atom)this).item.GetHashCode(comp) + ((atomHash << 6) + (atomHash >> 2)));
        return atomHash;
      }

      public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Nodes of different cases, or a null or foreign object, are never equal. Arrows need equal
      /// argument sets and result handles that are the same object, since IntType.Equals is
      /// reference equality. Atoms need States equal under comp.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        IntTypeImpl other = obj as IntTypeImpl;
        if (other == null || Tag != other.Tag)
        {
          return false;
        }
        Arrow arrow = this as Arrow;
        if (arrow != null)
        {
          Arrow otherArrow = (Arrow)other;
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<Tuple<IntType, int>>>(comp, arrow.item1, otherArrow.item1)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IntType>(comp, arrow.item2, otherArrow.item2);
        }
        return ((Atom)this).item.Equals((object)((Atom)other).item, comp);
      }

      /// <summary>
      /// Same case split as the comparer overload, using default equality for the set and the
      /// handle, and State.Equals for atoms.
      /// </summary>
      public bool Equals(IntTypeImpl obj)
      {
        if (obj == null || Tag != obj.Tag)
        {
          return false;
        }
        Arrow arrow = this as Arrow;
        if (arrow != null)
        {
          Arrow otherArrow = (Arrow)obj;
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<Tuple<IntType, int>>>(arrow.item1, otherArrow.item1)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IntType>(arrow.item2, otherArrow.item2);
        }
        return ((Atom)this).item.Equals(((Atom)obj).item);
      }

      /// <summary>
      /// Anything that is not an IntTypeImpl, null included, is reported unequal instead of
      /// throwing.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        IntTypeImpl other = obj as IntTypeImpl;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

      /// <summary>
      /// Arrow case: a set of (type, priority) components on the argument side, printed as an
      /// intersection with " ^ ", and a single result type.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(ArrowDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class Arrow : IntTypeImpl
      {
        /// <summary>
        /// Argument components. As an FSharpSet, it holds no duplicate pairs and iterates by type
        /// Id, then priority.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly FSharpSet<Tuple<IntType, int>> item1;
        /// <summary>
        /// Result type. subtype, state and Format all follow this field down through nested arrows.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly IntType item2;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal Arrow(FSharpSet<Tuple<IntType, int>> item1, IntType item2) { this.item1 = item1; this.item2 = item2; }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal FSharpSet<Tuple<IntType, int>> Item1 { [global::System.Diagnostics.DebuggerNonUserCode()] get { return item1; } }

        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal IntType Item2 { [global::System.Diagnostics.DebuggerNonUserCode()] get { return item2; } }
      }

      /// <summary>
      /// Atom case, which ends every chain of result links. Its State is what state() returns.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(AtomDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class Atom : IntTypeImpl
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly State item;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal Atom(State item) { this.item = item; }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal State Item { [global::System.Diagnostics.DebuggerNonUserCode()] get { return item; } }
      }

      /// <summary>
      /// Debugger proxy that exposes an Arrow's two fields, which are hidden from the debugger on
      /// the class itself.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class ArrowDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal IntTypeImpl.Arrow _obj;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public ArrowDebugView(IntTypeImpl.Arrow obj) { _obj = obj; }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public FSharpSet<Tuple<IntType, int>> Item1 { [global::System.Diagnostics.DebuggerNonUserCode()] get { return _obj.item1; } }

        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public IntType Item2 { [global::System.Diagnostics.DebuggerNonUserCode()] get { return _obj.item2; } }
      }

      /// <summary>
      /// Debugger proxy that exposes an Atom's State, which is hidden from the debugger on the
      /// class itself.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class AtomDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal IntTypeImpl.Atom _obj;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public AtomDebugView(IntTypeImpl.Atom obj) { _obj = obj; }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public State Item { [global::System.Diagnostics.DebuggerNonUserCode()] get { return _obj.item; } }
      }
    }

    /// <summary>
    /// Handle pairing an id with its node. Equality and hashing use object identity, so two handles
    /// denote the same type only when Intern returned the same object for both.
    /// StructuredFormatDisplay routes %A output through show.
    /// </summary>
    [global::System.Serializable]
    [StructuredFormatDisplay("{show}")]
    [CustomEquality]
    [CustomComparison]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    public class IntType : IComparable
    {
      /// <summary>
      /// Id taken from the shared counter by Intern. IComparable uses it, so it also fixes the
      /// order of components inside argument sets.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int item1;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly IntTypeImpl item2;

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      internal static IntType NewOne(int item1, IntTypeImpl item2) => new IntType(item1, item2);

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal IntType(int item1, IntTypeImpl item2) { this.item1 = item1; this.item2 = item2; }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal int Item1 { [global::System.Diagnostics.DebuggerNonUserCode()] get { return item1; } }

      [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal IntTypeImpl Item2 { [global::System.Diagnostics.DebuggerNonUserCode()] get { return item2; } }

      [global::System.Diagnostics.DebuggerNonUserCode()]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int Tag { [global::System.Diagnostics.DebuggerNonUserCode()] get => 0; }

      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<IntType, string>>(new PrintfFormat<FSharpFunc<IntType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

      /// <summary>
      /// Reference equality. A handle built outside Intern for an already cached node is a separate
      /// object and never equals the cached handle. The cast throws for an argument that is not an
      /// IntType.
      /// </summary>
      public override bool Equals(object yobj) => object.ReferenceEquals(this, (IntType)yobj);

      /// <summary>
      /// Identity hash, consistent with the reference equality above, so handles can key hash
      /// tables cheaply.
      /// </summary>
      public override int GetHashCode() => global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

      public int Id => item1;

      public string show => IntTypeADT.Format(this);

      /// <summary>
      /// Orders by Id alone, which is creation order: handles with ids 3 and 7 give a negative
      /// result. Structure plays no part.
      /// </summary>
      int IComparable.CompareTo(object yobj) => item1.CompareTo(((IntType)yobj).item1);
    }

    /// <summary>
    /// Forwards the trailing integer argument to a curried formatting function that already has its
    /// string argument.
    /// </summary>
    [global::System.Serializable]
    internal class IntFormatClosure : FSharpFunc<int, string>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<int, string> clo2;

      internal IntFormatClosure(FSharpFunc<int, string> clo2) { this.clo2 = clo2; }

      public override string Invoke(int arg20) => clo2.Invoke(arg20);
    }

    /// <summary>
    /// Supplies the string argument to a two-argument "(%s,%d)" formatter and wraps the remaining
    /// integer step in IntFormatClosure.
    /// </summary>
    [global::System.Serializable]
    internal class StringIntFormatClosure : FSharpFunc<string, FSharpFunc<int, string>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<int, string>> clo1;

      internal StringIntFormatClosure(FSharpFunc<string, FSharpFunc<int, string>> clo1) { this.clo1 = clo1; }

      public override FSharpFunc<int, string> Invoke(string arg10) => new IntFormatClosure(clo1.Invoke(arg10));
    }

    /// <summary>
    /// Formats one argument component as "(type,priority)", recursing through Format for the type.
    /// Format maps this over argument sets holding two or more components.
    /// </summary>
    [global::System.Serializable]
    internal class PairToString : FSharpFunc<Tuple<IntType, int>, string>
    {
      internal PairToString() { }

      public override string Invoke(Tuple<IntType, int> pair) { IntType x = pair.Item1; int m = pair.Item2; return FSharpFunc<string, int>.InvokeFast<string>(new StringIntFormatClosure(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<int, string>>, Unit, string, string, Tuple<string, int>>("(%s,%d)"))), IntTypeADT.Format(x), m); }
    }

    /// <summary>
    /// Same forwarding as IntFormatClosure, used by Format when an argument set holds exactly one
    /// component.
    /// </summary>
    [global::System.Serializable]
    internal class IntFormatClosureAlt : FSharpFunc<int, string>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<int, string> clo2;

      internal IntFormatClosureAlt(FSharpFunc<int, string> clo2) { this.clo2 = clo2; }

      public override string Invoke(int arg20) => clo2.Invoke(arg20);
    }

    /// <summary>
    /// Supplies the string argument and wraps the integer step in IntFormatClosureAlt, for Format's
    /// single-component case.
    /// </summary>
    [global::System.Serializable]
    internal class StringIntFormatClosureAlt : FSharpFunc<string, FSharpFunc<int, string>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<int, string>> clo1;

      internal StringIntFormatClosureAlt(FSharpFunc<string, FSharpFunc<int, string>> clo1) { this.clo1 = clo1; }

      public override FSharpFunc<int, string> Invoke(string arg10) => new IntFormatClosureAlt(clo1.Invoke(arg10));
    }

    /// <summary>
    /// Forwards the second string to the "%s -&gt; %s" formatter once the first has been applied.
    /// </summary>
    [global::System.Serializable]
    internal class StringFormatClosure : FSharpFunc<string, string>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> clo2;

      internal StringFormatClosure(FSharpFunc<string, string> clo2) { this.clo2 = clo2; }

      public override string Invoke(string arg20) => clo2.Invoke(arg20);
    }

    /// <summary>
    /// Supplies the argument text to the "%s -&gt; %s" formatter and wraps the remaining
    /// result-text step in StringFormatClosure.
    /// </summary>
    [global::System.Serializable]
    internal class StringPairFormatClosure : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> clo1;

      internal StringPairFormatClosure(FSharpFunc<string, FSharpFunc<string, string>> clo1) { this.clo1 = clo1; }

      public override FSharpFunc<string, string> Invoke(string arg10) => new StringFormatClosure(clo1.Invoke(arg10));
    }

    [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class IntTypeModule
    {
      /// <summary>
      /// Shared mutable counter. Intern increments it before issuing each id, so ids grow by one
      /// per Intern call.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpRef<int> id { get => global::App.ModelChecking.IntTypeTables.IdCounter; }

      /// <summary>
      /// Atoms match when their States are equal. Arrows match when their argument sets are equal
      /// and their result handles are the same object. An atom never equals an arrow. Children are
      /// not walked, so the check relies on child handles having come from Intern.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      internal static bool flatEquals(IntTypeImpl t1, IntTypeImpl t2)
      {
        IntTypeImpl.Atom atom1 = t1 as IntTypeImpl.Atom;
        IntTypeImpl.Atom atom2 = t2 as IntTypeImpl.Atom;
        if (atom1 != null && atom2 != null && atom1.item.Equals((object)atom2.item, LanguagePrimitives.GenericEqualityComparer))
        {
          return true;
        }
        IntTypeImpl.Arrow arrow1 = t1 as IntTypeImpl.Arrow;
        IntTypeImpl.Arrow arrow2 = t2 as IntTypeImpl.Arrow;
        if (arrow1 != null && arrow2 != null)
        {
          return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<Tuple<IntType, int>>>(arrow1.item1, arrow2.item1)
            && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<IntType>(arrow1.item2, arrow2.item2);
        }
        return false;
      }

      /// <summary>
      /// Hash that agrees with flatEquals: the state of an atom, or the argument set and the
      /// result handle (by identity) of an arrow, one level deep like IntTypeImpl's own hash.
      /// </summary>
      internal static int flatHash(IntTypeImpl t) => t.GetHashCode();

      /// <summary>
      /// Priorities of two intersection-type components match only when they are equal.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      public static bool subpriority(int m, int n) => m == n;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static IEqualityComparer<IntTypeImpl> flatCmp { get => global::App.ModelChecking.IntTypeTables.TypeComparer; }

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static OptimizedClosures.FSharpFunc<IntTypeImpl, IntTypeImpl, bool> flatEqualsFunc { get => global::App.ModelChecking.IntTypeTables.TypeEquality; }

      /// <summary>
      /// Cache mapping each node to its single handle. Intern reads and fills it, and which keys
      /// count as equal depends on the comparer the dictionary was created with.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static global::System.Collections.Generic.Dictionary<IntTypeImpl, IntType> hashedTypes { get => global::App.ModelChecking.IntTypeTables.TypeCache; }

      /// <summary>
      /// The counter advances before the lookup, so an id is consumed even when the node is already
      /// cached, which leaves gaps. With the counter at 4, a new node gets id 5. Interning an equal
      /// node afterwards moves the counter to 6 but returns the handle with id 5.
      /// </summary>
      internal static IntType Intern(IntTypeImpl t, Unit unitVar0)
      {
        id.contents = id.contents + 1;
        IntType created = IntType.NewOne(id.contents, t);
        try
        {
          // Dictionary.Add throws ArgumentException for a key already present. That path returns
          // the cached handle and drops the fresh one.
          hashedTypes.Add(t, created);
          return created;
        }
        catch (ArgumentException)
        {
          return hashedTypes[t];
        }
      }

      /// <summary>
      /// An atom is a subtype only of an atom with an equal State. An arrow is a subtype only of an
      /// arrow whose argument set is related contravariantly and whose result is related
      /// covariantly. Example: sub {(A,0)} -&gt; q against super {(A,0),(B,0)} -&gt; q. Every
      /// component of sub's set is matched in super's set, the results are equal atoms, and the
      /// answer is true.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      public static bool subtype(IntType sub, IntType super)
      {
        while (true)
        {
          IntTypeImpl subImpl = sub.item2;
          IntTypeImpl superImpl = super.item2;
          IntTypeImpl.Atom subAtom = subImpl as IntTypeImpl.Atom;
          if (subAtom != null)
          {
            IntTypeImpl.Atom superAtom = superImpl as IntTypeImpl.Atom;
            return superAtom != null && subAtom.item.Equals((object)superAtom.item, LanguagePrimitives.GenericEqualityComparer);
          }
          // A sub node that is not an Atom is taken to be an Arrow here.
          IntTypeImpl.Arrow subArrow = (IntTypeImpl.Arrow)subImpl;
          IntTypeImpl.Arrow superArrow = superImpl as IntTypeImpl.Arrow;
          if (superArrow == null)
          {
            return false;
          }
          // The sets are passed in reverse order (super's, then sub's), which makes arguments
          // contravariant. The super type must supply a matching component for each component that
          // sub demands.
          if (!subtypeSet(superArrow.item1, subArrow.item1))
          {
            return false;
          }
          // Moves to the results and loops instead of recursing, so long result chains use no
          // extra stack.
          sub = subArrow.item2;
          super = superArrow.item2;
        }
      }

      /// <summary>
      /// True when each component (t, m) of ts is matched by some (s, n) in ss with n == m and
      /// subtype(s, t). An empty ts gives true, and a non-empty ts against an empty ss gives false.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      public static bool subtypeSet(FSharpSet<Tuple<IntType, int>> ss, FSharpSet<Tuple<IntType, int>> ts) => SeqModule.ForAll<Tuple<IntType, int>>(new ExistsSubtypeIn(ss), ts);

      /// <summary>
      /// True when ts holds a component of priority m that is a different handle from t and a
      /// subtype of t. For ts = {(x,2)}, with x a distinct subtype of t, m = 2 gives true and m = 1
      /// gives false.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 2 })]
      public static bool isASubtype(FSharpSet<Tuple<IntType, int>> ts, IntType t, int m) => SeqModule.Exists<Tuple<IntType, int>>(new OtherSubtypeWithin(t, m), ts);

      /// <summary>
      /// Follows result links through nested arrows to the final atom and returns its State. For
      /// args -&gt; (args2 -&gt; q), it returns q.
      /// </summary>
      public static State state(IntType type)
      {
        while (true)
        {
          IntTypeImpl.Atom atom = type.item2 as IntTypeImpl.Atom;
          if (atom != null)
          {
            return atom.item;
          }
          type = ((IntTypeImpl.Arrow)type.item2).item2;
        }
      }

      /// <summary>
      /// Two-argument closure form of flatEquals, for callers that need an F# function value.
      /// </summary>
      [global::System.Serializable]
      internal class FlatEqualsFunc : OptimizedClosures.FSharpFunc<IntTypeImpl, IntTypeImpl, bool>
      {
        internal FlatEqualsFunc() { }

        public override bool Invoke(IntTypeImpl t1, IntTypeImpl t2) => IntTypeModule.flatEquals(t1, t2);
      }

      /// <summary>
      /// Equality comparer pairing flatHash with flatEqualsFunc. Dictionary lookups work only while
      /// the function that flatEqualsFunc yields agrees with flatHash.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed class FlatComparer : IEqualityComparer<IntTypeImpl>
      {
        int IEqualityComparer<IntTypeImpl>.GetHashCode(IntTypeImpl obj) => IntTypeModule.flatHash(obj);
        bool IEqualityComparer<IntTypeImpl>.Equals(IntTypeImpl x, IntTypeImpl y) => IntTypeModule.flatEqualsFunc.Invoke(x, y);
      }

      /// <summary>
      /// Predicate over components of ss, capturing the target type x and priority m from
      /// ExistsSubtypeIn.
      /// </summary>
      [global::System.Serializable]
      internal class SubtypeWithinPriority : FSharpFunc<Tuple<IntType, int>, bool>
      {
        public IntType x;
        public int m;

        internal SubtypeWithinPriority(IntType x, int m) { this.x = x; this.m = m; }

        /// <summary>
        /// The priority test runs first, so subtype is only invoked for components whose priority
        /// equals m.
        /// </summary>
        public override bool Invoke(Tuple<IntType, int> pair) { IntType s = pair.Item1; int n = pair.Item2; return IntTypeModule.subpriority(m, n) ? IntTypeModule.subtype(s, x) : false; }
      }

      /// <summary>
      /// Predicate over components of ts for subtypeSet, capturing the candidate set ss.
      /// </summary>
      [global::System.Serializable]
      internal class ExistsSubtypeIn : FSharpFunc<Tuple<IntType, int>, bool>
      {
        public FSharpSet<Tuple<IntType, int>> ss;

        internal ExistsSubtypeIn(FSharpSet<Tuple<IntType, int>> ss) { this.ss = ss; }

        /// <summary>
        /// For one demanded component (t, m), searches ss for an equal-priority component that is a
        /// subtype of t.
        /// </summary>
        public override bool Invoke(Tuple<IntType, int> pair) { IntType t = pair.Item1; int m = pair.Item2; return SeqModule.Exists<Tuple<IntType, int>>(new SubtypeWithinPriority(t, m), ss); }
      }

      /// <summary>
      /// Predicate for isASubtype, capturing the reference type t and priority m.
      /// </summary>
      [global::System.Serializable]
      internal class OtherSubtypeWithin : FSharpFunc<Tuple<IntType, int>, bool>
      {
        public IntType t;
        public int m;

        internal OtherSubtypeWithin(IntType t, int m) { this.t = t; this.m = m; }

        /// <summary>
        /// The whole left side, inequality and equal priority together, gates the call. A component
        /// holding t itself is skipped by reference before any subtype walk.
        /// </summary>
        public override bool Invoke(Tuple<IntType, int> pair) { IntType x = pair.Item1; int n = pair.Item2; return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<IntType>(t, x) && IntTypeModule.subpriority(m, n) ? IntTypeModule.subtype(x, t) : false; }
      }

      [global::System.Serializable]
      internal partial class SubsetHolder : FSharpFunc<Tuple<IntType, int>, bool>
      {
        public FSharpSet<Tuple<IntType, int>> ts;

        /// <summary>
        /// Membership predicate over the captured set ts.
        /// </summary>
        internal SubsetHolder(FSharpSet<Tuple<IntType, int>> ts) { this.ts = ts; }

        /// <summary>
        /// FSharpSet membership uses ordering, so a pair counts as present when it has the same
        /// type Id and the same priority.
        /// </summary>
        public override bool Invoke(Tuple<IntType, int> x) => ts.Contains(x);
      }
    }
  }
}
