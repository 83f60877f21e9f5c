/*
 * Provides F#-style collection helpers to C#: a membership test on sequences, plus union,
 * inversion, key extraction, update and construction on immutable F# maps. Each operation builds a
 * small closure object subclassing FSharpFunc and passes it to a Seq, List or Map fold, which
 * accumulates the result from an initial state without changing the inputs. The map comprehension
 * turns each element into a map and merges these through union.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;

public static class Seq
{
    public static bool contains<a>(a x, IEnumerable<a> ys)
    {
        // TryFind yields None, represented as null, when no element matches, and it stops scanning
        // at the first match.
        return SeqModule.TryFind<a>(new ContainsPredicate<a>(x), ys) != null;
    }

    internal class ContainsPredicate<a> : FSharpFunc<a, bool>
    {
        public a x;

        internal ContainsPredicate(a x)
        {
            this.x = x;
        }

        public override bool Invoke(a y)
        {
            // Uses F# generic equality, so structural values such as tuples and lists compare by
            // content.
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(x, y);
        }
    }
}

public static class Map
{
    public static FSharpMap<a, b>
        union<a, b>(FSharpMap<a, b> m, FSharpMap<a, b> n)
    {
        // Folds n's entries into m, so on a shared key n's value wins: m={1:"a"} and
        // n={1:"b",2:"c"} give {1:"b",2:"c"}.
        return MapModule.Fold<a, b, FSharpMap<a, b>>(new UnionFolder<a, b>(), m, n);
    }

    public static FSharpMap<b, a> inverse<a, b>(FSharpMap<a, b> m)
    {
        // Map folds run in ascending key order, so when several keys share a value the largest key
        // is kept: {1:"x",2:"x"} gives {"x":2}.
        return MapModule.Fold<a, b, FSharpMap<b, a>>(new InverseFolder<a, b>(), MapModule.Empty<b, a>(), m);
    }

    public static FSharpList<a> domainList<a,b>(FSharpMap<a, b> m)
    {
        // Each key is consed on in ascending order, which leaves the list descending: keys 1,2,3
        // give [3;2;1].
        return MapModule.Fold<a, b, FSharpList<a>>(new DomainListFolder<a, b>(), FSharpList<a>.Empty, m);
    }

    public static FSharpSet<a> domain<a, b>(FSharpMap<a, b> m)
    {
        return MapModule.Fold<a, b, FSharpSet<a>>(new DomainSetFolder<a, b>(), SetModule.Empty<a>(), m);
    }

    /// <summary>
    /// Applies update to key's value, or adds key with dflt when the map has no such key.
    /// </summary>
    public static FSharpMap<k, v> updateOrDefault<k, v>(k key, FSharpFunc<v, v> update, v dflt, FSharpMap<k, v> m)
    {
        v old;
        // Add replaces any existing binding, and dflt is stored as it is, without update being
        // applied to it.
        return m.Add(key, m.TryGetValue(key, out old) ? update.Invoke(old) : dflt);
    }

    public static FSharpMap<k, v>
        init<k, v>(FSharpList<k> xs, v e)
    {
        // Duplicate keys in xs collapse to one entry, and an empty list gives an empty map.
        return ListModule.Fold<k, FSharpMap<k, v>>(new InitFolder<k, v>(e), MapModule.Empty<k, v>(), xs);
    }

    public class MapComprehension
    {
        public FSharpMap<k, v>
        For<k, v>(IEnumerable<Tuple<k, v>> s, FSharpFunc<Tuple<k, v>, FSharpMap< k,v>> f)
        {
            // Each tuple's map is unioned into the accumulator in sequence order, so a later
            // tuple's bindings override earlier ones for the same key.
            return SeqModule.Fold<Tuple<k, v>, FSharpMap<k, v>>(new ComprehensionFolder<k, v>(f), MapModule.Empty<k, v>(), s);
        }
    }

    /// <summary>
    /// Returns one instance shared through Fixtures.ComprehensionHolder, and MapComprehension holds
    /// no fields.
    /// </summary>
    public static MapComprehension mapComp { get { return Fixtures.ComprehensionHolder.Builder; } }

    internal class UnionFolder<a, b> : OptimizedClosures.FSharpFunc<FSharpMap<a, b>, a, b, FSharpMap<a, b>>
    {
        internal UnionFolder()
        {
        }

        public override FSharpMap<a, b> Invoke(FSharpMap<a, b> acc, a k, b x)
        {
            return acc.Add(k, x);
        }
    }

    internal class InverseFolder<a, b> : OptimizedClosures.FSharpFunc<FSharpMap<b, a>, a, b, FSharpMap<b, a>>
    {
        internal InverseFolder()
        {
        }

        public override FSharpMap<b, a> Invoke(FSharpMap<b, a> acc, a k, b x)
        {
            return acc.Add(x, k);
        }
    }

    internal class DomainListFolder<a, b> : OptimizedClosures.FSharpFunc<FSharpList<a>, a, b, FSharpList<a>>
    {
        internal DomainListFolder()
        {
        }

        public override FSharpList<a> Invoke(FSharpList<a> acc, a k, b x)
        {
            return FSharpList<a>.Cons(k, acc);
        }
    }

    internal class DomainSetFolder<a, b> : OptimizedClosures.FSharpFunc<FSharpSet<a>, a, b, FSharpSet<a>>
    {
        internal DomainSetFolder()
        {
        }

        public override FSharpSet<a> Invoke(FSharpSet<a> acc, a k, b x)
        {
            return acc.Add(k);
        }
    }

    internal class InitFolder<a, b> : OptimizedClosures.FSharpFunc<FSharpMap<a, b>, a, FSharpMap<a, b>>
    {
        public b e;

        internal InitFolder(b e)
        {
            this.e = e;
        }

        public override FSharpMap<a, b> Invoke(FSharpMap<a, b> acc, a x)
        {
            return MapModule.Add<a, b>(x, e, acc);
        }
    }

    internal class ComprehensionFolder<k, v> : OptimizedClosures.FSharpFunc<FSharpMap<k, v>, Tuple<k, v>, FSharpMap<k, v>>
    {
        public FSharpFunc<Tuple<k, v>, FSharpMap<k, v>> f;

        internal ComprehensionFolder(FSharpFunc<Tuple<k, v>, FSharpMap<k, v>> f)
        {
            this.f = f;
        }

        public override FSharpMap<k, v> Invoke(FSharpMap<k, v> acc, Tuple<k, v> x)
        {
            return Map.union(acc, f.Invoke(x));
        }
    }
}

namespace Fixtures
{
    internal static class ComprehensionHolder
    {
        internal static readonly Map.MapComprehension Builder = new Map.MapComprehension();
    }
}
