using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

/// <summary>
/// Support for printing values: the attribute that marks a type to be printed by its own text,
/// and the sample shapes (a tree, a record that refers to itself) that printing must cope with.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Inspect
{
    /// <summary>
    /// Marks a type whose values print as their own text, not structurally.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrimitivePrintAttribute : Attribute
    {
    }

    [Serializable, CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Tree<a>
    {
        public static Tree<a> NewLeaf(a item) { return new Leaf(item); }
        public static Tree<a> NewNode(Tree<a> item1, Tree<a> item2) { return new Node(item1, item2); }

        [Serializable]
        public sealed class Leaf : Tree<a>
        {
            public readonly a item;
            internal Leaf(a item) { this.item = item; }
        }

        [Serializable]
        public sealed class Node : Tree<a>
        {
            public readonly Tree<a> item1;
            public readonly Tree<a> item2;
            internal Node(Tree<a> item1, Tree<a> item2) { this.item1 = item1; this.item2 = item2; }
        }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RecRec
    {
        public int value;
        public RecRec next;
        public RecRec(int value, RecRec next) { this.value = value; this.next = next; }
    }

    public static readonly RecRec recrec = new RecRec(5, null);

    public static readonly Type treeType = typeof(Tree<int>);

    /// <summary>
    /// True for a value whose type carries PrimitivePrint.
    /// </summary>
    [Serializable]
    public class PredicateFunction : FSharpFunc<object, bool>
    {
        public override bool Invoke(object x)
        {
            return x != null && x.GetType().IsDefined(typeof(PrimitivePrintAttribute), true);
        }
    }

    /// <summary>
    /// Identity of objects, so that a value met again while printing is seen as a cycle.
    /// </summary>
    public class ObjectEqualityComparer : System.Collections.Generic.IEqualityComparer<object>
    {
        bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
        public int GetHashCode(object x) { return RuntimeHelpers.GetHashCode(x); }
    }
}
