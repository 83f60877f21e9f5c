/*
 * Supplies the hand-built sequence enumerators and function objects that walk maps of choice sets
 * to binding sets and the children of node trees. BindingCombinations goes through each entry of a
 * binding map and asks tryReify for a candidate binding. Depending on the candidate's level and
 * whether it was already known, it yields a filtered set, yields the set with the candidate added,
 * or yields nothing and copies the set into a shared dictionary of extra bindings.
 * ChildBindingsSequence pairs every child of a node with one binding map. Both keep an integer
 * State that GenerateNext, Close and GetFreshEnumerator share: GenerateNext returns 1 after
 * setting current and 0 once finished, Close disposes any open enumerator, and a fresh enumerator
 * restarts from state 0. The small function classes test whether a choice set's node list is
 * empty, count or de-duplicate nodes by Id, and project out lists.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core.CompilerServices;
using ChoiceSet = Microsoft.FSharp.Collections.FSharpSet<ModelCheckLib.ChoiceTree>;
using TypedBinding = BasicTypes.Binding<ModelCheckLib.NonTerminal, System.Tuple<ModelCheckLib.IntTypeADT.IntType, int>>;
using BindingSet = Microsoft.FSharp.Collections.FSharpSet<BasicTypes.Binding<ModelCheckLib.NonTerminal, System.Tuple<ModelCheckLib.IntTypeADT.IntType, int>>>;
using BindingMap = Microsoft.FSharp.Collections.FSharpMap<Microsoft.FSharp.Collections.FSharpSet<ModelCheckLib.ChoiceTree>, Microsoft.FSharp.Collections.FSharpSet<BasicTypes.Binding<ModelCheckLib.NonTerminal, System.Tuple<ModelCheckLib.IntTypeADT.IntType, int>>>>;
using NodeTree = RoseTree.TreeNode<ChoiceCompatibility.NodeT>;
using JudgementTree = RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>;
using MemoMap = ModelCheckLib.TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>, RoseTree.TreeNode<ChoiceCompatibility.NodeT>>;

public static partial class ChoiceCompatibility
{
  internal sealed partial class BindingCombinations : GeneratedSequenceBase<Tuple<ChoiceSet, BindingSet>>
  {
    /// <summary>
    /// Every loop variable is a constructor argument so GetFreshEnumerator can build a restarted
    /// copy. Only tvMap, extraBindings, node and bindings carry inputs; the rest start as defaults.
    /// </summary>
    public BindingCombinations(MemoMap tvMap,
                               Dictionary<ChoiceSet, HashSet<TypedBinding>> extraBindings,
                               NodeTree node,
                               BindingMap bindings,
                               KeyValuePair<ChoiceSet, BindingSet> matchValue,
                               Tuple<ChoiceSet, BindingSet> activePatternResult,
                               ChoiceSet choiceKey,
                               FSharpOption<TypedBinding> matchValue0,
                               FSharpOption<TypedBinding> unionCase,
                               TypedBinding binding,
                               int bindingIndex,
                               bool seen,
                               TypedBinding previousBinding,
                               IEnumerator<KeyValuePair<ChoiceSet, BindingSet>> matchEnumerator,
                               IEnumerator<TypedBinding> enum0,
                               int stateCounter,
                               Tuple<ChoiceSet, BindingSet> current)
    {
      this.Memo = tvMap;
      this.extraBindings = extraBindings;
      this.Tree = node;
      this.bindings = bindings;
      this.matchValue = matchValue;
      this.activePatternResult = activePatternResult;
      this.Choices = choiceKey;
      this.matchValue0 = matchValue0;
      this.unionCase = unionCase;
      this.Candidate = binding;
      this.Level = bindingIndex;
      this.seen = seen;
      this.Other = previousBinding;
      this.@enum = matchEnumerator;
      this.enum0 = enum0;
      this.State = stateCounter;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<Tuple<ChoiceSet, BindingSet>> next)
    {
      // State records where the previous call stopped: 0 not started, 1 walking the map, 2 or 4
      // just yielded for an entry, 3 copying into extraBindings, 5 finished.
      switch (State)
      {
        case 1:
          return FinishEntries();
        // Resuming after a yield clears the fields of the entry just handled before the loop
        // advances to the next entry.
        case 2:
        case 4:
          ReleaseEntry();
          break;
        // State 3 means the inner enumerator over one binding set may still be open, so it is
        // disposed before the entry is cleared.
        case 3:
          ReleaseCollected();
          ReleaseEntry();
          break;
        // Once finished, every further call returns 0 with no current value.
        case 5:
          current = null;
          return 0;
        default:
          // The first call opens the enumerator over the map's key/value pairs, which an F# map
          // yields in sorted key order.
          @enum = ((IEnumerable<KeyValuePair<ChoiceSet, BindingSet>>)bindings).GetEnumerator();
          State = 1;
          break;
      }

      while (@enum.MoveNext())
      {
        matchValue = @enum.Current;
        activePatternResult = new Tuple<ChoiceSet, BindingSet>(matchValue.Key, matchValue.Value);
        Choices = activePatternResult.Item1;
        // F# represents None as null, so a key with no reified binding is skipped and produces no
        // item.
        matchValue0 = ChoiceCompatibility.tryReify<JudgementTree, NodeTree>(Memo, Tree, Choices);
        if (matchValue0 == null)
        {
          ReleaseEntry();
          continue;
        }

        unionCase = matchValue0;
        Candidate = unionCase.Value;
        // Level is the int half of the candidate's tyValue pair, and its parity picks the branch
        // below.
        Level = Candidate.tyValue.Item2;
        // Because of the short-circuit, extraBindings is only indexed when the candidate is absent
        // from the map's set. In that case the dictionary must hold the key, or its indexer throws
        // KeyNotFoundException.
        seen = SetModule.Contains(Candidate, bindings[Choices]) || extraBindings[Choices].Contains(Candidate);

        // Example: Level 3 is odd, so the filtered set is yielded whatever seen says. Level 2 with
        // an unseen candidate yields the set plus that candidate.
        if (Level % 2 != 0)
        {
          State = 4;
          // The filter builds a new immutable set, so bindings itself stays unchanged.
          current = new Tuple<ChoiceSet, BindingSet>(
            Choices,
            SetModule.Filter<TypedBinding>(new WeightAboveThreshold(Level), bindings[Choices]));
          return 1;
        }

        if (!seen)
        {
          State = 2;
          // Add returns a new set rather than updating bindings, so later entries and restarted
          // enumerators still see the original set.
          current = new Tuple<ChoiceSet, BindingSet>(Choices, bindings[Choices].Add(Candidate));
          return 1;
        }

        // An even level with a candidate already seen yields nothing. Instead, every binding in
        // the key's set is added in place to the shared HashSet, where duplicates are ignored.
        enum0 = ((IEnumerable<TypedBinding>)bindings[Choices]).GetEnumerator();
        State = 3;
        while (enum0.MoveNext())
        {
          Other = enum0.Current;
          extraBindings[Choices].Add(Other);
          Other = null;
        }
        ReleaseCollected();
        ReleaseEntry();
      }

      return FinishEntries();
    }

    /// <summary>
    /// Disposes the inner set enumerator and returns to state 1 so the outer loop can go on.
    /// </summary>
    private void ReleaseCollected()
    {
      State = 1;
      if (enum0 != null)
      {
        enum0.Dispose();
      }
      enum0 = null;
    }

    /// <summary>
    /// Clears all per-entry fields so nothing from one map entry carries into the next.
    /// </summary>
    private void ReleaseEntry()
    {
      seen = false;
      Level = 0;
      Candidate = null;
      unionCase = null;
      matchValue0 = null;
      Choices = null;
      activePatternResult = null;
      matchValue = default(KeyValuePair<ChoiceSet, BindingSet>);
    }

    /// <summary>
    /// Disposes the map enumerator and marks the sequence finished. The returned 0 tells the caller
    /// that no item was produced.
    /// </summary>
    private int FinishEntries()
    {
      State = 5;
      if (@enum != null)
      {
        @enum.Dispose();
      }
      @enum = null;
      State = 5;
      current = null;
      return 0;
    }

    /// <summary>
    /// Keeps looping until State reaches 5, disposing whatever is open. An exception is held and
    /// rethrown only after cleanup, and a later one replaces an earlier one.
    /// </summary>
    public override void Close()
    {
      Exception error = null;
      while (State != 5)
      {
        try
        {
          switch (State)
          {
            // In state 0 no enumerator has been opened yet, so there is nothing to dispose.
            case 0:
              break;
            // During the copy both the inner and the outer enumerators may be open, and the inner
            // one is disposed first.
            case 3:
              State = 1;
              if (enum0 != null)
              {
                enum0.Dispose();
              }
              State = 5;
              if (@enum != null)
              {
                @enum.Dispose();
              }
              break;
            default:
              State = 5;
              if (@enum != null)
              {
                @enum.Dispose();
              }
              break;
          }
          State = 5;
          current = null;
        }
        catch (Exception e)
        {
          error = e;
        }
      }
      if (error != null)
      {
        throw error;
      }
    }

    /// <summary>
    /// True only between the first step and the end, the span in which an enumerator may be open.
    /// </summary>
    public override bool CheckClose
    {
      get { return State != 0 && State != 5; }
    }

    public override Tuple<ChoiceSet, BindingSet> LastGenerated
    {
      get { return current; }
    }

    /// <summary>
    /// Reuses the four inputs with all loop state reset. The shared extraBindings dictionary keeps
    /// whatever earlier runs added to it.
    /// </summary>
    public override IEnumerator<Tuple<ChoiceSet, BindingSet>> GetFreshEnumerator()
    {
      return new BindingCombinations(Memo, extraBindings, Tree, bindings,
                                     default(KeyValuePair<ChoiceSet, BindingSet>),
                                     null, null, null, null, null, 0, false, null, null, null, 0, null);
    }
  }

  /// <summary>
  /// Lazily yields one pair per child of Node, in ChildNodes order, and every pair carries the same
  /// Bindings map object.
  /// </summary>
  [Serializable]
  internal sealed class ChildBindingsSequence : GeneratedSequenceBase<Tuple<NodeTree, BindingMap>>
  {
    public NodeTree Node;
    public BindingMap Bindings;
    public NodeTree Child;
    public IEnumerator<NodeTree> enumerator;
    public int State;
    public Tuple<NodeTree, BindingMap> current;

    public ChildBindingsSequence(NodeTree node, BindingMap bindings, NodeTree child,
                                 IEnumerator<NodeTree> enumerator, int state,
                                 Tuple<NodeTree, BindingMap> current)
    {
      this.Node = node;
      this.Bindings = bindings;
      this.Child = child;
      this.enumerator = enumerator;
      this.State = state;
      this.current = current;
    }

    /// <summary>
    /// States: 0 not started, 2 just yielded a child, 3 finished.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Tuple<NodeTree, BindingMap>> next)
    {
      switch (State)
      {
        case 1:
          return Finish();
        // After a yield, the previous child reference is dropped and the enumerator advances once.
        case 2:
          Child = null;
          break;
        case 3:
          current = null;
          return 0;
        default:
          enumerator = ((IEnumerable<NodeTree>)Node.ChildNodes).GetEnumerator();
          State = 1;
          break;
      }

      // Each call moves the enumerator at most one step. An empty ChildNodes list goes straight to
      // Finish.
      if (enumerator.MoveNext())
      {
        Child = enumerator.Current;
        State = 2;
        current = new Tuple<NodeTree, BindingMap>(Child, Bindings);
        return 1;
      }

      return Finish();
    }

    private int Finish()
    {
      State = 3;
      if (enumerator != null)
      {
        enumerator.Dispose();
      }
      enumerator = null;
      State = 3;
      current = null;
      return 0;
    }

    /// <summary>
    /// Disposes the child enumerator if one was opened. Any exception is kept and rethrown after
    /// State is set to 3.
    /// </summary>
    public override void Close()
    {
      Exception error = null;
      while (State != 3)
      {
        try
        {
          if (State != 0)
          {
            State = 3;
            if (enumerator != null)
            {
              enumerator.Dispose();
            }
          }
          State = 3;
          current = null;
        }
        catch (Exception e)
        {
          error = e;
        }
      }
      if (error != null)
      {
        throw error;
      }
    }

    public override bool CheckClose
    {
      get { return State != 0 && State != 3; }
    }

    public override Tuple<NodeTree, BindingMap> LastGenerated
    {
      get { return current; }
    }

    public override IEnumerator<Tuple<NodeTree, BindingMap>> GetFreshEnumerator()
    {
      // A fresh enumerator starts from state 0 over the same node and map.
      return new ChildBindingsSequence(Node, Bindings, null, null, 0, null);
    }
  }

  [Serializable]
  internal class SingleSetOption : FSharpFunc<KeyValuePair<ChoiceSet, FSharpList<NodeTree>>, FSharpOption<ChoiceSet>>
  {
    internal SingleSetOption()
    {
    }

    /// <summary>
    /// Returns Some of the key when its node list is empty and None (null) otherwise. For example,
    /// key k with [] gives Some k, while k with [t] gives None.
    /// </summary>
    public override FSharpOption<ChoiceSet> Invoke(KeyValuePair<ChoiceSet, FSharpList<NodeTree>> entry)
    {
      var a = new Tuple<ChoiceSet, FSharpList<NodeTree>>(entry.Key, entry.Value);
      if (a.Item2.IsEmpty)
      {
        ChoiceSet chTrees0 = a.Item1;
        return FSharpOption<ChoiceSet>.Some(chTrees0);
      }
      return null;
    }
  }

  [Serializable]
  internal class IsEmptySeq : FSharpFunc<IEnumerable<NodeTree>, bool>
  {
    internal IsEmptySeq()
    {
    }

    public override bool Invoke(IEnumerable<NodeTree> s)
    {
      // Length walks the whole sequence just to compare it with zero.
      return SeqModule.Length(s) == 0;
    }
  }

  [Serializable]
  internal class SeqCount : FSharpFunc<IEnumerable<NodeTree>, int>
  {
    internal SeqCount()
    {
    }

    public override int Invoke(IEnumerable<NodeTree> source)
    {
      return SeqModule.Length(source);
    }
  }

  [Serializable]
  internal class TreeId : FSharpFunc<NodeTree, int>
  {
    internal TreeId()
    {
    }

    public override int Invoke(NodeTree x)
    {
      // Projects a node onto the Id of its value.
      return x.Value.Id;
    }
  }

  [Serializable]
  internal class DistinctById : FSharpFunc<FSharpList<NodeTree>, IEnumerable<NodeTree>>
  {
    public FSharpFunc<NodeTree, int> projection;

    internal DistinctById(FSharpFunc<NodeTree, int> projection)
    {
      this.projection = projection;
    }

    /// <summary>
    /// DistinctBy keeps the first node seen for each projected key, preserves the input order, and
    /// is evaluated lazily.
    /// </summary>
    public override IEnumerable<NodeTree> Invoke(FSharpList<NodeTree> source)
    {
      return SeqModule.DistinctBy<NodeTree, int>(projection, source);
    }
  }

  [Serializable]
  internal class SecondOfPair : FSharpFunc<KeyValuePair<ChoiceSet, FSharpList<NodeTree>>, FSharpList<NodeTree>>
  {
    internal SecondOfPair()
    {
    }

    /// <summary>
    /// Drops the choice-set key and returns only the node list.
    /// </summary>
    public override FSharpList<NodeTree> Invoke(KeyValuePair<ChoiceSet, FSharpList<NodeTree>> entry)
    {
      var a = new Tuple<ChoiceSet, FSharpList<NodeTree>>(entry.Key, entry.Value);
      return a.Item2;
    }
  }

  [Serializable]
  internal class TreeIdKey : FSharpFunc<NodeTree, int>
  {
    internal TreeIdKey()
    {
    }

    public override int Invoke(NodeTree x)
    {
      return x.Value.Id;
    }
  }

  [Serializable]
  internal partial class ChildListFunc2 : FSharpFunc<KeyValuePair<ChoiceSet, FSharpList<NodeTree>>, FSharpList<NodeTree>>
  {
    internal ChildListFunc2()
    {
    }
  }
}
