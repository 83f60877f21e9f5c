/*
 * Holds the function objects and the two-case OpenNodes union used while checking and reporting on
 * choice tree nodes. Three wrappers each apply one argument of a curried report function: first an
 * int, then a binding, then optional reifications. Each wraps the partial result in the next
 * stage, and the chain ends in EnvStatusFormatter. OpenNodes holds either tree nodes still to
 * check (NowCheck) or a finished map from NonTerminal to IntType sets (Complete), and it is
 * compared and hashed by content. Small fold steps read a node's Id, add a variable binding to an
 * environment and count a tree's nodes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ModelCheckLib;
using IntType = ModelCheckLib.IntTypeADT.IntType;
using TyVar = ModelCheckLib.TvType.TyVar;
using TvTypeExpr = ModelCheckLib.TvType.TvTypeExpr;

public static partial class ChoiceCompatibility
{
    /// <summary>
    /// Last stage before formatting. It holds a function still waiting for the reification list
    /// and, once given it, passes the remaining environment, status and int-list steps to
    /// EnvStatusFormatter.
    /// </summary>
    [Serializable]
    internal class NodeReportClosure : FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>
    {
        /// <summary>
        /// This is the report function with the int and the binding already applied. The
        /// constructor sets it and Invoke reads it on each call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>> ReportFunc;

        internal NodeReportClosure(FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>> reportFunc)
        {
            this.ReportFunc = reportFunc;
        }

        public override FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>> Invoke(FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>> reifications)
        {
            // Applying only the reifications gives a function of the three remaining arguments.
            // The option type lets None stand for the case with no reification list.
            FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>> func = ReportFunc.Invoke(reifications);
            // A new wrapper is built on every call, so one NodeReportClosure can be applied to
            // different reification lists without the results sharing state.
            return new EnvStatusFormatter(func);
        }
    }

    /// <summary>
    /// Middle stage: it takes the binding from a NonTerminal to a TvTypeExpr and yields a
    /// NodeReportClosure for the reification step.
    /// </summary>
    [Serializable]
    internal class BindingReportClosure : FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>> BindingFunc;

        internal BindingReportClosure(FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>> bindingFunc)
        {
            this.BindingFunc = bindingFunc;
        }

        public override FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>> Invoke(BasicTypes.Binding<NonTerminal, TvTypeExpr> binding)
        {
            FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>> func = BindingFunc.Invoke(binding);
            // Each call builds a fresh NodeReportClosure around the partial result, so the same
            // binding-stage object can serve several bindings.
            return new NodeReportClosure(func);
        }
    }

    /// <summary>
    /// First stage of the chain, which receives the int argument. Supplying the int, a binding and
    /// reifications in turn passes through IntBindingClosure, BindingReportClosure,
    /// NodeReportClosure and then EnvStatusFormatter. The string only appears once the environment,
    /// status and int list have all been given.
    /// </summary>
    [Serializable]
    internal class IntBindingClosure : FSharpFunc<int, FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>>> IntFunc;

        internal IntBindingClosure(FSharpFunc<int, FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>>> intFunc)
        {
            this.IntFunc = intFunc;
        }

        public override FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>> Invoke(int id)
        {
            // The id is passed through unchanged; what it selects is decided by the wrapped
            // function.
            FSharpFunc<BasicTypes.Binding<NonTerminal, TvTypeExpr>, FSharpFunc<FSharpOption<FSharpList<Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<NonTerminal, IntType>, FSharpList<BasicTypes.Binding<NonTerminal, IntType>>>>>, FSharpFunc<FSharpMap<Variable, TyVar>, FSharpFunc<NodeStatus, FSharpFunc<FSharpList<int>, string>>>>> func = IntFunc.Invoke(id);
            return new BindingReportClosure(func);
        }
    }

    /// <summary>
    /// Stateless projection from a tree node to its Id, usable wherever an F# function value is
    /// expected, such as a key selector.
    /// </summary>
    [Serializable]
    internal class IdSelector : FSharpFunc<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, int>
    {
        internal IdSelector()
        {
        }

        /// <summary>
        /// Projects a tree node onto the Id stored in its value.
        /// </summary>
        public override int Invoke(RoseTree.TreeNode<ChoiceCompatibility.NodeT> n)
        {
            // There is no null check here, so a null node throws NullReferenceException.
            return n.Value.Id;
        }
    }

    /// <summary>
    /// A union of two cases, tagged 0 for NowCheck and 1 for Complete. The constructors are
    /// internal, so code outside this assembly creates values only through NewNowCheck and
    /// NewComplete.
    /// </summary>
    [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class OpenNodes : IEquatable<OpenNodes>, IStructuralEquatable
    {
        [DebuggerNonUserCode]
        internal OpenNodes()
        {
        }

        /// <summary>
        /// Factory for the case holding nodes that still need checking. The list reference is
        /// stored as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static OpenNodes NewNowCheck(FSharpList<RoseTree.TreeNode<ChoiceCompatibility.NodeT>> item)
        {
            return new NowCheck(item);
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNowCheck
        {
            [DebuggerNonUserCode]
            get
            {
                return this is NowCheck;
            }
        }

        /// <summary>
        /// Factory for the finished case, holding a map from each NonTerminal to its set of IntType
        /// values.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static OpenNodes NewComplete(FSharpMap<NonTerminal, FSharpSet<IntType>> item)
        {
            return new Complete(item);
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsComplete
        {
            [DebuggerNonUserCode]
            get
            {
                return this is Complete;
            }
        }

        /// <summary>
        /// The tag is derived from the runtime type rather than stored: 1 for Complete and 0
        /// otherwise. Equals and GetHashCode use it to tell the cases apart.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return (this is Complete) ? 1 : 0;
            }
        }

        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Renders the value with F#'s structured %A printing, which the DebuggerDisplay
            // attributes call.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OpenNodes, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Hashes the case payload with the given comparer and then mixes in the case tag.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            if (this is NowCheck)
            {
                NowCheck obj = (NowCheck)this;
                // Tag 0 adds (0 << 6) + (0 >> 2) = 0, so a NowCheck whose list hashes to h gives
                // -1640531527 + h.
                return -1640531527 + (obj.item.GetHashCode(comp) + ((0 << 6) + (0 >> 2)));
            }
            Complete obj2 = (Complete)this;
            // Tag 1 adds (1 << 6) + (1 >> 2) = 64 + 0, so a map hashing to h gives -1640531527 + h
            // + 64. C# integer addition is unchecked by default, so a large sum wraps instead of
            // throwing.
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, obj2.item) + ((1 << 6) + (1 >> 2)));
        }

        public sealed override int GetHashCode()
        {
            // Uses F#'s structural equality comparer, so the hash follows the content of the
            // payload.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Comparer-based equality returns false for anything that is not an OpenNodes and false
        /// when the tags differ. Otherwise it compares the payloads with comp.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (!(obj is OpenNodes other))
                {
                    return false;
                }
                int objTag = ((this is Complete) ? 1 : 0);
                int otherTag = ((other is Complete) ? 1 : 0);
                if (objTag == otherTag)
                {
                    if (this is NowCheck)
                    {
                        NowCheck tobj = (NowCheck)this;
                        NowCheck tother = (NowCheck)other;
                        // The lists are compared element by element, with comp applied to each
                        // pair of tree nodes.
                        return tobj.item.Equals(tother.item, comp);
                    }
                    Complete tobj2 = (Complete)this;
                    Complete tother2 = (Complete)other;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, tobj2.item, tother2.item);
                }
                return false;
            }
            return (obj == null) ? true : false;
        }

        /// <summary>
        /// Typed equality, which Equals(object) calls. Payloads are compared with F#'s generic
        /// structural equality, not by reference.
        /// </summary>
        public bool Equals(OpenNodes obj)
        {
            if (this != null)
            {
                // A null argument is unequal to any instance.
                if (obj == null)
                {
                    return false;
                }
                int objTag = ((this is Complete) ? 1 : 0);
                int otherTag = ((obj is Complete) ? 1 : 0);
                // Cases with different tags are never equal, and checking the tags first
                // guarantees that the casts below succeed.
                if (objTag == otherTag)
                {
                    if (this is NowCheck)
                    {
                        NowCheck tobj = (NowCheck)this;
                        NowCheck tother = (NowCheck)obj;
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(tobj.item, tother.item);
                    }
                    Complete tobj2 = (Complete)this;
                    Complete tother2 = (Complete)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(tobj2.item, tother2.item);
                }
                return false;
            }
            return (obj == null) ? true : false;
        }

        public sealed override bool Equals(object obj)
        {
            // Any argument that is not an OpenNodes, including null, gives false before the typed
            // comparison runs.
            if (!(obj is OpenNodes other))
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// Case 0 holds the nodes still to check. The debugger shows its content through
        /// NowCheckView.
        /// </summary>
        [Serializable, SpecialName, DebuggerTypeProxy(typeof(NowCheckView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class NowCheck : OpenNodes
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<RoseTree.TreeNode<ChoiceCompatibility.NodeT>> item;

            [DebuggerNonUserCode]
            internal NowCheck(FSharpList<RoseTree.TreeNode<ChoiceCompatibility.NodeT>> item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public FSharpList<RoseTree.TreeNode<ChoiceCompatibility.NodeT>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case 1 holds the result map once checking is done. The debugger shows it through
        /// CompleteView.
        /// </summary>
        [Serializable, SpecialName, DebuggerTypeProxy(typeof(CompleteView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Complete : OpenNodes
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpMap<NonTerminal, FSharpSet<IntType>> item;

            [DebuggerNonUserCode]
            internal Complete(FSharpMap<NonTerminal, FSharpSet<IntType>> item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public FSharpMap<NonTerminal, FSharpSet<IntType>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy that shows only the payload of a NowCheck rather than its internal
        /// fields.
        /// </summary>
        [SpecialName]
        internal class NowCheckView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal NowCheck _obj;

            [DebuggerNonUserCode]
            public NowCheckView(NowCheck obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public FSharpList<RoseTree.TreeNode<ChoiceCompatibility.NodeT>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy that shows a Complete value as its single map.
        /// </summary>
        [SpecialName]
        internal class CompleteView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Complete _obj;

            [DebuggerNonUserCode]
            public CompleteView(Complete obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public FSharpMap<NonTerminal, FSharpSet<IntType>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item;
                }
            }
        }
    }

    [Serializable]
    internal partial class VariableBindingAdder : OptimizedClosures.FSharpFunc<FSharpMap<Variable, TyVar>, Variable, TyVar, FSharpMap<Variable, TyVar>>
    {
        internal VariableBindingAdder()
        {
        }

        /// <summary>
        /// One fold step building a node's environment: the variable is bound to its type variable.
        /// </summary>
        public override FSharpMap<Variable, TyVar> Invoke(FSharpMap<Variable, TyVar> env, Variable v, TyVar t)
        {
            // FSharpMap.Add returns a new map and replaces any existing entry for v. If a fold
            // passes the same variable twice, the later type variable wins, and the incoming env
            // is left unchanged.
            return env.Add(v, t);
        }
    }

    [Serializable]
    internal partial class NodeCountFolder : OptimizedClosures.FSharpFunc<ChoiceCompatibility.NodeT, FSharpList<int>, int>
    {
        internal NodeCountFolder()
        {
        }

        /// <summary>
        /// Counts the node itself and every node below it.
        /// </summary>
        public override int Invoke(ChoiceCompatibility.NodeT n, FSharpList<int> childResults)
        {
            // Worked example: a leaf receives an empty list and gives 1 + 0 = 1. A node with two
            // leaf children receives [1; 1] and gives 3. A parent with only that node as its child
            // gives 4.
            return 1 + ListModule.Sum(childResults);
        }
    }
}
