/*
 * Checks a recursion scheme (HORSC) against an automaton by growing, round by round, a derivation
 * tree of typing judgements alongside a choice tree of the automaton's disjunctive choices. check
 * builds the root calD node at the automaton's initial state and seeds the maximal compatible
 * choice sets with its choice path; toploop then runs SearchLoop. Each round picks the open nodes,
 * closes them, expands their judgements through expand, propagates the clashing choices and
 * recomputes the compatible sets. The type-variable map, the choice tree store and the choice id
 * counter are shared, mutable state threaded through every call. The run ends with Yes when no
 * node is left to check, No when every compatible set is empty, or Error at the round limit or on
 * an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ModelCheckLib;
using CalNode = RoseTree.TreeNode<ChoiceCompatibility.NodeT>;
using JudgementNode = RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>;
using JudgementTvMap = ModelCheckLib.TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>, RoseTree.TreeNode<ChoiceCompatibility.NodeT>>;
using Expander = Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>, Microsoft.FSharp.Collections.FSharpList<ModelCheckLib.ChoiceTree>>>;

public static partial class Algorithm
{
    /// <summary>
    /// Exception with one string payload; check turns it into an Error result carrying Data0.
    /// Equality and hashing look only at that payload, never at the base exception's message.
    /// </summary>
    [Serializable]
    public class ErrorExc : Exception, IStructuralEquatable
    {
        /// <summary>
        /// Left null by the parameterless constructor and by the serialization constructor, which
        /// reads nothing from info.
        /// </summary>
        internal string message;

        public ErrorExc (string data0)
        {
            message = data0;
        }

        public ErrorExc ()
        {
        }

        protected ErrorExc (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }

        public string Data0
        {
            get { return message; }
        }

        public virtual int GetHashCode (IEqualityComparer comp)
        {
            string data = Data0;
            // A null payload hashes to the constant alone, so a null payload and an empty one
            // differ only by the string's own hash.
            return -1640531527 + (data != null ? data.GetHashCode () : 0);
        }

        public override int GetHashCode ()
        {
            // The comparer is ignored by the overload, so both hash paths give the same value.
            return GetHashCode (LanguagePrimitives.GenericEqualityComparer);
        }

        public virtual bool Equals (object obj, IEqualityComparer comp)
        {
            ErrorExc other = obj as ErrorExc;
            // Two errors are equal exactly when their payloads are equal by ordinal comparison;
            // two null payloads count as equal.
            return other != null && string.Equals (Data0, other.Data0);
        }

        public bool Equals (Exception obj)
        {
            ErrorExc other = obj as ErrorExc;
            return other != null && string.Equals (Data0, other.Data0);
        }

        /// <summary>
        /// Objects that are not exceptions are never equal; other exceptions go through the payload
        /// check and fail its type test.
        /// </summary>
        public override bool Equals (object obj)
        {
            Exception e = obj as Exception;
            return e != null && Equals (e);
        }
    }

    /// <summary>
    /// Payload-free signal thrown by SearchLoop when no compatible choice set is left; toploop
    /// catches it and answers No. Every instance equals every other and hashes to 0.
    /// </summary>
    [Serializable]
    public class ExpansionExc : Exception, IStructuralEquatable
    {
        public ExpansionExc ()
        {
        }

        protected ExpansionExc (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }

        public virtual int GetHashCode (IEqualityComparer comp)
        {
            return 0;
        }

        public override int GetHashCode ()
        {
            return 0;
        }

        public virtual bool Equals (object obj, IEqualityComparer comp)
        {
            return obj is ExpansionExc;
        }

        public bool Equals (Exception obj)
        {
            return obj is ExpansionExc;
        }

        public override bool Equals (object obj)
        {
            Exception e = obj as Exception;
            return e != null && Equals (e);
        }
    }

    /// <summary>
    /// For each introduction that TvMap.findIntro reports for tv under ct, the introducing
    /// judgement must be an application. Its argument is judged at a type built from theta and
    /// attached as a child of that judgement, then expanded through expander with the same badness.
    /// The clash lists of all introductions are concatenated.
    /// </summary>
    internal static FSharpList<ChoiceTree>
    ExpandChoices (Expander expander, JudgementTvMap tvMap, ChoiceTreeStore choiceStore,
                   JudgementNode parentJudgement, TvType.TyVar tv, ChoiceTree ct, int badness,
                   TvType.TvTypeExpr theta)
    {
        return ListModule.Collect (
            FSharpFunc<Tuple<TvType.TyVar, JudgementNode, ChoiceTree>, FSharpList<ChoiceTree>>.FromConverter (
                intro => {
                    TvType.TyVar b = intro.Item1;
                    JudgementNode j = intro.Item2;
                    ChoiceTree choice = intro.Item3;
                    TermCase sn = j.Value.termCase;
                    if (sn is TermCase.App) {
                        TermCase termCase = ((TermCase.App)sn).item2;
                        // The argument keeps theta's stem and state but takes the larger of the
                        // two priorities, e.g. theta at priority 2 and the introducing judgement
                        // at 3 give priority 3.
                        TvType.TvTypeExpr newtheta = new TvType.TvTypeExpr (
                            theta.StemList, theta.StateValue,
                            Math.Max (theta.PriorityValue, j.Value.inferredType.PriorityValue));
                        // Records in the map, before the argument is expanded, that b is used at
                        // theta under this choice.
                        TvMap.@add (tvMap, b, choice, theta);
                        JudgementNode j1 = Derivation.Create (termCase,
                                                              newtheta,
                                                              choice,
                                                              FSharpOption<JudgementNode>.Some (parentJudgement),
                                                              j.Value.rootValue);
                        RoseTree.@add (j, j1);
                        return FSharpFunc<int, JudgementNode>.InvokeFast (expander, badness, j1);
                    }
                    // Any non-application entry from findIntro ends here; check reports it as an
                    // unknown error.
                    throw new Exception ("findIntro returned a non `App'");
                }),
            TvMap.findIntro (tvMap, choiceStore, tv, ct));
    }

    /// <summary>
    /// Expands one judgement j of the derivation by the shape of its term and returns the choice
    /// tree nodes found to clash. An application gets a fresh type variable for its argument,
    /// introduced by j, and its function part is judged with that variable in front of the stem.
    /// A non-terminal head becomes a new open node of the calD tree, expanded in a later round. A
    /// variable head records the type it is used at for the variable's argument and judges that
    /// argument where it was introduced (ExpandChoices). A terminal head at state q asks, for each
    /// disjunct of the transition of (q, a), the argument in each direction i for the successor
    /// state; with several disjuncts each gets its own child of a new Or node of the choice tree.
    /// No transition at all makes the judgement's choice path clash; it is flagged and returned for
    /// propagateClashes.
    /// </summary>
    public static FSharpList<ChoiceTree>
    expand (HORSC r, Automaton calA, FSharpMap<Terminal, State> b0, FSharpMap<State, Terminal> b1,
            JudgementTvMap m, ChoiceTreeStore cts, int badness, JudgementNode j)
    {
        // Closes over the same scheme, automaton, map and store, so ExpandChoices can call back
        // into expand at any badness.
        Expander expander = Expander.FromConverter (
            bad => FSharpFunc<JudgementNode, FSharpList<ChoiceTree>>.FromConverter (
                j2 => expand (r, calA, b0, b1, m, cts, bad, j2)));
        TermCase term = j.Value.termCase;
        TvType.TvTypeExpr theta = j.Value.inferredType;
        ChoiceTree ct = j.Value.choicePath;
        if (term is TermCase.App) {
            TermCase.App app = (TermCase.App)term;
            // Fresh variable taken from the map's counter, which is then advanced so no two
            // applications share an index; an empty right-hand-side entry for j is appended with
            // it.
            TvType.TyVar a = new TvType.TyVar (m.maxIndex);
            m.maxIndex = m.maxIndex + 1;
            m.rhsList.Add (new RightHandSide<JudgementNode, CalNode> (
                FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>>.Empty, j, FSharpList<TvType.TyVar>.Empty));
            // The function part keeps the state, priority and choice path and gets the new
            // variable in front of its stem, e.g. stem [b] at q becomes [a; b] at q.
            JudgementNode j1 = Derivation.Create (app.item1,
                new TvType.TvTypeExpr (FSharpList<TvType.TyVar>.Cons (a, theta.StemList), theta.StateValue, theta.PriorityValue),
                ct, FSharpOption<JudgementNode>.Some (j), j.Value.rootValue);
            RoseTree.@add (j, j1);
            // Walks down the application spine until the head is a symbol.
            return expand (r, calA, b0, b1, m, cts, badness, j1);
        }
        // Every term that is not an application is taken to be a symbol.
        Symbol sym = ((TermCase.Sym)term).item;
        if (sym is Symbol.NonTerminalSymbol) {
            NonTerminal nt = ((Symbol.NonTerminalSymbol)sym).Item;
            // Only the first rule listed for the non-terminal is used.
            RewriteRuleCase rule = r.ruleMap[nt].Head;
            // The new calD node is linked under j with the current badness and is expanded in a
            // later round, so no clashes come from it now.
            ChoiceCompatibility.mk<int> (calA, FSharpOption<JudgementNode>.Some (j), nt, rule.ruleVariables,
                                         rule.ruleRightHandSide, ct, badness, theta, 0);
            return FSharpList<ChoiceTree>.Empty;
        }
        if (sym is Symbol.VariableSymbol) {
            // The variable's type variable is looked up in the map of the root node of j's
            // derivation.
            TvType.TyVar b = j.Value.rootValue.Value.TypeVariables[((Symbol.VariableSymbol)sym).Item];
            return ExpandChoices (expander, m, cts, j, b, ct, badness, theta);
        }
        Terminal t = ((Symbol.TerminalSymbol)sym).Item;
        // The transition map is keyed by (state, terminal); each value is a list of disjuncts,
        // each a list of (direction, successor state) pairs.
        FSharpOption<FSharpList<FSharpList<Tuple<int, State>>>> tr =
            MapModule.TryFind (new Tuple<State, Terminal> (theta.StateValue, t), calA.transitionMap);
        // A missing key gives a null option; it and an empty disjunct list are both treated as no
        // transition.
        if (tr == null || tr.Value.IsEmpty) {
            ct.Clash = true;
            ChoiceTreeModule.markBadTransition (cts, ct);
            return FSharpList<ChoiceTree>.Cons (ct, FSharpList<ChoiceTree>.Empty);
        }
        FSharpList<FSharpList<Tuple<int, State>>> disjuncts = tr.Value;
        FSharpList<ChoiceTree> clashes = FSharpList<ChoiceTree>.Empty;
        ChoiceTree or = null;
        // With one disjunct the current choice node ct is used directly; only several disjuncts
        // create an Or node, prepended to ct's children.
        if (disjuncts.Length > 1) {
            or = new ChoiceTree (ct, false, FSharpList<ChoiceTree>.Empty, false, null, NextChoiceId ());
            ct.Children = FSharpList<ChoiceTree>.Cons (or, ct.Children);
        }
        int k = 0;
        // Clash lists from all disjuncts and all their directions are appended in order into one
        // list.
        foreach (FSharpList<Tuple<int, State>> disjunct in disjuncts) {
            ChoiceTree choice = ct;
            if (or != null) {
                // Each alternative records (state, terminal, k) with k counting disjuncts from 0,
                // e.g. two disjuncts give k = 0 and k = 1; new children are prepended, so they sit
                // in reverse order.
                choice = new ChoiceTree (or, true, FSharpList<ChoiceTree>.Empty, false,
                    FSharpOption<Tuple<State, Terminal, int>>.Some (new Tuple<State, Terminal, int> (theta.StateValue, t, k)),
                    NextChoiceId ());
                or.Children = FSharpList<ChoiceTree>.Cons (choice, or.Children);
            }
            k = k + 1;
            // Directions count from 1; the successor is asked for its state at that state's
            // own priority.
            foreach (Tuple<int, State> succ in disjunct)
                clashes = Operators.op_Append (clashes,
                    ExpandChoices (expander, m, cts, j, GetNthTyVar (theta, succ.Item1 - 1), choice, badness,
                        new TvType.TvTypeExpr (FSharpList<TvType.TyVar>.Empty, succ.Item2, calA.stateIndices[succ.Item2])));
        }
        // An empty list means this expansion met no missing transition.
        return clashes;
    }

    /// <summary>
    /// A fresh choice tree id. The counter is shared by the checks that run at once, so it is
    /// advanced under a lock.
    /// </summary>
    internal static int
    NextChoiceId ()
    {
        // The lock is taken on the shared ref cell itself; the counter is raised before being
        // read, so from 0 the first id is 1.
        lock (ChoiceTreeModule.nextId) {
            ChoiceTreeModule.nextId.contents = ChoiceTreeModule.nextId.contents + 1;
            return ChoiceTreeModule.nextId.contents;
        }
    }

    internal static TvType.TyVar
    GetNthTyVar (TvType.TvTypeExpr theta, int n)
    {
        // Index n counts from 0, so a stem of length 2 accepts 0 and 1 and rejects 2 with "getNth
        // failed, 2 >= 2".
        if (n >= theta.StemList.Length)
            throw new Exception (string.Format ("getNth failed, {0} >= {1}", n, theta.StemList.Length));
        return ListModule.Get (theta.StemList, n);
    }

    public static Stopwatch totalTimer
    {
        get
        {
            // check restarts this clock and SearchLoop stops it when answering Yes.
            return App.ModelChecking.AlgorithmState.Clock;
        }
    }

    internal static bool
    AnyNodesOpen (FSharpList<CalNode> nodes)
    {
        // With badnessopt the loop below keeps going while no node is Closed; otherwise while any
        // node is not Closed.
        if (Cfg.badnessopt.contents)
            return !nodes.Any (d => d.Value.Status.Equals (ChoiceCompatibility.NodeStatus.Closed));
        return nodes.Any (d => !d.Value.Status.Equals (ChoiceCompatibility.NodeStatus.Closed));
    }

    /// <summary>
    /// Runs rounds until an answer is known; round is a shared counter starting from the caller's
    /// value. Round limit is tested after each round's work, and since round is 1 or more by then,
    /// a limit of 0 or less never stops the loop.
    /// </summary>
    internal static BasicTypes.Result
    SearchLoop (Automaton calA, CalNode d, JudgementTvMap m, ChoiceTreeStore cts,
                Expander expander, FSharpRef<int> round)
    {
        while (true) {
            round.contents = round.contents + 1;
            if (Cfg.verbose.contents)
                PrintfModule.PrintFormatLineToTextWriter (Console.Out,
                    new PrintfFormat<FSharpFunc<int, Unit>, TextWriter, Unit, Unit, int> ("Round: %d")).Invoke (round.contents);
            // Cache in the map is cleared every round before the open nodes are computed.
            TvMap.clearCache (m);
            // Weak variant is chosen only when the option is set and the automaton is weak.
            bool weak = Cfg.weakopt.contents && calA.isWeak;
            ChoiceCompatibility.OpenNodes b = weak
                ? ChoiceCompatibility.nonDormantNodesWeak (m, d, cts.MaxCompatSets.contents)
                : ChoiceCompatibility.nonDormantNodes (m, d, cts.MaxCompatSets.contents);
            // Any outcome other than NowCheck is read as Complete, whose per-non-terminal type
            // sets become the Yes result.
            if (!(b is ChoiceCompatibility.OpenNodes.NowCheck)) {
                FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> result = ((ChoiceCompatibility.OpenNodes.Complete)b).item;
                totalTimer.Stop ();
                return BasicTypes.Result.NewYes (result);
            }
            FSharpList<CalNode> nodes = ((ChoiceCompatibility.OpenNodes.NowCheck)b).item;
            if (Cfg.verbose.contents) {
                PrintfModule.PrintFormatLineToTextWriter (Console.Out,
                    new PrintfFormat<FSharpFunc<int, Unit>, TextWriter, Unit, Unit, int> ("Found open nodes: %d")).Invoke (nodes.Length);
                PrintfModule.PrintFormatLineToTextWriter (Console.Out,
                    new PrintfFormat<FSharpFunc<FSharpList<int>, Unit>, TextWriter, Unit, Unit, FSharpList<int>> ("  %A")).Invoke (
                        ListModule.Map (FSharpFunc<CalNode, int>.FromConverter (x => x.Value.Id), nodes));
            }
            // setClosed is applied to every open node, repeated until the test above turns false.
            while (AnyNodesOpen (nodes)) {
                foreach (CalNode n in nodes)
                    ChoiceCompatibility.setClosed (n);
            }
            // All judgements of the open nodes are expanded at badness 0, and their clashing
            // choice nodes are gathered into one list.
            FSharpList<JudgementNode> derivGoals =
                ListModule.Map (FSharpFunc<CalNode, JudgementNode>.FromConverter (x => x.Value.Judgement), nodes);
            FSharpList<ChoiceTree> clauses =
                ListModule.Collect (expander.Invoke (0), derivGoals);
            ChoiceTreeModule.propagateClashes (clauses);
            // The checks that run at once write under the same names: one file at a time.
            if (Cfg.printGraph.contents)
                lock (Cfg.printGraph)
                    File.WriteAllText (string.Format ("choice-{0}.gv", round.contents),
                                       ChoiceTreeModule.toDot (cts.RootTree));
            // For a trivial automaton with trivialopt the single set is the clash-free part of the
            // choice tree; otherwise the maximal compatible sets are recomputed.
            cts.MaxCompatSets.contents = Cfg.trivialopt.contents && AutomatonModule.isTrivial (calA)
                ? SetModule.Singleton (ChoiceTreeModule.withoutClashes (cts.RootTree))
                : ChoiceTreeModule.maxCompats (cts);
            // All over an empty family is true, so having no sets at all also ends in No.
            if (cts.MaxCompatSets.contents.All (set => set.IsEmpty))
                throw new ExpansionExc ();
            if (round.contents == Cfg.maxrounds.contents)
                return BasicTypes.Result.NewError ("Reached maximum rounds");
        }
    }

    /// <summary>
    /// Wraps SearchLoop, mapping ExpansionExc to No. The finally block writes the calD tree
    /// (through RoseTree.prefix with 10), the choice tree, a TeX form and the map to fixed file
    /// names whether the loop returned or threw.
    /// </summary>
    public static BasicTypes.Result
    toploop (HORSC r, Automaton calA, FSharpMap<Terminal, State> btype_0,
                                      FSharpMap<State, Terminal> btype_1,
                                      CalNode d, JudgementTvMap m,
                                      ChoiceTreeStore cts)
    {
        Expander expander = Expander.FromConverter (
            badness => FSharpFunc<JudgementNode, FSharpList<ChoiceTree>>.FromConverter (
                j => expand (r, calA, btype_0, btype_1, m, cts, badness, j)));
        // Starts at 0, so the first round is numbered 1.
        FSharpRef<int> round = new FSharpRef<int> (0);
        try {
            try {
                return SearchLoop (calA, d, m, cts, expander, round);
            } catch (ExpansionExc) {
                return BasicTypes.Result.No;
            }
        } finally {
            if (Cfg.printGraph.contents) lock (Cfg.printGraph) {
                File.WriteAllText ("cald.gv", ChoiceCompatibility.toDot (RoseTree.prefix (10, d), m));
                File.WriteAllText ("choice.gv", ChoiceTreeModule.toDot (cts.RootTree));
                File.WriteAllText ("cald.tex", ChoiceCompatibility.ToTex (d));
                File.WriteAllText ("TvMap.txt", Ubiquitous.toString (m));
            }
        }
    }

    public static BasicTypes.Result
    check (HORSC g, FSharpMap<Terminal, State> b_0,
                    FSharpMap<State, Terminal> b_1, Automaton calA)
    {
        try {
            // Initial judgement type: empty stem, the initial state and that state's priority.
            TvType.TvTypeExpr b = new TvType.TvTypeExpr (FSharpList<TvType.TyVar>.Empty, calA.initialState, calA.stateIndices[calA.initialState]);
            ChoiceTreeStore c = ChoiceTreeModule.emptyStore ();
            // Root calD node: no parent judgement, the start symbol with no variables, the
            // right-hand side of its first rule, the root choice and badness 0.
            CalNode d =
                ChoiceCompatibility.mk<int> (calA, FSharpOption<JudgementNode>.None,
                    g.startSymbol, FSharpList<Variable>.Empty, MapModule.Find<NonTerminal, FSharpList<RewriteRuleCase>> (g.startSymbol, g.ruleMap).Head.ruleRightHandSide,
                    c.RootTree, 0, b, 0);
            // Seeds the search with one compatible set holding only the root judgement's choice
            // path.
            c.MaxCompatSets.contents =
            SetModule.Singleton<FSharpSet<ChoiceTree>> (
                SetModule.Singleton<ChoiceTree> (d.Value.Judgement.Value.choicePath));
            totalTimer.Restart ();
            // Fresh map: right-hand-side list with room for 1024 entries, a cache keyed by
            // reference identity of choice sets rather than their contents, and variable counter
            // 0.
            return toploop (g, calA, b_0, b_1, d,
                            new JudgementTvMap (
                                new List<RightHandSide<JudgementNode, CalNode>> (1024),
                                new Dictionary<FSharpSet<ChoiceTree>, Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>> (
                                    HashIdentity.Reference<FSharpSet<ChoiceTree>> ()), 0), c);
        } catch (ErrorExc error0) {
            // Error payloads pass through unchanged; any other exception becomes an Error with its
            // message and stack trace.
            return BasicTypes.Result.NewError (error0.Data0);
        } catch (Exception e) {
            return BasicTypes.Result.NewError (
                string.Format ("Unknown error: {0}\n{1}", e.Message, e.StackTrace));
        }
    }
}
