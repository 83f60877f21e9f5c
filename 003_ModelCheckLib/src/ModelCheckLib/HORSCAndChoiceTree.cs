/*
 * Defines three data types for a model checker: an immutable grammar record (HORSC), a mutable
 * choice-tree node (ChoiceTree), and a store that pairs a root node with lookup tables
 * (ChoiceTreeStore). HORSC compares, hashes and orders itself field by field, and renders itself
 * as multi-line text. A ChoiceTree's equality and hash depend only on object identity, while its
 * ordering and text use only its Id. Because node hashes come from identity, the store's
 * dictionaries and hash sets keep finding a node after its parent, children or flags have been
 * changed.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace ModelCheckLib {
/// <summary>
/// StructuredFormatDisplay makes F# %A formatting print this record through its show property.
/// </summary>
[Microsoft.FSharp.Core.StructuredFormatDisplayAttribute("{show}")]
[System.Serializable]
[CompilationMappingAttribute(SourceConstructFlags.RecordType)]
public sealed class HORSC : System.IEquatable<HORSC>, System.Collections.IStructuralEquatable, System.IComparable<HORSC>, System.IComparable, System.Collections.IStructuralComparable {
  /// <summary>
  /// Terminal sort environment, exposed through terminals. All five fields are set once in the
  /// constructor and are never reassigned afterwards.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly HORSSyntax.SortEnv<Terminal> terminalEnv;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly HORSSyntax.SortEnv<NonTerminal> nonTerminalEnv;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly HORSSyntax.SortEnv<Variable> variableEnv;
  /// <summary>
  /// Maps each non-terminal to its list of rewrite rule cases. show flattens these lists into a
  /// single block of text.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>> ruleMap;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly NonTerminal startSymbol;
  /// <summary>
  /// The Field indices 0 to 4 give the F# record field order, which matches the constructor's
  /// argument order.
  /// </summary>
  [CompilationMappingAttribute(SourceConstructFlags.Field, 0)]
  public HORSSyntax.SortEnv<Terminal> terminals {
    get { return this.terminalEnv; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 1)]
  public HORSSyntax.SortEnv<NonTerminal> nonTerminals {
    get { return this.nonTerminalEnv; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 2)]
  public HORSSyntax.SortEnv<Variable> variables {
    get { return this.variableEnv; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 3)]
  public FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>> rules {
    get { return this.ruleMap; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 4)]
  public NonTerminal start {
    get { return this.startSymbol; }
  }
  /// <summary>
  /// Stores the arguments as given, with no checks. A null argument, or a start symbol that has no
  /// entry in rules, is accepted unchanged.
  /// </summary>
  public HORSC(HORSSyntax.SortEnv<Terminal> terminals, HORSSyntax.SortEnv<NonTerminal> nonTerminals, HORSSyntax.SortEnv<Variable> variables, FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>> rules, NonTerminal start) {
    this.terminalEnv = terminals;
    this.nonTerminalEnv = nonTerminals;
    this.variableEnv = variables;
    this.ruleMap = rules;
    this.startSymbol = start;
  }
  /// <summary>
  /// Delegates to the comparer overload, passing F#'s generic equality comparer.
  /// </summary>
  public override sealed int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  public int GetHashCode(System.Collections.IEqualityComparer comp) {
    if (this == null) return 0;
    else {
      // Each step computes num = -1640531527 + fieldHash + (num << 6) + (num >> 2), starting from
      // num = 0. Fields are taken in reverse declaration order: start, rules, variables,
      // non-terminals, then terminals. For example, the first step gives -1640531527 +
      // hash(start). Overflow wraps silently, and reordering these steps changes every hash value.
      int num = 0;
      num = -1640531527 + (this.startSymbol.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>>(comp, this.ruleMap) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (this.variableEnv.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (this.nonTerminalEnv.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (this.terminalEnv.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      return num;
    }
  }
  /// <summary>
  /// Returns false for null or for any object that is not a HORSC; otherwise uses the typed Equals.
  /// </summary>
  public override sealed bool Equals(object obj) {
    HORSC _tmp = obj as HORSC;
    if ((object)_tmp != null) return this.Equals(_tmp);
    else return false;
  }
  /// <summary>
  /// Compares fields in declaration order with the given comparer and stops at the first mismatch.
  /// The rule map is compared with F# generic equality, so it must have the same keys with equal
  /// case lists.
  /// </summary>
  public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
    if ((object)this != null) {
      HORSC _tmp = obj as HORSC;
      if ((object)_tmp != null) {
        if (!this.terminalEnv.Equals((object)_tmp.terminalEnv, comp)) return false;
        else if (!this.nonTerminalEnv.Equals((object)_tmp.nonTerminalEnv, comp)) return false;
        else if (!this.variableEnv.Equals((object)_tmp.variableEnv, comp)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>>(comp, this.ruleMap, _tmp.ruleMap)) return false;
        else {
          return this.startSymbol.Equals((object)_tmp.startSymbol, comp);
        }
      }
      else return false;
    }
    else return obj == null;
  }
  /// <summary>
  /// Builds the text used by StructuredFormatDisplay: three formatted environments, the rules, and
  /// the start symbol.
  /// </summary>
  public string show {
    get {
      // A curried formatter that takes four strings and then a NonTerminal, matching the four %s
      // placeholders and the final %A.
      Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<NonTerminal,string>>>>> formatter =
        global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<NonTerminal,string>>>>>>(
          new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<NonTerminal,string>>>>>,Microsoft.FSharp.Core.Unit,string,string,System.Tuple<string,string,string,string,NonTerminal>>(
            "HORSC:\n  Terminals:\n%s\n  Non-terminals:\n%s\n  Variables:\n%s\n  Rules:\n%s\n  Start:\n    %A\n\n"
          )
        );
      App.ModelChecking.HorsHelpers.StringStringStringStringNonTerminalFunction printer = new App.ModelChecking.HorsHelpers.StringStringStringStringNonTerminalFunction(formatter);
      string arg00 = App.ModelChecking.HorsHelpers.FormatEnv<Terminal>(this.terminalEnv);
      string arg10 = App.ModelChecking.HorsHelpers.FormatEnv<NonTerminal>(this.nonTerminalEnv);
      string arg20 = App.ModelChecking.HorsHelpers.FormatEnv<Variable>(this.variableEnv);
      // MapModule.ToList yields (non-terminal, cases) pairs in key order. The selector keeps only
      // the case list, and Concat then joins all lists into one. For example, a map {A -> [a1;
      // a2]; B -> [b1]} prints "    {\n      a1,\n      a2,\n      b1\n    }", and the
      // non-terminal keys themselves are not printed.
      App.ModelChecking.HorsHelpers.TupleSecondSelector ruleSelector = new App.ModelChecking.HorsHelpers.TupleSecondSelector();
      FSharpList<FSharpList<RewriteRuleCase>> ruleLists =
        ListModule.Map<Tuple<NonTerminal,FSharpList<RewriteRuleCase>>,FSharpList<RewriteRuleCase>>(ruleSelector, MapModule.ToList<NonTerminal, FSharpList<RewriteRuleCase>>(this.ruleMap));
      string arg30 =
        List.toStringWithDelims<RewriteRuleCase>(
          "    {\n      ",
          ",\n      ",
          "\n    }",
          ListModule.Concat<RewriteRuleCase>(ruleLists)
        );
      NonTerminal arg40 = this.startSymbol;
      // InvokeFast applies all five arguments to the curried printer in a single call.
      return Microsoft.FSharp.Core.FSharpFunc<string,string>.InvokeFast<string,string,NonTerminal,string>(printer, arg00, arg10, arg20, arg30, arg40);
    }
  }
  /// <summary>
  /// Checks fields in the same order as the comparer overload, but uses each field's own Equals,
  /// and F# ER equality for the rule map.
  /// </summary>
  public bool Equals(HORSC obj) {
    if ((object)this != null) {
      if (obj != null) {
        if (!this.terminalEnv.Equals(obj.terminalEnv)) return false;
        else if (!this.nonTerminalEnv.Equals(obj.nonTerminalEnv)) return false;
        else if (!this.variableEnv.Equals(obj.variableEnv)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>>(this.ruleMap, obj.ruleMap)) return false;
        else {
          return this.startSymbol.Equals(obj.startSymbol);
        }
      }
      else return false;
    }
    else return obj == null;
  }
  /// <summary>
  /// The cast throws InvalidCastException for a non-HORSC argument. A null argument passes through
  /// the cast, and the typed CompareTo then returns 1 for it.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((HORSC)obj);
  }
  /// <summary>
  /// Compares terminals first and returns a negative result at once. A zero or positive result is
  /// passed as num to HorsHelpers.CompareHorscWithComparer, which supplies the final answer.
  /// </summary>
  public int CompareTo(object obj, System.Collections.IComparer comp) {
    HORSC _tmp = (HORSC)obj;
    if ((object)this != null) {
      if ((HORSC)obj != null) {
        int num = this.terminalEnv.CompareTo((object)_tmp.terminalEnv, comp);
        if (num < 0) return num;
        else return App.ModelChecking.HorsHelpers.CompareHorscWithComparer(comp, this, _tmp, num, null);
      }
      else return 1;
    }
    else if ((HORSC)obj != null) return -1;
    else return 0;
  }
  /// <summary>
  /// Same structure as the comparer overload, but uses F#'s generic comparer for terminals and
  /// HorsHelpers.CompareHorsc for the rest.
  /// </summary>
  public int CompareTo(HORSC obj) {
    if ((object)this != null) {
      if ((object)obj != null) {
        int num = this.terminalEnv.CompareTo((object)obj.terminalEnv, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
        if (num < 0) return num;
        else return App.ModelChecking.HorsHelpers.CompareHorsc(this, obj, num, null);
      }
      else return 1;
    }
    else if ((object)obj != null) return -1;
    else return 0;
  }
}
/// <summary>
/// A tree node with custom equality and comparison. Parent, Conjunctive, Children and Clash can be
/// changed after construction; Transition and Id cannot.
/// </summary>
[Microsoft.FSharp.Core.StructuredFormatDisplayAttribute("{show}")]
[System.Serializable]
[Microsoft.FSharp.Core.CustomEquality]
[Microsoft.FSharp.Core.CustomComparison]
[CompilationMappingAttribute(SourceConstructFlags.RecordType)]
public sealed class ChoiceTree : System.IComparable {
  /// <summary>
  /// Public mutable fields, each paired with a property. Reassigning any of them leaves the node's
  /// equality and hash unchanged.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  public ChoiceTree ParentNode;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsConjunctive;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  public FSharpList<ChoiceTree> ChildList;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  public bool IsClash;
  /// <summary>
  /// An optional (State, Terminal, int) triple. The same triple type is used as the key of
  /// ChoiceTreeStore.badTransitions.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly FSharpOption<Tuple<State, Terminal, int>> TransitionInfo;
  /// <summary>
  /// Readonly, and the only value used by ordering and ToString.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly int NodeId;
  [CompilationMappingAttribute(SourceConstructFlags.Field, 0)]
  public ChoiceTree Parent {
    get { return this.ParentNode; }
    set { this.ParentNode = value; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 1)]
  public bool Conjunctive {
    get { return this.IsConjunctive; }
    set { this.IsConjunctive = value; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 2)]
  public FSharpList<ChoiceTree> Children {
    get { return this.ChildList; }
    set { this.ChildList = value; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 3)]
  public bool Clash {
    get { return this.IsClash; }
    set { this.IsClash = value; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 4)]
  public FSharpOption<Tuple<State, Terminal, int>> Transition {
    get { return this.TransitionInfo; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 5)]
  public int Id {
    get { return this.NodeId; }
  }
  /// <summary>
  /// Stores the arguments without checks: it does not verify that each child's Parent points back
  /// to this node, or that ids are unique.
  /// </summary>
  public ChoiceTree(ChoiceTree parent, bool conjunctive, FSharpList<ChoiceTree> children, bool clash, FSharpOption<Tuple<State, Terminal, int>> transition, int id) {
    this.ParentNode = parent;
    this.IsConjunctive = conjunctive;
    this.ChildList = children;
    this.IsClash = clash;
    this.TransitionInfo = transition;
    this.NodeId = id;
  }
  /// <summary>
  /// Reference equality: two separate nodes with identical fields are not equal.
  /// </summary>
  public override sealed bool Equals(object yobj) {
    return object.ReferenceEquals((ChoiceTree)this, global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ChoiceTree>(yobj));
  }
  /// <summary>
  /// An identity hash that stays the same when Parent, Children, Conjunctive or Clash change. This
  /// is what lets a node serve as a Dictionary or HashSet key in ChoiceTreeStore while it is being
  /// edited.
  /// </summary>
  public override sealed int GetHashCode() {
    return global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
  }
  public string show {
    get {
      return this.ToString();
    }
  }
  /// <summary>
  /// Prints only the id, so a node with id 7 prints as "7"; its children, flags and transition are
  /// not shown.
  /// </summary>
  public override sealed string ToString() {
    return global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<int,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int,string>,Microsoft.FSharp.Core.Unit,string,string,int>("%d")).Invoke(this.NodeId);
  }
  /// <summary>
  /// An explicit implementation, so it is reached only through IComparable, as F# comparison, Set
  /// and Map do. Nodes are ordered by Id alone: ids 3 and 5 give -1, 5 and 3 give 1. Two distinct
  /// nodes that share an id compare as 0 even though Equals is false for them. A null or
  /// non-ChoiceTree argument throws ArgumentException.
  /// </summary>
  int System.IComparable.CompareTo(object yobj) {
    ChoiceTree _tmp = yobj as ChoiceTree;
    if ((object)_tmp == null) throw new System.ArgumentException("Cannot compare elements of incompatible types", "yobj");
    else {
      int thisId = this.NodeId;
      int otherId = _tmp.NodeId;
      if (thisId < otherId) {
        return -1;
      }
      else {
        if (thisId > otherId) {
          return 1;
        }
        else {
          return 0;
        }
      }
    }
  }
}
/// <summary>
/// Groups a root choice tree with the tables built over it. Every container is mutable even though
/// the fields holding them are readonly.
/// </summary>
[Microsoft.FSharp.Core.CompilationMappingAttribute(SourceConstructFlags.RecordType)]
[System.Serializable]
public sealed class ChoiceTreeStore : System.IEquatable<ChoiceTreeStore>, System.Collections.IStructuralEquatable {
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly ChoiceTree RootTree;
  /// <summary>
  /// Maps each node to a set of nodes. Keys are looked up by identity, and the F# sets order their
  /// members by Id.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Dictionary<ChoiceTree, FSharpSet<ChoiceTree>> SimpleDominationMap;
  /// <summary>
  /// Maps each node to a map from type variable to node.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>> PathDominationMap;
  /// <summary>
  /// A ref cell, so the set of node sets can be replaced through its contents while the field
  /// itself stays readonly.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Core.FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>> MaxCompatSets;
  /// <summary>
  /// Keyed by a pair of nodes. Tuple equality uses ChoiceTree.Equals, which is reference identity,
  /// so (a, b) and (b, a) are separate keys.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool> CompatPairs;
  /// <summary>
  /// Maps a transition triple, the same shape as ChoiceTree.Transition, to an int.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly Dictionary<Tuple<State, Terminal, int>, int> BadTransitionMap;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly HashSet<ChoiceTree> NewChildSet;
  [CompilationMappingAttribute(SourceConstructFlags.Field, 0)]
  public ChoiceTree Root {
    get { return this.RootTree; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 1)]
  public Dictionary<ChoiceTree, FSharpSet<ChoiceTree>> simpleDomination {
    get { return this.SimpleDominationMap; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 2)]
  public Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>> pathDomination {
    get { return this.PathDominationMap; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 3)]
  public Microsoft.FSharp.Core.FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>> maxCompats {
    get { return this.MaxCompatSets; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 4)]
  public Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool> compatTable {
    get { return this.CompatPairs; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 5)]
  public Dictionary<Tuple<State, Terminal, int>, int> badTransitions {
    get { return this.BadTransitionMap; }
  }
  [CompilationMappingAttribute(SourceConstructFlags.Field, 6)]
  public HashSet<ChoiceTree> newChildren {
    get { return this.NewChildSet; }
  }
  /// <summary>
  /// Stores references, not copies, so the store and the caller share every container and each sees
  /// the other's changes.
  /// </summary>
  public ChoiceTreeStore(ChoiceTree ct, Dictionary<ChoiceTree, FSharpSet<ChoiceTree>> simpleDomination, Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>> pathDomination, Microsoft.FSharp.Core.FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>> maxCompats, Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool> compatTable, Dictionary<Tuple<State, Terminal, int>, int> badTransitions, HashSet<ChoiceTree> newChildren) {
    this.RootTree = ct;
    this.SimpleDominationMap = simpleDomination;
    this.PathDominationMap = pathDomination;
    this.MaxCompatSets = maxCompats;
    this.CompatPairs = compatTable;
    this.BadTransitionMap = badTransitions;
    this.NewChildSet = newChildren;
  }
  public override sealed int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Delegates the hash to ChoiceTreeStoreEquality.GetStructuralHashCode with the given comparer.
  /// </summary>
  public int GetHashCode(System.Collections.IEqualityComparer comp) {
    if (this != null) {
      return App.ModelChecking.ChoiceTreeStoreEquality.GetStructuralHashCode(comp, this, null);
    }
    else return 0;
  }
  /// <summary>
  /// Returns false for null or for any non-store object; otherwise uses the typed Equals.
  /// </summary>
  public override sealed bool Equals(object obj) {
    ChoiceTreeStore _tmp = obj as ChoiceTreeStore;
    if ((object)_tmp != null) return this.Equals(_tmp);
    else return false;
  }
  public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
    if (this != null) {
      return App.ModelChecking.ChoiceTreeStoreEquality.StructurallyEquals(this, obj, comp, null);
    }
    else return obj == null;
  }
  /// <summary>
  /// The root is compared by reference. Dictionary and HashSet do not override Equals, so those
  /// fields match only when both stores hold the same instances. The ref cell is an F# record, so
  /// its contents are compared. As a result, two stores built from separate dictionaries with equal
  /// contents are not equal.
  /// </summary>
  public bool Equals(ChoiceTreeStore obj) {
    if ((object)this != null) {
      if (obj != null) {
        if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ChoiceTree>(this.RootTree, obj.RootTree)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Dictionary<ChoiceTree, FSharpSet<ChoiceTree>>>(this.SimpleDominationMap, obj.SimpleDominationMap)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>>>(this.PathDominationMap, obj.PathDominationMap)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>>>(this.MaxCompatSets, obj.MaxCompatSets)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool>>(this.CompatPairs, obj.CompatPairs)) return false;
        else if (!global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Dictionary<Tuple<State, Terminal, int>, int>>(this.BadTransitionMap, obj.BadTransitionMap)) return false;
        else {
          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<HashSet<ChoiceTree>>(this.NewChildSet, obj.NewChildSet);
        }
      }
      else return false;
    }
    else return obj == null;
  }
}
}
