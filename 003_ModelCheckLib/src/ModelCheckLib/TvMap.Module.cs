using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace ModelCheckLib
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class TvMap
    {
        /// <summary>Given a set of choice trees (representing a set of paths), return all values guarded
        /// by one of those paths</summary>
        internal static FSharpList<c> FilterByChoices<c>(FSharpSet<ChoiceTree> cs, FSharpList<Tuple<ChoiceTree, c>> ts)
        {
            // Order of ts is kept, and a value appears once per matching pair, so duplicate guards
            // yield duplicate values.
            return ListModule.Choose(
                FSharpFunc<Tuple<ChoiceTree, c>, FSharpOption<c>>.FromConverter(
                    pair => SetModule.Contains(pair.Item1, cs) ? FSharpOption<c>.Some(pair.Item2) : null),
                ts);
        }

        /// <summary>Reification of type variables in the small model.  Neither reification from the
        /// paper is used.  Instead, a new reification is implemented to handle the high-order
        /// case.</summary>
        /// <param name="cs">The set of paths</param>
        /// <param name="reify">Function that concretizes one choicetree for the function's result.</param>
        /// <param name="c">The type variable representing the app function.</param>
        internal static FSharpSet<Tuple<IntTypeADT.IntType, int>> ReifyWithCache<a, b>(TvMap<a, b> m, FSharpSet<ChoiceTree> cs, FSharpFunc<TvType.TvTypeExpr, Tuple<IntTypeADT.IntType, int>> reify, TvType.TyVar c)
        {
            // First, check in the cache.  The cache is indexed first by cs and then by c.
            FSharpSet<Tuple<IntTypeADT.IntType, int>> res;
            if (Cfg.reifyCacheOpt.Value)
            {
                // If on, perform the caching described above.
                Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>> cached;
                if (m.reifyCacheMap.TryGetValue(cs, out cached))
                {
                    FSharpSet<Tuple<IntTypeADT.IntType, int>> hit;
                    if (cached.TryGetValue(c, out hit))
                    {
                        // If Cfg.checks is true, test to make sure the actual computation
                        // gives the same result as the cache.  Fail if it does not.
                        if (Cfg.checks.Value)
                        {
                            // With Cfg.checks on, every cache hit still runs the full computation,
                            // so caching saves no time in that mode.
                            FSharpSet<Tuple<IntTypeADT.IntType, int>> fresh = ReifyUncached(m, cs, reify, c);
                            if (!hit.Equals(fresh))
                            {
                                // Both results are printed with %A so the mismatch can be read
                                // from the message.
                                throw new Exception(string.Format("reifycache failed: ({0},{1}) -> '{2}' <> '{3}'", Show(c), Show(cs), Show(hit), Show(fresh)));
                            }
                        }
                        // Return the cached result
                        res = hit;
                    }
                    else
                    {
                        // Save the result to the cache
                        res = ReifyUncached(m, cs, reify, c);
                        cached.Add(c, res);
                    }
                }
                else
                {
                    // Save the result to the cache
                    res = ReifyUncached(m, cs, reify, c);
                    Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>> h = new Dictionary<TvType.TyVar, FSharpSet<Tuple<IntTypeADT.IntType, int>>>();
                    h.Add(c, res);
                    // The inner dictionary is created only on the first miss for this path set;
                    // later misses for other type variables add to it in the branch above.
                    m.reifyCacheMap[cs] = h;
                }
            }
            else
            {
                // If Cfg.reifyCacheOpt is false, don't perform any caching
                res = ReifyUncached(m, cs, reify, c);
            }
            DebugLine("Reify", "Reifying: {0} under {1}, got {2}", c, cs, res);
            return res;
        }

        /// <summary>The uncached reification of c under cs: every type guarded by a path in cs is
        /// reified, and the results form the set of argument types of c.</summary>
        internal static FSharpSet<Tuple<IntTypeADT.IntType, int>> ReifyUncached<a, b>(TvMap<a, b> m, FSharpSet<ChoiceTree> cs, FSharpFunc<TvType.TvTypeExpr, Tuple<IntTypeADT.IntType, int>> reify, TvType.TyVar c)
        {
            return SetModule.OfList(ListModule.Map(reify, FilterByChoices(cs, m.rhsList[c.value].openTypeList)));
        }

        /// <summary>Reify a type under the set of paths pi: each stem variable becomes the set of the
        /// types it is used at under pi, the state becomes an atom, and the priority is kept.</summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static Tuple<IntTypeADT.IntType, int> reify<a, b>(TvMap<a, b> m, TvType.TvTypeExpr t, FSharpSet<ChoiceTree> pi)
        {
            FSharpFunc<TvType.TvTypeExpr, Tuple<IntTypeADT.IntType, int>> r =
                FSharpFunc<TvType.TvTypeExpr, Tuple<IntTypeADT.IntType, int>>.FromConverter(x => reify(m, x, pi));
            IntTypeADT.IntType res = Intern(IntTypeADT.IntTypeImpl.NewAtom(t.StateValue));
            foreach (TvType.TyVar c in ListModule.Reverse(t.StemList))
                res = Intern(IntTypeADT.IntTypeImpl.NewArrow(ReifyWithCache(m, pi, r, c), res));
            return new Tuple<IntTypeADT.IntType, int>(res, t.PriorityValue);
        }

        /// <summary>The table of interned types is shared by the checks that run at once (the
        /// semi-algorithm and its dual), so it is used under a lock.</summary>
        private static IntTypeADT.IntType Intern(IntTypeADT.IntTypeImpl t)
        {
            lock (IntTypeADT.IntTypeModule.hashedTypes)
            {
                return IntTypeADT.IntTypeModule.Intern(t, null);
            }
        }

        /// <summary>Forget every cached reification; the types guarded by the paths change between
        /// rounds.</summary>
        public static void clearCache<a, b>(TvMap<a, b> m)
        {
            m.reifyCacheMap.Clear();
        }

        /// <summary>Add a formula to theta</summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static void add<a, b>(TvMap<a, b> m, TvType.TyVar c, ChoiceTree ct, TvType.TvTypeExpr t)
        {
            DebugLine("TvMap", "Adding {0} to {1}", t, c);
            RightHandSide<a, b> rhs = m.rhsList[c.value];
            // The new entry is prepended, so openTypeList holds the most recently added guard
            // first; introType and dominatedTyVars are carried over unchanged.
            m.rhsList[c.value] = new RightHandSide<a, b>(FSharpList<Tuple<ChoiceTree, TvType.TvTypeExpr>>.Cons(new Tuple<ChoiceTree, TvType.TvTypeExpr>(ct, t), m.rhsList[c.value].openTypeList), rhs.introType, rhs.dominatedTyVars);
        }

        /// <summary>Find all type variables reachable from another in Theta (not using substitution from Theta).
        /// Returns a list of (c, TVar, ct) tuples, where c is the type variable, TVar is the name to be used
        /// for type variable substitutions, and ct is the ChoiceTree instantiating c.</summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static FSharpList<Tuple<TvType.TyVar, a, ChoiceTree>> findIntro<a, T1>(TvMap<a, T1> m, ChoiceTreeStore cts, TvType.TyVar b, ChoiceTree ct)
        {
            // Collect assumes that the dominated type variables are not reified: it only works when applied
            // to linear theta.
            return FSharpList<Tuple<TvType.TyVar, a, ChoiceTree>>.Cons(
                new Tuple<TvType.TyVar, a, ChoiceTree>(b, m.rhsList[b.value].introType, ct),
                ListModule.Collect(
                    FSharpFunc<TvType.TyVar, FSharpList<Tuple<TvType.TyVar, a, ChoiceTree>>>.FromConverter(x => CollectIntros(m, cts, ct, x)),
                    m.rhsList[b.value].dominatedTyVars));
        }

        /// <summary>
        /// Recurses through dominatedTyVars with no visited set, so a cycle of dominance never
        /// terminates; dominateBy only rejects a variable dominating itself directly.
        /// </summary>
        private static FSharpList<Tuple<TvType.TyVar, a, ChoiceTree>> CollectIntros<a, T1>(TvMap<a, T1> m, ChoiceTreeStore cts, ChoiceTree ct, TvType.TyVar b)
        {
            // Every dominated variable reached from ct is looked up under the same root ct, not
            // under the choice found for its parent; a missing ct or b key throws
            // KeyNotFoundException.
            ChoiceTree choice = cts.pathDomination[ct][b];
            return FSharpList<Tuple<TvType.TyVar, a, ChoiceTree>>.Cons(
                new Tuple<TvType.TyVar, a, ChoiceTree>(b, m.rhsList[b.value].introType, choice),
                ListModule.Collect(
                    FSharpFunc<TvType.TyVar, FSharpList<Tuple<TvType.TyVar, a, ChoiceTree>>>.FromConverter(x => CollectIntros(m, cts, ct, x)),
                    m.rhsList[b.value].dominatedTyVars));
        }

        /// <summary>Record that d dominates c</summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static void dominateBy<a, b>(TvMap<a, b> m, TvType.TyVar c, TvType.TyVar d)
        {
            DebugLine("Order1", "{0} ({1}) dominates {2} ({3})", d, m.rhsList[d.value].openTypeList, c, m.rhsList[c.value].openTypeList);
            // A variable listed among its own dominated variables would make findIntro and
            // CollectIntros recurse forever.
            if (c.Equals((object)d, LanguagePrimitives.GenericEqualityComparer))
            {
                throw new Exception(string.Format("Error: aliasing {0} to itself in {1}", Show(c), Show(m)));
            }
            RightHandSide<a, b> rhs = m.rhsList[d.value];
            // New dominated variables are prepended, so the list is in reverse order of recording
            // and can hold duplicates.
            m.rhsList[d.value] = new RightHandSide<a, b>(rhs.openTypeList, rhs.introType, FSharpList<TvType.TyVar>.Cons(c, m.rhsList[d.value].dominatedTyVars));
        }

        private static bool IsDebugCategoryOn(string category)
        {
            if (!Debug.verbose.Value)
            {
                return false;
            }
            FSharpOption<FSharpSet<string>> categories = Debug.categories.Value;
            // A null option (None) means no category filter, so every category prints while
            // verbose is on.
            return categories == null || SetModule.Contains(category, categories.Value);
        }

        private static void DebugLine(string category, string format, params object[] args)
        {
            // Returns before formatting, so Show runs on the arguments only when the category is
            // enabled.
            if (!IsDebugCategoryOn(category))
            {
                return;
            }
            Console.Out.Write("[{0}] ", category);
            // Each argument is rendered with %A before formatting, so F# values print structurally
            // rather than through ToString.
            Console.Out.WriteLine(format, Array.ConvertAll(args, Show));
        }

        private static string Show(object value)
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<object, string>, Unit, string, string>("%A")).Invoke(value);
        }
    }
}
