// THROWAWAY PLACEHOLDERS for the core-algorithm pieces owned by helper H4a; H4a replaces these
// members with the real ones and deletes this file. Signatures as GAPS.md section 3.1.
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ModelCheckLib;
using CalNode = RoseTree.TreeNode<ChoiceCompatibility.NodeT>;
using JudgementNode = RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>;

public static partial class Algorithm
{
    internal static FSharpList<ChoiceTree> expand(HORSC r, Automaton calA, FSharpMap<Terminal, State> b0, FSharpMap<State, Terminal> b1,
        TvMap<JudgementNode, CalNode> m, ChoiceTreeStore cts, int badness, JudgementNode j)
    {
        throw new NotImplementedException("h4a");
    }
}

public static partial class ChoiceCompatibility
{
    public static OpenNodes nonDormantNodesWeak(TvMap<JudgementNode, CalNode> m, CalNode d, FSharpSet<FSharpSet<ChoiceTree>> pis)
    {
        throw new NotImplementedException("h4a");
    }

    public static OpenNodes nonDormantNodes(TvMap<JudgementNode, CalNode> m, CalNode d, FSharpSet<FSharpSet<ChoiceTree>> pis)
    {
        throw new NotImplementedException("h4a");
    }

    public static CalNode mk<T>(Automaton calA, FSharpOption<JudgementNode> parent, NonTerminal f, FSharpList<Variable> xs, TermCase rhs,
        ChoiceTree ct, int depth, TvType.TvTypeExpr theta, T root)
    {
        throw new NotImplementedException("h4a");
    }

    public static FSharpOption<BasicTypes.Binding<NonTerminal, Tuple<IntTypeADT.IntType, int>>> tryReify<A, B>(TvMap<A, B> m, CalNode n, FSharpSet<ChoiceTree> pi)
    {
        throw new NotImplementedException("h4a");
    }

    internal static FSharpList<CalNode> rn(FSharpList<CalNode> ns, CalNode calD)
    {
        throw new NotImplementedException("h4a");
    }

    internal static FSharpList<string> ro(TvMap<JudgementNode, CalNode> m, FSharpSet<ChoiceTree> pi, CalNode calD)
    {
        throw new NotImplementedException("h4a");
    }

    internal static FSharpList<string> ru(CalNode calD)
    {
        throw new NotImplementedException("h4a");
    }

    internal partial class VariableBindingAdder
    {
        public override FSharpMap<Variable, TvType.TyVar> Invoke(FSharpMap<Variable, TvType.TyVar> env, Variable v, TvType.TyVar t)
        {
            throw new NotImplementedException("h4a");
        }
    }

    internal partial class NodeIndexScorer
    {
        public override int Invoke(NodeT n, FSharpList<int> childResults)
        {
            throw new NotImplementedException("h4a");
        }
    }
}

namespace ModelCheckLib
{
    public static partial class TvMap
    {
        public static void clearCache<A, B>(TvMap<A, B> m)
        {
            throw new NotImplementedException("h4a");
        }

        public static Tuple<IntTypeADT.IntType, int> reify<A, B>(TvMap<A, B> m, TvType.TvTypeExpr t, FSharpSet<ChoiceTree> pi)
        {
            throw new NotImplementedException("h4a");
        }

        internal static FSharpSet<Tuple<IntTypeADT.IntType, int>> sk<A, B>(TvMap<A, B> m, FSharpSet<ChoiceTree> cs, FSharpFunc<TvType.TvTypeExpr, Tuple<IntTypeADT.IntType, int>> reify, TvType.TyVar c)
        {
            throw new NotImplementedException("h4a");
        }
    }
}
