/*
 * Lazy sequences over a tree's child nodes or over groups of choice trees, each item paired with a
 * set of bindings, plus two predicates that compare a binding's integer weight (the second item of
 * tyValue) with a pivot or a threshold. Each sequence class is a small state machine on
 * FSharp.Core's GeneratedSequenceBase: GenerateNext pulls one item per call, Close releases the
 * inner enumerator, and GetFreshEnumerator starts a new pass from the same inputs. State 0 means
 * not started, 1 means the inner enumerator has just been taken, 2 means an item was yielded, and
 * 3 means finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using ModelCheckLib;

public static partial class ChoiceCompatibility
{
  /// <summary>
  /// Pairs every child node of Tree with the same Bindings set. For a tree with children a and b
  /// and bindings S, it yields (a, S), then (b, S), then ends.
  /// </summary>
  [Serializable]
  internal sealed class ChildBindingSeq : GeneratedSequenceBase<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>>
  {
    /// <summary>
    /// The node whose ChildNodes are walked; it is kept by GetFreshEnumerator so every new pass
    /// walks the same tree.
    /// </summary>
    public RoseTree.TreeNode<NodeT> Tree;

    /// <summary>
    /// Attached unchanged to every yielded pair, so all items share one set instance.
    /// </summary>
    public FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> Bindings;

    public RoseTree.TreeNode<NodeT> Child;

    /// <summary>
    /// Enumerator over Tree.ChildNodes; it is null until the first GenerateNext call and is reset
    /// to null once the walk ends.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<RoseTree.TreeNode<NodeT>> @enum;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int State;

    /// <summary>
    /// Backing value for LastGenerated; it holds the pair from the latest call returning 1 and is
    /// null once the sequence has ended.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current;

    /// <summary>
    /// Every field is supplied by the caller; GetFreshEnumerator passes null, null, 0 and null, so
    /// a new instance starts in state 0 with no enumerator.
    /// </summary>
    public ChildBindingSeq(RoseTree.TreeNode<NodeT> tree, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> bindings, RoseTree.TreeNode<NodeT> child, IEnumerator<RoseTree.TreeNode<NodeT>> @enum, int state, Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current)
    {
      this.Tree = tree;
      this.Bindings = bindings;
      this.Child = child;
      this.@enum = @enum;
      this.State = state;
      this.current = current;
    }

    /// <summary>
    /// Returns 1 when it has stored a new pair in current and 0 when the sequence has ended; the
    /// next argument is not assigned here.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> next)
    {
      // A finished sequence stays finished: later calls clear current and keep returning 0.
      if (this.State == 3)
      {
        this.current = null;
        return 0;
      }

      // Entering in state 1 skips straight to the end-of-sequence cleanup below.
      if (this.State != 1)
      {
        if (this.State == 2)
        {
          // Drops the child yielded by the last call before moving to the next one.
          this.Child = null;
        }
        else
        {
          // ChildNodes is read on the first pull, not at construction, so the tree's children at
          // that moment are what get walked.
          this.@enum = ((IEnumerable<RoseTree.TreeNode<NodeT>>)this.Tree.ChildNodes).GetEnumerator();
          this.State = 1;
        }

        // A false MoveNext, including on a node with no children, falls through to the cleanup, so
        // the sequence ends with nothing yielded.
        if (this.@enum.MoveNext())
        {
          this.Child = this.@enum.Current;
          this.State = 2;
          this.current = new Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>(this.Child, this.Bindings);
          return 1;
        }
      }

      // The state is marked finished before the enumerator is disposed, so a second call cannot
      // dispose it again.
      this.State = 3;

      LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RoseTree.TreeNode<NodeT>>>(this.@enum);
      this.@enum = null;
      this.State = 3;

      this.current = null;

      return 0;
    }

    /// <summary>
    /// Releases the enumerator when a consumer stops early. State is set to 3 before Dispose runs,
    /// so the loop ends after one pass even if Dispose throws.
    /// </summary>
    public override void Close()
    {
      Exception exception = null;

      while (this.State != 3)
      {
        try
        {
          // In state 0 no enumerator was taken yet, so there is nothing to dispose.
          if (this.State != 0)
          {
            this.State = 3;

            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RoseTree.TreeNode<NodeT>>>(this.@enum);
          }

          this.State = 3;
          this.current = null;
        }
        catch (Exception exception1)
        {
          // Unwraps a non-Exception throw that the runtime wrapped, so the value rethrown below is
          // the original object.
          object exception0 = exception1 is RuntimeWrappedException ? ((RuntimeWrappedException)exception1).WrappedException : exception1;
          Exception exception2 = (Exception)exception0;
          exception = exception2;
        }
      }

      // Any failure from Dispose is rethrown only after the state has reached 3.
      if (!object.ReferenceEquals(exception, null))
        throw exception;
    }

    /// <summary>
    /// True only in states 1 and 2, the only states in which an undisposed enumerator can be held.
    /// </summary>
    public override bool CheckClose
    {
      get
      {
        switch (this.State)
        {
          case 0:
          case 3:
            return false;
          default:
            return true;
        }
      }
    }

    [DebuggerNonUserCode]
    public override Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> LastGenerated => this.current;

    /// <summary>
    /// Shares Tree and Bindings with this instance but starts its own walk, so passes do not
    /// disturb each other.
    /// </summary>
    [DebuggerNonUserCode]
    public override IEnumerator<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> GetFreshEnumerator() => new ChildBindingSeq(this.Tree, this.Bindings, null, null, 0, null);
  }

  /// <summary>
  /// Predicate that keeps bindings strictly heavier than Pivot. With a pivot weight of 3, a binding
  /// of weight 5 gives true and one of weight 3 gives false.
  /// </summary>
  [Serializable]
  internal class HeavierThanPivot : FSharpFunc<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>, bool>
  {
    public BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> Pivot;

    internal HeavierThanPivot(BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> pivot) => this.Pivot = pivot;

    public override bool Invoke(BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> binding) => binding.tyValue.Item2 > this.Pivot.tyValue.Item2;
  }

  /// <summary>
  /// Its state machine matches ChildBindingSeq step for step: it yields (child, Bindings) for each
  /// child of Tree and ends in state 3.
  /// </summary>
  [Serializable]
  internal sealed class ChildBindingSeqAlt : GeneratedSequenceBase<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>>
  {
    public RoseTree.TreeNode<NodeT> Tree;

    public FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> Bindings;

    public RoseTree.TreeNode<NodeT> Child;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<RoseTree.TreeNode<NodeT>> @enum;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int State;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current;

    public ChildBindingSeqAlt(RoseTree.TreeNode<NodeT> tree, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> bindings, RoseTree.TreeNode<NodeT> child, IEnumerator<RoseTree.TreeNode<NodeT>> @enum, int state, Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current)
    {
      this.Tree = tree;
      this.Bindings = bindings;
      this.Child = child;
      this.@enum = @enum;
      this.State = state;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> next)
    {
      if (this.State == 3)
      {
        this.current = null;
        return 0;
      }

      if (this.State != 1)
      {
        if (this.State == 2)
        {
          this.Child = null;
        }
        else
        {
          // As in ChildBindingSeq, the child list is taken only on the first GenerateNext call.
          this.@enum = ((IEnumerable<RoseTree.TreeNode<NodeT>>)this.Tree.ChildNodes).GetEnumerator();
          this.State = 1;
        }

        if (this.@enum.MoveNext())
        {
          this.Child = this.@enum.Current;
          this.State = 2;
          this.current = new Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>(this.Child, this.Bindings);
          return 1;
        }
      }

      this.State = 3;

      // Disposes the child enumerator as soon as the walk ends, so the consumer does not need to
      // call Close on a normal finish.
      LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RoseTree.TreeNode<NodeT>>>(this.@enum);
      this.@enum = null;
      this.State = 3;

      this.current = null;

      return 0;
    }

    public override void Close()
    {
      Exception exception = null;

      while (this.State != 3)
      {
        try
        {
          if (this.State != 0)
          {
            this.State = 3;

            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<RoseTree.TreeNode<NodeT>>>(this.@enum);
          }

          this.State = 3;
          this.current = null;
        }
        catch (Exception exception1)
        {
          object exception0 = exception1 is RuntimeWrappedException ? ((RuntimeWrappedException)exception1).WrappedException : exception1;
          Exception exception2 = (Exception)exception0;
          exception = exception2;
        }
      }

      if (!object.ReferenceEquals(exception, null))
        throw exception;
    }

    public override bool CheckClose
    {
      get
      {
        switch (this.State)
        {
          case 0:
          case 3:
            return false;
          default:
            return true;
        }
      }
    }

    [DebuggerNonUserCode]
    public override Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> LastGenerated => this.current;

    /// <summary>
    /// A fresh pass starts in state 0 with the same tree and bindings.
    /// </summary>
    [DebuggerNonUserCode]
    public override IEnumerator<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> GetFreshEnumerator() => new ChildBindingSeqAlt(this.Tree, this.Bindings, null, null, 0, null);
  }

  /// <summary>
  /// Yields one pair for each choice-tree set in maxCompats, in the set's ascending order. Each set
  /// is paired with an empty binding set, so two sets give (c1, empty) and (c2, empty).
  /// </summary>
  [Serializable]
  internal sealed class MaxCompatPairs : GeneratedSequenceBase<Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>>
  {
    /// <summary>
    /// The set of choice-tree sets that is enumerated; GetFreshEnumerator keeps it for new passes.
    /// </summary>
    public FSharpSet<FSharpSet<ChoiceTree>> maxCompats;

    /// <summary>
    /// Holds the group yielded most recently; it is cleared when the state machine moves on.
    /// </summary>
    public FSharpSet<ChoiceTree> Compat;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<FSharpSet<ChoiceTree>> @enum;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int State;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current;

    public MaxCompatPairs(FSharpSet<FSharpSet<ChoiceTree>> maxCompats, FSharpSet<ChoiceTree> compat, IEnumerator<FSharpSet<ChoiceTree>> @enum, int state, Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current)
    {
      this.maxCompats = maxCompats;
      this.Compat = compat;
      this.@enum = @enum;
      this.State = state;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> next)
    {
      if (this.State == 3)
      {
        this.current = null;
        return 0;
      }

      if (this.State != 1)
      {
        if (this.State == 2)
        {
          this.Compat = null;
        }
        else
        {
          // Enumeration of maxCompats begins lazily on the first pull; an empty maxCompats makes
          // MoveNext fail at once, so nothing is yielded.
          this.@enum = ((IEnumerable<FSharpSet<ChoiceTree>>)this.maxCompats).GetEnumerator();
          this.State = 1;
        }

        if (this.@enum.MoveNext())
        {
          this.Compat = this.@enum.Current;
          this.State = 2;
          // A new empty binding set goes with each group, so no group starts with any bindings.
          this.current = new Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>(this.Compat, SetModule.Empty<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>());
          return 1;
        }
      }

      this.State = 3;

      LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<FSharpSet<ChoiceTree>>>(this.@enum);
      this.@enum = null;
      this.State = 3;

      this.current = null;

      return 0;
    }

    public override void Close()
    {
      Exception exception = null;

      while (this.State != 3)
      {
        try
        {
          if (this.State != 0)
          {
            this.State = 3;

            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<FSharpSet<ChoiceTree>>>(this.@enum);
          }

          this.State = 3;
          this.current = null;
        }
        catch (Exception exception1)
        {
          object exception0 = exception1 is RuntimeWrappedException ? ((RuntimeWrappedException)exception1).WrappedException : exception1;
          Exception exception2 = (Exception)exception0;
          exception = exception2;
        }
      }

      if (!object.ReferenceEquals(exception, null))
        throw exception;
    }

    public override bool CheckClose
    {
      get
      {
        switch (this.State)
        {
          case 0:
          case 3:
            return false;
          default:
            return true;
        }
      }
    }

    [DebuggerNonUserCode]
    public override Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> LastGenerated => this.current;

    /// <summary>
    /// Passes null for Compat and the enumerator and 0 for the state, so the new pass begins from
    /// the first group.
    /// </summary>
    [DebuggerNonUserCode]
    public override IEnumerator<Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> GetFreshEnumerator() => new MaxCompatPairs(this.maxCompats, null, null, 0, null);
  }

  /// <summary>
  /// Predicate that keeps bindings whose weight is strictly above Threshold. With a threshold of 2,
  /// weight 2 gives false and weight 3 gives true.
  /// </summary>
  [Serializable]
  internal class WeightAboveThreshold : FSharpFunc<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>, bool>
  {
    public int Threshold;

    internal WeightAboveThreshold(int threshold) => this.Threshold = threshold;

    /// <summary>
    /// Equal weights fail the strict comparison, in the same way as in HeavierThanPivot.
    /// </summary>
    public override bool Invoke(BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> b) => b.tyValue.Item2 > this.Threshold;
  }

  [Serializable]
  internal sealed partial class BindingCombinations : GeneratedSequenceBase<Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> Memo;

    /// <summary>
    /// Maps each choice-tree set to a mutable HashSet of bindings, which is separate from the
    /// immutable bindings map below.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Dictionary<FSharpSet<ChoiceTree>, HashSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> extraBindings;

    public RoseTree.TreeNode<NodeT> Tree;

    /// <summary>
    /// Immutable map from each choice-tree set to its bindings; matchValue holds one of its entries
    /// while it is enumerated.
    /// </summary>
    public FSharpMap<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> bindings;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public KeyValuePair<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> matchValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> activePatternResult;

    public FSharpSet<ChoiceTree> Choices;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpOption<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> matchValue0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpOption<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> unionCase;

    public BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> Candidate;

    public int Level;

    public bool seen;

    public BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> Other;

    /// <summary>
    /// Enumerator over key-value entries of choice-tree sets and their bindings.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<KeyValuePair<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>> @enum;

    /// <summary>
    /// Second enumerator, over single bindings, which is separate from the entry enumerator above.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> enum0;

    /// <summary>
    /// Step counter for this state machine; together with current it backs the
    /// GeneratedSequenceBase contract.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int State;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<FSharpSet<ChoiceTree>, FSharpSet<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> current;
  }
}
