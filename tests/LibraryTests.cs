/*
 * Unit tests for library pieces of the model checker: choice-tree compatibility sets and clash
 * propagation, the rose-tree prefix and removal helpers, dualising an automaton, and building an
 * automaton from parsed syntax. The choice-tree tests build small trees by hand with Child and
 * then check the sets and Clash flags that ModelCheckLib computes. The automaton tests build
 * states and terminals from identifiers and look up transitions by (State, Terminal) keys.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ModelCheckLib;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Makes a fresh node, links it to its parent and prepends it to the parent's Children, so the
    /// most recently added child comes first in that list.
    /// </summary>
    static ChoiceTree Child(ChoiceTree parent, bool conjunctive)
    {
        ChoiceTree c = ChoiceTreeModule.empty();
        c.Parent = parent;
        c.Conjunctive = conjunctive;
        parent.Children = FSharpList<ChoiceTree>.Cons(c, parent.Children);
        return c;
    }

    /// <summary>
    /// Turns the given nodes into an F# set, which uses structural comparison of ChoiceTree.
    /// </summary>
    static FSharpSet<ChoiceTree> SetOf(params ChoiceTree[] cts) => SetModule.OfArray(cts);

    [Fact]
    public void MaxCompatsSplitsAtOrNodesAndDropsClashes()
    {
        // The tree below is root (And) with two children: or, a disjunctive node over the
        // conjunctive a and b, and k, a conjunctive node.
        ChoiceTreeStore cts = ChoiceTreeModule.emptyStore();
        ChoiceTree root = cts.Root;
        ChoiceTree or = Child(root, false);
        ChoiceTree a = Child(or, true);
        ChoiceTree b = Child(or, true);
        ChoiceTree k = Child(root, true);
        // Before the first maxCompats call, the store's set of sets holds only {root}.
        cts.maxCompats.contents = SetModule.Singleton(SetOf(root));
        // Cfg.checks is global mutable state, so its old value is saved here and restored in the
        // finally block, keeping the setting from leaking into other tests.
        bool checks = Cfg.checks.contents;
        Cfg.checks.contents = true; // also compares with the computation from scratch
        try
        {
            cts.maxCompats.contents = ChoiceTreeModule.maxCompats(cts);
            // The Or node splits the result into one set per child, while the And children are all
            // kept: {root, or, a, k} and {root, or, b, k}.
            Assert.Equal(SetModule.OfArray(new[] { SetOf(root, or, a, k), SetOf(root, or, b, k) }), cts.maxCompats.contents);
            // The clash is set on a and then propagated, after which a new Or child c is hung
            // under b.
            a.Clash = true;
            ChoiceTreeModule.propagateClashes(ListModule.OfArray(new[] { a }));
            ChoiceTree c = Child(b, false);
            // With a clashing, only the b branch survives, and c joins it, which leaves the single
            // set {root, or, b, k, c}.
            Assert.Equal(SetModule.Singleton(SetOf(root, or, b, k, c)), ChoiceTreeModule.maxCompats(cts));
        }
        finally
        {
            // Runs even if an assertion above throws.
            Cfg.checks.contents = checks;
        }
    }

    [Fact]
    public void ClashesReachAnOrNodeOnlyWhenAllItsChildrenClash()
    {
        ChoiceTreeStore cts = ChoiceTreeModule.emptyStore();
        ChoiceTree root = cts.Root;
        ChoiceTree or = Child(root, false);
        ChoiceTree a = Child(or, true);
        ChoiceTree b = Child(or, true);
        // A conjunctive child of a, used to check that a clash also spreads down to descendants.
        ChoiceTree below = Child(a, true);
        a.Clash = true;
        ChoiceTreeModule.propagateClashes(ListModule.OfArray(new[] { a }));
        Assert.True(below.Clash);
        // or still has a child without a clash, b, so it is not marked, and neither is root.
        Assert.False(or.Clash);
        Assert.False(root.Clash);
        b.Clash = true;
        ChoiceTreeModule.propagateClashes(ListModule.OfArray(new[] { b }));
        // Once b clashes too, every child of or clashes, so or is marked, and the clash continues
        // up to root.
        Assert.True(or.Clash);
        Assert.True(root.Clash); // an And node clashes with one clashing child
        // A clashing root leaves no clash-free choices at all.
        Assert.Empty(ChoiceTreeModule.withoutClashes(root));
    }

    [Fact]
    public void PrefixCutsACopyToTheGivenDepthAndRmDetaches()
    {
        // Each node starts with no children; the third constructor argument is null.
        var root = new RoseTree.TreeNode<int>(1, FSharpList<RoseTree.TreeNode<int>>.Empty, null);
        var mid = new RoseTree.TreeNode<int>(2, FSharpList<RoseTree.TreeNode<int>>.Empty, null);
        var leaf = new RoseTree.TreeNode<int>(3, FSharpList<RoseTree.TreeNode<int>>.Empty, null);
        // This forms the chain 1 → 2 → 3.
        RoseTree.add(root, mid);
        RoseTree.add(mid, leaf);
        // Depth 2 keeps the root and mid but not the leaf: the copy's child has value 2 and no
        // children of its own.
        RoseTree.TreeNode<int> cut = RoseTree.prefix(2, root);
        Assert.Equal(2, cut.ChildNodes.Head.Value);
        Assert.Empty(cut.ChildNodes.Head.ChildNodes);
        // The original mid still holds leaf, which shows that prefix built new nodes rather than
        // trimming the tree in place.
        Assert.Single(mid.ChildNodes);
        // rm takes leaf out of its parent's child list, while root keeps mid.
        RoseTree.rm(leaf);
        Assert.Empty(mid.ChildNodes);
        Assert.Single(root.ChildNodes);
    }

    /// <summary>
    /// Wraps an identifier made by mkWithSuffix from the given name into a State.
    /// </summary>
    static State St(string n) => new State(Identifier.IdentModule.mkWithSuffix(n));

    [Fact]
    public void DualAutomatonSwapsConjunctionAndDisjunction()
    {
        State q = St("q"), q1 = St("q1"), q2 = St("q2");
        Terminal a = new Terminal(Identifier.IdentModule.mkWithSuffix("a"));
        // A single alternative whose two pairs are (1, q1) and (2, q2); both must hold together.
        var both = ListModule.OfArray(new[] { new Tuple<int, State>(1, q1), new Tuple<int, State>(2, q2) });
        var delta = MapModule.OfArray(new[] { new Tuple<Tuple<State, Terminal>, FSharpList<FSharpList<Tuple<int, State>>>>(
            new Tuple<State, Terminal>(q, a), ListModule.OfArray(new[] { both })) });
        // q has priority 0 and both successors have priority 2.
        var prio = MapModule.OfArray(new[] { new Tuple<State, int>(q, 0), new Tuple<State, int>(q1, 2), new Tuple<State, int>(q2, 2) });
        var calA = new Automaton(SetModule.Singleton(a), prio, delta, q);
        // The test establishes that this automaton counts as trivial before it is transformed.
        Assert.True(AutomatonModule.isTrivial(calA));
        // The transformed automaton is expected to be co-trivial, and its transition for (q, a) is
        // expected to be split into separate alternatives.
        Automaton dual = AutomatonModule.IncrementPriorities(calA);
        Assert.True(AutomatonModule.isCoTrivial(dual));
        var alternatives = dual.transitions[new Tuple<State, Terminal>(q, a)];
        Assert.Equal(2, alternatives.Length); // q1 /\ q2 becomes q1 \/ q2
        // Each of the two alternatives holds exactly one (direction, state) pair.
        Assert.All(alternatives, alt => Assert.Single(alt));
        // In calA, q1 has no entry for a; in the result it does, and its first alternative is the
        // empty list.
        Assert.True(dual.transitions[new Tuple<State, Terminal>(q1, a)].Head.IsEmpty); // no transition (false) becomes true
    }

    [Fact]
    public void TransitionsWithTheSameStateAndSymbolBecomeAlternatives()
    {
        // A cache of one SynIdent per name, so every id("q") call returns the same object that is
        // used as a key in states.
        var ids = new System.Collections.Generic.Dictionary<string, HORSSyntax.SynIdent>();
        // On a miss, this stores a new SynIdent with the source position ("t", 1, 1) and returns
        // it, because an assignment expression evaluates to the value assigned.
        Func<string, HORSSyntax.SynIdent> id = n => ids.TryGetValue(n, out var i) ? i
            : (ids[n] = new HORSSyntax.SynIdent(Identifier.IdentModule.mkWithSuffix(n), new Tuple<string, int, int>("t", 1, 1)));
        var states = new System.Collections.Generic.Dictionary<HORSSyntax.SynIdent, State>();
        foreach (string n in new[] { "q", "r" }) states[id(n)] = St(n);
        Terminal a = new Terminal(Identifier.IdentModule.mkWithSuffix("a"));
        // One successor: r in direction 1.
        var succ = ListModule.OfArray(new[] { new Tuple<int, HORSSyntax.SynIdent>(1, id("r")) });
        // Two transitions for the same (q, a): one goes to r, the other has no successors.
        var trs = ListModule.OfArray(new[] {
            new HORSSyntax.SynTransition(id("q"), id("a"), succ),
            new HORSSyntax.SynTransition(id("q"), id("a"), FSharpList<Tuple<int, HORSSyntax.SynIdent>>.Empty) });
        // q is given priority 0.
        var syn = new HORSSyntax.SynPAutomaton(trs, ListModule.OfArray(new[] { new Tuple<HORSSyntax.SynIdent, int>(id("q"), 0) }));
        // The resolvers map any identifier to no NonTerminal (null is F#'s None), to the terminal
        // a, and to its State via the dictionary.
        Automaton calA = AutomatonModule.ofSyntax(syn, SetModule.Singleton(a),
            FSharpFunc<HORSSyntax.SynIdent, FSharpOption<NonTerminal>>.FromConverter(i => null),
            FSharpFunc<HORSSyntax.SynIdent, FSharpOption<Terminal>>.FromConverter(i => FSharpOption<Terminal>.Some(a)),
            FSharpFunc<HORSSyntax.SynIdent, FSharpOption<State>>.FromConverter(i => FSharpOption<State>.Some(states[i])));
        // The two syntactic transitions are merged under one key, so the value holds two
        // alternatives.
        var alternatives = calA.transitions[new Tuple<State, Terminal>(states[id("q")], a)];
        Assert.Equal(2, alternatives.Length);
        // The first alternative comes from the first transition, so its first pair points to r.
        Assert.Equal(states[id("r")], alternatives.Head.Head.Item2);
    }
}
