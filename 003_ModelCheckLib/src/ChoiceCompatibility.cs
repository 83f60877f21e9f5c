/*
 * Builds and inspects the nodes of a derivation tree whose NodeT records bind a nonterminal to a
 * type and carry an Open(k) or Closed status. mk creates each node with an id from the shared
 * counter and links it under its parent's derivation, and setClosed steps a node's status toward
 * Closed. nonDormantNodes and nonDormantNodesWeak walk the tree once per maximal compatible set of
 * choice paths and hand the open nodes they find to Verdict. Verdict either gathers a type
 * environment through CollectWitness or returns the open nodes to check. The remaining functions
 * render a tree as dot graph text, with or without types reified under a set pi.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using static BasicTypes;
using ModelCheckLib;


[CompilationMapping(SourceConstructFlags.Module)]
public static partial class ChoiceCompatibility {
  /// <summary>
  /// Reads through to the shared node-id counter. mk locks on this ref and increments it before
  /// reading, so the first id handed out is the counter's starting value plus one.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<int> NextId {
    get {
      return App.ModelChecking.SharedCounters.NodeIdCounter;
    }
  }

  /// <summary>
  /// Folds the whole tree rooted at d into one int with NodeCountFolder.
  /// </summary>
  public static int Size(RoseTree.TreeNode<NodeT> d) {
    return RoseTree.FoldTree<NodeT, int>(new NodeCountFolder(), d);
  }

  /// <summary>
  /// Reads through to the shared hit counter; misses below does the same for the miss counter.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Value)]
  public static FSharpRef<int> Hits {
    get {
      return App.ModelChecking.SharedCounters.HitCounter;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  public static FSharpRef<int> misses {
    get {
      return App.ModelChecking.SharedCounters.MissCounter;
    }
  }

  /// <summary>
  /// Moves a node's status one step toward Closed by swapping in a new NodeT with every other field
  /// copied. Open(2) becomes Open(1), then Open(0), then Closed, and Closed stays Closed. Because
  /// NodeT compares by reference, the node's Value is a different object after each call.
  /// </summary>
  public static void setClosed(RoseTree.TreeNode<NodeT> n) {
    var _n = n.Value;
    NodeStatus ns = _n.Status;
    if (ns is NodeStatus.ClosedCase) {
      n.Value = new NodeT(_n.Assignment, _n.Reifications, _n.Judgement, _n.TypeVariables, NodeStatus.Closed, _n.MakesDormant, _n.Id);
      return;
    }
    // The cast assumes that the only status other than Closed is Open.
    var k = (NodeStatus.Open)ns;
    switch (k.Item) {
    // Open(0) has no steps left, so the node closes.
    case 0: {
        n.Value = new NodeT(_n.Assignment, _n.Reifications, _n.Judgement, _n.TypeVariables, NodeStatus.Closed, _n.MakesDormant, _n.Id);
        return;
      }
    default: {
        var _k = k.Item;
        n.Value = new NodeT(_n.Assignment, _n.Reifications, _n.Judgement, _n.TypeVariables, NodeStatus.NewOpen(_k - 1), _n.MakesDormant, _n.Id);
        return;
      }
    }
  }

  /// <summary>
  /// Finds the frontier below calD. An open calD is returned alone, even when it is in ns. A closed
  /// node already in ns yields nothing, which stops the descent there. Otherwise the lists that
  /// ChildListFunc(ns) gives for each child are concatenated in child order.
  /// </summary>
  internal static FSharpList<RoseTree.TreeNode<NodeT>> NextNodes(FSharpList<RoseTree.TreeNode<NodeT>> ns, RoseTree.TreeNode<NodeT> calD) {
    FSharpFunc<RoseTree.TreeNode<NodeT>, FSharpList<RoseTree.TreeNode<NodeT>>> nextOfChild = new ChildListFunc(ns);
    if (calD.Value.Status is NodeStatus.Open) {
      return FSharpList<RoseTree.TreeNode<NodeT>>.Cons(calD, FSharpList<RoseTree.TreeNode<NodeT>>.Empty);
    }
    if (List.contains(calD, ns)) {
      return FSharpList<RoseTree.TreeNode<NodeT>>.Empty;
    }
    return ListModule.Collect(nextOfChild, calD.ChildNodes);
  }

  /// <summary>
  /// Emits the dot lines for calD and, through OutputRenderer, for the nodes below it. calD's node
  /// line comes first, then one edge line per child in child order, then the lines rendered for the
  /// children taken in reverse order.
  /// </summary>
  internal static FSharpList<string> NodeLabels(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> m, FSharpSet<ChoiceTree> pi, RoseTree.TreeNode<NodeT> calD) {
    FSharpFunc<RoseTree.TreeNode<NodeT>, FSharpList<string>> render = new OutputRenderer(m, pi);
    // The binding shows the nonterminal with its type reified under pi, a pair of IntType and int
    // printed with %A.
    FSharpFunc<NonTerminal, FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>> bindingFormat =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<NonTerminal, FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>>>(
        new PrintfFormat<FSharpFunc<NonTerminal, FSharpFunc<Tuple<IntTypeADT.IntType, int>, string>>, Unit, string, string, Tuple<NonTerminal, Tuple<IntTypeADT.IntType, int>>>("%A: %A"));
    string binding = FSharpFunc<NonTerminal, Tuple<IntTypeADT.IntType, int>>.InvokeFast<string>(
      new CurriedStringFactory(bindingFormat),
      calD.Value.Assignment.termValue,
      TvMap.reify(m, calD.Value.Assignment.tyValue, pi));
    // Orange marks a node whose choice path is outside pi, whatever its status. Among nodes inside
    // pi, black means closed and red means open.
    string color = (!SetModule.Contains(calD.Value.Judgement.Value.choicePath, pi)
       ? "orange"
       : ((calD.Value.Status is NodeStatus.ClosedCase) ? "black"
          : "red"));
    FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> f =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>(
        new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>, Unit, string, string, Tuple<int, int, string, string, string>>("\"%A\" [label=\"(D%d, %s)\" color=\"%s\" contents=\"%s\"];"));
    // Id is passed twice: once as the dot node name and once as the D number in the label.
    // Nodes that share an Id become one dot node.
    string node = FSharpFunc<int, int>.InvokeFast<string, string, string, string>(
      new IntStringCurryThree(f),
      calD.Value.Id,
      calD.Value.Id,
      binding,
      color,
      PrintfModule.PrintFormatToStringThen<FSharpFunc<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, string>>(
        new PrintfFormat<FSharpFunc<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, string>, Unit, string, string, RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>>("%A"))
      .Invoke(calD.Value.Judgement)
      .Replace("\n", "\\n"));

    // edgeFormat is curried. Applying calD's Id fixes the edge source, so edgeFrom still takes one
    // int, the edge's target.
    FSharpFunc<int, FSharpFunc<int, string>> edgeFormat =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, string>>>(
        new PrintfFormat<FSharpFunc<int, FSharpFunc<int, string>>, Unit, string, string, Tuple<int, int>>("\"%A\" -> \"%A\";"));
    FSharpFunc<int, string> edgeFrom = edgeFormat.Invoke(calD.Value.Id);
    // pp_child and TreeLabelFunc adapt edgeFrom to tree nodes so it can be mapped over
    // calD.ChildNodes, giving one edge line per child.
    FSharpFunc<NodeT, string> pp_child = new NodeLabelFunc(new IntToStringWrapper(edgeFrom));
    FSharpList<string> edges = ListModule.Map<RoseTree.TreeNode<NodeT>, string>(new TreeLabelFunc(pp_child), calD.ChildNodes);
    // Reversing before collecting puts the last child's lines first in the output, while the edge
    // lines above keep the original child order.
    return Operators.op_Append(
      FSharpList<string>.Cons(node, edges),
      ListModule.Collect(render, ListModule.Reverse(calD.ChildNodes)));
  }

  /// <summary>
  /// Wraps the lines of NodeLabels in a digraph with fixed page and font settings. The first line
  /// follows the graph attribute list directly, and the rest are joined by newlines.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  public static string toDotReify(RoseTree.TreeNode<NodeT> calD, TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> m, FSharpSet<ChoiceTree> pi) {
    FSharpFunc<string, string> graph =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("digraph {\ngraph [page=\"8.5,11\", aspect=1, fontname=\"Helvetica\", fontsize=\"8\", height=\"1.0\", width=\"1.0\", fixedsize=true]%s\n}\n"));
    FSharpList<string> labels = NodeLabels(m, pi, calD);
    return graph.Invoke(string.Join("\n", SeqModule.ToArray<string>(labels)));
  }

  /// <summary>
  /// Gathers the reified types of nodes whose choice path is in pi into witness, breadth first from
  /// the nodes in ns, as a set of IntTypes per nonterminal. A node outside pi is skipped along with
  /// its subtree. A node's children are queued unless its binding has an even priority and is
  /// already in bindings.
  /// </summary>
  internal static FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> CollectWitness(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> m, FSharpSet<ChoiceTree> pi,
                                                                                     HashSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> bindings, FSharpList<RoseTree.TreeNode<NodeT>> ns,
                                                                                     FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> witness) {
    for (;;) {
      // An empty F# list has a null tail, so this is the empty-list test that ends the walk and
      // returns the accumulated witness.
      if (ns.TailOrNull == null) {
        return witness;
      }
      var src = ns.HeadOrDefault;
      var tl = ns.TailOrNull;

      FSharpOption<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> tryReify_opt = tryReify(m, src, pi);
      if (tryReify_opt != null) {
        var binding = tryReify_opt.Value;
        // Open nodes inside pi are only logged here; they still add to witness just like closed
        // ones.
        if (src.Value.Status is NodeStatus.Open) {
          bool verbose;
          // Logging is on when verbose is set and either no category filter exists or the filter
          // names Cert.
          if (Debug.verbose.contents) {
            FSharpOption<FSharpSet<string>> categories = Debug.categories.contents;
            verbose = (categories == null) || SetModule.Contains("Cert", categories.Value);
          }
          else {
            verbose = false;
          }
          FSharpFunc<int, Unit> print;
          if (verbose) {
            PrintfModule.PrintFormatToTextWriter<FSharpFunc<string, Unit>>(System.Console.Out,
              new PrintfFormat<FSharpFunc<string, Unit>, TextWriter, Unit, Unit, string>("[%s] "))
            .Invoke("Cert");
            print = PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<int, Unit>>(System.Console.Out,
              new PrintfFormat<FSharpFunc<int, Unit>, TextWriter, Unit, Unit, int>("open node: %d"));
          }
          else {
            print = Debug.Format<FSharpFunc<int, Unit>>.Instance;
          }
          print.Invoke(src.Value.Id);
        }
        // The reified IntType is added to the nonterminal's set, with a singleton of that IntType
        // passed as the default value.
        FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> _witness =
          Map.updateOrDefault(binding.termValue, new IntTypeSetInserter(binding.tyValue.Item1), SetModule.Singleton(binding.tyValue.Item1), witness);
        // Because of short-circuiting, Add runs only for even priorities, so odd bindings never
        // enter the set. For example, (N, (t, 2)) met twice queues its children the first time and
        // stops the second, while (N, (t, 3)) queues them every time. Witness gains the type in
        // both branches.
        if ((binding.tyValue.Item2 % 2) == 0 && !bindings.Add(binding)) {
          witness = _witness;
          ns = tl;
          continue;
        }
        else {
          witness = _witness;
          // Children go to the back of the queue, so nodes are visited level by level.
          ns = Operators.op_Append(tl, src.ChildNodes);
          continue;
        }
      }
      else {
        // A node whose choice path is outside pi adds nothing to witness, and its children are
        // never queued.
        ns = tl;
        continue;
      }
    }
  }

  /// <summary>
  /// Folds the whole tree into one string with DerivationNodeFormatter.
  /// </summary>
  public static string ToTex(RoseTree.TreeNode<NodeT> calD) {
    return RoseTree.FoldTree<NodeT, string>(new DerivationNodeFormatter(), calD);
  }

  /// <summary>
  /// Produces the same dot lines as NodeLabels but without reification. The binding prints the raw
  /// TvTypeExpr, no node is orange, and children are rendered by TreeToLatexRows.
  /// </summary>
  internal static FSharpList<string> TexNodeLabels(RoseTree.TreeNode<NodeT> calD) {
    FSharpFunc<RoseTree.TreeNode<NodeT>, FSharpList<string>> chs_tex = new TreeToLatexRows();
    FSharpFunc<NonTerminal, FSharpFunc<TvType.TvTypeExpr, string>> bindingFormat =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<NonTerminal, FSharpFunc<TvType.TvTypeExpr, string>>>(
        new PrintfFormat<FSharpFunc<NonTerminal, FSharpFunc<TvType.TvTypeExpr, string>>, Unit, string, string, Tuple<NonTerminal, TvType.TvTypeExpr>>("%A: %A"));
    string s = FSharpFunc<NonTerminal, TvType.TvTypeExpr>.InvokeFast<string>(
      new NonTerminalTypeClosure(bindingFormat),
      calD.Value.Assignment.termValue,
      calD.Value.Assignment.tyValue);
    string color = (calD.Value.Status is NodeStatus.ClosedCase) ? "black" : "red";
    FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> f =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>(
        new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>, Unit, string, string, Tuple<int, int, string, string, string>>("\"%A\" [label=\"(D%d, %s)\" color=\"%s\" contents=\"%s\"];"));
    string curr_tex = FSharpFunc<int, int>.InvokeFast<string, string, string, string>(
      new DoubleIndexedClosure(f),
      calD.Value.Id,
      calD.Value.Id,
      s,
      color,
      PrintfModule.PrintFormatToStringThen<FSharpFunc<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, string>>(
        new PrintfFormat<FSharpFunc<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, string>, Unit, string, string, RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>>("%A"))
      .Invoke(calD.Value.Judgement)
      .Replace("\n", "\\n"));

    FSharpFunc<int, FSharpFunc<int, string>> edgeFormat =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, string>>>(
        new PrintfFormat<FSharpFunc<int, FSharpFunc<int, string>>, Unit, string, string, Tuple<int, int>>("\"%A\" -> \"%A\";"));
    FSharpFunc<int, string> edgeFrom = edgeFormat.Invoke(calD.Value.Id);
    FSharpFunc<NodeT, string> pp_child = new NodeIndexLabeler(new IntStringClosure(edgeFrom));
    FSharpList<string> edges = ListModule.Map<RoseTree.TreeNode<NodeT>, string>(new TreeNodeLabeler(pp_child), calD.ChildNodes);
    return Operators.op_Append(
      FSharpList<string>.Cons(curr_tex, edges),
      ListModule.Collect(chs_tex, ListModule.Reverse(calD.ChildNodes)));
  }

  /// <summary>
  /// Wraps the lines of TexNodeLabels in a bare digraph with no graph attributes.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 1, 1 })]
  public static string toDot(RoseTree.TreeNode<NodeT> calD, TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> _arg1) {
    FSharpFunc<string, string> graph =
      PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("digraph {\n%s\n}\n"));
    FSharpList<string> labels = TexNodeLabels(calD);
    return graph.Invoke(string.Join("\n", SeqModule.ToArray<string>(labels)));
  }

  /// <summary>
  /// Makes an open node binding nt to theta, with its variables bound to theta's stem, and the
  /// judgement for the right-hand side at theta's state and that state's own priority as the root
  /// of its derivation. A node made from a judgement of a parent derivation becomes a child of that
  /// derivation's node.
  /// </summary>
  public static RoseTree.TreeNode<NodeT> mk<T>(Automaton calA, FSharpOption<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>> parent, NonTerminal nt,
                                               FSharpList<Variable> vars, TermCase rhs, ChoiceTree ct, int badness, TvType.TvTypeExpr theta, T _arg) {
    // Pairs each variable with the matching entry of theta's stem; List.fold2 throws when vars and
    // the stem differ in length.
    FSharpMap<Variable, TvType.TyVar> env =
      ListModule.Fold2(new VariableBindingAdder(), MapModule.Empty<Variable, TvType.TyVar>(), vars, theta.StemList);
    int id;
    // The counter is shared by the checks that run at once.
    lock (NextId) {
      NextId.contents = NextId.contents + 1;
      // Reading inside the lock makes id the value this call wrote, so two concurrent calls of mk
      // never get the same id.
      id = NextId.contents;
    }
    // The node starts with no reifications, no judgement yet, status Open(badness) and an empty
    // MakesDormant list.
    var node = new RoseTree.TreeNode<NodeT>(
      new NodeT(new Binding<NonTerminal, TvType.TvTypeExpr>(nt, theta), null, null, env, NodeStatus.NewOpen(badness),
                FSharpList<RoseTree.TreeNode<NodeT>>.Empty, id),
      FSharpList<RoseTree.TreeNode<NodeT>>.Empty, null);
    // The judgement is set after the node exists because Derivation.Create receives the node
    // itself. Its type has an empty stem and takes the priority that calA.stateIndices gives
    // theta's state.
    node.Value.Judgement = Derivation.Create(rhs,
      new TvType.TvTypeExpr(FSharpList<TvType.TyVar>.Empty, theta.StateValue, calA.stateIndices[theta.StateValue]),
      ct, parent, node);
    if (parent != null) {
      RoseTree.add(parent.Value.Value.rootValue, node);
    }
    return node;
  }

  /// <summary>
  /// The node's binding with its type reified under pi, or None when the node's choice path is
  /// not in pi.
  /// </summary>
  public static FSharpOption<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> tryReify<A, B>(TvMap<A, B> m, RoseTree.TreeNode<NodeT> calD, FSharpSet<ChoiceTree> pi) {
    // Membership is decided by the choice path of calD's judgement. The int of the reified pair is
    // the priority that CollectWitness tests for evenness.
    if (!SetModule.Contains(calD.Value.Judgement.Value.choicePath, pi)) {
      return null;
    }
    return FSharpOption<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>.Some(
      new Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>(calD.Value.Assignment.termValue, TvMap.reify(m, calD.Value.Assignment.tyValue, pi)));
  }

  /// <summary>
  /// Walks calD once for every maximal compatible set pi that holds the root's choice path. Under
  /// pi a node carries the bindings of its ancestors that may still close a cycle
  /// (BindingCombinations): a node whose even binding is among them is dormant and its subtree is
  /// not walked. The open nodes reached are collected per pi. A pi with no open node left gives a
  /// complete type environment; otherwise every open node found is to be checked now.
  /// </summary>
  public static OpenNodes nonDormantNodes(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> m, RoseTree.TreeNode<NodeT> calD, FSharpSet<FSharpSet<ChoiceTree>> maxCompats) {
    // extra holds one binding set per pi, created fresh on each call and passed to
    // BindingCombinations at every node.
    var extra = new Dictionary<FSharpSet<ChoiceTree>, HashSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>();
    // Only a pi that holds the root's choice path gets an entry in opens, so Verdict sees no other
    // pi.
    var opens = new Dictionary<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>>();
    foreach (FSharpSet<ChoiceTree> pi in maxCompats) {
      extra[pi] = new HashSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>();
      if (SetModule.Contains(calD.Value.Judgement.Value.choicePath, pi)) {
        opens[pi] = FSharpList<RoseTree.TreeNode<NodeT>>.Empty;
      }
    }
    // Each stack entry pairs a node with its map from pi to the bindings that node carries.
    var todo = new Stack<Tuple<RoseTree.TreeNode<NodeT>, FSharpMap<FSharpSet<ChoiceTree>, FSharpSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>>>();
    // The root starts with the map that MaxCompatPairs builds from maxCompats.
    todo.Push(Tuple.Create(calD, MapModule.OfSeq(new MaxCompatPairs(maxCompats, null, null, 0, null))));
    while (todo.Count > 0) {
      var item = todo.Pop();
      RoseTree.TreeNode<NodeT> n = item.Item1;
      // A pi missing from next is no longer followed below n. When next is empty, n's whole
      // subtree is skipped.
      FSharpMap<FSharpSet<ChoiceTree>, FSharpSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>> next =
        MapModule.OfSeq(new BindingCombinations(m, extra, n, item.Item2, default(KeyValuePair<FSharpSet<ChoiceTree>, FSharpSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>>),
                                                null, null, null, null, null, 0, false, null, null, null, 0, null));
      if (n.Value.Status is NodeStatus.Open) {
        foreach (var kv in next) {
          // Open nodes are recorded but not descended into. The lookup requires kv.Key to be a key
          // of opens, that is, a pi holding the root's choice path. Cons puts later finds first.
          opens[kv.Key] = FSharpList<RoseTree.TreeNode<NodeT>>.Cons(n, opens[kv.Key]);
        }
      }
      else if (!next.IsEmpty) {
        // Pushing onto a stack walks depth first, and children are popped in the reverse of the
        // order ChildBindingsSequence yields them.
        foreach (var child in new ChildBindingsSequence(n, next, null, null, 0, null)) {
          todo.Push(child);
        }
      }
    }
    return Verdict(m, calD, opens);
  }

  /// <summary>
  /// The same walk for a weak automaton, where a repeated even binding anywhere under pi closes a
  /// cycle: the even bindings met are kept in one set per pi (BindingCollector), not per path.
  /// </summary>
  public static OpenNodes nonDormantNodesWeak(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> m, RoseTree.TreeNode<NodeT> calD, FSharpSet<FSharpSet<ChoiceTree>> maxCompats) {
    // There is one binding set per pi for the whole walk, keyed without priority and handed to
    // BindingCollector at every node.
    var bindings = new Dictionary<FSharpSet<ChoiceTree>, HashSet<Binding<NonTerminal, IntTypeADT.IntType>>>();
    var opens = new Dictionary<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>>();
    foreach (FSharpSet<ChoiceTree> pi in maxCompats) {
      bindings[pi] = new HashSet<Binding<NonTerminal, IntTypeADT.IntType>>();
      if (SetModule.Contains(calD.Value.Judgement.Value.choicePath, pi)) {
        opens[pi] = FSharpList<RoseTree.TreeNode<NodeT>>.Empty;
      }
    }
    // Entries carry the set of pi still active along the path instead of a binding map.
    var todo = new Stack<Tuple<RoseTree.TreeNode<NodeT>, FSharpSet<FSharpSet<ChoiceTree>>>>();
    todo.Push(Tuple.Create(calD, maxCompats));
    while (todo.Count > 0) {
      var item = todo.Pop();
      RoseTree.TreeNode<NodeT> n = item.Item1;
      // Only the pi that the filter keeps are recorded for an open n or passed on to its children.
      FSharpSet<FSharpSet<ChoiceTree>> active = SetModule.Filter(new BindingCollector(m, bindings, n), item.Item2);
      if (n.Value.Status is NodeStatus.Open) {
        foreach (FSharpSet<ChoiceTree> pi in active) {
          opens[pi] = FSharpList<RoseTree.TreeNode<NodeT>>.Cons(n, opens[pi]);
        }
      }
      else if (!active.IsEmpty) {
        // Children inherit active, the pi that are still active at n.
        foreach (var child in new ChildStateSequence(n, active, null, null, 0, null)) {
          todo.Push(child);
        }
      }
    }
    return Verdict(m, calD, opens);
  }

  /// <summary>
  /// Complete with the type environment of the first pi left without open nodes, else NowCheck
  /// with the open nodes of every pi, each node once.
  /// </summary>
  internal static OpenNodes Verdict(TvMap<RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>>, RoseTree.TreeNode<NodeT>> m, RoseTree.TreeNode<NodeT> calD, Dictionary<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>> opens) {
    // When opens is empty, because no pi holds the root's choice path, nothing is picked and the
    // result is NowCheck with an empty list.
    FSharpOption<FSharpSet<ChoiceTree>> complete = SeqModule.TryPick(new SingleSetOption(), opens);
    if (complete != null) {
      // The witness is rebuilt from the root under the picked pi, starting from a fresh binding
      // set and an empty map.
      return OpenNodes.NewComplete(CollectWitness(m, complete.Value, new HashSet<Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>>(),
        FSharpList<RoseTree.TreeNode<NodeT>>.Cons(calD, FSharpList<RoseTree.TreeNode<NodeT>>.Empty), MapModule.Empty<NonTerminal, FSharpSet<IntTypeADT.IntType>>()));
    }
    // The open lists of all pi are concatenated and then deduplicated with DistinctById keyed by
    // TreeId.
    return OpenNodes.NewNowCheck(SeqModule.ToList(new DistinctById(new TreeId()).Invoke(
      ListModule.Concat(SeqModule.Map(new SecondOfPair(), opens)))));
  }

  [Serializable]
  [StructuredFormatDisplay("{show}")]
  [ReferenceEquality]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed partial class NodeT {
    /// <summary>
    /// The nonterminal and the type expression the node binds it to; TvMap.reify turns tyValue into
    /// an IntType and a priority.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Binding<NonTerminal, TvType.TvTypeExpr> Assignment;
    /// <summary>
    /// An optional list of triples, each holding a node, a binding and a list of bindings. mk
    /// starts it as None and setClosed copies it unchanged.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<NodeT>, Binding<NonTerminal, IntTypeADT.IntType>, FSharpList<Binding<NonTerminal, IntTypeADT.IntType>>>>> Reifications;
    /// <summary>
    /// Root of the node's derivation; its value carries the choice path tested against pi, and mk
    /// sets it right after building the node.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<NodeT>>> Judgement;
    /// <summary>
    /// The rule's variables bound to the type variables of theta's stem, built in mk.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpMap<Variable, TvType.TyVar> TypeVariables;
    /// <summary>
    /// Either Open(k) or Closed, where k + 1 is the number of setClosed calls still needed before
    /// the node closes.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal NodeStatus Status;
    /// <summary>
    /// Starts empty in mk and is copied unchanged by setClosed.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpList<RoseTree.TreeNode<NodeT>> MakesDormant;
    /// <summary>
    /// Drawn from NextId; dot output uses it as the node name, so nodes that share an Id collapse
    /// into one.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int Id;
  }
}
