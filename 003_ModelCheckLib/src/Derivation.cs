/*
 * Builds derivation trees of typing judgements stored in rose-tree nodes, edits them, and renders
 * them as bussproofs LaTeX. Create and Remove change a parent by building a new Judgement and
 * assigning it to the parent node's item, never by editing fields. Each Judgement keeps its own
 * prev and next links apart from the node's ChildNodes. toTex wraps RenderTex, which recurses over
 * ChildNodes.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ModelCheckLib;

public static class Derivation {
    /// <summary>
    /// The new node starts with empty next and children. Because the new node is consed onto the
    /// front of the parent's next, next lists children newest first.
    /// </summary>
    public static RoseTree.TreeNode<Judgement<TT>> Create<TT>(TermCase term, TvType.TvTypeExpr itype, ChoiceTree path,
        FSharpOption<RoseTree.TreeNode<Judgement<TT>>> prev, TT root) {
        var j = new RoseTree.TreeNode<Judgement<TT>>(new Judgement<TT>(term, itype, path, prev, FSharpList<RoseTree.TreeNode<Judgement<TT>>>.Empty, root),
            FSharpList<RoseTree.TreeNode<Judgement<TT>>>.Empty, null);
        // An F# option of None is null at runtime, so null here means the new node is a root with
        // no parent to update.
        if (prev != null) {
            var parent = prev.Value;
            parent.item = new Judgement<TT>(parent.Value.term,
                parent.Value.itype, parent.Value.path, parent.Value.prev, FSharpList<RoseTree.TreeNode<Judgement<TT>>>.Cons(j, parent.Value.next), parent.Value.root);
        }
        return j;
    }
    public static void Remove<TT>(RoseTree.TreeNode<Judgement<TT>> d) {
        RoseTree.rm<Judgement<TT>>(d);
        // Read after RoseTree.rm, so d's own judgement must still carry its prev link.
        var prev = d.Value.prev;
        if (prev != null) {
            var parent = prev.Value;
            parent.item = new Judgement<TT>(parent.Value.term, parent.Value.itype, parent.Value.path,
                parent.Value.prev, ListModule.Filter(FSharpFunc<RoseTree.TreeNode<Judgement<TT>>, bool>.FromConverter(y => !Equals(d, y)), parent.Value.next), parent.Value.root);
        }
    }
    /// <summary>
    /// The derivation below d as one bussproofs prooftree.
    /// </summary>
    public static string toTex<TT>(RoseTree.TreeNode<Judgement<TT>> d) {
        return "\\begin{prooftree}\n" + RenderTex(d) + "\\end{prooftree}\n";
    }
    internal static string RenderTex<b>(RoseTree.TreeNode<Judgement<b>> d) {
        var s = d.Value.toTex;
        // Premises print in the reverse of ChildNodes order, since bussproofs stacks premises left
        // to right before the inference line.
        var sms = ListModule.Reverse(d.ChildNodes);
        switch (sms.Length) {
            case 0:
                return $"\\AxiomC{{${s}$}}\n";
            case 1:
                return $"{RenderTex(sms[0])}\\UnaryInfC{{${s}$}}\n";
            case 2:
                return $"{RenderTex(sms[0])}{RenderTex(sms[1])}\\BinaryInfC{{${s}$}}\n";
            case 3:
                return $"{RenderTex(sms[0])}{RenderTex(sms[1])}{RenderTex(sms[2])}\\TrinaryInfC{{${s}$}}\n";
            // With more than three children, only the first two render, followed by a cdots axiom
            // as the third premise. For example, five children give two subtrees, a cdots axiom,
            // and a TrinaryInfC.
            default:
                return $"{RenderTex(sms[0])}{RenderTex(sms[1])}\\AxiomC{{$\\cdots$}}\n\\TrinaryInfC{{${s}$}}\n";
        }
    }

    /// <summary>
    /// ReferenceEquality makes two judgements equal only when they are the same instance.
    /// </summary>
    [System.Serializable()]
    [Microsoft.FSharp.Core.StructuredFormatDisplay("{show}")]
    [Microsoft.FSharp.Core.ReferenceEquality()]
    public sealed class Judgement<TT> {
        internal TermCase termCase;
        internal TvType.TvTypeExpr inferredType;
        internal ChoiceTree choicePath;
        internal FSharpOption<RoseTree.TreeNode<Judgement<TT>>> previousNode;
        internal FSharpList<RoseTree.TreeNode<Judgement<TT>>> nextNodes;
        internal TT rootValue;
        public TermCase term { get { return this.termCase; }  }
        public TvType.TvTypeExpr itype { get { return this.inferredType;  } }
        public ChoiceTree path { get { return this.choicePath;  } }
        public FSharpOption<RoseTree.TreeNode<Judgement<TT>>> prev { get { return this.previousNode;  } }
        public FSharpList<RoseTree.TreeNode<Judgement<TT>>> next { get { return this.nextNodes;  } }
        public TT root { get { return this.rootValue;  } }
        public Judgement(TermCase term, TvType.TvTypeExpr itype, ChoiceTree path, FSharpOption<RoseTree.TreeNode<Judgement<TT>>> prev, FSharpList<RoseTree.TreeNode<Judgement<TT>>> next, TT root) {
            this.termCase = term;
            this.inferredType = itype;
            this.choicePath = path;
            this.previousNode = prev;
            this.nextNodes = next;
            this.rootValue = root;
        }
        public string show {
            get {
                // Prints the choice path's Id as the step number, then the term and its inferred
                // type.
                var format = new PrintfFormat<FSharpFunc<int, FSharpFunc<TermCase, FSharpFunc<TvType.TvTypeExpr, string>>>, Unit, string, string>("|- (%d) %A : %A");
                return FSharpFunc<int, TermCase>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), this.path.Id, this.termCase, this.inferredType); }
        }
        public override string ToString() {
            return show;
        }
        public string toTex {
            get {
                // Has no dollar signs of its own; RenderTex adds the math-mode delimiters.
                return "\\vdash " + BasicTypes.symbolTermCaseToTex(this.termCase) + $" : {itype.toTex}";
            } }
    }
}
