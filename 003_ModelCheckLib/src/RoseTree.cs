/*
 * Implements a mutable rose tree whose nodes hold a value, an F# list of children and an optional
 * parent link, with operations over it: indented text and Graphviz DOT output, a bottom-up fold,
 * pre-order iteration, a depth measure, an all-nodes predicate, attaching and detaching children,
 * and depth-limited copying. add conses each new child onto the front of the list, so ChildNodes
 * holds the newest child first; FormatTree, FoldTree and IterateTree reverse it to work in
 * insertion order, while EdgeLines keeps list order. The nested closure classes are the F#
 * function objects handed to ListModule, and most just forward to a recursive static method for
 * one child. add, rm and prefix keep both sides of a parent link in step; the constructor and
 * property setters do not.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class RoseTree
{
  /// <summary>
  /// StructuredFormatDisplay makes F# %A printing of a node use show, and ReferenceEquality makes
  /// nodes equal only when they are the same object, so nodes with equal values stay distinct.
  /// </summary>
  [StructuredFormatDisplay("{show}")]
  [ReferenceEquality]
  [Serializable]
  public sealed class TreeNode<a> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public a Value;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpList<RoseTree.TreeNode<a>> ChildNodes;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpOption<RoseTree.TreeNode<a>> ParentNode;
    public a item {
      get {
        return Value;
      }
      set {
        Value = value;
      }
    }
    /// <summary>
    /// Replacing the list does not update the ParentNode links of the old or new children.
    /// </summary>
    public FSharpList<RoseTree.TreeNode<a>> children {
      get {
        return ChildNodes;
      }
      set {
        ChildNodes = value;
      }
    }
    public FSharpOption<RoseTree.TreeNode<a>> parent {
      get {
        return ParentNode;
      }
      set {
        ParentNode = value;
      }
    }
    /// <summary>
    /// Stores the links as given; the node is not inserted into parent's children, which only add
    /// does.
    /// </summary>
    public TreeNode(a item, FSharpList<RoseTree.TreeNode<a>> children, Microsoft.FSharp.Core.FSharpOption<RoseTree.TreeNode<a>> parent) {
      Value = item;
      ChildNodes= children;
      ParentNode = parent;
    }
    /// <summary>
    /// Text of the whole subtree with one value per line, each level indented one more space; see
    /// FormatTree.
    /// </summary>
    public string show
    {
      get { return RoseTree.FormatTree<a>("", this); }
    }
    public string toDot
    {
      get {
        // Wraps the subtree's edge lines in a digraph block. A lone node has no edges and gives an
        // empty body. Nodes are named by their %A text, so distinct nodes with equal text become
        // one DOT node.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("digraph {\n%s\n}\n")).Invoke(String.Join("\n", RoseTree.EdgeLines<a>(this)));
      }
    }
  }
  /// <summary>
  /// Builds "%s%A\n%s" from the indent, the value and the children's already indented text. For
  /// root 1 with children added 2 then 3, ChildNodes is [3;2], reversed to [2;3], giving "1\n 2\n
  /// 3\n".
  /// </summary>
  static internal string FormatTree<b>(string tab, RoseTree.TreeNode<b> t) {
    FSharpFunc<string, FSharpFunc<b, FSharpFunc<string, string>>> format = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<b, FSharpFunc<string, string>>>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, FSharpFunc<b, FSharpFunc<string, string>>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, b, string>>("%s%A\n%s"));
    // Each child is formatted with one more space of indent, in insertion order because of the
    // Reverse.
    FSharpList<string> lines = Microsoft.FSharp.Collections.ListModule.Map<RoseTree.TreeNode<b>, string>(new RoseTree.ShowTreeClosure<b>(new RoseTree.ShowTreeFunc()).Invoke(String.Concat(tab, " ")), Microsoft.FSharp.Collections.ListModule.Reverse<RoseTree.TreeNode<b>>(t.ChildNodes));
    // InvokeFast feeds the indent, value and children text through the curried wrapper chain.
    return FSharpFunc<string, b>.InvokeFast<string, string>(new RoseTree.FormatCurriedClosure<b>(format), tab, t.Value, String.Join("", Microsoft.FSharp.Collections.SeqModule.ToArray<string>(lines)));
  }
  /// <summary>
  /// Emits one quoted "parent -&gt; child" line per direct child in list order (newest first), then
  /// each child's subtree lines. For root 1 with children added 2 then 3, and 4 under 2, the result
  /// is 1-&gt;3, 1-&gt;2, 2-&gt;4.
  /// </summary>
  static internal FSharpList<string> EdgeLines<b>(RoseTree.TreeNode<b> t) {
    FSharpFunc<b, FSharpFunc<b, string>> format = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<b, FSharpFunc<b, string>>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<b, FSharpFunc<b, string>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<b, b>>("\"%A\" -> \"%A\";"));
    // Fixes the parent's value once, so each child only supplies its own.
    FSharpFunc<b, string> edgeFrom = format.Invoke(t.Value);
    return Microsoft.FSharp.Core.Operators.op_Append<string>(Microsoft.FSharp.Collections.ListModule.Map<b, string>(new RoseTree.LabelFormatClosure<b>(edgeFrom), Microsoft.FSharp.Collections.ListModule.Map<RoseTree.TreeNode<b>, b>(new RoseTree.ItemSelector<b>(), t.ChildNodes)), Microsoft.FSharp.Collections.ListModule.Collect<RoseTree.TreeNode<b>, string>(new RoseTree.EdgeLinesClosure<b>(new RoseTree.EdgeLinesFunc()), t.ChildNodes));
  }
  /// <summary>
  /// Folds every child first, then reverses the results so f receives them in insertion order; a
  /// leaf gets an empty list. Recursion is as deep as the tree.
  /// </summary>
  public static b FoldTree<a, b>(FSharpFunc<a, FSharpFunc<FSharpList<b>, b>> f, RoseTree.TreeNode<a> t) {
    return FSharpFunc<a, FSharpList<b>>.InvokeFast<b>(f, t.Value, Microsoft.FSharp.Collections.ListModule.Reverse<b>(Microsoft.FSharp.Collections.ListModule.Map<RoseTree.TreeNode<a>, b>(new RoseTree.FoldNodeClosure<a, b>(f), t.ChildNodes)));
  }
  /// <summary>
  /// Pre-order: f sees a node before its descendants, and siblings in insertion order.
  /// </summary>
  public static void IterateTree<a>(FSharpFunc<a, Microsoft.FSharp.Core.Unit> f, RoseTree.TreeNode<a> t) {
    f.Invoke(t.Value);
    Microsoft.FSharp.Collections.ListModule.Iterate<RoseTree.TreeNode<a>>(new RoseTree.IterNodeClosure<a>(f), Microsoft.FSharp.Collections.ListModule.Reverse<RoseTree.TreeNode<a>>(t.ChildNodes));
  }
  /// <summary>
  /// Passed to FoldTree, this yields the height of the tree, counting a lone node as 1.
  /// </summary>
  static internal FSharpFunc<b, FSharpFunc<FSharpList<int>, int>> MakeDepthMeasure<b>() {
    return new RoseTree.DepthMeasureFunc<b>();
  }
  /// <summary>
  /// True only when p holds at every node. FoldTree evaluates children before the parent, so p
  /// still runs on every node after a false result.
  /// </summary>
  public static bool forall<a>(FSharpFunc<a, bool> p, RoseTree.TreeNode<a> t) {
    return FoldTree<a, bool>(new RoseTree.AllNodesPredicate<a>(p), t);
  }
  /// <summary>
  /// Makes child the newest child of parent: it is put at the front of the children list (the
  /// printers reverse the list to show insertion order) and its parent link is set.
  /// </summary>
  public static void add<a>(RoseTree.TreeNode<a> parent, RoseTree.TreeNode<a> child) {
    child.ParentNode = FSharpOption<RoseTree.TreeNode<a>>.Some(parent);
    // add neither removes child from a previous parent's list nor checks for duplicates, so call
    // rm first to move a node.
    parent.ChildNodes = FSharpList<RoseTree.TreeNode<a>>.Cons(child, parent.ChildNodes);
  }
  /// <summary>
  /// Detaches t from its parent, if it has one; t keeps its own subtree.
  /// </summary>
  public static void rm<a>(RoseTree.TreeNode<a> t) {
    if (t.ParentNode != null) {
      RoseTree.TreeNode<a> parent = t.ParentNode.Value;
      // Drops every entry that is this exact node; other nodes with an equal value stay.
      parent.ChildNodes = Microsoft.FSharp.Collections.ListModule.Filter<RoseTree.TreeNode<a>>(new RoseTree.NodeFilterClosure<a>(t), parent.ChildNodes);
      t.ParentNode = null;
    }
  }
  /// <summary>
  /// A copy of the top of t, at most depth levels deep (the root counts as level 1).
  /// </summary>
  public static RoseTree.TreeNode<a> prefix<a>(int depth, RoseTree.TreeNode<a> t) {
    // Starts at level 1: a depth of 1 or less copies only the root, and 2 adds its direct
    // children. The copied root has no parent even when t has one.
    return new RoseTree.DepthNodeFactory<a>(depth).Invoke(1, t);
  }
  /// <summary>
  /// Type function that yields a ShowTreeClosure for a given element type.
  /// </summary>
  internal class ShowTreeFunc : FSharpTypeFunc {
    internal ShowTreeFunc() {
    }
    public override object Specialize<b>() {
      return new RoseTree.ShowTreeClosure<b>(this);
    }
  }
  /// <summary>
  /// Two-argument closure over FormatTree; FormatTree applies only the indent, which leaves a
  /// node-to-string function it can map over the children.
  /// </summary>
  internal class ShowTreeClosure<b> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string, RoseTree.TreeNode<b>, string> {
    public RoseTree.ShowTreeFunc Specializer;
    internal ShowTreeClosure(RoseTree.ShowTreeFunc specializer) {
      Specializer = specializer;
    }
    public override string Invoke(string tab, RoseTree.TreeNode<b> t) {
      return RoseTree.FormatTree<b>(tab, t);
    }
  }
  /// <summary>
  /// Last link of the chain: forwards the children text to the printf function.
  /// </summary>
  internal class FormatStringClosure : FSharpFunc<string, string> {
    public FSharpFunc<string, string> Inner;
    internal FormatStringClosure(FSharpFunc<string, string> inner) {
      Inner = inner;
    }
    public override string Invoke(string text) {
      return Inner.Invoke(text);
    }
  }
  /// <summary>
  /// Middle link: applies the value and wraps what remains.
  /// </summary>
  internal class FormatPartialClosure<b> : FSharpFunc<b, FSharpFunc<string, string>> {
    public FSharpFunc<b, FSharpFunc<string, string>> Inner;
    internal FormatPartialClosure(FSharpFunc<b, FSharpFunc<string, string>> inner) {
      Inner = inner;
    }
    public override FSharpFunc<string, string> Invoke(b item) {
      FSharpFunc<string, string> rest = Inner.Invoke(item);
      return new RoseTree.FormatStringClosure(rest);
    }
  }
  /// <summary>
  /// First of three wrappers around the curried printf function: it takes the indent and returns a
  /// wrapper for the value, which returns one for the children text.
  /// </summary>
  internal class FormatCurriedClosure<b> : FSharpFunc<string, FSharpFunc<b, FSharpFunc<string, string>>> {
    public FSharpFunc<string, FSharpFunc<b, FSharpFunc<string, string>>> Inner;
    internal FormatCurriedClosure(FSharpFunc<string, FSharpFunc<b, FSharpFunc<string, string>>> inner) {
      Inner = inner;
    }
    public override FSharpFunc<b, FSharpFunc<string, string>> Invoke(string tab) {
      FSharpFunc<b, FSharpFunc<string, string>> rest = Inner.Invoke(tab);
      return new RoseTree.FormatPartialClosure<b>(rest);
    }
  }
  internal class EdgeLinesFunc : FSharpTypeFunc {
    internal EdgeLinesFunc() {
    }
    public override object Specialize<b>() {
      return new RoseTree.EdgeLinesClosure<b>(this);
    }
  }
  /// <summary>
  /// Lets Collect recurse into each child's subtree.
  /// </summary>
  internal class EdgeLinesClosure<b> : FSharpFunc<RoseTree.TreeNode<b>, FSharpList<string>> {
    public RoseTree.EdgeLinesFunc Specializer;
    internal EdgeLinesClosure(RoseTree.EdgeLinesFunc specializer) {
      Specializer = specializer;
    }
    public override FSharpList<string> Invoke(RoseTree.TreeNode<b> t) {
      return RoseTree.EdgeLines<b>(t);
    }
  }
  /// <summary>
  /// Turns a child's value into a finished edge line, with the parent's value already fixed.
  /// </summary>
  internal class LabelFormatClosure<b> : FSharpFunc<b, string> {
    public FSharpFunc<b, string> Inner;
    internal LabelFormatClosure(FSharpFunc<b, string> inner) {
      Inner = inner;
    }
    public override string Invoke(b item) {
      return Inner.Invoke(item);
    }
  }
  /// <summary>
  /// Maps a child node to its value so the edge lines can be formatted.
  /// </summary>
  internal class ItemSelector<b> : FSharpFunc<RoseTree.TreeNode<b>, b> {
    internal ItemSelector() {
    }
    public override b Invoke(RoseTree.TreeNode<b> c) {
      return c.Value;
    }
  }
  internal partial class NodeFilterClosure<a> : FSharpFunc<RoseTree.TreeNode<a>, bool> {
    /// <summary>
    /// The node to drop from the parent's list.
    /// </summary>
    public RoseTree.TreeNode<a> Node;
    internal NodeFilterClosure(RoseTree.TreeNode<a> node) {
      Node = node;
    }
    /// <summary>
    /// Keeps every child except Node itself (nodes compare by reference).
    /// </summary>
    public override bool Invoke(RoseTree.TreeNode<a> n) {
      return !object.ReferenceEquals(n, Node);
    }
  }
  internal partial class FoldNodeClosure<a, b> : FSharpFunc<RoseTree.TreeNode<a>, b> {
    public FSharpFunc<a, FSharpFunc<FSharpList<b>, b>> Folder;
    internal FoldNodeClosure(FSharpFunc<a, FSharpFunc<FSharpList<b>, b>> folder) {
      Folder = folder;
    }
    /// <summary>
    /// Folds one child's subtree with the same folder.
    /// </summary>
    public override b Invoke(RoseTree.TreeNode<a> n) {
      return RoseTree.FoldTree<a, b>(Folder, n);
    }
  }
  internal class IterNodeClosure<a> : FSharpFunc<RoseTree.TreeNode<a>, Microsoft.FSharp.Core.Unit> {
    public FSharpFunc<a, Microsoft.FSharp.Core.Unit> Action;
    internal IterNodeClosure(FSharpFunc<a, Microsoft.FSharp.Core.Unit> action) {
      Action = action;
    }
    public override Microsoft.FSharp.Core.Unit Invoke(RoseTree.TreeNode<a> t) {
      RoseTree.IterateTree<a>(Action, t);
      // F# represents unit as null.
      return null;
    }
  }
  internal partial class DepthMeasureFunc<b> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<b, FSharpList<int>, int> {
    internal DepthMeasureFunc() {
    }
    /// <summary>
    /// A leaf has depth 1; an inner node is one deeper than its deepest child.
    /// </summary>
    public override int Invoke(b value, FSharpList<int> childDepths) {
      // Keeps the largest child depth, starting from 0: [1;3] gives 1 + 3 = 4, and an empty list
      // gives 1.
      return 1 + Microsoft.FSharp.Collections.ListModule.Fold<int, int>(FSharpFunc<int, FSharpFunc<int, int>>.FromConverter(x => FSharpFunc<int, int>.FromConverter(y => Math.Max(x, y))), 0, childDepths);
    }
  }
  internal class LogicalAndFunc : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, bool, bool> {
    internal LogicalAndFunc() {
    }
    /// <summary>
    /// Fold step for AllNodesPredicate; the inputs are already computed, so returning early skips
    /// no work.
    /// </summary>
    public override bool Invoke(bool e1, bool e2) {
      if (e1) {
        return e2;
      }
      return false;
    }
  }
  internal class AllNodesPredicate<a> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<a, FSharpList<bool>, bool> {
    public FSharpFunc<a, bool> Predicate;
    internal AllNodesPredicate(FSharpFunc<a, bool> predicate) {
      Predicate = predicate;
    }
    public override bool Invoke(a i, FSharpList<bool> bs) {
      // A node that fails p gives false whatever its children give; otherwise every child result
      // must be true, and an empty list folds to true.
      if (Predicate.Invoke(i)) {
        return Microsoft.FSharp.Collections.ListModule.Fold<bool, bool>(new RoseTree.LogicalAndFunc(), true, bs);
      }
      return false;
    }
  }
  internal partial class DepthNodeFactory<a> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, RoseTree.TreeNode<a>, RoseTree.TreeNode<a>> {
    /// <summary>
    /// The maximum number of levels in the copy.
    /// </summary>
    public int Depth;
    internal DepthNodeFactory(int depth) {
      Depth = depth;
    }
    /// <summary>
    /// Copies n, which sits at level `level` (the root is level 1), keeping children only while
    /// level is below Depth, so the copy is at most Depth levels deep. The copies get parent links
    /// to each other; the original tree is not touched.
    /// </summary>
    public override RoseTree.TreeNode<a> Invoke(int level, RoseTree.TreeNode<a> n) {
      RoseTree.TreeNode<a> copy = new RoseTree.TreeNode<a>(n.Value, FSharpList<RoseTree.TreeNode<a>>.Empty, null);
      if (level < Depth) {
        // Each child is copied one level deeper and given the new copy as its parent, keeping the
        // original child order.
        copy.ChildNodes = Microsoft.FSharp.Collections.ListModule.Map<RoseTree.TreeNode<a>, RoseTree.TreeNode<a>>(FSharpFunc<RoseTree.TreeNode<a>, RoseTree.TreeNode<a>>.FromConverter(c => {
          RoseTree.TreeNode<a> child = Invoke(level + 1, c);
          child.ParentNode = FSharpOption<RoseTree.TreeNode<a>>.Some(copy);
          return child;
        }), n.ChildNodes);
      }
      return copy;
    }
  }
}
