/*
 * Formats an automaton's transition map as text, and runs a depth-first search that checks whether
 * every cycle it closes keeps a single flag value. SearchReachable carries the current path,
 * newest entry first with each state tagged by a flag, and the set of states on that path.
 * ReachabilityPredicate wraps SearchReachable as a three-argument F# function so that
 * SetModule.ForAll can explore each successor by calling back into it. Successors come from
 * filtering transitionMap on the source state, flattening the target lists and tagging each state
 * with the parity of its index. The remaining closure classes forward curried calls to an inner
 * function one argument at a time, re-wrapping what is left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace App.ModelChecking {
    static partial class AutomatonHelpers {
        /// <summary>
        /// Turns the map into a list of (key, targets) pairs in ascending key order, as
        /// MapModule.ToList yields them. It converts each pair into a Transition through
        /// TransitionFactory, then passes that list and three delimiter strings to
        /// List.toStringWithDelims.
        /// </summary>
        internal static string FormatTransitions<TState, TLabel>(Microsoft.FSharp.Collections.FSharpMap<Tuple<TState, TLabel>, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<Tuple<int, TState>>>> ts) {

            return List.toStringWithDelims<ModelCheckLib.Transition<TState, TLabel>>("    {\n      ", ",\n      ", "\n    }", Microsoft.FSharp.Collections.ListModule.Map<Tuple<Tuple<TState, TLabel>, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<Tuple<int, TState>>>>, ModelCheckLib.Transition<TState, TLabel>>(new TransitionFactory<TState, TLabel>(), Microsoft.FSharp.Collections.MapModule.ToList(ts)));
        }
        /// <summary>
        /// Returns true when every path from visit either stops at a state with no outgoing
        /// transitions or loops back onto itself with matching flags. A loop matches when the
        /// revisited state's flag equals the flag of every entry pushed after its earlier visit. An
        /// empty successor set makes the ForAll below true, so dead ends never fail the check.
        /// </summary>
        internal static bool SearchReachable(ModelCheckLib.Automaton @this, Microsoft.FSharp.Collections.FSharpList<Tuple<ModelCheckLib.State, bool>> path, Microsoft.FSharp.Collections.FSharpSet<ModelCheckLib.State> seen, Tuple<ModelCheckLib.State, bool> visit) {

            ModelCheckLib.State q = visit.Item1;
            bool b = visit.Item2;
            // Built here so that each successor can be explored by partially applying it to the
            // new path and the new seen set.
            FSharpFunc<FSharpList<Tuple<ModelCheckLib.State, bool>>, FSharpFunc<FSharpSet<ModelCheckLib.State>, FSharpFunc<Tuple<ModelCheckLib.State, bool>, bool>>> explore = new ReachabilityPredicate(@this);
            // Here seen holds exactly the states on path, because both grow together below, so a
            // hit means a cycle has closed. TakeWhile keeps the entries newer than the earlier
            // visit of q. Worked example: with path [(s3,true),(s2,true),(s1,false)] and visit
            // (s2,true), only (s3,true) is taken and its flag matches, so the result is true. With
            // visit (s1,false), the taken entries carry true, so the result is false.
            if (SetModule.Contains(q, seen)) {
                return SeqModule.ForAll<Tuple<ModelCheckLib.State, bool>>(new MatchesFlagTest(b), SeqModule.TakeWhile<Tuple<ModelCheckLib.State, bool>>(new NotEqualToStateTest(q), path));
            }
            ParityTagger eval = new ParityTagger(@this);
            SecondItemSelector pop = new SecondItemSelector();
            // Keeps the map entries whose key's state is q, whatever the label. The fold then
            // flattens each entry's nested target lists into one list per entry and prepends it,
            // so the entry order comes out reversed. That order does not matter, because next is
            // turned into a set below.
            FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>> trs = MapModule.Fold<Tuple<ModelCheckLib.State, ModelCheckLib.Terminal>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>>(new PrependTransitionLayer(), FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>.Empty, MapModule.Filter<Tuple<ModelCheckLib.State, ModelCheckLib.Terminal>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>>(new StateTargetFilter(q), @this.transitionMap));
            // Drops the integer from each (int, state) target, leaving only the destination
            // states, duplicates included.
            FSharpList<ModelCheckLib.State> next = ListModule.Map<Tuple<int, ModelCheckLib.State>, ModelCheckLib.State>(pop, ListModule.Concat<Tuple<int, ModelCheckLib.State>>(trs));
            // Building a set removes duplicate destinations, so each distinct successor is
            // explored once per visit. Each successor's flag is whether its stateIndices value is
            // even.
            FSharpSet<Tuple<ModelCheckLib.State, bool>> nextseen = SetModule.Map<ModelCheckLib.State, Tuple<ModelCheckLib.State, bool>>(eval, new FSharpSet<ModelCheckLib.State>(next));
            // Prepending keeps the newest entry at the head, which is the order the TakeWhile
            // cycle check depends on.
            FSharpList<Tuple<ModelCheckLib.State, bool>> newpath = FSharpList<Tuple<ModelCheckLib.State, bool>>.Cons(new Tuple<ModelCheckLib.State, bool>(q, b), path);
            FSharpSet<ModelCheckLib.State> newseen = SetModule.Add(q, seen);
            // Each successor branch gets its own copy of the path and of the seen set. Sibling
            // branches do not share visited states, so a state reached through two different paths
            // is explored under each.
            return SetModule.ForAll<Tuple<ModelCheckLib.State, bool>>(FSharpFunc<FSharpList<Tuple<ModelCheckLib.State, bool>>, FSharpSet<ModelCheckLib.State>>.InvokeFast<FSharpFunc<Tuple<ModelCheckLib.State, bool>, bool>>(explore, newpath, newseen), nextseen);
        }

        /// <summary>
        /// Forwards a single string argument to the wrapped function and returns its result
        /// unchanged.
        /// </summary>
        [Serializable]
        internal class StringClosure : FSharpFunc<string, string> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> inner;
            internal StringClosure(FSharpFunc<string, string> inner) {
                this.inner = inner;
            }
            public override string Invoke(string text) {
                return inner.Invoke(text);
            }
        }

        /// <summary>
        /// Applies the first argument to the wrapped curried function and wraps the remaining
        /// string-to-string function in a StringClosure.
        /// </summary>
        [Serializable]
        internal class ValueStringClosure<TValue> : FSharpFunc<TValue, FSharpFunc<string, string>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TValue, FSharpFunc<string, string>> inner;
            internal ValueStringClosure(FSharpFunc<TValue, FSharpFunc<string, string>> inner) {
                this.inner = inner;
            }
            public override FSharpFunc<string, string> Invoke(TValue value) {
                FSharpFunc<string, string> rest = inner.Invoke(value);
                return new StringClosure(rest);
            }
        }

        /// <summary>
        /// Takes the first of two leading arguments and hands the rest of the curried chain to a
        /// ValueStringClosure, which takes the second.
        /// </summary>
        [Serializable]
        internal class PairedStringClosure<TFirst, TSecond> : FSharpFunc<TFirst, FSharpFunc<TSecond, FSharpFunc<string, string>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TFirst, FSharpFunc<TSecond, FSharpFunc<string, string>>> inner;
            internal PairedStringClosure(FSharpFunc<TFirst, FSharpFunc<TSecond, FSharpFunc<string, string>>> inner) {
                this.inner = inner;
            }
            public override FSharpFunc<TSecond, FSharpFunc<string, string>> Invoke(TFirst first) {
                FSharpFunc<TSecond, FSharpFunc<string, string>> rest = inner.Invoke(first);
                return new ValueStringClosure<TSecond>(rest);
            }
        }

        /// <summary>
        /// Builds a Transition from a (key, targets) map entry. It matches TransitionFactory with
        /// the type parameters fixed to State and Terminal.
        /// </summary>
        [Serializable]
        internal class StateTransitionFactory : FSharpFunc<Tuple<Tuple<ModelCheckLib.State, ModelCheckLib.Terminal>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>>, ModelCheckLib.Transition<ModelCheckLib.State, ModelCheckLib.Terminal>> {
            internal StateTransitionFactory() {
            }
            public override ModelCheckLib.Transition<ModelCheckLib.State, ModelCheckLib.Terminal> Invoke(Tuple<Tuple<ModelCheckLib.State, ModelCheckLib.Terminal>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>> entry) {
                Tuple<ModelCheckLib.State, ModelCheckLib.Terminal> key = entry.Item1;
                FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>> targets = entry.Item2;
                return new ModelCheckLib.Transition<ModelCheckLib.State, ModelCheckLib.Terminal>(key, targets);
            }
        }

        /// <summary>
        /// Used by FormatTransitions with ListModule.Map. It splits a map entry into its key and
        /// its nested target list and passes both to the Transition constructor.
        /// </summary>
        [Serializable]
        internal class TransitionFactory<TState, TLabel> : FSharpFunc<Tuple<Tuple<TState, TLabel>, FSharpList<FSharpList<Tuple<int, TState>>>>, ModelCheckLib.Transition<TState, TLabel>> {
            internal TransitionFactory() {
            }
            public override ModelCheckLib.Transition<TState, TLabel> Invoke(Tuple<Tuple<TState, TLabel>, FSharpList<FSharpList<Tuple<int, TState>>>> entry) {
                Tuple<TState, TLabel> key = entry.Item1;
                FSharpList<FSharpList<Tuple<int, TState>>> targets = entry.Item2;
                return new ModelCheckLib.Transition<TState, TLabel>(key, targets);
            }
        }

        /// <summary>
        /// Last link of the state-formatting chain: passes the State to the wrapped function and
        /// returns its string.
        /// </summary>
        [Serializable]
        internal class StateStringClosure : FSharpFunc<ModelCheckLib.State, string> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ModelCheckLib.State, string> inner;
            internal StateStringClosure(FSharpFunc<ModelCheckLib.State, string> inner) {
                this.inner = inner;
            }
            public override string Invoke(ModelCheckLib.State state) {
                return inner.Invoke(state);
            }
        }

        /// <summary>
        /// Applies one string label and wraps the remaining state-to-string function in a
        /// StateStringClosure.
        /// </summary>
        [Serializable]
        internal class LabelledStateStringClosure : FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>> inner;
            internal LabelledStateStringClosure(FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>> inner) {
                this.inner = inner;
            }
            public override FSharpFunc<ModelCheckLib.State, string> Invoke(string label) {
                FSharpFunc<ModelCheckLib.State, string> rest = inner.Invoke(label);
                return new StateStringClosure(rest);
            }
        }

        /// <summary>
        /// Applies one label and passes the rest, which still takes one label and a state, to
        /// LabelledStateStringClosure.
        /// </summary>
        [Serializable]
        internal class DoubleLabelStateClosure : FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>> inner;
            internal DoubleLabelStateClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>> inner) {
                this.inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>> Invoke(string label) {
                FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>> rest = inner.Invoke(label);
                return new LabelledStateStringClosure(rest);
            }
        }

        /// <summary>
        /// Outermost link of the chain: after three labels and a State have been supplied one at a
        /// time, the fully applied wrapped function produces the string.
        /// </summary>
        [Serializable]
        internal class TripleLabelStateClosure : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>>> inner;
            internal TripleLabelStateClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>>> inner) {
                this.inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>> Invoke(string label) {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<ModelCheckLib.State, string>>> rest = inner.Invoke(label);
                return new DoubleLabelStateClosure(rest);
            }
        }

        [Serializable]
        internal partial class ReachabilityPredicate : OptimizedClosures.FSharpFunc<FSharpList<Tuple<ModelCheckLib.State, bool>>, FSharpSet<ModelCheckLib.State>, Tuple<ModelCheckLib.State, bool>, bool> {
            /// <summary>
            /// The automaton that every recursive SearchReachable call receives, so its
            /// transitionMap and stateIndices stay the same throughout one search.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCheckLib.Automaton @this;
            internal ReachabilityPredicate(ModelCheckLib.Automaton @this) {
                this.@this = @this;
            }
            /// <summary>
            /// Takes the three curried arguments at once, letting InvokeFast in SearchReachable
            /// skip building intermediate closures, and rebuilds the visit tuple before recursing.
            /// </summary>
            public override bool Invoke(FSharpList<Tuple<ModelCheckLib.State, bool>> path, FSharpSet<ModelCheckLib.State> seen, Tuple<ModelCheckLib.State, bool> visit) {
                ModelCheckLib.State state = visit.Item1;
                bool flag = visit.Item2;
                return SearchReachable(this.@this, path, seen, new Tuple<ModelCheckLib.State, bool>(state, flag));
            }
        }

        /// <summary>
        /// Tests whether a path entry carries the same flag as the revisited state's current visit.
        /// </summary>
        [Serializable]
        internal class MatchesFlagTest : FSharpFunc<Tuple<ModelCheckLib.State, bool>, bool> {
            public bool expected;
            internal MatchesFlagTest(bool expected) {
                this.expected = expected;
            }
            public override bool Invoke(Tuple<ModelCheckLib.State, bool> entry) {
                return expected == entry.Item2;
            }
        }

        /// <summary>
        /// TakeWhile predicate that stays true until the path reaches the entry for the revisited
        /// state.
        /// </summary>
        [Serializable]
        internal class NotEqualToStateTest : FSharpFunc<Tuple<ModelCheckLib.State, bool>, bool> {
            public ModelCheckLib.State state;
            internal NotEqualToStateTest(ModelCheckLib.State state) {
                this.state = state;
            }
            public override bool Invoke(Tuple<ModelCheckLib.State, bool> entry) {
                // Compares with F# structural equality, so states that are distinct objects but
                // equal in value count as the same state.
                return !entry.Item1.Equals(state, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal partial class ParityTagger : FSharpFunc<ModelCheckLib.State, Tuple<ModelCheckLib.State, bool>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCheckLib.Automaton @this;
            internal ParityTagger(ModelCheckLib.Automaton @this) {
                this.@this = @this;
            }
            public override Tuple<ModelCheckLib.State, bool> Invoke(ModelCheckLib.State q) {
                // The flag is true for even indices and false for odd ones. For example, index 4
                // gives true and index 3 gives false.
                return new Tuple<ModelCheckLib.State, bool>(q, this.@this.stateIndices[q] % 2 == 0);
            }
        }

        /// <summary>
        /// Used to drop the integer component of a (int, state) target.
        /// </summary>
        [Serializable]
        internal class SecondItemSelector : FSharpFunc<Tuple<int, ModelCheckLib.State>, ModelCheckLib.State> {
            internal SecondItemSelector() {
            }
            public override ModelCheckLib.State Invoke(Tuple<int, ModelCheckLib.State> tuple) {
                return tuple.Item2;
            }
        }

        [Serializable]
        internal class PrependTransitionLayer : OptimizedClosures.FSharpFunc<FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>, Tuple<ModelCheckLib.State, ModelCheckLib.Terminal>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>> {
            internal PrependTransitionLayer() {
            }
            /// <summary>
            /// The key argument is ignored. Concat flattens the entry's list of target lists into
            /// one list, which becomes the new head of the accumulator.
            /// </summary>
            public override FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>> Invoke(FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>> l, Tuple<ModelCheckLib.State, ModelCheckLib.Terminal> key, FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>> trs) {
                return FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>.Cons(ListModule.Concat<Tuple<int, ModelCheckLib.State>>(trs), l);
            }
        }

        /// <summary>
        /// Holds the state being searched from (state) and the state found in a transition key
        /// (target).
        /// </summary>
        [Serializable]
        internal class StateEqualityTest : FSharpFunc<FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>, bool> {
            public ModelCheckLib.State state;
            public ModelCheckLib.State target;
            internal StateEqualityTest(ModelCheckLib.State state, ModelCheckLib.State target) {
                this.state = state;
                this.target = target;
            }
            public override bool Invoke(FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>> targets) {
                // The targets argument is ignored. An entry is kept purely because its source
                // state equals the one being searched.
                return state.Equals(target, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal class StateTargetFilter : FSharpFunc<Tuple<ModelCheckLib.State, ModelCheckLib.Terminal>, FSharpFunc<FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>, bool>> {
            public ModelCheckLib.State state;
            internal StateTargetFilter(ModelCheckLib.State state) {
                this.state = state;
            }
            /// <summary>
            /// MapModule.Filter calls this with the key first. It returns a second function that
            /// receives the targets and decides from the key's state alone.
            /// </summary>
            public override FSharpFunc<FSharpList<FSharpList<Tuple<int, ModelCheckLib.State>>>, bool> Invoke(Tuple<ModelCheckLib.State, ModelCheckLib.Terminal> key) {
                return new StateEqualityTest(state, key.Item1);
            }
        }
    }
}
