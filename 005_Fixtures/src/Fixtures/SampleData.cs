/*
 * Builds a fixed set of F# values and types once, in the static constructor, for use as sample
 * data: a small int tree, a record linked into a cycle, the F# list type, a tree type definition,
 * an object predicate and an object comparer.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;


namespace Fixtures
{
    static class SampleData
    {
        internal static readonly Inspect.Tree<int> IntTree;
        internal static readonly Inspect.RecRec RecordWithSelf;
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<object, bool> ObjectPredicate;
        internal static readonly System.Type GenericDefinitionType;
        internal static readonly System.Type ListType;
        internal static readonly System.Collections.Generic.IEqualityComparer<object> ObjectComparer;
        /// <summary>
        /// Not set in the static constructor, so it starts at 0.
        /// </summary>
        internal static int Counter;
        static SampleData()
        {
            // The tree's shape is Node(Leaf 1, Node(Leaf 5, Leaf 2)): two nodes holding three
            // leaves.
            IntTree = Inspect.Tree<int>.NewNode(Inspect.Tree<int>.NewLeaf(1), Inspect.Tree<int>.NewNode(Inspect.Tree<int>.NewLeaf(5), Inspect.Tree<int>.NewLeaf(2)));
            RecordWithSelf = new Inspect.RecRec(6, Inspect.recrec);
            // Links Inspect.recrec's next field back to itself, so printing it meets a cycle.
            Inspect.recrec.next = Inspect.recrec;
            ListType = typeof(FSharpList<object>);
            System.Type definition;
            // A non-generic treeType is used unchanged; a generic one is reduced to its open definition.
            if (Inspect.treeType.IsGenericType)
            {
                definition = Inspect.treeType.GetGenericTypeDefinition();
            }
            else
            {
                definition = Inspect.treeType;
            }
            // For example, if treeType is Tree<int>, this stores the open Tree<> definition.
            GenericDefinitionType = definition;
            ObjectPredicate = new Inspect.PredicateFunction();
            ObjectComparer = new Inspect.ObjectEqualityComparer();
        }
    }
}
