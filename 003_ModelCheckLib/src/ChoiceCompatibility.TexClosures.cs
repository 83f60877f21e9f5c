/*
 * Supplies the F# function objects used to turn derivation trees into LaTeX text. Most classes
 * only forward Invoke to an inner function. Where the result is itself a function, they wrap it in
 * the next class of the chain, so a curried call moves through one wrapper per argument.
 * DerivationNodeFormatter prints a header for each node and returns a LatexRowJoiner, which puts
 * that header before the rendered rows and joins them. TreeToLatexRows hands each tree to
 * TexNodeLabels. NodeIndexLabeler and TreeNodeLabeler combine to label a tree node by its value's
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ModelCheckLib;

public static partial class ChoiceCompatibility {
  internal partial class ChildListFunc2 : FSharpFunc<KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>>, FSharpList<RoseTree.TreeNode<NodeT>>> {
    /// <summary>
    /// Returns entry.Value, the list of tree nodes. The tuple is built and only Item2 is read, so
    /// the key set of ChoiceTree plays no part in the result.
    /// </summary>
    public override FSharpList<RoseTree.TreeNode<NodeT>> Invoke(KeyValuePair<FSharpSet<ChoiceTree>, FSharpList<RoseTree.TreeNode<NodeT>>> entry) {
      var a = entry;
      return Tuple.Create(a.Key, a.Value).Item2;
    }
  }
  /// <summary>
  /// Last link of the chain that starts at IndexedTyVarClosure: it passes the string to InnerFunc
  /// and returns its result unchanged.
  /// </summary>
  [Serializable]internal class StringMapClosure : FSharpFunc<string, string> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<string, string> InnerFunc;
    internal StringMapClosure(FSharpFunc<string, string> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    public override string Invoke(string text) {
      return this.InnerFunc.Invoke(text);
    }
  }
  /// <summary>
  /// Middle link: it applies InnerFunc to the variable map and wraps the returned string function
  /// in a StringMapClosure, so the next call still goes through a wrapper.
  /// </summary>
  [Serializable]internal class TyVarMapClosure : FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>> InnerFunc;
    internal TyVarMapClosure(FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    public override FSharpFunc<string, string> Invoke(FSharpMap<Variable, TvType.TyVar> env) {
      FSharpFunc<string, string> a = this.InnerFunc.Invoke(env);
      return new StringMapClosure(a);
    }
  }
  /// <summary>
  /// First link: the int applied here, then the map, then the string reach InnerFunc in three
  /// steps. DerivationNodeFormatter uses this chain around its printf printer.
  /// </summary>
  [Serializable]internal class IndexedTyVarClosure : FSharpFunc<int, FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<int, FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>>> InnerFunc;
    internal IndexedTyVarClosure(FSharpFunc<int, FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    public override FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>> Invoke(int id) {
      FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>> a = this.InnerFunc.Invoke(id);
      return new TyVarMapClosure(a);
    }
  }
  /// <summary>
  /// FirstRow is fixed when the joiner is created and always becomes the first row of the joined
  /// text.
  /// </summary>
  [Serializable]internal class LatexRowJoiner : FSharpFunc<FSharpList<string>, string> {
    public string FirstRow;
    internal LatexRowJoiner(string firstRow) {
      this.FirstRow = firstRow;
    }
    public override string Invoke(FSharpList<string> xs) {
      // Cons puts FirstRow in front of the given rows. An empty xs therefore yields FirstRow alone
      // with no separator. For example, FirstRow "h" with rows "a" and "b" gives h, a, b, each
      // pair split by the separator.
      FSharpList<string> a = FSharpList<string>.Cons(this.FirstRow, xs);
      IEnumerable<string> b = a;
      // The separator is two backslashes, "[2cm]" and a newline: a LaTeX line break that adds 2cm
      // of vertical space between rows.
      return string.Join("\\\\[2cm]\n", SeqModule.ToArray<string>(b));
    }
  }
  /// <summary>
  /// Holds no state. Each call builds a new printf printer and a new joiner for the node it gets.
  /// </summary>
  [Serializable]internal class DerivationNodeFormatter : FSharpFunc<NodeT, FSharpFunc<FSharpList<string>, string>> {
    internal DerivationNodeFormatter() {
    }
    public override FSharpFunc<FSharpList<string>, string> Invoke(NodeT x) {
      // %d takes the node id, %A prints the variable-to-type-variable map in F# structural
      // form, and %s takes the already rendered derivation tree.
      var format = new PrintfFormat<FSharpFunc<int, FSharpFunc<FSharpMap<Variable, TvType.TyVar>, FSharpFunc<string, string>>>, Unit, string, string>("$D_{%d} %A$\n\n%s");
      var printer = PrintfModule.PrintFormatToStringThen(format);
      // Formats one node as "$D_{Id} env$", a blank line, then the LaTeX of its Judgement. For
      // example, Id = 3 gives a header that starts with "$D_{3} ". The printer is curried: it
      // takes the int, then the map, then the string.
      string header = FSharpFunc<int, FSharpMap<Variable, TvType.TyVar>>.InvokeFast<string, string>(new IndexedTyVarClosure(printer), x.Id, x.TypeVariables, Derivation.toTex<RoseTree.TreeNode<NodeT>>(x.Judgement));
      // The header becomes the first row, so the rows passed to the returned joiner follow it in
      // the output.
      return new LatexRowJoiner(header);
    }
  }
  [Serializable]internal class TreeToLatexRows : FSharpFunc<RoseTree.TreeNode<NodeT>, FSharpList<string>> {
    internal TreeToLatexRows() {
    }
    public override FSharpList<string> Invoke(RoseTree.TreeNode<NodeT> calD) {
      // Delegates to TexNodeLabels, so the rows are whatever it produces for this tree.
      return TexNodeLabels(calD);
    }
  }
  /// <summary>
  /// Last link of the chain started by NonTerminalTypeClosure: it passes the type expression to
  /// InnerFunc.
  /// </summary>
  [Serializable]internal class TypeStringClosure : FSharpFunc<TvType.TvTypeExpr, string> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<TvType.TvTypeExpr, string> InnerFunc;
    internal TypeStringClosure(FSharpFunc<TvType.TvTypeExpr, string> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    public override string Invoke(TvType.TvTypeExpr type) {
      return this.InnerFunc.Invoke(type);
    }
  }
  [Serializable]internal class NonTerminalTypeClosure : FSharpFunc<NonTerminal, FSharpFunc<TvType.TvTypeExpr, string>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<NonTerminal, FSharpFunc<TvType.TvTypeExpr, string>> InnerFunc;
    internal NonTerminalTypeClosure(FSharpFunc<NonTerminal, FSharpFunc<TvType.TvTypeExpr, string>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    /// <summary>
    /// Applies InnerFunc to the non-terminal and wraps the resulting function, so the type
    /// expression is supplied in a second call.
    /// </summary>
    public override FSharpFunc<TvType.TvTypeExpr, string> Invoke(NonTerminal nonTerminal) {
      FSharpFunc<TvType.TvTypeExpr, string> a = this.InnerFunc.Invoke(nonTerminal);
      return new TypeStringClosure(a);
    }
  }
  /// <summary>
  /// Last of the five wrappers in the chain that begins at DoubleIndexedClosure. It takes the final
  /// string and returns InnerFunc's result.
  /// </summary>
  [Serializable]internal class StringPipeClosure : FSharpFunc<string, string> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<string, string> InnerFunc;
    internal StringPipeClosure(FSharpFunc<string, string> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    public override string Invoke(string text) {
      return this.InnerFunc.Invoke(text);
    }
  }
  [Serializable]internal class StringPairClosure : FSharpFunc<string, FSharpFunc<string, string>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;
    internal StringPairClosure(FSharpFunc<string, FSharpFunc<string, string>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    /// <summary>
    /// Takes the second-to-last string and wraps the remaining one-argument function in a
    /// StringPipeClosure.
    /// </summary>
    public override FSharpFunc<string, string> Invoke(string text) {
      FSharpFunc<string, string> a = this.InnerFunc.Invoke(text);
      return new StringPipeClosure(a);
    }
  }
  [Serializable]internal class StringTripleClosure : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> InnerFunc;
    internal StringTripleClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    /// <summary>
    /// Takes the first of the three strings and wraps what remains in a StringPairClosure.
    /// </summary>
    public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string text) {
      FSharpFunc<string, FSharpFunc<string, string>> a = this.InnerFunc.Invoke(text);
      return new StringPairClosure(a);
    }
  }
  [Serializable]internal class IndexedStringTripleClosure : FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> InnerFunc;
    internal IndexedStringTripleClosure(FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    /// <summary>
    /// Takes the second int and hands the three-string function to a StringTripleClosure.
    /// </summary>
    public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(int index) {
      FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> a = this.InnerFunc.Invoke(index);
      return new StringTripleClosure(a);
    }
  }
  /// <summary>
  /// Entry point of the longest chain: two ints, then three strings. Each application wraps the
  /// result in the next class: DoubleIndexedClosure, IndexedStringTripleClosure,
  /// StringTripleClosure, StringPairClosure, StringPipeClosure.
  /// </summary>
  [Serializable]internal class DoubleIndexedClosure : FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> InnerFunc;
    internal DoubleIndexedClosure(FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    public override FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(int index) {
      FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> a = this.InnerFunc.Invoke(index);
      return new IndexedStringTripleClosure(a);
    }
  }
  [Serializable]internal class IntStringClosure : FSharpFunc<int, string> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<int, string> InnerFunc;
    internal IntStringClosure(FSharpFunc<int, string> innerFunc) {
      this.InnerFunc = innerFunc;
    }
    /// <summary>
    /// Passes the int straight to InnerFunc, so the label depends on that function alone.
    /// </summary>
    public override string Invoke(int index) {
      return this.InnerFunc.Invoke(index);
    }
  }
  /// <summary>
  /// Labels a node by its Id alone. Nodes with the same Id therefore get the same label.
  /// </summary>
  [Serializable]internal class NodeIndexLabeler : FSharpFunc<NodeT, string> {
    /// <summary>
    /// Maps an Id to its label, for example an IntStringClosure.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<int, string> IndexLabel;
    internal NodeIndexLabeler(FSharpFunc<int, string> indexLabel) {
      this.IndexLabel = indexLabel;
    }
    public override string Invoke(NodeT x) {
      return this.IndexLabel.Invoke(x.Id);
    }
  }
  [Serializable]internal class TreeNodeLabeler : FSharpFunc<RoseTree.TreeNode<NodeT>, string> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]public FSharpFunc<NodeT, string> NodeLabel;
    internal TreeNodeLabeler(FSharpFunc<NodeT, string> nodeLabel) {
      this.NodeLabel = nodeLabel;
    }
    /// <summary>
    /// Labels the tree node only by its own Value, so child nodes have no effect on the label. Used
    /// with NodeIndexLabeler, every node whose value shares an Id gets the same label.
    /// </summary>
    public override string Invoke(RoseTree.TreeNode<NodeT> x) {
      return this.NodeLabel.Invoke(x.Value);
    }
  }
}
