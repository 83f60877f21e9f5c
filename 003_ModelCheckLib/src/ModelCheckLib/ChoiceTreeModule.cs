/*
 * Keeps a tree of And/Or choice nodes and the tables built around it. Each node gets an id from a
 * shared counter, and a root is a node whose Parent is itself. Clash flags are spread by
 * propagateClashes through ExpandClashes and ClashEnumerator, which change the flags while they
 * enumerate, until a pass adds nothing. Compatibility of two nodes comes from their lowest common
 * ancestor (lca, via PathToRoot and LastCommonPrefix) and is cached per ordered pair in the
 * store's compatTable. maxCompats passes clash-free nodes from withoutClashes to BronKerbosch,
 * using the store's previous sets as starting points, and the small FSharpFunc classes are the
 * predicates and curried formatter links these calls pass around.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using System.Collections.Generic;
using System.IO;
namespace ModelCheckLib
{
    [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix)]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ChoiceTreeModule
    {
        /// <summary>
        /// Shared id counter: the cell lives in ChoiceTreeStoreEquality, so every tree built
        /// through empty draws ids from the same sequence. empty increments the cell's contents
        /// before using it, so the id handed out is one more than the value the cell held at that
        /// moment.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpRef<int> nextId => App.ModelChecking.ChoiceTreeStoreEquality.CounterCell;

        /// <summary>
        /// Builds a lone root with no children, a fresh id, the flag argument false and a null
        /// fifth argument. A node with no transition is one that markBadTransition leaves alone.
        /// </summary>
        public static ChoiceTree empty()
        {
            // The node cannot name itself before it exists, so the constructor receives the
            // still-default value as its parent, and Parent is patched after construction.
            ChoiceTree tree = default(ChoiceTree);
            ChoiceTree self = tree;
            bool val = true;
            FSharpList<ChoiceTree> empty = FSharpList<ChoiceTree>.Empty;
            bool clash = false;
            // Increment first, then read. Example: if the cell holds 4, this node gets id 5 and
            // the cell is left at 5.
            nextId.contents++;
            tree = new ChoiceTree(self, val, empty, clash, null, nextId.contents);
            // This self-link is what marks a root: PathToRoot stops at the node whose Parent
            // equals itself, and lca and compatible depend on that stop.
            tree.Parent = tree;
            return tree;
        }

        /// <summary>
        /// Counts one failed attempt for the transition stored in Transition. A node with no transition (Transition
        /// is None) is left alone. The first failure stores 1 and later failures add 1. For
        /// example, three calls on the same transition leave the count at 3.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static void markBadTransition(ChoiceTreeStore cts, ChoiceTree ct)
        {
            // Transition is an F# option, where None is a null reference, so the null test below
            // is the None case.
            FSharpOption<Tuple<State, Terminal, int>> tr = ct.Transition;
            if (tr != null)
            {
                Tuple<State, Terminal, int> tr_ = tr.Value;
                Tuple<bool, int> match;
                int n = 0;
                // On a miss TryGetValue leaves n at 0. The pair only carries the found flag and
                // the count together.
                match = new Tuple<bool, int>(cts.badTransitions.TryGetValue(tr_, out n), n);
                if (match.Item1)
                {
                    n = match.Item2;
                    cts.badTransitions[tr_] = n + 1;
                    return;
                }
                else
                {
                    cts.badTransitions[tr_] = 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the count that markBadTransition keeps, using the same three-part key. A
        /// transition never marked gives 0, and one marked twice gives 2.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 3 })]
        public static int getBadTransitions(ChoiceTreeStore cts, State tr_0, Terminal tr_1, int tr_2)
        {
            // The key is a fresh tuple. It finds the entry made from a node's stored Transition
            // because Tuple compares its components by value.
            Tuple<State, Terminal, int> tr = new Tuple<State, Terminal, int>(tr_0, tr_1, tr_2);
            Tuple<bool, int> match;
            int n = 0;
            match = new Tuple<bool, int>(cts.badTransitions.TryGetValue(tr, out n), n);
            if (match.Item1)
            {
                return match.Item2;
            }
            return 0;
        }

        /// <summary>
        /// Records in hm that path ct1 dominates the pair (b, ct2), keyed first by ct1 and then by
        /// b. Each (ct1, b) may be written only once, and a second write throws. A debug line
        /// tagged Order1 is printed first when the Debug gate is open.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static void pathDom(Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>> hm, ChoiceTree ct1, TvType.TyVar b, ChoiceTree ct2)
        {
            FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>> r;
            PrintfFormat<FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>>, TextWriter, Unit, Unit, Tuple<ChoiceTree, TvType.TyVar, ChoiceTree>> format =
                new PrintfFormat<FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>>, TextWriter, Unit, Unit, Tuple<ChoiceTree, TvType.TyVar, ChoiceTree>>("Path %A dominates (%A,%A)");
            // Debug gate: verbose must be on, and categories must be None (every category passes)
            // or must contain Order1.
            if (Debug.verbose.contents && ((
                Debug.categories.contents == null) || Microsoft.FSharp.Collections.SetModule.Contains<string>("Order1",
                Debug.categories.contents.Value)))
            {
                PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string> a_2 =
                    new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("[%s] ");
                // The category tag is written without a newline, so the formatted message lands on
                // the same line right after it.
                PrintfModule.PrintFormatToTextWriter(Console.Out, a_2).Invoke("Order1");
                r = PrintfModule.PrintFormatLineToTextWriter(Console.Out, format);
            }
            else
            {
                // When the gate is closed, the Debug.Format instance of the same function type
                // takes the formatter's place, so the call below has the same shape either way.
                r = Debug.Format<FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>>>.Instance;
            }
            // The adapter lets all three arguments go in one call while the formatter itself takes
            // them one at a time.
            FSharpFunc<ChoiceTree, TvType.TyVar>.InvokeFast<ChoiceTree, Unit>(new ChoiceTreeClosureAdapter(r), ct1, b, ct2);
            Tuple<bool, FSharpMap<TvType.TyVar, ChoiceTree>> match;
            FSharpMap<TvType.TyVar, ChoiceTree> map = null;
            match = new Tuple<bool, FSharpMap<TvType.TyVar, ChoiceTree>>(hm.TryGetValue(ct1, out map), map);
            if (match.Item1)
            {
                map = match.Item2;
                // A key already under ct1 is a conflicting second claim and aborts the run.
                // Otherwise the entry is added.
                if (Microsoft.FSharp.Collections.MapModule.ContainsKey<TvType.TyVar, ChoiceTree>(b, map))
                {
                    throw new Exception("double write to pathdomination map");
                }
                else
                {
                    // FSharpMap is immutable. Add returns a new map, which must be stored back
                    // into hm or the entry is lost.
                    hm[ct1] = map.Add(b, ct2);
                    return;
                }
            }
            else
            {
                // First entry for ct1: a one-element map holding b mapped to ct2.
                hm.Add(ct1, Microsoft.FSharp.Collections.MapModule.Empty<TvType.TyVar, ChoiceTree>().Add(b, ct2));
                return;
            }
        }

        /// <summary>
        /// Adds ct2 to the set of nodes that ct1 dominates, in simpleDomination. The first entry creates a
        /// singleton set. Adding a node that is already there changes nothing, because FSharpSet
        /// ignores duplicates.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static void simpleDom(ChoiceTreeStore cts, ChoiceTree ct1, ChoiceTree ct2)
        {
            Tuple<bool, FSharpSet<ChoiceTree>> match;
            FSharpSet<ChoiceTree> set = null;
            match = new Tuple<bool, FSharpSet<ChoiceTree>>(cts.simpleDomination.TryGetValue(ct1, out set), set);
            if (match.Item1)
            {
                set = match.Item2;
                // FSharpSet.Add returns a new set and leaves the old one as it was, so the result
                // is written back under ct1.
                cts.simpleDomination[ct1] = set.Add(ct2);
                return;
            }
            else
            {
                cts.simpleDomination[ct1] = Microsoft.FSharp.Collections.SetModule.Singleton<ChoiceTree>(ct2);
                return;
            }
        }

        /// <summary>
        /// Walks parent links up to the root, which is the node whose Parent is itself, as set up in
        /// empty. The result is ordered from the root first down to ct, placed in front of acc.
        /// Calling it on a node whose chain never reaches a self-parented node will loop forever.
        /// </summary>
        internal static FSharpList<ChoiceTree> PathToRoot(ChoiceTree ct, FSharpList<ChoiceTree> acc)
        {
            while (true)
            {
                // A node counts as the root exactly when its Parent equals itself under
                // ChoiceTree's own equality.
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ChoiceTree>(ct.Parent, ct))
                {
                    return FSharpList<ChoiceTree>.Cons(ct, acc);
                }
                ChoiceTree parent = ct.Parent;
                // Consing while climbing puts nodes nearer the root in front. Example: c under b
                // under root r. acc becomes [c], then [b;c], and the root step conses r to give
                // [r;b;c].
                acc = FSharpList<ChoiceTree>.Cons(ct, acc);
                ct = parent;
            }
        }

        /// <summary>
        /// Walks two lists in step and returns the last element on which they still agree. It stops
        /// at the first mismatch or when either list runs out. The seed last comes back unchanged
        /// when the first heads differ or a list is empty. Example: [r;a;b] and [r;a;c] agree on r
        /// and a and then differ, giving a.
        /// </summary>
        internal static T LastCommonPrefix<T>(T last, FSharpList<T> p1, FSharpList<T> p2)
        {
            FSharpList<T> p1_;
            FSharpList<T> p2_;
            T tt;
            // An empty F# list has a null tail, so this test means p1 still has a head. The next
            // test checks p2 the same way.
            while (p1.TailOrNull != null)
            {
                FSharpList<T> p1_2 = p1;
                if (p2.TailOrNull == null)
                {
                    return last;
                }
                FSharpList<T> p2_2 = p2;
                T b = p2_2.HeadOrDefault;
                T a = p1_2.HeadOrDefault;
                // The first disagreement ends the walk. Elements after it are never compared.
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(a, b))
                {
                    return last;
                }
                p2_ = p2_2.TailOrNull;
                b = p2_2.HeadOrDefault;
                p1_ = p1_2.TailOrNull;
                a = p1_2.HeadOrDefault;
                tt = a;
                FSharpList<T> p1_3 = p1_;
                FSharpList<T> p2_1 = p2_;
                // last moves only after a match, so it always holds the most recent element both
                // lists agreed on.
                last = tt;
                p1 = p1_3;
                p2 = p2_1;
            }
            return last;
        }

        /// <summary>
        /// Repeats ClashEnumerator passes over a growing set until a pass brings nothing new. Each
        /// pass sets Clash on every node it yields, so the tree's flags carry the result as well as
        /// the returned set. Example: {n}, whose Or parent has children n and m with m already
        /// flagged. The pass flags n's unflagged children and then that parent, and the next pass
        /// starts from the larger set.
        /// </summary>
        internal static FSharpSet<ChoiceTree> ExpandClashes(FSharpSet<ChoiceTree> clashes)
        {
            while (true)
            {
                FSharpSet<ChoiceTree> newClashes;
                // The enumerator is created in state 0, so each round begins a fresh walk over the
                // current clashes.
                FSharpList<ChoiceTree> ycs = Microsoft.FSharp.Collections.SeqModule.ToList<ChoiceTree>(new ClashEnumerator(clashes, null, null, null, null, 0, null));
                newClashes = new Microsoft.FSharp.Collections.FSharpSet<ChoiceTree>(ycs);
                // Fixed-point test: the union equals the old set when every node yielded this
                // round was already in it.
                if (Set.eq<ChoiceTree>(clashes, clashes + newClashes))
                {
                    return clashes;
                }
                clashes = clashes + newClashes;
            }
        }

        /// <summary>
        /// Answers are cached in compatTable under the ordered pair (ct1, ct2). A call with the pair the
        /// other way round does its own check and stores its own entry. The answer is true when one
        /// node is an ancestor of the other (their lowest common ancestor is one of them).
        /// Otherwise it depends on which case AndOr gives for that ancestor: Choice2Of2 means the two
        /// cannot coexist.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static bool compatible(ChoiceTreeStore cts, ChoiceTree ct1, ChoiceTree ct2)
        {
            Tuple<bool, bool> match;
            bool vs = false;
            match = new Tuple<bool, bool>(cts.compatTable.TryGetValue(new Tuple<ChoiceTree, ChoiceTree>(ct1, ct2), out vs), vs);
            if (match.Item1)
            {
                return match.Item2;
            }
            else
            {
                // Both root paths are built on every cache miss, so the cost of a miss grows with
                // the depth of the two nodes.
                ChoiceTree choiceTree = lca(ct1, ct2);
                bool result;
                bool b;
                // When the lowest common ancestor equals either node, the two lie on the same path
                // from the root. They count as compatible without asking AndOr.
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ChoiceTree>(choiceTree, ct1))
                {
                    b = true;
                }
                else
                {
                    b = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ChoiceTree>(choiceTree, ct2);
                }
                if (b)
                {
                    result = true;
                }
                else
                {
                    // Only the case that AndOr returns for the common ancestor matters here. Its
                    // child list is not looked at.
                    FSharpChoice<FSharpList<ChoiceTree>, FSharpList<ChoiceTree>> p = ChoiceTreeActivePatterns.AndOr(choiceTree);
                    result = !(p is FSharpChoice<FSharpList<ChoiceTree>, FSharpList<ChoiceTree>>.Choice2Of2);
                }
                vs = result;
                // Later calls with the same ordered pair return this stored answer without looking
                // at the tree again.
                cts.compatTable[new Tuple<ChoiceTree, ChoiceTree>(ct1, ct2)] = vs;
                return vs;
            }
        }

        /// <summary>
        /// Writes the node in Graphviz dot text. The node line is its id (Id), a label built from
        /// the id and the kind, "And" when Conjunctive is true and "Or" otherwise, and a colour: red if
        /// flagged (Clash), green if not. After that come its child edges and each child's subtree,
        /// one per line. Recursion follows Children, so a cycle in the child lists would never end.
        /// </summary>
        internal static string ToDotText(ChoiceTree ct)
        {
            // Each child contributes two items, its edge text and then its own full text, so the
            // whole subtree is produced by recursion through EdgeLabelSequence.
            FSharpList<string> edges = Microsoft.FSharp.Collections.SeqModule.ToList<string>(new EdgeLabelSequence(ct, null, null, 0, null));
            // Example: an And node 1, not flagged, with one flagged leaf Or child 2 gives the
            // items "1 -> 2" and the child's node line. The result is the node line for 1, then "1
            // -> 2", then the line for 2 with colour red.
            string str = string.Join("\n", Microsoft.FSharp.Collections.SeqModule.ToArray<string>(edges));
            FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> format =
                Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<int,
                FSharpFunc<int, FSharpFunc<string, FSharpFunc<string,
                FSharpFunc<string, string>>>>>>(new
                PrintfFormat<FSharpFunc<int,
                FSharpFunc<int, FSharpFunc<string, FSharpFunc<string,
                FSharpFunc<string, string>>>>>, Unit, string, string,
                Tuple<int, int, string, string, string>>(
                "%d [label=\"%d: %s\" color=\"%s\"]\n%s"));
            // Id appears twice: once as the dot node name and once inside the label.
            return FSharpFunc<int, int>.InvokeFast<string, string, string, string>(new DotNodeFormatter(format), ct.Id, ct.Id, ct.Conjunctive ? "And" : "Or",
                     ct.Clash ? "red" : "green", str);
        }

        /// <summary>
        /// Debug report for a mismatch found in maxCompats. Under the Bron category it prints the
        /// stored sets, the starting sets that were kept and the new nodes. It then writes the
        /// current tree to choice.gv and ends by throwing an exception whose message shows the
        /// expected and the computed sets.
        /// </summary>
        internal static void DumpBronDebug(ChoiceTreeStore cts, FSharpSet<FSharpSet<ChoiceTree>> a, FSharpSet<ChoiceTree> newChildren, FSharpSet<FSharpSet<ChoiceTree>> result, FSharpSet<FSharpSet<ChoiceTree>> expected, Unit unitVar)
        {
            FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit> r;
            PrintfFormat<FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>, TextWriter, Unit, Unit, FSharpList<FSharpList<ChoiceTree>>>
                                    format = new PrintfFormat<FSharpFunc<FSharpList<FSharpList<ChoiceTree>>,
                Unit>, TextWriter, Unit, Unit,
                FSharpList<FSharpList<ChoiceTree>>>(
                    "Current maxCompats: %A");
            // The same gate as in pathDom, tested for the Bron category. It is evaluated again
            // before each of the three prints.
            if (Debug.verbose.contents && ((Debug.categories.contents == null) ||
                Microsoft.FSharp.Collections.SetModule.Contains<string>("Bron", Debug.categories.contents.Value)))
            {
                PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string> a_2 =
                    new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("[%s] ");
                PrintfModule.PrintFormatToTextWriter(Console.Out, a_2).Invoke("Bron");
                r = PrintfModule.PrintFormatLineToTextWriter(Console.Out, format);
            }
            else
            {
                r = Debug.Format<FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>>.Instance;
            }
            // Each inner set is turned into a list with SetToListConverter, and the outer set then
            // becomes a list of those lists for %A.
            r.Invoke(
            Microsoft.FSharp.Collections.SetModule.ToList<FSharpList<ChoiceTree>>(
              Microsoft.FSharp.Collections.SetModule.Map<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>(
                new SetToListConverter(), cts.maxCompats.contents)));
            format = new PrintfFormat<FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>, TextWriter,
                Unit, Unit, FSharpList<FSharpList<ChoiceTree>>>("After filtering clashes: %A");
            if (Debug.verbose.contents && ((Debug.categories.contents == null) ||
                Microsoft.FSharp.Collections.SetModule.Contains<string>("Bron", Debug.categories.contents.Value)))
            {
                PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string> a_2 =
                    new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("[%s] ");
                PrintfModule.PrintFormatToTextWriter(Console.Out, a_2).Invoke("Bron");
                r = PrintfModule.PrintFormatLineToTextWriter(
                    Console.Out, format);
            }
            else
            {
                r = Debug.Format<FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>>.Instance;
            }
            r.Invoke(
            Microsoft.FSharp.Collections.SetModule.ToList<FSharpList<ChoiceTree>>(
              Microsoft.FSharp.Collections.SetModule.Map<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>(
                new SetToListMapper(), a)));
            FSharpFunc<FSharpList<ChoiceTree>, Unit> addPrinter;
            PrintfFormat<FSharpFunc<FSharpList<ChoiceTree>, Unit>, TextWriter, Unit, Unit, FSharpList<ChoiceTree>> addFormat =
                new PrintfFormat<FSharpFunc<FSharpList<ChoiceTree>, Unit>, TextWriter,
                Unit, Unit, FSharpList<ChoiceTree>>("Adding: %A");
            if (Debug.verbose.contents && ((Debug.categories.contents == null) ||
                Microsoft.FSharp.Collections.SetModule.Contains<string>("Bron", Debug.categories.contents.Value)))
            {
                PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string> a_2 =
                    new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("[%s] ");
                PrintfModule.PrintFormatToTextWriter(Console.Out, a_2).Invoke("Bron");
                addPrinter = PrintfModule.PrintFormatLineToTextWriter(
                    Console.Out, addFormat);
            }
            else
            {
                addPrinter = Debug.Format<FSharpFunc<FSharpList<ChoiceTree>, Unit>>.Instance;
            }
            addPrinter.Invoke(Microsoft.FSharp.Collections.SetModule.ToList<ChoiceTree>(newChildren));
            // The file name has no directory, so it lands in the process's current directory. It
            // is written before the exception, so the graph is on disk when the error surfaces.
            System.IO.File.WriteAllText(
            Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<string>(
              new PrintfFormat<string, Unit, string, string, Unit>(
                "choice.gv")),
            toDot(cts.Root));
            // The message is built as a string and handed to ThrowingMessageFunc instead of being
            // returned, so supplying both arguments throws.
            FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>> printError =
            Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Unit,
              FSharpFunc<FSharpList<FSharpList<ChoiceTree>>,
              FSharpFunc<FSharpList<FSharpList<ChoiceTree>>,
              Unit>>>(
                new ThrowingMessageFunc(),
                new PrintfFormat<FSharpFunc<FSharpList<FSharpList<ChoiceTree>>,
                  FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>>,
                  Unit, string, Unit, Tuple<FSharpList<FSharpList<ChoiceTree>>,
                  FSharpList<FSharpList<ChoiceTree>>>>("Bron error: expected:\n%A\ngot:\n%A\n"));
            // expected is passed first and result second, matching the order of the two %A slots
            // in the message.
            FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, FSharpList<FSharpList<ChoiceTree>>>.InvokeFast<Unit>(
            new ListOfListsCurriedAdapter(printError),
            Microsoft.FSharp.Collections.SetModule.ToList<FSharpList<ChoiceTree>>(
              Microsoft.FSharp.Collections.SetModule.Map<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>(
                new SetToListSelector(), expected)),
            Microsoft.FSharp.Collections.SetModule.ToList<FSharpList<ChoiceTree>>(
              Microsoft.FSharp.Collections.SetModule.Map<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>(
                new SetToListProjector(), result)));
        }

        /// <summary>
        /// Last link of the pathDom formatter chain. It forwards the final ChoiceTree argument to
        /// the wrapped function.
        /// </summary>
        [Serializable]
        internal class UnitClosureAdapter : FSharpFunc<ChoiceTree, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ChoiceTree, Unit> InnerFunc;

            internal UnitClosureAdapter(FSharpFunc<ChoiceTree, Unit> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override Unit Invoke(ChoiceTree arg40)
            {
                return this.InnerFunc.Invoke(arg40);
            }
        }

        /// <summary>
        /// Middle link: applies the type variable and wraps whatever comes back in
        /// UnitClosureAdapter.
        /// </summary>
        [Serializable]
        internal class TyVarClosureAdapter : FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>> InnerFunc;

            internal TyVarClosureAdapter(FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<ChoiceTree, Unit> Invoke(TvType.TyVar arg30)
            {
                FSharpFunc<ChoiceTree, Unit> clo4 = this.InnerFunc.Invoke(arg30);
                return new UnitClosureAdapter(clo4);
            }
        }

        /// <summary>
        /// Outer link: applies the first ChoiceTree and wraps the rest in TyVarClosureAdapter.
        /// pathDom hands this to InvokeFast, so a three-argument call reaches the formatter one
        /// argument at a time.
        /// </summary>
        [Serializable]
        internal class ChoiceTreeClosureAdapter : FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>> InnerFunc;

            internal ChoiceTreeClosureAdapter(FSharpFunc<ChoiceTree, FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>> Invoke(ChoiceTree arg20)
            {
                FSharpFunc<TvType.TyVar, FSharpFunc<ChoiceTree, Unit>> clo3 = this.InnerFunc.Invoke(arg20);
                return new TyVarClosureAdapter(clo3);
            }
        }

        /// <summary>
        /// Used by ClashEnumerator with ListModule.ForAll to test whether every child of an Or
        /// parent is flagged. ForAll on an empty list is true.
        /// </summary>
        [Serializable]
        internal class ClashFlagPredicate : FSharpFunc<ChoiceTree, bool>
        {
            internal ClashFlagPredicate()
            {
            }

            /// <summary>
            /// Returns the node's flag (Clash).
            /// </summary>
            public override bool Invoke(ChoiceTree ct)
            {
                return ct.Clash;
            }
        }

        /// <summary>
        /// Lazy sequence behind one ExpandClashes pass, written as a resumable state machine. For
        /// each node in clashes it yields every child not yet flagged, and then possibly the node's
        /// parent. It sets Clash on each of these before yielding it. Because flags change during
        /// the walk, a node flagged earlier in the pass is not yielded again when a later clash
        /// node reaches it.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ClashEnumerator : GeneratedSequenceBase<ChoiceTree>
        {
            /// <summary>
            /// Input set of the pass. GetFreshEnumerator reuses it for a new walk.
            /// </summary>
            public FSharpSet<ChoiceTree> clashes;

            /// <summary>
            /// Clash node whose children are being visited. It is cleared once its parent has been
            /// checked.
            /// </summary>
            public ChoiceTree ct;

            /// <summary>
            /// Child just taken from enum0. It is cleared when the walk resumes after yielding it.
            /// </summary>
            public ChoiceTree PendingChild;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public IEnumerator<ChoiceTree> @enum;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public IEnumerator<ChoiceTree> enum0;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTree current;

            public ClashEnumerator(FSharpSet<ChoiceTree> clashes, ChoiceTree ct, ChoiceTree pendingChild, IEnumerator<ChoiceTree> @enum, IEnumerator<ChoiceTree> enum0, int state, ChoiceTree current)
            {
                this.clashes = clashes;
                this.ct = ct;
                this.PendingChild = pendingChild;
                this.@enum = @enum;
                this.enum0 = enum0;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 with current set to the next node, or 0 when the walk is over. It never
            /// returns 2, so next is left untouched.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<ChoiceTree> next)
            {
                // step: 0 next clash, 1 next child, 2 child done, 3 children done, 4 clash done, 5 finish, 6 finished
                int step;
                // Maps the stored State to the step where work resumes. After a child yield (3)
                // the child loop continues, after a parent yield (4) the next clash node is taken,
                // and after the end (5) the walk stays finished.
                switch (this.State)
                {
                    case 1:
                        step = 5;
                        break;
                    case 2:
                        step = 3;
                        break;
                    case 3:
                        step = 2;
                        break;
                    case 4:
                        step = 4;
                        break;
                    case 5:
                        step = 6;
                        break;
                    default:
                        // First call only: open the enumerator over the input set and start at the
                        // first clash node.
                        this.@enum = ((IEnumerable<ChoiceTree>)this.clashes).GetEnumerator();
                        this.State = 1;
                        step = 0;
                        break;
                }

                while (true)
                {
                    switch (step)
                    {
                        case 0:
                            // When no clash node is left, the walk moves to cleanup.
                            if (!this.@enum.MoveNext())
                            {
                                step = 5;
                                break;
                            }
                            this.ct = this.@enum.Current;
                            // ct.Children is an F# list and is enumerated directly in list order.
                            this.enum0 = ((IEnumerable<ChoiceTree>)this.ct.Children).GetEnumerator();
                            this.State = 2;
                            step = 1;
                            break;
                        case 1:
                            if (!this.enum0.MoveNext())
                            {
                                step = 3;
                                break;
                            }
                            this.PendingChild = this.enum0.Current;
                            // The flag is set before the yield. Both yield paths require a false
                            // flag, so no later step, in this pass or a later one, yields this
                            // node again.
                            if (!this.PendingChild.Clash)
                            {
                                this.PendingChild.Clash = true;
                                this.State = 3;
                                this.current = this.PendingChild;
                                return 1;
                            }
                            step = 2;
                            break;
                        case 2:
                            this.PendingChild = null;
                            step = 1;
                            break;
                        case 3:
                            {
                                // With ct's children done, enum0 is released before the parent is
                                // checked. State goes to 1 first, so Close will not dispose it a
                                // second time.
                                this.State = 1;
                                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ChoiceTree>>(this.enum0);
                                this.enum0 = null;
                                bool parentClashes;
                                // A parent that is already flagged is never yielded again. An
                                // unflagged parent is flagged in one of two cases: it is an And
                                // node (Conjunctive is true), where one flagged child is enough, or every
                                // child in its list Children is already flagged.
                                if (!this.ct.Parent.Clash)
                                {
                                    if (this.ct.Parent.Conjunctive)
                                    {
                                        parentClashes = true;
                                    }
                                    else
                                    {
                                        // ForAll sees the flags as they stand after ct's own
                                        // children were handled in this pass, so children flagged
                                        // just now count.
                                        parentClashes = Microsoft.FSharp.Collections.ListModule.ForAll<ChoiceTree>(new ClashFlagPredicate(), this.ct.Parent.Children);
                                    }
                                }
                                else
                                {
                                    parentClashes = false;
                                }

                                if (parentClashes)
                                {
                                    // The parent is flagged before the yield, as children are. A
                                    // second clash child of the same parent then finds it already
                                    // flagged and does not yield it again.
                                    this.ct.Parent.Clash = true;
                                    this.State = 4;
                                    this.current = this.ct.Parent;
                                    return 1;
                                }
                                step = 4;
                                break;
                            }
                        case 4:
                            // Drop the finished clash node and move on to the next one.
                            this.ct = null;
                            step = 0;
                            break;
                        case 5:
                            this.State = 5;
                            // Dispose the outer enumerator once. State is already 5 at this point,
                            // so Close will not try again.
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ChoiceTree>>(this.@enum);
                            this.@enum = null;
                            this.State = 5;
                            step = 6;
                            break;
                        default:
                            this.current = null;
                            return 0;
                    }
                }
            }

            /// <summary>
            /// Disposes whichever enumerators are still open. Each disposal sets State before the
            /// call, so if one throws, the loop resumes at the next cleanup step instead of
            /// repeating it. The last exception caught is rethrown once State reaches 5.
            /// </summary>
            public override void Close()
            {
                Exception e_ = null;
                while (this.State != 5)
                {
                    try
                    {
                        if (this.State == 2 || this.State == 3)
                        {
                            this.State = 1;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ChoiceTree>>(this.enum0);
                        }
                        if (this.State != 0)
                        {
                            this.State = 5;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ChoiceTree>>(this.@enum);
                        }
                        this.State = 5;
                        this.current = null;
                    }
                    catch (Exception e)
                    {
                        e_ = e;
                    }
                }
                if (e_ != null)
                {
                    throw e_;
                }
            }

            /// <summary>
            /// True while enumerators may be open: the walk has started (not 0) and has not
            /// finished (not 5).
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    return this.State != 0 && this.State != 5;
                }
            }

            /// <summary>
            /// The node yielded by the latest call to GenerateNext that returned 1.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override ChoiceTree LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            /// <summary>
            /// A new instance in state 0 over the same clashes, so each enumeration gets its own
            /// walk. Flags set by earlier walks stay set.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override IEnumerator<ChoiceTree> GetFreshEnumerator()
            {
                return new ClashEnumerator(this.clashes, null, null, null, null, 0, null);
            }
        }

        [Serializable]
        internal partial class ChildSetSelector : FSharpFunc<ChoiceTree, FSharpSet<ChoiceTree>>
        {
            internal ChildSetSelector()
            {
            }

            /// <summary>
            /// Turns the child list into a set, so duplicate children collapse into one element.
            /// </summary>
            public override FSharpSet<ChoiceTree> Invoke(ChoiceTree ct)
            {
                return Microsoft.FSharp.Collections.SetModule.OfList<ChoiceTree>(ct.Children);
            }
        }

        /// <summary>
        /// Pivot filter for BronKerbosch: keeps v when it is the pivot u itself or is not
        /// compatible with u. The self test matters because compatible(u, u) is true, since u is
        /// its own lowest common ancestor. Without it the pivot would never be tried.
        /// </summary>
        [Serializable]
        internal class SelfOrIncompatibleFilter : FSharpFunc<ChoiceTree, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTreeStore cts;
            public ChoiceTree u;

            internal SelfOrIncompatibleFilter(ChoiceTreeStore cts, ChoiceTree u)
            {
                this.cts = cts;
                this.u = u;
            }

            public override bool Invoke(ChoiceTree v)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ChoiceTree>(this.u, v))
                {
                    return true;
                }
                else
                {
                    return !ChoiceTreeModule.compatible(this.cts, this.u, v);
                }
            }
        }

        /// <summary>
        /// Narrows the candidate set P, for the branch that adds v, to the nodes compatible with v.
        /// v itself would pass, but BronKerbosch removes v from p before this filter runs.
        /// </summary>
        [Serializable]
        internal class CompatibleWithTreePredicate : FSharpFunc<ChoiceTree, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTreeStore cts;
            public ChoiceTree v;

            internal CompatibleWithTreePredicate(ChoiceTreeStore cts, ChoiceTree v)
            {
                this.cts = cts;
                this.v = v;
            }

            public override bool Invoke(ChoiceTree y)
            {
                return ChoiceTreeModule.compatible(this.cts, this.v, y);
            }
        }

        /// <summary>
        /// Same test as CompatibleWithTreePredicate, applied to the excluded set X for the branch
        /// that adds v.
        /// </summary>
        [Serializable]
        internal class CompatibleWithTreeFilter : FSharpFunc<ChoiceTree, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTreeStore cts;
            public ChoiceTree v;

            internal CompatibleWithTreeFilter(ChoiceTreeStore cts, ChoiceTree v)
            {
                this.cts = cts;
                this.v = v;
            }

            public override bool Invoke(ChoiceTree y)
            {
                return ChoiceTreeModule.compatible(this.cts, this.v, y);
            }
        }

        /// <summary>
        /// Last link of the edge formatter. It forwards the child id.
        /// </summary>
        [Serializable]
        internal class StringFormatAdapter : FSharpFunc<int, string>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> InnerFunc;

            internal StringFormatAdapter(FSharpFunc<int, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(int arg20)
            {
                return this.InnerFunc.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies the parent id and wraps the rest, so EdgeLabelSequence can pass both ids in one
        /// InvokeFast call. Example: ids 3 and 7 give "3 -&gt; 7".
        /// </summary>
        [Serializable]
        internal class IntFormatAdapter : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> InnerFunc;

            internal IntFormatAdapter(FSharpFunc<int, FSharpFunc<int, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<int, string> Invoke(int arg10)
            {
                FSharpFunc<int, string> clo2 = this.InnerFunc.Invoke(arg10);
                return new StringFormatAdapter(clo2);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class EdgeLabelSequence : GeneratedSequenceBase<string>
        {
            public ChoiceTree ct;

            /// <summary>
            /// Child whose edge was just yielded. Its text is produced on the next call.
            /// </summary>
            public ChoiceTree child;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public IEnumerator<ChoiceTree> @enum;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string current;

            public EdgeLabelSequence(ChoiceTree ct, ChoiceTree child, IEnumerator<ChoiceTree> @enum, int state, string current)
            {
                this.ct = ct;
                this.child = child;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<string> next)
            {
                bool advance;
                switch (this.State)
                {
                    case 1:
                        advance = false;
                        break;
                    case 2:
                        this.State = 3;
                        this.current = ChoiceTreeModule.ToDotText(this.child);
                        return 1;
                    case 3:
                        this.child = null;
                        advance = true;
                        break;
                    case 4:
                        this.current = null;
                        return 0;
                    default:
                        this.@enum = ((IEnumerable<ChoiceTree>)this.ct.Children).GetEnumerator();
                        this.State = 1;
                        advance = true;
                        break;
                }
                if (advance && this.@enum.MoveNext())
                {
                    this.child = this.@enum.Current;
                    this.State = 2;
                    // The format is rebuilt for every edge. PrintFormatToStringThen returns a
                    // curried function of the two ids.
                    FSharpFunc<int, FSharpFunc<int, string>> edgeFormat = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, string>>, Unit, string, string, Tuple<int, int>>("%d -> %d"));
                    this.current = FSharpFunc<int, int>.InvokeFast<string>(new IntFormatAdapter(edgeFormat), this.ct.Id, this.child.Id);
                    return 1;
                }
                // No children left: dispose the list enumerator and end with 0.
                this.State = 4;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ChoiceTree>>(this.@enum);
                this.@enum = null;
                this.State = 4;
                this.current = null;
                return 0;
            }

            /// <summary>
            /// Disposes the child-list enumerator unless the walk never started. State is set to 4
            /// before the call, so a throwing Dispose is not retried, and its exception is rethrown
            /// at the end.
            /// </summary>
            public override void Close()
            {
                Exception e_ = null;
                while (this.State != 4)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 4;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ChoiceTree>>(this.@enum);
                        }
                        this.State = 4;
                        this.current = null;
                    }
                    catch (Exception e)
                    {
                        e_ = e;
                    }
                }
                if (e_ != null)
                {
                    throw e_;
                }
            }

            /// <summary>
            /// True only between the first call and the end, while the child-list enumerator may be
            /// open.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    return this.State != 0 && this.State != 4;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public override string LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            /// <summary>
            /// Restarts from ct's children in state 0. The child list is read again, so a new walk
            /// sees the list as it stands then.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override IEnumerator<string> GetFreshEnumerator()
            {
                return new EdgeLabelSequence(this.ct, null, null, 0, null);
            }
        }

        [Serializable]
        internal class StringClosureAdapter : FSharpFunc<string, string>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> InnerFunc;

            internal StringClosureAdapter(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(string arg50)
            {
                return this.InnerFunc.Invoke(arg50);
            }
        }

        /// <summary>
        /// Applies the colour and wraps the rest in StringClosureAdapter.
        /// </summary>
        [Serializable]
        internal class StringCurriedAdapter : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

            internal StringCurriedAdapter(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, string> Invoke(string arg40)
            {
                FSharpFunc<string, string> clo5 = this.InnerFunc.Invoke(arg40);
                return new StringClosureAdapter(clo5);
            }
        }

        /// <summary>
        /// Applies the kind text, And or Or, and wraps the rest in StringCurriedAdapter.
        /// </summary>
        [Serializable]
        internal class StringCurried3Adapter : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> InnerFunc;

            internal StringCurried3Adapter(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg30)
            {
                FSharpFunc<string, FSharpFunc<string, string>> clo4 = this.InnerFunc.Invoke(arg30);
                return new StringCurriedAdapter(clo4);
            }
        }

        /// <summary>
        /// Applies the second id, the one shown in the label, and wraps the rest in
        /// StringCurried3Adapter.
        /// </summary>
        [Serializable]
        internal class IntStringCurriedAdapter : FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> InnerFunc;

            internal IntStringCurriedAdapter(FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(int arg20)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo3 = this.InnerFunc.Invoke(arg20);
                return new StringCurried3Adapter(clo3);
            }
        }

        [Serializable]
        internal class DotNodeFormatter : FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> InnerFunc;

            internal DotNodeFormatter(FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(int arg10)
            {
                FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> clo2 = this.InnerFunc.Invoke(arg10);
                return new IntStringCurriedAdapter(clo2);
            }
        }

        /// <summary>
        /// With ForAllSetPredicate it keeps the previous compatible sets that hold no flagged node.
        /// </summary>
        [Serializable]
        internal class NotClashPredicate : FSharpFunc<ChoiceTree, bool>
        {
            internal NotClashPredicate()
            {
            }

            /// <summary>
            /// Negation of the flag (Clash).
            /// </summary>
            public override bool Invoke(ChoiceTree ct)
            {
                return !ct.Clash;
            }
        }

        /// <summary>
        /// Lifts a node test to a whole set. An empty set passes, so maxCompats would keep an empty
        /// previous set as a starting point.
        /// </summary>
        [Serializable]
        internal class ForAllSetPredicate : FSharpFunc<FSharpSet<ChoiceTree>, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ChoiceTree, bool> predicate;

            internal ForAllSetPredicate(FSharpFunc<ChoiceTree, bool> predicate)
            {
                this.predicate = predicate;
            }

            public override bool Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.ForAll<ChoiceTree>(this.predicate, set);
            }
        }

        /// <summary>
        /// Same pivot rule as SelfOrIncompatibleFilter: the pivot itself, or any node not
        /// compatible with it.
        /// </summary>
        [Serializable]
        internal class SelfOrIncompatibleSetFilter : FSharpFunc<ChoiceTree, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTreeStore cts;
            public ChoiceTree u;

            internal SelfOrIncompatibleSetFilter(ChoiceTreeStore cts, ChoiceTree u)
            {
                this.cts = cts;
                this.u = u;
            }

            public override bool Invoke(ChoiceTree v)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ChoiceTree>(this.u, v))
                {
                    return true;
                }
                else
                {
                    return !ChoiceTreeModule.compatible(this.cts, this.u, v);
                }
            }
        }

        /// <summary>
        /// Same test as CompatibleWithTreePredicate: compatible(cts, v, y) with v fixed.
        /// </summary>
        [Serializable]
        internal class CompatibleWithTreeTest : FSharpFunc<ChoiceTree, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTreeStore cts;
            public ChoiceTree v;

            internal CompatibleWithTreeTest(ChoiceTreeStore cts, ChoiceTree v)
            {
                this.cts = cts;
                this.v = v;
            }

            public override bool Invoke(ChoiceTree y)
            {
                return ChoiceTreeModule.compatible(this.cts, this.v, y);
            }
        }

        /// <summary>
        /// Same test again, compatible(cts, v, y) with v fixed and the ordered pair (v, y) as the
        /// cache key.
        /// </summary>
        [Serializable]
        internal class CompatibleWithTreeCheck : FSharpFunc<ChoiceTree, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChoiceTreeStore cts;
            public ChoiceTree v;

            internal CompatibleWithTreeCheck(ChoiceTreeStore cts, ChoiceTree v)
            {
                this.cts = cts;
                this.v = v;
            }

            public override bool Invoke(ChoiceTree y)
            {
                return ChoiceTreeModule.compatible(this.cts, this.v, y);
            }
        }

        /// <summary>
        /// Plain class holding the flag read. propagateClashes turns it into an F# function with
        /// FromConverter to pick out the flagged clauses.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ClashFlagAccessor
        {
            public ClashFlagAccessor()
            {
            }

            internal bool Invoke(ChoiceTree obj)
            {
                return obj.Clash;
            }
        }

        /// <summary>
        /// compatible(cts, ct, y) with ct fixed. The ordered pair (ct, y) is the one that gets
        /// cached.
        /// </summary>
        [Serializable]
        internal class CompatibleWithCtPredicate : FSharpFunc<ChoiceTree, bool>
        {
            public ChoiceTreeStore cts;
            public ChoiceTree ct;

            internal CompatibleWithCtPredicate(ChoiceTreeStore cts, ChoiceTree ct)
            {
                this.cts = cts;
                this.ct = ct;
            }

            public override bool Invoke(ChoiceTree y)
            {
                return ChoiceTreeModule.compatible(this.cts, this.ct, y);
            }
        }

        /// <summary>
        /// Keeps a new node only if it is compatible with every member of startingPoint, so adding
        /// it leaves that set pairwise compatible. An empty startingPoint accepts every node.
        /// </summary>
        [Serializable]
        internal class CompatibleWithAllPredicate : FSharpFunc<ChoiceTree, bool>
        {
            public ChoiceTreeStore cts;
            public FSharpSet<ChoiceTree> startingPoint;

            internal CompatibleWithAllPredicate(ChoiceTreeStore cts, FSharpSet<ChoiceTree> startingPoint)
            {
                this.cts = cts;
                this.startingPoint = startingPoint;
            }

            public override bool Invoke(ChoiceTree ct)
            {
                return Microsoft.FSharp.Collections.SetModule.ForAll<ChoiceTree>(new CompatibleWithCtPredicate(this.cts, ct), this.startingPoint);
            }
        }

        [Serializable]
        internal partial class ChildListSelector : FSharpFunc<ChoiceTree, FSharpList<ChoiceTree>>
        {
            internal ChildListSelector()
            {
            }

            /// <summary>
            /// Returns the stored child list as it is. withoutClashes maps over it.
            /// </summary>
            public override FSharpList<ChoiceTree> Invoke(ChoiceTree ct)
            {
                return ct.Children;
            }
        }

        /// <summary>
        /// Tests a set for emptiness. maxCompats negates it to drop the empty set from the
        /// from-scratch result.
        /// </summary>
        [Serializable]
        internal class EmptySetPredicate : FSharpFunc<FSharpSet<ChoiceTree>, bool>
        {
            internal EmptySetPredicate()
            {
            }

            public override bool Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.IsEmpty<ChoiceTree>(set);
            }
        }

        /// <summary>
        /// Same emptiness test as EmptySetPredicate.
        /// </summary>
        [Serializable]
        internal class EmptySetCheck : FSharpFunc<FSharpSet<ChoiceTree>, bool>
        {
            internal EmptySetCheck()
            {
            }

            public override bool Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.IsEmpty<ChoiceTree>(set);
            }
        }

        /// <summary>
        /// Turns one set into a list in ascending order, for the first debug print in
        /// DumpBronDebug.
        /// </summary>
        [Serializable]
        internal class SetToListConverter : FSharpFunc<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>
        {
            internal SetToListConverter()
            {
            }

            public override FSharpList<ChoiceTree> Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.ToList<ChoiceTree>(set);
            }
        }

        /// <summary>
        /// Same set-to-list step, for the print of the starting sets that were kept.
        /// </summary>
        [Serializable]
        internal class SetToListMapper : FSharpFunc<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>
        {
            internal SetToListMapper()
            {
            }

            public override FSharpList<ChoiceTree> Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.ToList<ChoiceTree>(set);
            }
        }

        /// <summary>
        /// Continuation for the formatted error text. Instead of returning the text, it throws an
        /// Exception carrying it, and this is how DumpBronDebug ends.
        /// </summary>
        [Serializable]
        internal class ThrowingMessageFunc : FSharpFunc<string, Unit>
        {
            internal ThrowingMessageFunc()
            {
            }

            public override Unit Invoke(string message)
            {
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Last link of the two-argument error formatter. It forwards the computed sets.
        /// </summary>
        [Serializable]
        internal class ListOfListsUnitAdapter : FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit> InnerFunc;

            internal ListOfListsUnitAdapter(FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override Unit Invoke(FSharpList<FSharpList<ChoiceTree>> arg20)
            {
                return this.InnerFunc.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies the expected sets and wraps the rest in ListOfListsUnitAdapter, so InvokeFast
        /// can pass both lists in one call.
        /// </summary>
        [Serializable]
        internal class ListOfListsCurriedAdapter : FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>> InnerFunc;

            internal ListOfListsCurriedAdapter(FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit> Invoke(FSharpList<FSharpList<ChoiceTree>> arg10)
            {
                FSharpFunc<FSharpList<FSharpList<ChoiceTree>>, Unit> clo2 = this.InnerFunc.Invoke(arg10);
                return new ListOfListsUnitAdapter(clo2);
            }
        }

        /// <summary>
        /// Same set-to-list step, for the expected sets in the error message.
        /// </summary>
        [Serializable]
        internal class SetToListSelector : FSharpFunc<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>
        {
            internal SetToListSelector()
            {
            }

            public override FSharpList<ChoiceTree> Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.ToList<ChoiceTree>(set);
            }
        }

        /// <summary>
        /// Same set-to-list step, for the computed sets in the error message.
        /// </summary>
        [Serializable]
        internal class SetToListProjector : FSharpFunc<FSharpSet<ChoiceTree>, FSharpList<ChoiceTree>>
        {
            internal SetToListProjector()
            {
            }

            public override FSharpList<ChoiceTree> Invoke(FSharpSet<ChoiceTree> set)
            {
                return Microsoft.FSharp.Collections.SetModule.ToList<ChoiceTree>(set);
            }
        }
    }
    public static partial class ChoiceTreeModule
    {
        /// <summary>
        /// A store around a fresh lone root, with empty tables and no compatible sets yet.
        /// </summary>
        public static ChoiceTreeStore emptyStore()
        {
            // Each table starts empty. The maxCompats cell holds the empty set of sets, so
            // maxCompats on this store has no starting points until that cell holds at least one
            // set.
            return new ChoiceTreeStore(empty(), new Dictionary<ChoiceTree, FSharpSet<ChoiceTree>>(),
                new Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>>(),
                new FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>>(SetModule.Empty<FSharpSet<ChoiceTree>>()),
                new Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool>(), new Dictionary<Tuple<State, Terminal, int>, int>(),
                new HashSet<ChoiceTree>());
        }

        /// <summary>
        /// The deepest node that lies on both root paths.
        /// </summary>
        public static ChoiceTree lca(ChoiceTree ct1, ChoiceTree ct2)
        {
            FSharpList<ChoiceTree> p1 = PathToRoot(ct1, FSharpList<ChoiceTree>.Empty);
            // Both paths are root-first, and the seed is ct1's root. Example: paths [r;a;b] and
            // [r;a] give a, so lca(b, a) is a and compatible treats the two as lying on one path.
            // If the roots differ, the seed root of ct1 comes back.
            return LastCommonPrefix(p1.Head, p1, PathToRoot(ct2, FSharpList<ChoiceTree>.Empty));
        }

        /// <summary>
        /// Spreads the clash flags of the given nodes through the tree until nothing changes: down
        /// to all descendants, and up to a parent that is an And node or whose children all clash.
        /// </summary>
        public static void propagateClashes(FSharpList<ChoiceTree> clauses)
        {
            ClashFlagAccessor isClash = new ClashFlagAccessor();
            // Only clauses that are already flagged start the spread. The set that ExpandClashes
            // returns is dropped, because the work is done by the flags it sets in the tree.
            ExpandClashes(SetModule.OfList(ListModule.Filter(FSharpFunc<ChoiceTree, bool>.FromConverter(isClash.Invoke), clauses)));
        }

        public static string toDot(ChoiceTree ct)
        {
            // Wraps the node text in a digraph block. A lone unflagged node with id 1 and
            // Conjunctive false gives a digraph with one node line, labelled "1: Or" in green.
            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("digraph {\n%s\n}\n")).Invoke(ToDotText(ct));
        }

        /// <summary>
        /// Every node of the tree below ct (ct included) that is reached without passing a clash.
        /// </summary>
        public static FSharpSet<ChoiceTree> withoutClashes(ChoiceTree ct)
        {
            // A flagged node cuts off its whole subtree, unflagged descendants included. Example:
            // root r with children a (flagged) and b, and c under a, gives {r, b}.
            if (ct.Clash)
            {
                return SetModule.Empty<ChoiceTree>();
            }
            // The union of the children's results plus ct itself. A leaf gives just {ct}.
            return SetModule.UnionMany(ListModule.Map(FSharpFunc<ChoiceTree, FSharpSet<ChoiceTree>>.FromConverter(withoutClashes),
                new ChildListSelector().Invoke(ct))).Add(ct);
        }

        /// <summary>
        /// Bron-Kerbosch with a pivot: all maximal sets of pairwise compatible nodes that contain r,
        /// draw the rest from p, and are not contained in a set that takes a node of x.
        /// </summary>
        internal static FSharpSet<FSharpSet<ChoiceTree>> BronKerbosch(ChoiceTreeStore cts, FSharpSet<ChoiceTree> r, FSharpSet<ChoiceTree> p, FSharpSet<ChoiceTree> x)
        {
            // Nothing is left to add or to exclude, so r is maximal. With r, p and x all empty
            // this returns the set holding the empty set, which maxCompats filters out.
            if (p.IsEmpty && x.IsEmpty)
            {
                return SetModule.Singleton(r);
            }
            // Pivot: the smallest element of p, or of x when p is empty, under ChoiceTree's
            // ordering.
            ChoiceTree u = p.IsEmpty ? x.MinimumElement : p.MinimumElement;
            FSharpSet<FSharpSet<ChoiceTree>> result = SetModule.Empty<FSharpSet<ChoiceTree>>();
            // The filtered set is computed once from p as it was on entry. Removing v from p below
            // does not change what this loop visits.
            foreach (ChoiceTree v in SetModule.Filter(new SelfOrIncompatibleFilter(cts, u), p))
            {
                // v is removed from p before the recursion and added to x after it, so later
                // branches do not find the same maximal sets again.
                p = p.Remove(v);
                // Example: p = {a, b} with a and b compatible, r and x empty. The pivot is a, and
                // only a is visited because b is compatible with a. The recursion on {a} with p =
                // {b} then visits b and returns {{a, b}}.
                result = result + BronKerbosch(cts, r.Add(v), SetModule.Filter(new CompatibleWithTreePredicate(cts, v), p),
                    SetModule.Filter(new CompatibleWithTreeFilter(cts, v), x));
                x = x.Add(v);
            }
            return result;
        }

        /// <summary>
        /// The maximal sets of pairwise compatible nodes free of clashes, computed from the sets of
        /// the previous round: a set that now holds a clash is dropped, and every other one is
        /// extended by the maximal compatible sets of the new nodes (those clash-free nodes no
        /// earlier set holds) that are compatible with all of it. With Cfg.checks the result is
        /// compared with a computation from scratch.
        /// </summary>
        public static FSharpSet<FSharpSet<ChoiceTree>> maxCompats(ChoiceTreeStore cts)
        {
            // Clash-free nodes reachable from the root. These are the candidates for every set.
            FSharpSet<ChoiceTree> nodes = withoutClashes(cts.Root);
            // New nodes are those no stored set mentions yet. Example: nodes {r, a, b, c} with
            // stored sets {{r, a}, {r, b}} leave {c}.
            FSharpSet<ChoiceTree> newChildren = nodes - SetModule.UnionMany(cts.maxCompats.contents);
            // A stored set that holds a flagged node is dropped whole. It is not shrunk.
            FSharpSet<FSharpSet<ChoiceTree>> a = SetModule.Filter(new ForAllSetPredicate(new NotClashPredicate()), cts.maxCompats.contents);
            FSharpSet<FSharpSet<ChoiceTree>> result = SetModule.Empty<FSharpSet<ChoiceTree>>();
            // Each kept set is a fixed r for BronKerbosch, with P the new nodes compatible with
            // all of it and X empty. With no kept sets the loop does nothing and the result is
            // empty. If the only kept set is the empty set, P is every clash-free node and the run
            // matches one from scratch.
            foreach (FSharpSet<ChoiceTree> startingPoint in a)
            {
                result = result + BronKerbosch(cts, startingPoint,
                    SetModule.Filter(new CompatibleWithAllPredicate(cts, startingPoint), newChildren), SetModule.Empty<ChoiceTree>());
            }
            if (Cfg.checks.contents)
            {
                EmptySetPredicate isEmpty = new EmptySetPredicate();
                // The from-scratch run starts with r empty and all clash-free nodes. The empty set
                // it returns when there are no nodes is removed before the comparison.
                FSharpSet<FSharpSet<ChoiceTree>> expected = SetModule.Filter(FSharpFunc<FSharpSet<ChoiceTree>, bool>.FromConverter(set => !isEmpty.Invoke(set)),
                    BronKerbosch(cts, SetModule.Empty<ChoiceTree>(), nodes, SetModule.Empty<ChoiceTree>()));
                if (!Set.eq(expected, result))
                {
                    // On a mismatch this call does not return: DumpBronDebug writes the tree file
                    // and throws.
                    DumpBronDebug(cts, a, newChildren, result, expected, null);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The And / Or view of a choice tree node: Choice1Of2 with the children of a conjunctive
    /// node, Choice2Of2 with those of a disjunctive one.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ChoiceTreeActivePatterns
    {
        /// <summary>
        /// compatible looks only at which case comes back for the common ancestor, not at the child
        /// list it carries.
        /// </summary>
        public static FSharpChoice<FSharpList<ChoiceTree>, FSharpList<ChoiceTree>> AndOr(ChoiceTree ct)
        {
            return ct.Conjunctive
                ? FSharpChoice<FSharpList<ChoiceTree>, FSharpList<ChoiceTree>>.NewChoice1Of2(ct.Children)
                : FSharpChoice<FSharpList<ChoiceTree>, FSharpList<ChoiceTree>>.NewChoice2Of2(ct.Children);
        }
    }
}
