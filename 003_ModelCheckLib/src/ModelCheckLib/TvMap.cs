/*
 * Defines two F# record types with structural equality. RightHandSide bundles three values: a list
 * of (ChoiceTree, type expression) pairs, an intro value and a list of type variables. It has
 * field-by-field equality, hashing and lexicographic ordering. TvMap holds a mutable List of
 * right-hand sides, a nested Dictionary cache keyed by ChoiceTree sets, and a settable integer
 * max. TvMap offers equality and hashing but no ordering, and renders itself through its show
 * property. Both types do equality and hashing through F# LanguagePrimitives, and the hash folds
 * each field into one running accumulator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
namespace ModelCheckLib {
/// <summary>
/// The three fields are set by the constructor and exposed through getters only. CompilationMapping
/// indices 0 to 2 give the field order seen by F# reflection, and CompareTo and Equals walk the
/// fields in that same order.
/// </summary>
[Serializable()]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class RightHandSide<TIntro,TTag> : IComparable, IComparable<RightHandSide<TIntro,TTag>>, IEquatable<RightHandSide<TIntro,TTag>>, System.Collections.IStructuralComparable, System.Collections.IStructuralEquatable {
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
   internal FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> openTypeList;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
   internal TIntro introType;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
   internal FSharpList<TvType.TyVar> dominatedTyVars;
  [CompilationMapping(SourceConstructFlags.Field, 0)]
   public FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> opentypes
  {
     [DebuggerHidden]
     get
    {
      return this.openTypeList;
    }
  }
  [CompilationMapping(SourceConstructFlags.Field, 1)]
   public TIntro intro
  {
     [DebuggerHidden]
     get
    {
      return this.introType;
    }
  }
  [CompilationMapping(SourceConstructFlags.Field, 2)]
   public FSharpList<TvType.TyVar> dominates
  {
     [DebuggerHidden]
     get
    {
      return this.dominatedTyVars;
    }
  }
  /// <summary>
  /// Stores the arguments as given, with no null checks.
  /// </summary>
  public RightHandSide(FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> opentypes, TIntro intro, FSharpList<TvType.TyVar> dominates)
  {
    this.openTypeList = opentypes;
    this.introType = intro;
    this.dominatedTyVars = dominates;
  }
    /// <summary>
    /// Orders lexicographically: opentypes first, then intro, then dominates, and the first nonzero
    /// result wins. For example, if the opentypes lists compare equal and intro gives -1, the
    /// result is -1 and dominates is never examined. Each step uses F#'s GenericComparer.
    /// </summary>
    public int CompareTo(RightHandSide<TIntro,TTag> obj) {
    if (this != null) {
      if (obj != null) {
        int i;
	    IComparer c = LanguagePrimitives.GenericComparer;
	    FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> j =
	      openTypeList;
	    FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> k = obj.openTypeList;
		i = (j).CompareTo(k, c);
	    if ((i) < 0) {
	      return (i);
	    } else if ((i) > 0) {
	      return (i);
	    } else {
	      c = LanguagePrimitives.GenericComparer;
	      int l;
	      TIntro m = introType;
	      TIntro n = obj.introType;
	        l = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TIntro>((c), m, n);
	      if ((l) < 0) {
	        return (l);
	      } else if ((l) > 0) {
	        return (l);
	      } else {
	        c = LanguagePrimitives.GenericComparer;
	        FSharpList<TvType.TyVar> o =
	          dominatedTyVars;
	        FSharpList<TvType.TyVar> p = obj.dominatedTyVars;
		    return (o).CompareTo(p, c);
	      }
	    }
      } else {
        // A non-null instance sorts after null.
        return 1;
      }
    } else if ((object)obj != null) {
      return -1;
    } else {
      return 0;
    }
  }
    /// <summary>
    /// The cast throws InvalidCastException for objects of another type. A null argument casts to
    /// null, and the typed overload then returns 1.
    /// </summary>
    public int CompareTo(object obj) {
    return CompareTo((RightHandSide<TIntro,TTag>)(obj));
    }
    /// <summary>
    /// Uses the same field order as the typed overload but passes the caller's comparer to all
    /// three fields, as IStructuralComparable expects.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
    RightHandSide<TIntro,TTag> that = (RightHandSide<TIntro,TTag>)obj;
    if (this != null) {
      if ((RightHandSide<TIntro,TTag>)(obj) != null) {
        int i;
	    FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> j =
	      openTypeList;
	    FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> k = that.openTypeList;
		i = (j).CompareTo(k, comp);
	    if ((i) < 0) {
	      return (i);
	    } else if ((i) > 0) {
	      return (i);
	    } else {
	      int l;
	      TIntro m = introType;
	      TIntro n = that.introType;
	        l = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TIntro>((comp), m, n);
	      if ((l) < 0) {
	        return (l);
	      } else if ((l) > 0) {
	        return (l);
	      } else {
	        FSharpList<TvType.TyVar> o = dominatedTyVars;
	        FSharpList<TvType.TyVar> p = that.dominatedTyVars;
		    return (o).CompareTo(p, comp);
	      }
	    }
      } else {
        return 1;
      }
    } else if ((object)(RightHandSide<TIntro,TTag>)(obj) != null) {
      return -1;
    } else {
      return 0;
    }
    }
    /// <summary>
    /// Folds the fields in the reverse of comparison order: dominates, then intro, then opentypes.
    /// Each step computes i = constant + (fieldHash + (i &lt;&lt; 6) + (i &gt;&gt; 2)). Because i
    /// starts at 0, the first step yields just constant + hash(dominates). The shifts make the
    /// result depend on field order, so reordering the steps changes every hash value.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
    if (this != null) {
      int i = 0;
      i = (-1640531527 + (((dominatedTyVars).GetHashCode(comp) + (((i) << 6) + ((i)
        >> 2)))));
	  int j = -1640531527;
	  TIntro k = introType;
	    i = (j + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TIntro>((comp),
	      k) + (((i) << 6) + ((i) >> 2))));
      i = -1640531527 + (((openTypeList).GetHashCode(comp) + (((i) << 6) + ((i) >> 2))));
      return i;
    } else {
      return 0;
    }
    }    public override int GetHashCode() {
      return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Returns false for null or a different type. Otherwise it stops at the first unequal field,
    /// using the supplied comparer throughout.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
    if (this != null) {
      RightHandSide<TIntro,TTag> that = obj as RightHandSide<TIntro,TTag>;
      if (that != null) {
        FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> i = openTypeList;
        FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>> j = that.openTypeList;
	    if ((i).Equals(j, comp)) {
	      TIntro k = introType;
	      TIntro l = that.introType;
	      if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TIntro>((comp),
	        k, l)) {
	        FSharpList<TvType.TyVar> m = dominatedTyVars;
			FSharpList<TvType.TyVar> n = that.dominatedTyVars;
	        return ((m).Equals(n, comp));
	      } else {
	        return false;
	      }
	    } else {
	      return false;
	    }
      } else {
        return false;
      }
    } else {
      return ((object)obj == null);
    }
    }
    /// <summary>
    /// Uses the same field order as the comparer overload, but through the ER equality intrinsics
    /// with no comparer argument.
    /// </summary>
    public bool Equals(RightHandSide<TIntro,TTag> obj) {
    if (this != null) {
      if (obj != null) {
	    if ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>>>(openTypeList,
	      obj.openTypeList))) {
	      TIntro i = introType;
	      TIntro j = obj.introType;
	      if ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TIntro>(i, j))) {
	        FSharpList<TvType.TyVar> k = dominatedTyVars;
		    FSharpList<TvType.TyVar> l = obj.dominatedTyVars;
	        return ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<TvType.TyVar>>(k, l)));
	      } else {
	        return false;
	      }
	    } else {
	      return false;
	    }
      } else {
        return false;
      }
    } else {
      return ((object)obj == null);
    }
    }
    /// <summary>
    /// Any object that is not a RightHandSide, including null, is unequal.
    /// </summary>
    public override bool Equals(object obj) {
      RightHandSide<TIntro,TTag> that = obj as RightHandSide<TIntro,TTag>;
      if (that != null) {
        return (this.Equals(that));
      } else {
        return false;
      }
    }
}
[Serializable()]
[StructuredFormatDisplay("{show}")]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class TvMap<TIntro,TTag> : IEquatable<TvMap<TIntro,TTag>>, System.Collections.IStructuralEquatable {
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
   internal List<RightHandSide<TIntro, TTag>> rhsList;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
   internal Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>> reifyCacheMap;
   [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
   public int maxIndex;
  [CompilationMapping(SourceConstructFlags.Field, 0)]
   public List<RightHandSide<TIntro, TTag>> data
  {
     [DebuggerHidden]
     get
    {
      return this.rhsList;
    }
  }
  [CompilationMapping(SourceConstructFlags.Field, 1)]
   public Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>>
     reifycache
  {
     [DebuggerHidden]
     get
    {
      return this.reifyCacheMap;
    }
  }
  [CompilationMapping(SourceConstructFlags.Field, 2)]
   public int max
  {
     [DebuggerHidden]
     get
    {
      return this.maxIndex;
    }
     [DebuggerHidden]
     set
    {
      this.maxIndex = value;
    }
  }
  public TvMap(List<RightHandSide<TIntro, TTag>> data, Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>>
    reifycache, int max)
  {
    this.rhsList = data;
    this.reifyCacheMap = reifycache;
    this.maxIndex = max;
  }
    /// <summary>
    /// Uses the same accumulator as RightHandSide, folding maxIndex, then the cache, then the list.
    /// With i starting at 0, the first step gives constant + maxIndex. List and Dictionary do not
    /// override GetHashCode, so their two contributions depend on object identity, not contents.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
    if (this != null) {
      int i = 0;
      i = -1640531527 + ((((this.maxIndex + (((i) << 6) + ((i) >> 2))))));
      i = -1640531527 + (((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>>>((comp), reifyCacheMap) + (((i) << 6) + ((i) >> 2)))));
      i = -1640531527 + ((((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<List<RightHandSide<TIntro, TTag>>>((comp), rhsList) + (((i) << 6) + ((i) >> 2))))));
      return i;
    } else {
      return 0;
    }
    }
    public override int GetHashCode() {
      return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Checks the list, then the cache, then max. List and Dictionary inherit Object.Equals, so two
    /// TvMaps are equal only when they hold the very same list and cache instances and their max
    /// values match.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
    if (this != null) {
      TvMap<TIntro,TTag> that = obj as TvMap<TIntro,TTag>;
      if (that != null) {
        if ((LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<List<RightHandSide<TIntro, TTag>>>((comp), rhsList, that.rhsList))) {
          if ((LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>>>((comp), reifyCacheMap, that.reifyCacheMap))) {
            return (maxIndex == that.maxIndex);
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return false;
      }
    } else {
      return ((object)obj == null);
    }
    }
   /// <summary>
   /// Builds the text that F# %A printing shows through StructuredFormatDisplay. It copies the list
   /// into an F# list and formats each element with its zero-based index through RhsFormatter. The
   /// rows are then joined with newlines and wrapped as "[...]\n". For example, rows "r0" and "r1"
   /// give "[r0\nr1]\n", and an empty list gives "[]\n".
   /// </summary>
   public string show
  {
    get
    {
	    FSharpList<RightHandSide<TIntro, TTag>> tvmaps = SeqModule.ToList<RightHandSide<TIntro, TTag>>(rhsList);
	    FSharpList<string> maprows = ListModule.MapIndexed<RightHandSide<TIntro, TTag>, string>(
	        new App.ModelChecking.TraceFormat.RhsFormatter<TIntro, TTag>(), tvmaps);
	    FSharpFunc<string, string> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
	        new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("[%s]\n"));
	    return format.Invoke(string.Join("\n", 
	      	  Microsoft.FSharp.Collections.SeqModule.ToArray<string>(maprows)));
    }
  }
    /// <summary>
    /// Typed equality: same field order and reference-based results for the list and cache as the
    /// comparer overload, but with no comparer argument.
    /// </summary>
    public bool Equals(TvMap<TIntro,TTag> obj) {
    if (this != null) {
      if (obj != null) {
        if ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<List<RightHandSide<TIntro, TTag>>>(rhsList, obj.rhsList))) {
          if ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>>>(reifyCacheMap,
            obj.reifyCacheMap))) {
            return (maxIndex == obj.maxIndex);
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return false;
      }
    } else {
      return ((object)obj == null);
    }
    }
    /// <summary>
    /// Anything that is not a TvMap, including null, is unequal. Otherwise this defers to the typed
    /// overload.
    /// </summary>
    public override bool Equals(object obj) {
      TvMap<TIntro,TTag> that = obj as TvMap<TIntro,TTag>;
      if (that != null) {
        return (this.Equals(that));
      } else {
        return false;
      }
    }
}
}
