/*
 * Gives a node type lowercase read accessors over its stored fields, a constructor that fills
 * them, and a show property that renders the node as text through an F# printf format. NodeStatus
 * is a two-case union: Open carries an int, and Closed is a single shared value. Its equality,
 * ordering and hashing compare the case tag first and then the Open payload. The three formatter
 * classes each wrap a curried F# function, apply one argument to it, and wrap the function it
 * returns in the next layer. The layers take the env, then the status, then the id list.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using TypeBinding = BasicTypes.Binding<ModelCheckLib.NonTerminal, ModelCheckLib.TvType.TvTypeExpr>;
using ReificationOption = Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<System.Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<ModelCheckLib.NonTerminal, ModelCheckLib.IntTypeADT.IntType>, Microsoft.FSharp.Collections.FSharpList<BasicTypes.Binding<ModelCheckLib.NonTerminal, ModelCheckLib.IntTypeADT.IntType>>>>>;
using ProofTree = RoseTree.TreeNode<Derivation.Judgement<RoseTree.TreeNode<ChoiceCompatibility.NodeT>>>;
using TypeEnv = Microsoft.FSharp.Collections.FSharpMap<ModelCheckLib.Variable, ModelCheckLib.TvType.TyVar>;
using IdsPrinter = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<int>, string>;
using StatusPrinter = Microsoft.FSharp.Core.FSharpFunc<ChoiceCompatibility.NodeStatus, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<int>, string>>;
using EnvPrinter = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpMap<ModelCheckLib.Variable, ModelCheckLib.TvType.TyVar>, Microsoft.FSharp.Core.FSharpFunc<ChoiceCompatibility.NodeStatus, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<int>, string>>>;
using ShowPrinter = Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<BasicTypes.Binding<ModelCheckLib.NonTerminal, ModelCheckLib.TvType.TvTypeExpr>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpList<System.Tuple<RoseTree.TreeNode<ChoiceCompatibility.NodeT>, BasicTypes.Binding<ModelCheckLib.NonTerminal, ModelCheckLib.IntTypeADT.IntType>, Microsoft.FSharp.Collections.FSharpList<BasicTypes.Binding<ModelCheckLib.NonTerminal, ModelCheckLib.IntTypeADT.IntType>>>>>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpMap<ModelCheckLib.Variable, ModelCheckLib.TvType.TyVar>, Microsoft.FSharp.Core.FSharpFunc<ChoiceCompatibility.NodeStatus, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<int>, string>>>>>>;

public static partial class ChoiceCompatibility {
  public sealed partial class NodeT {
    /// <summary>
    /// Each lowercase property below reads the matching stored field, and the constructor writes
    /// the same seven fields, so binding maps to Assignment, concrete to Reifications, and so on.
    /// </summary>
    public TypeBinding binding => Assignment;

    public ReificationOption concrete => Reifications;

    public ProofTree proof => Judgement;

    public TypeEnv env => TypeVariables;

    public NodeStatus status => Status;

    public FSharpList<RoseTree.TreeNode<NodeT>> makesdormant => MakesDormant;

    /// <summary>
    /// Reads the Id field; show prints this value under "Id".
    /// </summary>
    public int id => Id;

    /// <summary>
    /// Stores every argument as given, with no checks, so null or empty values reach show
    /// unchanged.
    /// </summary>
    public NodeT(TypeBinding binding, ReificationOption concrete, ProofTree proof, TypeEnv env, NodeStatus status, FSharpList<RoseTree.TreeNode<NodeT>> makesdormant, int id) {
      Assignment = binding;
      Reifications = concrete;
      Judgement = proof;
      TypeVariables = env;
      Status = status;
      MakesDormant = makesdormant;
      Id = id;
    }

    public string show {
      get {
        // The format takes six values in order: id, type binding, reifications, env, status and
        // the dormant ids, each printed with %A structural formatting.
        ShowPrinter printer = PrintfModule.PrintFormatToStringThen<ShowPrinter>(
          new PrintfFormat<ShowPrinter, Unit, string, string, Tuple<int, TypeBinding, ReificationOption, TypeEnv, NodeStatus, FSharpList<int>>>(
            "Id:%A, Type: %A\nReified: %A\nEnv: %A\nStatus:%A\nMakesdormant:%A"));
        ShowPrinter formatter = new IntBindingClosure(printer);
        // The nodes made dormant are reduced to their ids, so they print as a list of ints rather
        // than as whole subtrees.
        FSharpList<int> childIds = ListModule.Map<RoseTree.TreeNode<NodeT>, int>(new IdSelector(), MakesDormant);
        // InvokeFast supplies the first five curried arguments in one call; the function it
        // returns then takes the id list and yields the finished string.
        return FSharpFunc<int, TypeBinding>.InvokeFast(formatter, Id, Assignment, Reifications, TypeVariables, Status).Invoke(childIds);
      }
    }
  }

  [Serializable]
  public abstract class NodeStatus : IEquatable<NodeStatus>, IStructuralEquatable, IComparable<NodeStatus>, IComparable, IStructuralComparable {
    /// <summary>
    /// Closed holds no data, so one shared instance serves every Closed value, while NewOpen
    /// allocates a new Open on each call.
    /// </summary>
    internal static readonly NodeStatus UniqueClosed = new ClosedCase();

    internal NodeStatus() { }

    public static NodeStatus NewOpen(int item) => new Open(item);

    public static NodeStatus Closed => UniqueClosed;

    public bool IsOpen => this is Open;

    public bool IsClosed => this is ClosedCase;

    /// <summary>
    /// Open is tag 0 and Closed is tag 1; CompareTo and Equals test tags before payloads.
    /// </summary>
    public int Tag => this is ClosedCase ? 1 : 0;

    /// <summary>
    /// Any Open sorts before Closed, and two Opens sort by item, e.g. Open 3 &lt; Open 7 &lt;
    /// Closed; a null argument counts as smaller than this value.
    /// </summary>
    public int CompareTo(NodeStatus obj) {
      if (obj == null) {
        return 1;
      }
      if (Tag != obj.Tag) {
        return Tag - obj.Tag;
      }
      Open open = this as Open;
      if (open != null) {
        return open.item.CompareTo(((Open)obj).item);
      }
      return 0;
    }

    /// <summary>
    /// A null argument passes the cast and compares as 1; an object of another type throws
    /// InvalidCastException at the cast.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((NodeStatus)obj);

    /// <summary>
    /// The comparer is ignored, so this gives the same order as the typed overload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) => CompareTo((NodeStatus)obj);

    /// <summary>
    /// Equal values hash equal: an Open hashes to a fixed offset plus its item, and every Closed
    /// hashes to 1.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      Open open = this as Open;
      if (open != null) {
        return -1640531527 + open.item;
      }
      return 1;
    }

    public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// The comparer is ignored; an object of another type becomes null, which Equals treats as
    /// unequal.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as NodeStatus);

    public bool Equals(NodeStatus obj) {
      if (obj == null || Tag != obj.Tag) {
        return false;
      }
      Open open = this as Open;
      if (open != null) {
        return open.item == ((Open)obj).item;
      }
      return true;
    }

    public sealed override bool Equals(object obj) => Equals(obj as NodeStatus);

    [Serializable]
    public class Open : NodeStatus {
      internal readonly int item;

      internal Open(int item) {
        this.item = item;
      }

      public int Item => item;
    }

    [Serializable]
    internal class ClosedCase : NodeStatus {
      internal ClosedCase() { }
    }
  }

  [Serializable]
  internal class MakesdormantFormatter : IdsPrinter {
    public IdsPrinter Inner;

    internal MakesdormantFormatter(IdsPrinter inner) {
      Inner = inner;
    }

    /// <summary>
    /// The final layer passes the id list unchanged to the inner function and returns its string.
    /// </summary>
    public override string Invoke(FSharpList<int> ids) => Inner.Invoke(ids);
  }

  [Serializable]
  internal class StatusMakesdormantFormatter : StatusPrinter {
    public StatusPrinter Inner;

    internal StatusMakesdormantFormatter(StatusPrinter inner) {
      Inner = inner;
    }

    /// <summary>
    /// Applies the status, then wraps the returned id printer so the last call also passes through
    /// a wrapper.
    /// </summary>
    public override IdsPrinter Invoke(NodeStatus status) => new MakesdormantFormatter(Inner.Invoke(status));
  }

  [Serializable]
  internal class EnvStatusFormatter : EnvPrinter {
    public EnvPrinter Inner;

    internal EnvStatusFormatter(EnvPrinter inner) {
      Inner = inner;
    }

    /// <summary>
    /// Applies the env and wraps the result, so a caller supplies env, then status, then ids, each
    /// call returning the next layer.
    /// </summary>
    public override StatusPrinter Invoke(TypeEnv env) => new StatusMakesdormantFormatter(Inner.Invoke(env));
  }
}
