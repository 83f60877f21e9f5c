/*
 * Defines the closure objects, each a subclass of an F# function type, that the partial class
 * ChoiceCompatibility uses when it passes functions to F# list, set and sequence code. Each
 * closure holds the values it needs in public fields set by its constructor, and its Invoke
 * forwards to a class helper (NextNodes, NodeLabels, tryReify), to a wrapped inner function, or to
 * an F# library call. A nested set of wrappers applies a curried string function one argument per
 * Invoke. BindingCollector adds entries to a dictionary that its caller passes in and still holds.
 * ChildStateSequence is a hand-written state machine for a sequence that pairs each child of a
 * root node with one fixed set of choice sets.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using ModelCheckLib;

public static partial class ChoiceCompatibility
{
    [Serializable]
    internal class ChildListFunc : FSharpFunc<RoseTree.TreeNode<NodeT>, FSharpList<RoseTree.TreeNode<NodeT>>>
    {
        /// <summary>
        /// The field is public and mutable, so assigning a new list to it changes what every later
        /// Invoke passes to NextNodes.
        /// </summary>
        public FSharpList<RoseTree.TreeNode<NodeT>> Seen;

        internal ChildListFunc(FSharpList<RoseTree.TreeNode<NodeT>> seen)
        {
            Seen = seen;
        }

        /// <summary>
        /// The captured Seen list goes to NextNodes together with the node being visited; the
        /// list is shared by every call.
        /// </summary>
        public override FSharpList<RoseTree.TreeNode<NodeT>> Invoke(RoseTree.TreeNode<NodeT> calD)
        {
            return NextNodes(Seen, calD);
        }
    }

    /// <summary>
    /// Holds the derivation map and choice set so that a one-argument F# function can turn any tree
    /// node into its list of label strings through NodeLabels.
    /// </summary>
    [Serializable]
    internal class OutputRenderer : FSharpFunc<RoseTree.TreeNode<NodeT>, FSharpList<string>>
    {
        public TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> Map;
        public FSharpSet<ChoiceTree> Choices;

        internal OutputRenderer(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> map, FSharpSet<ChoiceTree> choices)
        {
            Map = map;
            Choices = choices;
        }

        public override FSharpList<string> Invoke(RoseTree.TreeNode<NodeT> calD)
        {
            return NodeLabels(Map, Choices, calD);
        }
    }

    /// <summary>
    /// Takes the (type, priority) pair as one tupled argument and hands both components to
    /// Converter.
    /// </summary>
    [Serializable]
    internal class TupledStringFunc : FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>
    {
        public FSharpFunc<Tuple<IntTypeADT.IntType, int>, string> Converter;

        internal TupledStringFunc(FSharpFunc<Tuple<IntTypeADT.IntType, int>, string> converter)
        {
            Converter = converter;
        }

        public override string Invoke(Tuple<IntTypeADT.IntType, int> typeAndPriority)
        {
            IntTypeADT.IntType type = typeAndPriority.Item1;
            int priority = typeAndPriority.Item2;
            // The components are packed into a new Tuple before the call, so Converter never
            // receives the caller's tuple object.
            return Converter.Invoke(new Tuple<IntTypeADT.IntType, int>(type, priority));
        }
    }

    /// <summary>
    /// Applies Factory to a NonTerminal and wraps the converter it returns in TupledStringFunc, so
    /// the result keeps the tupled (type, priority) shape.
    /// </summary>
    [Serializable]
    internal class CurriedStringFactory : FSharpFunc<NonTerminal, FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>>
    {
        public FSharpFunc<NonTerminal, FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>> Factory;

        internal CurriedStringFactory(FSharpFunc<NonTerminal, FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>> factory)
        {
            Factory = factory;
        }

        public override FSharpFunc<Tuple<IntTypeADT.IntType, int>, string> Invoke(NonTerminal nonTerminal)
        {
            FSharpFunc<Tuple<IntTypeADT.IntType, int>, string> converter = Factory.Invoke(nonTerminal);
            return new TupledStringFunc(converter);
        }
    }

    /// <summary>
    /// Last link of the curried string chain: applies the final string argument and returns Inner's
    /// result unchanged.
    /// </summary>
    [Serializable]
    internal class StringTransform : FSharpFunc<string, string>
    {
        public FSharpFunc<string, string> Inner;

        internal StringTransform(FSharpFunc<string, string> inner)
        {
            Inner = inner;
        }

        public override string Invoke(string text)
        {
            return Inner.Invoke(text);
        }
    }

    /// <summary>
    /// Applies one string argument, then wraps the remaining one-argument function in
    /// StringTransform.
    /// </summary>
    [Serializable]
    internal class StringCurryTwo : FSharpFunc<string, FSharpFunc<string, string>>
    {
        public FSharpFunc<string, FSharpFunc<string, string>> Inner;

        internal StringCurryTwo(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            Inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string text)
        {
            FSharpFunc<string, string> next = Inner.Invoke(text);
            return new StringTransform(next);
        }
    }

    /// <summary>
    /// Applies one string argument, then wraps the remaining two-string function in StringCurryTwo.
    /// </summary>
    [Serializable]
    internal class StringCurryThree : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
        public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

        internal StringCurryThree(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
        {
            Inner = inner;
        }

        public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string text)
        {
            FSharpFunc<string, FSharpFunc<string, string>> next = Inner.Invoke(text);
            return new StringCurryTwo(next);
        }
    }

    /// <summary>
    /// Applies one int argument, then wraps the remaining three-string function in
    /// StringCurryThree.
    /// </summary>
    [Serializable]
    internal class IntStringCurryTwo : FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
    {
        public FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Inner;

        internal IntStringCurryTwo(FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> inner)
        {
            Inner = inner;
        }

        public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(int index)
        {
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> next = Inner.Invoke(index);
            return new StringCurryThree(next);
        }
    }

    /// <summary>
    /// Outer link of the chain: each Invoke applies one argument and wraps the rest in the next
    /// wrapper, so f.Invoke(1).Invoke(2).Invoke("a").Invoke("b").Invoke("c") goes through
    /// IntStringCurryTwo, StringCurryThree, StringCurryTwo and StringTransform before Inner gets
    /// its fifth argument.
    /// </summary>
    [Serializable]
    internal class IntStringCurryThree : FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>
    {
        public FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Inner;

        internal IntStringCurryThree(FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> inner)
        {
            Inner = inner;
        }

        public override FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(int index)
        {
            FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> next = Inner.Invoke(index);
            return new IntStringCurryTwo(next);
        }
    }

    /// <summary>
    /// Passes an int straight to Converter and returns its string unchanged.
    /// </summary>
    [Serializable]
    internal class IntToStringWrapper : FSharpFunc<int, string>
    {
        public FSharpFunc<int, string> Converter;

        internal IntToStringWrapper(FSharpFunc<int, string> converter)
        {
            Converter = converter;
        }

        public override string Invoke(int value)
        {
            return Converter.Invoke(value);
        }
    }

    /// <summary>
    /// Labels a NodeT by its Id only, so two nodes with the same Id always get the same label.
    /// </summary>
    [Serializable]
    internal class NodeLabelFunc : FSharpFunc<NodeT, string>
    {
        public FSharpFunc<int, string> Project;

        internal NodeLabelFunc(FSharpFunc<int, string> project)
        {
            Project = project;
        }

        public override string Invoke(NodeT x)
        {
            return Project.Invoke(x.Id);
        }
    }

    /// <summary>
    /// Reads the node's Value and ignores its children; if Project is a NodeLabelFunc, the label of
    /// a tree node becomes the inner function applied to x.Value.Id.
    /// </summary>
    [Serializable]
    internal class TreeLabelFunc : FSharpFunc<RoseTree.TreeNode<NodeT>, string>
    {
        public FSharpFunc<NodeT, string> Project;

        internal TreeLabelFunc(FSharpFunc<NodeT, string> project)
        {
            Project = project;
        }

        public override string Invoke(RoseTree.TreeNode<NodeT> x)
        {
            return Project.Invoke(x.Value);
        }
    }

    /// <summary>
    /// Captures one IntType and adds it to any set it receives.
    /// </summary>
    [Serializable]
    internal class IntTypeSetInserter : FSharpFunc<FSharpSet<IntTypeADT.IntType>, FSharpSet<IntTypeADT.IntType>>
    {
        public IntTypeADT.IntType value;

        internal IntTypeSetInserter(IntTypeADT.IntType value)
        {
            this.value = value;
        }

        public override FSharpSet<IntTypeADT.IntType> Invoke(FSharpSet<IntTypeADT.IntType> set)
        {
            // F# sets are immutable: Add returns a new set and leaves the argument unchanged, and
            // adding an element that is already present gives an equal set.
            return set.Add(value);
        }
    }

    [Serializable]
    internal class BindingCollector : FSharpFunc<FSharpSet<ChoiceTree>, bool>
    {
        public TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> Map;
        /// <summary>
        /// The caller owns this dictionary; each pi passed to Invoke must already be a key, because
        /// the indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public Dictionary<FSharpSet<ChoiceTree>, HashSet<BasicTypes.Binding<NonTerminal, IntTypeADT.IntType>>> bindings;
        public RoseTree.TreeNode<NodeT> Start;

        internal BindingCollector(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> map, Dictionary<FSharpSet<ChoiceTree>, HashSet<BasicTypes.Binding<NonTerminal, IntTypeADT.IntType>>> bindings, RoseTree.TreeNode<NodeT> start)
        {
            Map = map;
            this.bindings = bindings;
            Start = start;
        }

        /// <summary>
        /// Returns false when tryReify gives None for this choice set, or when an even binding is
        /// already recorded for it (a cycle closed under pi). An odd second component still counts
        /// as reifiable (true) but records nothing. An even one, including 0, stores the binding
        /// without its count. For example, (t, 4) stores t and (t, 3) is skipped.
        /// </summary>
        public override bool Invoke(FSharpSet<ChoiceTree> pi)
        {
            FSharpOption<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> reified = tryReify<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>>(Map, Start, pi);
            // A null FSharpOption is F#'s None, meaning tryReify found no binding for pi.
            if (reified != null)
            {
                BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>> binding = reified.Value;
                // C# remainder keeps the sign of the dividend, so -2 % 2 is 0 and stores the
                // binding, while -3 % 2 is -1 and is skipped like 3.
                if (binding.tyValue.Item2 % 2 == 0)
                {
                    return bindings[pi].Add(new BasicTypes.Binding<NonTerminal, IntTypeADT.IntType>(binding.termValue, binding.tyValue.Item1));
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Yields the pair (child, active) for each child of Root, in the order of Root.ChildNodes;
    /// Position holds the state: 0 not started, 1 enumerator just opened, 2 a pair was just
    /// yielded, 3 finished.
    /// </summary>
    [Serializable]
    internal sealed class ChildStateSequence : GeneratedSequenceBase<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>>>
    {
        public RoseTree.TreeNode<NodeT> Root;
        public FSharpSet<FSharpSet<ChoiceTree>> active;
        public RoseTree.TreeNode<NodeT> ChildNode;
        public IEnumerator<RoseTree.TreeNode<NodeT>> enumerator;
        public int Position;
        public Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>> current;

        public ChildStateSequence(RoseTree.TreeNode<NodeT> root, FSharpSet<FSharpSet<ChoiceTree>> active, RoseTree.TreeNode<NodeT> childNode, IEnumerator<RoseTree.TreeNode<NodeT>> enumerator, int position, Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>> current)
        {
            Root = root;
            this.active = active;
            ChildNode = childNode;
            this.enumerator = enumerator;
            Position = position;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>>> next)
        {
            // A return of 1 means a pair is ready in LastGenerated; a return of 0 means the
            // sequence has ended.
            switch (Position)
            {
                case 3:
                    current = null;
                    return 0;
                // In state 1 no move is made and control falls through to the shared end block,
                // which closes the sequence.
                case 1:
                    break;
                case 2:
                    // Clears the child yielded last time before moving on, so a finished step
                    // holds no reference to it.
                    ChildNode = null;
                    if (MoveToNextChild())
                    {
                        return 1;
                    }
                    break;
                default:
                    // The child enumerator is opened on the first GenerateNext call, not in the
                    // constructor, so building the sequence does not touch Root.ChildNodes.
                    enumerator = ((IEnumerable<RoseTree.TreeNode<NodeT>>)Root.ChildNodes).GetEnumerator();
                    Position = 1;
                    if (MoveToNextChild())
                    {
                        return 1;
                    }
                    break;
            }
            // Every path that runs out of children ends here: the state becomes 3 and the
            // enumerator is disposed and dropped, so later calls return 0 at once through case 3.
            Position = 3;
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
            enumerator = null;
            current = null;
            return 0;
        }

        /// <summary>
        /// Returns false without changing state when no child is left; otherwise stores the child,
        /// moves to state 2 and builds the pair to yield.
        /// </summary>
        private bool MoveToNextChild()
        {
            if (!enumerator.MoveNext())
            {
                return false;
            }
            ChildNode = enumerator.Current;
            Position = 2;
            // Every pair holds the same active set object, so all children are paired with one
            // identical set of choice sets.
            current = new Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>>(ChildNode, active);
            return true;
        }

        /// <summary>
        /// Closing early disposes the enumerator only while it is open (states 1 and 2); for state
        /// 0 it just marks the sequence finished and drops the current pair.
        /// </summary>
        public override void Close()
        {
            if (Position == 3)
            {
                return;
            }
            if (Position == 1 || Position == 2)
            {
                Position = 3;
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            Position = 3;
            current = null;
        }

        /// <summary>
        /// Reports true only while the child enumerator is open and must be disposed.
        /// </summary>
        public override bool CheckClose
        {
            get { return Position == 1 || Position == 2; }
        }

        public override Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>> LastGenerated
        {
            get { return current; }
        }

        public override IEnumerator<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>>> GetFreshEnumerator()
        {
            // Each new enumeration starts over in state 0 with no enumerator, and shares only Root
            // and active with this instance.
            return new ChildStateSequence(Root, active, null, null, 0, null);
        }
    }

    /// <summary>
    /// Gives Some key only when the entry's node list is empty; any entry with one or more nodes
    /// gives None (null).
    /// </summary>
    [Serializable]
    internal class SingletonKeyOption : FSharpFunc<KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>>, FSharpOption<FSharpSet<ChoiceTree>>>
    {
        internal SingletonKeyOption()
        {
        }

        public override FSharpOption<FSharpSet<ChoiceTree>> Invoke(KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>> entry)
        {
            if (entry.Value.IsEmpty)
            {
                return FSharpOption<FSharpSet<ChoiceTree>>.Some(entry.Key);
            }
            return null;
        }
    }

    [Serializable]
    internal class EmptySequenceChecker : FSharpFunc<IEnumerable<RoseTree.TreeNode<NodeT>>, bool>
    {
        internal EmptySequenceChecker()
        {
        }

        /// <summary>
        /// SeqModule.Length enumerates the whole sequence to count it, so this emptiness test costs
        /// a full pass over a non-empty sequence.
        /// </summary>
        public override bool Invoke(IEnumerable<RoseTree.TreeNode<NodeT>> s)
        {
            return SeqModule.Length(s) == 0;
        }
    }

    [Serializable]
    internal class SequenceCounter : FSharpFunc<IEnumerable<RoseTree.TreeNode<NodeT>>, int>
    {
        internal SequenceCounter()
        {
        }

        /// <summary>
        /// Counts the elements by enumerating the sequence once; a lazy sequence is evaluated again
        /// on each call.
        /// </summary>
        public override int Invoke(IEnumerable<RoseTree.TreeNode<NodeT>> source)
        {
            return SeqModule.Length(source);
        }
    }

    [Serializable]
    internal class NodeIdProjector : FSharpFunc<RoseTree.TreeNode<NodeT>, int>
    {
        internal NodeIdProjector()
        {
        }

        /// <summary>
        /// This reads the same field as NodeIdSelector, so both projections give identical keys
        /// for distinct-by and measuring.
        /// </summary>
        public override int Invoke(RoseTree.TreeNode<NodeT> x)
        {
            return x.Value.Id;
        }
    }

    /// <summary>
    /// Removes tree nodes whose key under projection has already been seen, keeping the first node
    /// for each key.
    /// </summary>
    [Serializable]
    internal class DistinctByProjection : FSharpFunc<FSharpList<RoseTree.TreeNode<NodeT>>, IEnumerable<RoseTree.TreeNode<NodeT>>>
    {
        public FSharpFunc<RoseTree.TreeNode<NodeT>, int> projection;

        internal DistinctByProjection(FSharpFunc<RoseTree.TreeNode<NodeT>, int> projection)
        {
            this.projection = projection;
        }

        public override IEnumerable<RoseTree.TreeNode<NodeT>> Invoke(FSharpList<RoseTree.TreeNode<NodeT>> source)
        {
            // Seq.distinctBy is lazy: the list is only walked when the result is enumerated, and
            // each enumeration builds its own set of seen keys.
            return SeqModule.DistinctBy<RoseTree.TreeNode<NodeT>, int>(projection, source);
        }
    }

    [Serializable]
    internal class KeyValueListSelector : FSharpFunc<KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>>, FSharpList<RoseTree.TreeNode<NodeT>>>
    {
        internal KeyValueListSelector()
        {
        }

        /// <summary>
        /// Drops the choice-set key and keeps only the entry's node list.
        /// </summary>
        public override FSharpList<RoseTree.TreeNode<NodeT>> Invoke(KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>> entry)
        {
            return entry.Value;
        }
    }

    [Serializable]
    internal class NodeIdSelector : FSharpFunc<RoseTree.TreeNode<NodeT>, int>
    {
        internal NodeIdSelector()
        {
        }

        /// <summary>
        /// Two tree nodes whose Values have the same Id give the same key here, even if their
        /// children differ.
        /// </summary>
        public override int Invoke(RoseTree.TreeNode<NodeT> x)
        {
            return x.Value.Id;
        }
    }

    [Serializable]
    internal class KeyValueListValue : FSharpFunc<KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>>, FSharpList<RoseTree.TreeNode<NodeT>>>
    {
        internal KeyValueListValue()
        {
        }

        /// <summary>
        /// Returns the entry's node list and ignores the key, the same as KeyValueListSelector.
        /// </summary>
        public override FSharpList<RoseTree.TreeNode<NodeT>> Invoke(KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>> entry)
        {
            return entry.Value;
        }
    }

    /// <summary>
    /// Captures one IntType and, like IntTypeSetInserter, returns a new set that also holds it.
    /// </summary>
    [Serializable]
    internal class IntTypeSetExtender : FSharpFunc<FSharpSet<IntTypeADT.IntType>, FSharpSet<IntTypeADT.IntType>>
    {
        public IntTypeADT.IntType value;

        internal IntTypeSetExtender(IntTypeADT.IntType value)
        {
            this.value = value;
        }

        public override FSharpSet<IntTypeADT.IntType> Invoke(FSharpSet<IntTypeADT.IntType> set)
        {
            return set.Add(value);
        }
    }
}
