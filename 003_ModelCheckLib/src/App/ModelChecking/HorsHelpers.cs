/*
 * Supports ordering and text output for HORSC values, which hold a nonterminal sort environment, a
 * variable sort environment, a rule map from nonterminals to lists of rewrite cases, and a start
 * nonterminal. Two comparison routines walk those four fields in a fixed order and stop at the
 * first difference: one uses the F# generic comparer and the other uses a comparer the caller
 * passes in. FormatEnv renders a sort environment by folding its map into "key : sort" strings.
 * The remaining classes are F# function objects: curried wrappers that each take one argument and
 * pass the remaining function to the next smaller wrapper, plus two helpers over the rule map and
 * its pairs.
 */
namespace App.ModelChecking
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;

    static class HorsHelpers
    {
        /// <summary>
        /// Orders two HORSC values field by field: nonterminals, then variables, then the rule map,
        /// then the start nonterminal. Each field is compared with
        /// LanguagePrimitives.GenericComparer, and the first non-zero result is returned. For
        /// example, if the nonterminal environments are equal and the variable comparison gives -1,
        /// the result is -1, and the rules and start are never examined.
        /// </summary>
        internal static int CompareHorsc(ModelCheckLib.HORSC @this, ModelCheckLib.HORSC obj, int n, Unit unitVar)
        {
            // Only a positive incoming n ends the comparison early. A zero or negative n is
            // dropped, and the result then comes from the fields alone.
            if (n > 0) return n;
            int nonTerminalResult;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            HORSSyntax.SortEnv<ModelCheckLib.NonTerminal> thisNonTerminals = @this.nonTerminals;
            HORSSyntax.SortEnv<ModelCheckLib.NonTerminal> otherNonTerminals = obj.nonTerminals;
            nonTerminalResult = thisNonTerminals.CompareTo(otherNonTerminals, genericComparer);
            if (nonTerminalResult < 0) return nonTerminalResult;
            if (nonTerminalResult > 0) return nonTerminalResult;
            genericComparer = LanguagePrimitives.GenericComparer;
            int variableResult;
            HORSSyntax.SortEnv<ModelCheckLib.Variable> thisVariables = @this.variables;
            HORSSyntax.SortEnv<ModelCheckLib.Variable> otherVariables = obj.variables;
            variableResult = thisVariables.CompareTo(otherVariables, genericComparer);
            if (variableResult < 0) return variableResult;
            if (variableResult > 0) return variableResult;
            // The rule map has no typed CompareTo call here, so the whole map of rule lists is
            // compared through the F# generic comparison intrinsic.
            int ruleResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>>(LanguagePrimitives.GenericComparer, @this.rules, obj.rules);
            if (ruleResult < 0) return ruleResult;
            if (ruleResult > 0) return ruleResult;
            genericComparer = LanguagePrimitives.GenericComparer;
            ModelCheckLib.NonTerminal thisStart = @this.start;
            ModelCheckLib.NonTerminal otherStart = obj.start;
            // This is reached only when the first three fields tie, so its result, zero included,
            // is the final answer.
            return thisStart.CompareTo(otherStart, genericComparer);
        }

        /// <summary>
        /// Uses the same field order and the same short-circuit on a positive n as CompareHorsc.
        /// The difference is that every field, including the rule map, is compared with the
        /// caller's comp instead of the generic comparer, so changing the order of steps here
        /// without matching CompareHorsc would make the two disagree.
        /// </summary>
        internal static int CompareHorscWithComparer(IComparer comp, ModelCheckLib.HORSC @this, ModelCheckLib.HORSC objTemp, int n, Unit unitVar)
        {
            if (n > 0) return n;
            int nonTerminalResult;
            HORSSyntax.SortEnv<ModelCheckLib.NonTerminal> thisNonTerminals = @this.nonTerminals;
            HORSSyntax.SortEnv<ModelCheckLib.NonTerminal> otherNonTerminals = objTemp.nonTerminals;
            nonTerminalResult = thisNonTerminals.CompareTo(otherNonTerminals, comp);
            if (nonTerminalResult < 0) return nonTerminalResult;
            if (nonTerminalResult > 0) return nonTerminalResult;
            int variableResult;
            HORSSyntax.SortEnv<ModelCheckLib.Variable> thisVariables = @this.variables;
            HORSSyntax.SortEnv<ModelCheckLib.Variable> otherVariables = objTemp.variables;
            variableResult = thisVariables.CompareTo(otherVariables, comp);
            if (variableResult < 0) return variableResult;
            if (variableResult > 0) return variableResult;
            int ruleResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>>(comp, @this.rules, objTemp.rules);
            if (ruleResult < 0) return ruleResult;
            if (ruleResult > 0) return ruleResult;
            ModelCheckLib.NonTerminal thisStart = @this.start;
            ModelCheckLib.NonTerminal otherStart = objTemp.start;
            return thisStart.CompareTo(otherStart, comp);
        }

        /// <summary>
        /// Folds the environment map from an empty list, so each entry becomes one "key : sort"
        /// string. Map.fold visits keys in ascending order and each string is consed to the front,
        /// so the list ends up in descending key order. For keys a and b it is ["b : …"; "a : …"].
        /// The list is then joined with an opening-brace prefix, a comma-and-newline separator and
        /// a closing-brace suffix.
        /// </summary>
        internal static string FormatEnv<TKey>(HORSSyntax.SortEnv<TKey> m) => List.toStringWithDelims<string>("    {\n      ", ",\n      ", "\n    }", MapModule.Fold<TKey, HORSSyntax.Sort, FSharpList<string>>(new SortEnvFoldFunction<TKey>(), FSharpList<string>.Empty, m.Env));

        /// <summary>
        /// The last stage of the NonTerminal, string, TermCase chain. It hands the TermCase to
        /// Inner and returns that string unchanged.
        /// </summary>
        [Serializable]
        internal class TermCaseFunction : FSharpFunc<ModelCheckLib.TermCase, string>
        {
            /// <summary>
            /// Holds the function left after the earlier arguments were applied. It is hidden from
            /// debugger variable windows.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ModelCheckLib.TermCase, string> Inner;

            internal TermCaseFunction(FSharpFunc<ModelCheckLib.TermCase, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(ModelCheckLib.TermCase term) => this.Inner.Invoke(term);
        }

        /// <summary>
        /// The middle stage of the TermCase chain. It takes the string argument and returns a
        /// TermCaseFunction.
        /// </summary>
        [Serializable]
        internal class StringTermCaseFunction : FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>> Inner;

            internal StringTermCaseFunction(FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<ModelCheckLib.TermCase, string> Invoke(string variables)
            {
                // Applies the string at once and wraps what remains, so the TermCase step still
                // goes through a wrapper object.
                FSharpFunc<ModelCheckLib.TermCase, string> next = this.Inner.Invoke(variables);
                return new HorsHelpers.TermCaseFunction(next);
            }
        }

        /// <summary>
        /// The head of the TermCase chain. Calling it with a nonterminal, then a string, then a
        /// TermCase gives the same string as applying Inner directly to all three.
        /// </summary>
        [Serializable]
        internal class NonTerminalTermCaseFunction : FSharpFunc<ModelCheckLib.NonTerminal, FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ModelCheckLib.NonTerminal, FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>>> Inner;

            internal NonTerminalTermCaseFunction(FSharpFunc<ModelCheckLib.NonTerminal, FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>> Invoke(ModelCheckLib.NonTerminal nonTerminal)
            {
                FSharpFunc<string, FSharpFunc<ModelCheckLib.TermCase, string>> next = this.Inner.Invoke(nonTerminal);
                return new HorsHelpers.StringTermCaseFunction(next);
            }
        }

        /// <summary>
        /// The final stage of the key-then-sort formatter. It forwards the sort to Inner.
        /// </summary>
        [Serializable]
        internal class SortStringFunction : FSharpFunc<HORSSyntax.Sort, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<HORSSyntax.Sort, string> Inner;

            internal SortStringFunction(FSharpFunc<HORSSyntax.Sort, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(HORSSyntax.Sort sort) => this.Inner.Invoke(sort);
        }

        /// <summary>
        /// Takes the map key and returns a SortStringFunction that waits for the sort.
        /// SortEnvFoldFunction uses this to wrap the "%A : %A" formatter.
        /// </summary>
        [Serializable]
        internal class GenericSortStringFunction<TKey> : FSharpFunc<TKey, FSharpFunc<HORSSyntax.Sort, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TKey, FSharpFunc<HORSSyntax.Sort, string>> Inner;

            internal GenericSortStringFunction(FSharpFunc<TKey, FSharpFunc<HORSSyntax.Sort, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<HORSSyntax.Sort, string> Invoke(TKey key)
            {
                FSharpFunc<HORSSyntax.Sort, string> next = this.Inner.Invoke(key);
                return new HorsHelpers.SortStringFunction(next);
            }
        }

        /// <summary>
        /// The folder passed to Map.fold in FormatEnv. It takes the accumulated list, a key and its
        /// sort, and returns a longer list.
        /// </summary>
        [Serializable]
        internal class SortEnvFoldFunction<TKey> : OptimizedClosures.FSharpFunc<FSharpList<string>, TKey, HORSSyntax.Sort, FSharpList<string>>
        {
            internal SortEnvFoldFunction()
            {
            }

            /// <summary>
            /// Prepends exactly one string for each entry, so the output list has as many items as
            /// the environment has keys.
            /// </summary>
            public override FSharpList<string> Invoke(FSharpList<string> xs, TKey k, HORSSyntax.Sort v)
            {
                // A new formatter is built on every call, once for each entry folded, using %A for
                // both the key and the sort.
                FSharpFunc<TKey, FSharpFunc<HORSSyntax.Sort, string>> formatter = PrintfModule.PrintFormatToStringThen<FSharpFunc<TKey, FSharpFunc<HORSSyntax.Sort, string>>>(new PrintfFormat<FSharpFunc<TKey, FSharpFunc<HORSSyntax.Sort, string>>, Unit, string, string, Tuple<TKey, HORSSyntax.Sort>>("%A : %A"));
                // InvokeFast applies the key and the sort in one call through the wrapper, and the
                // formatted text is consed in front of xs.
                return FSharpList<string>.Cons(FSharpFunc<TKey, HORSSyntax.Sort>.InvokeFast<string>(new HorsHelpers.GenericSortStringFunction<TKey>(formatter), k, v), xs);
            }
        }

        /// <summary>
        /// The final stage of the five-argument chain that ends in a NonTerminal. It forwards that
        /// nonterminal to Inner.
        /// </summary>
        [Serializable]
        internal class NonTerminalStringFunction : FSharpFunc<ModelCheckLib.NonTerminal, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ModelCheckLib.NonTerminal, string> Inner;

            internal NonTerminalStringFunction(FSharpFunc<ModelCheckLib.NonTerminal, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(ModelCheckLib.NonTerminal start) => this.Inner.Invoke(start);
        }

        /// <summary>
        /// Takes one string and returns a NonTerminalStringFunction that waits for the nonterminal.
        /// </summary>
        [Serializable]
        internal class StringNonTerminalStringFunction : FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>> Inner;

            internal StringNonTerminalStringFunction(FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<ModelCheckLib.NonTerminal, string> Invoke(string text)
            {
                FSharpFunc<ModelCheckLib.NonTerminal, string> next = this.Inner.Invoke(text);
                return new HorsHelpers.NonTerminalStringFunction(next);
            }
        }

        /// <summary>
        /// Takes one string and returns a StringNonTerminalStringFunction, so two more arguments
        /// remain.
        /// </summary>
        [Serializable]
        internal class StringStringNonTerminalFunction : FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>> Inner;

            internal StringStringNonTerminalFunction(FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>> Invoke(string text)
            {
                FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>> next = this.Inner.Invoke(text);
                return new HorsHelpers.StringNonTerminalStringFunction(next);
            }
        }

        /// <summary>
        /// Takes one string and returns a StringStringNonTerminalFunction, so three more arguments
        /// remain.
        /// </summary>
        [Serializable]
        internal class StringStringStringNonTerminalFunction : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>> Inner;

            internal StringStringStringNonTerminalFunction(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>> Invoke(string text)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>> next = this.Inner.Invoke(text);
                return new HorsHelpers.StringStringNonTerminalFunction(next);
            }
        }

        /// <summary>
        /// The head of the chain: four strings and then a NonTerminal. Each call strips one string
        /// and hands the rest to the next smaller wrapper, until NonTerminalStringFunction produces
        /// the result of Inner applied to all five.
        /// </summary>
        [Serializable]
        internal class StringStringStringStringNonTerminalFunction : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>>> Inner;

            internal StringStringStringStringNonTerminalFunction(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>> Invoke(string text)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.NonTerminal, string>>>> next = this.Inner.Invoke(text);
                return new HorsHelpers.StringStringStringNonTerminalFunction(next);
            }
        }

        /// <summary>
        /// Returns the rule-case list from a (nonterminal, rule list) pair and discards the
        /// nonterminal.
        /// </summary>
        [Serializable]
        internal class TupleSecondSelector : FSharpFunc<Tuple<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>, FSharpList<ModelCheckLib.RewriteRuleCase>>
        {
            internal TupleSecondSelector()
            {
            }

            public override FSharpList<ModelCheckLib.RewriteRuleCase> Invoke(Tuple<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>> tuple) => Operators.Snd<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>(tuple);
        }

        /// <summary>
        /// Turns the rule map into a list of (nonterminal, rule list) pairs. Map.toList yields them
        /// in ascending nonterminal order, so an empty map gives an empty list.
        /// </summary>
        [Serializable]
        internal class MapToListFunction : FSharpFunc<FSharpMap<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>, FSharpList<Tuple<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>>>
        {
            internal MapToListFunction()
            {
            }

            public override FSharpList<Tuple<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>> Invoke(FSharpMap<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>> table) => MapModule.ToList<ModelCheckLib.NonTerminal, FSharpList<ModelCheckLib.RewriteRuleCase>>(table);
        }
    }
}
