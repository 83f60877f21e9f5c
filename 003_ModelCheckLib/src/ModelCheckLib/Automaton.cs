/*
 * Defines two record types for a finite automaton used in model checking, each compared, hashed
 * and printed by its field values. Transitions wraps a map from (state, terminal) keys to lists of
 * lists of (int, state) pairs. Automaton bundles an alphabet set, a map from each state to an
 * integer index, a transition map of the same shape, and an initial state. Equality, hashing and
 * ordering go field by field through F# generic comparison, so equal records can serve as map keys
 * or set elements. The show properties build text through AutomatonHelpers, and isWeak runs
 * AutomatonHelpers.SearchReachable from the initial state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace ModelCheckLib {
/// <summary>
/// Immutable wrapper around one transition map. StructuredFormatDisplay("{show}") makes F# %A
/// printing use the show property instead of the default record layout.
/// </summary>
[Serializable]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
[global::Microsoft.FSharp.Core.StructuredFormatDisplayAttribute("{show}")]
public sealed class Transitions : global::System.IEquatable<global::ModelCheckLib.Transitions>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::ModelCheckLib.Transitions>, global::System.IComparable, global::System.Collections.IStructuralComparable {
  /// <summary>
  /// Hidden from the debugger so that only the public transitions property shows; all comparison,
  /// hashing and equality read this field directly.
  /// </summary>
  [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly FSharpMap<global::System.Tuple<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>,FSharpList<FSharpList<global::System.Tuple<int,global::ModelCheckLib.State>>>> transitionMap;
  
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public FSharpMap<global::System.Tuple<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>,FSharpList<FSharpList<global::System.Tuple<int,global::ModelCheckLib.State>>>> transitions {
    get { return this.transitionMap; }
  }
  
  /// <summary>
  /// Stores the map as given, without checking it, so an empty map gives a valid empty Transitions.
  /// </summary>
  public Transitions(FSharpMap<global::System.Tuple<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>,FSharpList<FSharpList<global::System.Tuple<int,global::ModelCheckLib.State>>>> transitions) {
    this.transitionMap = transitions;
  }
  /// <summary>
  /// A null instance sorts before any non-null one and two nulls are equal; otherwise the order is
  /// that of the two maps under F# generic comparison, which compares entries in key order.
  /// </summary>
  public int CompareTo(global::ModelCheckLib.Transitions obj) {
    if ((object)this != (object)null) {
      if ((object)obj != (object)null) {
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.transitionMap, obj.transitionMap);
      }
      return 1;
    } else if ((object)obj != (object)null) {
      return -1;
    }
    return 0;
  }
  
  /// <summary>
  /// The explicit cast throws InvalidCastException when obj is not a Transitions; a null obj casts
  /// to null and sorts below this.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((global::ModelCheckLib.Transitions) obj);
  }
  /// <summary>
  /// Same ordering as the typed CompareTo, but passes the caller's comparer down into the map
  /// comparison, so a custom comparer reaches the nested keys and values.
  /// </summary>
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    global::ModelCheckLib.Transitions tmp = (global::ModelCheckLib.Transitions) obj;
    if ((object)this != (object)null) {
      if ((object)((global::ModelCheckLib.Transitions) obj) != (object)null) {
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.transitionMap, tmp.transitionMap);
      }
      return 1;
    } else if ((object)((global::ModelCheckLib.Transitions) obj) != (object)null) {
      return -1;
    }
    return 0;
  }
  /// <summary>
  /// Mixes the map's hash into a zero seed with the constant -1640531527 and the shift terms. With
  /// one field the seed is still 0, so both shifts add 0 and the result is just the constant plus
  /// the map's hash, wrapping on overflow in unchecked arithmetic.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if ((object)this != (object)null) {
      int num = 0;
      num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.transitionMap) + ((num << 6) + (num >> 2)));
      return num;
    }
    return 0;
  }
  
  /// <summary>
  /// Uses F# generic equality hashing so that maps equal under Equals also hash equally.
  /// </summary>
  public override int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  /// <summary>
  /// Returns false for an object of another type or null; only another Transitions with an equal
  /// map under comp gives true.
  /// </summary>
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    if ((object)this != (object)null) {
      global::ModelCheckLib.Transitions tmp = obj as global::ModelCheckLib.Transitions;
      if ((object)tmp != (object)null) {
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.transitionMap, tmp.transitionMap);
      }
      return false;
    }
    return (object)obj == (object)null;
  }
  
  public string show {
    // Turns the map into a list of (key, value) pairs in ascending key order, converts each pair
    // into a Transition through StateTransitionFactory, and joins the results as "{a, b}"; an
    // empty map gives "{}".
    get { return List.toStringWithDelims<global::ModelCheckLib.Transition<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>>("{", ", ", "}", global::Microsoft.FSharp.Collections.ListModule.Map<global::System.Tuple<global::System.Tuple<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>,FSharpList<FSharpList<global::System.Tuple<int,global::ModelCheckLib.State>>>>,global::ModelCheckLib.Transition<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>>(new global::App.ModelChecking.AutomatonHelpers.StateTransitionFactory(),global::Microsoft.FSharp.Collections.MapModule.ToList<global::System.Tuple<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>,FSharpList<FSharpList<global::System.Tuple<int,global::ModelCheckLib.State>>>>(this.transitionMap))); }
  }
  /// <summary>
  /// Uses F# default structural equality on the two maps, without an external comparer.
  /// </summary>
  public bool Equals(global::ModelCheckLib.Transitions obj) {
    if ((object)this != (object)null) {
      if ((object)obj != (object)null) {
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.transitionMap, obj.transitionMap);
      }
      return false;
    }
    return (object)obj == (object)null;
  }
  
  /// <summary>
  /// Returns false for null or any non-Transitions object before delegating to the typed Equals.
  /// </summary>
  public override bool Equals(object obj) {
    global::ModelCheckLib.Transitions tmp = obj as global::ModelCheckLib.Transitions;
    if ((object)tmp != (object)null) {
      return this.Equals(tmp);
    }
    return false;
  }
}

/// <summary>
/// Immutable automaton record with four fields; its field order (alphabet, states, transitions,
/// initial) fixes the priority of comparison, and show is used for %A printing.
/// </summary>
[Serializable]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
[global::Microsoft.FSharp.Core.StructuredFormatDisplayAttribute("{show}")]
public sealed class Automaton : global::System.IEquatable<global::ModelCheckLib.Automaton>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::ModelCheckLib.Automaton>, global::System.IComparable, global::System.Collections.IStructuralComparable {
  
  /// <summary>
  /// Set of terminal symbols; as an F# set it has no duplicates and lists in sorted order.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpSet<Terminal> alphabetSet;
  
  /// <summary>
  /// Maps each state to an integer; isWeak reads the initial state's entry and tests it for
  /// evenness, so the initial state must be a key here.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpMap<State, int> stateIndices;

  /// <summary>
  /// Keyed by (state, terminal); each value is a list of lists of (int, state) pairs, the same
  /// shape Transitions wraps.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly Microsoft.FSharp.Collections.FSharpMap<Tuple<State, Terminal>,
    Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<Tuple<int, State>>>> transitionMap;

  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public Microsoft.FSharp.Collections.FSharpSet<Terminal> alphabet {
    get { return this.alphabetSet; }
  }
  
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
  public Microsoft.FSharp.Collections.FSharpMap<State, int> states {
    get { return this.stateIndices; }
  }

  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
  public Microsoft.FSharp.Collections.FSharpMap<
    Tuple<State, Terminal>,
    Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<Tuple<int, State>>>> transitions {
    get { return this.transitionMap; }
  }
  
  /// <summary>
  /// Start state of the automaton, compared and hashed last in order but hashed first in the mixing
  /// sequence.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]  
  internal readonly State initialState;
  
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
  public State initial {
    get { return this.initialState; }
  }
  
  /// <summary>
  /// Stores all four values as given; no check is made that the initial state is in states or that
  /// transition keys use known states or terminals.
  /// </summary>
  public Automaton(
      Microsoft.FSharp.Collections.FSharpSet<Terminal> alphabet,
      Microsoft.FSharp.Collections.FSharpMap<State, int> states,
      Microsoft.FSharp.Collections.FSharpMap<
        Tuple<State, Terminal>,
        Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<Tuple<int, State>>>> transitions,
      State initial) {
        this.alphabetSet = alphabet;
        this.stateIndices = states;
        this.transitionMap = transitions;
        this.initialState = initial;
      }
  
  /// <summary>
  /// Lexicographic order over the fields: the first nonzero result among alphabet, states and
  /// transitions is returned, and only when all three are equal does the initial state decide.
  /// Example: automata with alphabets {a} and {b} order by the alphabets alone, whatever their
  /// states.
  /// </summary>
  public int CompareTo(global::ModelCheckLib.Automaton obj) {
    if ((object)this != (object)null) {
      if ((object)obj != (object)null) {
        int tmp = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.alphabetSet, obj.alphabetSet);
        if (tmp < 0) {
          return tmp;
        } else if (tmp > 0) {
          return tmp;
        } else {
          int tmp0 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.stateIndices, obj.stateIndices);
          if (tmp0 < 0) {
            return tmp0;
          } else if (tmp0 > 0) {
            return tmp0;
          } else {
            int tmp1 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.transitionMap, obj.transitionMap);
            if (tmp1 < 0) {
              return tmp1;
            } else if (tmp1 > 0) {
              return tmp1;
            } else {
              // The initial state is compared through its own structural CompareTo with the
              // default generic comparer, matching how the other three fields were compared.
              global::System.Collections.IComparer tmp2 = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              State tmp3 = this.initialState;
              State tmp4 = obj.initialState;
              return tmp3.CompareTo((object) tmp4, tmp2);
            }
          }
        }
      }
      // Non-null sorts after null; two nulls give 0 at the end.
      return 1;
    } else if ((object)obj != (object)null) {
      return -1;
    }
    return 0;
  }
  
  /// <summary>
  /// Casts like the Transitions version, so a non-Automaton argument throws InvalidCastException.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((global::ModelCheckLib.Automaton) obj);
  }
  
  /// <summary>
  /// Same lexicographic order as the typed CompareTo, but every field comparison, including the
  /// initial state, uses the caller's comparer.
  /// </summary>
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    global::ModelCheckLib.Automaton tmp = (global::ModelCheckLib.Automaton) obj;
    if ((object)this != (object)null) {
      if ((object)tmp != (object)null) {
        int tmp0 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.alphabetSet, tmp.alphabetSet);
        if (tmp0 < 0) {
          return tmp0;
        } else if (tmp0 > 0) {
          return tmp0;
        } else {
          int tmp1 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.stateIndices, tmp.stateIndices);
          if (tmp1 < 0) {
            return tmp1;
          } else if (tmp1 > 0) {
            return tmp1;
          } else {
            int tmp2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.transitionMap, tmp.transitionMap);
            if (tmp2 < 0) {
              return tmp2;
            } else if (tmp2 > 0) {
              return tmp2;
            } else {
              State tmp3 = this.initialState;
              State tmp4 = tmp.initialState;
              return tmp3.CompareTo((object) tmp4, comp);
            }
          }
        }
      }
      return 1;
    } else if ((object)tmp != (object)null) {
      return -1;
    }
    return 0;
  }
  
  /// <summary>
  /// Folds the fields into one hash in the order initial state, transitions, states, alphabet; each
  /// step adds -1640531527, the field hash and the running value shifted left 6 and right 2, so
  /// changing any field changes the mix. Arithmetic wraps on overflow, and equal records always
  /// hash equally because the same fields and order are used.
  /// </summary>
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if ((object)this != (object)null) {
      int tmp = 0;
      // With tmp still 0 here, the first step gives just -1640531527 plus the initial state's
      // hash.
      tmp = -1640531527 + (this.initialState.GetHashCode(comp) + ((tmp << 6) + (tmp >> 2)));
      tmp = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.transitionMap) + ((tmp << 6) + (tmp >> 2)));
      tmp = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.stateIndices) + ((tmp << 6) + (tmp >> 2)));
      tmp = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.alphabetSet) + ((tmp << 6) + (tmp >> 2)));
      return tmp;
    }
    return 0;
  }
  
  /// <summary>
  /// Delegates with F# generic equality hashing so GetHashCode agrees with Equals.
  /// </summary>
  public override int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  
  /// <summary>
  /// Checks alphabet, states, transitions and then the initial state with the given comparer,
  /// returning false at the first mismatch; a null or non-Automaton obj gives false.
  /// </summary>
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    if ((object)this != (object)null) {
      global::ModelCheckLib.Automaton tmp = obj as global::ModelCheckLib.Automaton;
      if ((object)tmp != (object)null) {
        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.alphabetSet, tmp.alphabetSet)) {
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.stateIndices, tmp.stateIndices)) {
            if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.transitionMap, tmp.transitionMap)) {
              State tmp0 = this.initialState;
              State tmp1 = tmp.initialState;
              return tmp0.Equals((object) tmp1, comp);
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return false;
    }
    return (object)obj == (object)null;
  }
  
  /// <summary>
  /// Renders a multi-line report with headed sections for alphabet, states, transitions and initial
  /// state.
  /// </summary>
  public string show {
    get {
      // The format has three %s holes, filled with prebuilt strings, and one %A hole that prints
      // the initial state structurally.
      global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<global::ModelCheckLib.State,string>>>> tmp = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<global::ModelCheckLib.State,string>>>>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<global::ModelCheckLib.State,string>>>>,global::Microsoft.FSharp.Core.Unit,string,string,System.Tuple<string,string,string,global::ModelCheckLib.State>>("Automaton:\n  Alphabet:\n%s\n  States:\n%s\n  Transitions:\n%s\n  Initial state:\n    %A\n\n"));
      // Wraps the curried printer so that the four arguments can be applied in one InvokeFast call
      // below.
      global::App.ModelChecking.AutomatonHelpers.TripleLabelStateClosure tmp0 = new global::App.ModelChecking.AutomatonHelpers.TripleLabelStateClosure(tmp);
      Microsoft.FSharp.Collections.FSharpSet<Terminal> tmp1 = this.alphabetSet;
      // Lists the alphabet in sorted set order, one terminal per line indented six spaces, inside
      // braces indented four, e.g. "    {\n      a,\n      b\n    }".
      string tmp2 = List.toStringWithDelims<global::ModelCheckLib.Terminal>("    {\n      ", ",\n      ", "\n    }", global::Microsoft.FSharp.Collections.SetModule.ToList<global::ModelCheckLib.Terminal>(tmp1));
      Microsoft.FSharp.Collections.FSharpMap<State, int> tmp3 = this.stateIndices;
      // States print as (state, index) pairs in ascending state order, with the same brace and
      // indent layout as the alphabet.
      string tmp4 = List.toStringWithDelims<global::System.Tuple<global::ModelCheckLib.State,int>>("    {\n      ", ",\n      ", "\n    }", global::Microsoft.FSharp.Collections.MapModule.ToList<global::ModelCheckLib.State,int>(tmp3));
      // Arguments bind in format order: alphabet text, states text, transitions text from
      // FormatTransitions, then the initial state for %A.
      return global::Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string,global::ModelCheckLib.State,string>((Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<global::ModelCheckLib.State,string>>>>) tmp0, tmp2, tmp4, global::App.ModelChecking.AutomatonHelpers.FormatTransitions<global::ModelCheckLib.State,global::ModelCheckLib.Terminal>(this.transitionMap), this.initialState);
    }
  }
  
  internal Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<bool>> isWeakMemoized {
    get { return new global::Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<bool>>(((Microsoft.FSharp.Core.FSharpOption<bool>) null)); }
  }
  
  /// <summary>
  /// Tells whether the automaton is weak, as decided by AutomatonHelpers.SearchReachable starting
  /// from the initial state.
  /// </summary>
  public bool isWeak {
    get {
      Microsoft.FSharp.Core.FSharpOption<bool> tmp0 = new Microsoft.FSharp.Core.FSharpRef<FSharpOption<bool>>(((Microsoft.FSharp.Core.FSharpOption<bool>) null)).contents;
      if ((object)tmp0 == null) {        
        // The search starts with an empty list of (state, bool) pairs and an empty set of states,
        // so no state counts as seen yet.
        FSharpList<Tuple<State, bool>> nil = FSharpList<Tuple<State, bool>>.Empty;
        FSharpSet<State> nil1 = Microsoft.FSharp.Collections.SetModule.Empty<State>();
        // The seed pairs the initial state with whether its index is even, e.g. index 4 gives true
        // and index 3 gives false. The map indexer throws KeyNotFoundException if the initial
        // state has no index.
        Tuple<State, bool> tmp1 = new Tuple<State, bool>(this.initialState, this.stateIndices[this.initialState] % 2 == 0);
        // Passes the whole automaton so the search can follow its transitions and indices; the
        // bool it returns becomes the property's value.
        bool tmp2 = global::App.ModelChecking.AutomatonHelpers.SearchReachable(this, nil, nil1, tmp1);        
        new Microsoft.FSharp.Core.FSharpRef<FSharpOption<bool>>(((Microsoft.FSharp.Core.FSharpOption<bool>) null)).contents = Microsoft.FSharp.Core.FSharpOption<bool>.Some(tmp2);
        return tmp2;
      } else {
        return tmp0.Value;
      }
    }
  }
  /// <summary>
  /// Same field order as the comparer-taking Equals, but each field uses F# default structural
  /// equality and the initial state uses its own typed Equals.
  /// </summary>
  public bool Equals(global::ModelCheckLib.Automaton obj) {
    if ((object)this != (object)null) {
      if ((object)obj != (object)null) {
        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.alphabetSet, obj.alphabetSet)) {
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.stateIndices, obj.stateIndices)) {
            if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.transitionMap, obj.transitionMap)) {
              return this.initialState.Equals(obj.initialState);
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return false;
    }
    return (object)obj == (object)null;
  }

  /// <summary>
  /// Returns false for null or any non-Automaton object, otherwise defers to the typed Equals.
  /// </summary>
  public override bool Equals(object obj) {
    global::ModelCheckLib.Automaton tmp = obj as global::ModelCheckLib.Automaton;
    if ((object)tmp != (object)null) {
      return this.Equals(tmp);
    }
    return false;
  }
}
}
