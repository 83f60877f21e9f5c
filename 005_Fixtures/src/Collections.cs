using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

/// <summary>
/// Extensions of F#'s List module.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class List
{
    /// <summary>
    /// Each element's text between open and close, separated by sep: ("[", "; ", "]") on [1; 2]
    /// gives "[1; 2]". A string stands as it is, any other value as its "%A" text.
    /// </summary>
    public static string toStringWithDelims<a>(string open, string sep, string close, FSharpList<a> xs)
    {
        return open + string.Join(sep, xs.Select(x => x is string ? (string)(object)x : Ubiquitous.toString(x))) + close;
    }

    /// <summary>
    /// Puts each element into the group of the first earlier element it is the same as; groups
    /// keep the order of their first elements, and elements keep their order within a group.
    /// </summary>
    public static FSharpList<FSharpList<a>> groupBy<a>(FSharpFunc<a, FSharpFunc<a, bool>> sameGroup, FSharpList<a> xs)
    {
        var groups = new System.Collections.Generic.List<System.Collections.Generic.List<a>>();
        foreach (a x in xs)
        {
            var g = groups.FirstOrDefault(gr => FSharpFunc<a, a>.InvokeFast<bool>(sameGroup, gr[0], x));
            if (g == null) groups.Add(g = new System.Collections.Generic.List<a>());
            g.Add(x);
        }
        return ListModule.OfSeq(groups.Select(g => ListModule.OfSeq(g)));
    }

    public static bool contains<a>(a x, FSharpList<a> xs)
    {
        return ListModule.Contains(x, xs);
    }

    /// <summary>
    /// sep between each two neighbours: [a; b; c] gives [a; sep; b; sep; c].
    /// </summary>
    public static FSharpList<a> intersperse<a>(FSharpList<a> xs, a sep)
    {
        return xs.IsEmpty ? xs : FSharpList<a>.Cons(xs.Head, ListModule.Collect(FSharpFunc<a, FSharpList<a>>.FromConverter(x => FSharpList<a>.Cons(sep, FSharpList<a>.Cons(x, FSharpList<a>.Empty))), xs.Tail));
    }
}

/// <summary>
/// Extensions of F#'s Set module.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Set
{
    public static FSharpSet<Tuple<a, b>> product<a, b>(FSharpSet<a> xs, FSharpSet<b> ys)
    {
        return SetModule.OfSeq(from x in xs from y in ys select Tuple.Create(x, y));
    }

    public static bool eq<a>(FSharpSet<a> xs, FSharpSet<a> ys)
    {
        return xs.IsSubsetOf(ys) && ys.IsSubsetOf(xs);
    }
}

[CompilationMapping(SourceConstructFlags.Module)]
public static class Ubiquitous
{
    /// <summary>
    /// F#'s structured "%A" text of any value.
    /// </summary>
    public static string toString<a>(a x)
    {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<a, string>, Unit, string, string, a>("%A")).Invoke(x);
    }
}
