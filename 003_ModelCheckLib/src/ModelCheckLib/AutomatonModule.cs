/*
 * Builds and transforms automata whose transition map sends each (state, terminal) pair to a list
 * of alternatives, each alternative being a list of (int, state) successors. ofSyntax turns a
 * parsed automaton into this form by resolving identifiers through the supplied lookup functions,
 * grouping transitions by source pair and merging their alternatives. IncrementPriorities replaces
 * each pair's alternatives with their Cartesian product, using Cartesian and CombineSuccessors,
 * and raises every priority by one. The remaining predicates test priority parity and whether each
 * pair has a single alternative. All per-element logic sits in small F# function classes handed to
 * SeqModule, ListModule, MapModule and SetModule folds and maps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;
using Microsoft.FSharp.Core;
using HORS = HORSSyntax;
using ModelCheckLib;
using Microsoft.FSharp.Collections;

namespace ModelCheckLib
{
	using Microsoft.FSharp.Core;
    using PrioritySequence = FSharpList<FSharpList<Tuple<int, State>>>;

    using Transition = Transition<State, Terminal>;
    using Pair = Tuple<State, Terminal>;

	public static partial class AutomatonModule
	{
		/// <summary>
		/// Curried step of Cartesian: it fixes the prefixes built so far and returns a function
		/// that extends each prefix by every element of the next list.
		/// </summary>
		internal static FSharpFunc<IEnumerable<T>, IEnumerable<IEnumerable<T>>> CrossAppend<U, T>(IEnumerable<U> acc) where U : IEnumerable<T>
		{
			return new AutomatonModule.CrossAppendFunction<U, T>(acc);
		}

		/// <summary>
		/// Folds from a single empty prefix. For example, [[1;2];[3]] goes {[]}, then {[1];[2]},
		/// then {[1;3];[2;3]}. An empty outer list yields one empty combination, and any empty
		/// inner list makes the whole result empty. The result is a lazy chain of iterators, so
		/// each enumeration recomputes the product.
		/// </summary>
		internal static IEnumerable<IEnumerable<T>> Cartesian<T>(FSharpList<FSharpList<T>> sequences)
		{
			return SeqModule.Fold<FSharpList<T>, IEnumerable<IEnumerable<T>>>(new AutomatonModule.SequenceOfSequencesFunction<T>(), SeqModule.Singleton<IEnumerable<T>>(SeqModule.Empty<T>()), sequences);
		}

		/// <summary>
		/// Picks one successor from each alternative in every possible way, and each pick becomes a
		/// new alternative. Because the folder conses, the order comes out reversed:
		/// [[(1,a);(1,b)];[(2,c)]] becomes [[(1,b);(2,c)];[(1,a);(2,c)]].
		/// </summary>
		internal static FSharpList<FSharpList<Tuple<int, State>>> CombineSuccessors(FSharpList<FSharpList<Tuple<int, State>>> s)
		{
			return SeqModule.Fold<IEnumerable<Tuple<int, State>>, FSharpList<FSharpList<Tuple<int, State>>>>(new AutomatonModule.CombineSuccessorsFolder(), FSharpList<FSharpList<Tuple<int, State>>>.Empty, Cartesian<Tuple<int, State>>(s));
		}

		/// <summary>
		/// Only states that have an entry in stateIndices are visited, crossed with every terminal
		/// of the alphabet. Transitions from states without a priority therefore do not reach the
		/// new map. Adding one flips every priority's parity, so an automaton passing isTrivial
		/// yields one passing isCoTrivial, and the reverse also holds.
		/// </summary>
		public static Automaton IncrementPriorities(Automaton a)
		{
			FSharpFunc<FSharpMap<Pair, PrioritySequence>, FSharpFunc<Pair, FSharpMap<Pair, PrioritySequence>>> func = new AutomatonModule.PriorityMapFolder(a);
			FSharpMap<Pair, PrioritySequence> theMap = SetModule.Fold<Pair, FSharpMap<Pair, PrioritySequence>>(func, MapModule.Empty<Pair, PrioritySequence>(), Set.product<State, Terminal>(Map.domain<State, int>(a.stateIndices), a.alphabetSet));
			// Constructor arguments are the alphabet, the priorities, the transition map and the
			// initial state, the same order ofSyntax uses.
			return new Automaton(a.alphabetSet, MapModule.Map<State, int, int>(new AutomatonModule.PriorityIncrementer(), a.stateIndices), theMap, a.initialState);
		}

		/// <summary>
		/// An automaton with no prioritised states passes vacuously.
		/// </summary>
		public static bool isTrivial(Automaton a)
		{
			return MapModule.ForAll<State, int>(new AutomatonModule.TrivialPredicate(), a.stateIndices);
		}

		public static bool isCoTrivial(Automaton a)
		{
			// C# remainder keeps the sign, so a negative odd priority gives -1 and still counts as
			// odd here.
			return MapModule.ForAll<State, int>(new AutomatonModule.CoTrivialPredicate(), a.stateIndices);
		}

		public static bool isConjunctive(Automaton a)
		{
			// Each pair present in the map must carry exactly one alternative. Pairs absent from
			// the map are not checked, and an empty map passes.
			return MapModule.ForAll<Pair, PrioritySequence>(new AutomatonModule.ConjunctivePredicate(), a.transitionMap);
		}

		internal static FSharpFunc<ModelCheckLib.Transition<T, U>, FSharpList<FSharpList<Tuple<int, T>>>> TransitionRhs<T, U>()
		{
			return new AutomatonModule.TransitionRhsFunction<T, U>();
		}

		/// <summary>
		/// The counts 1, 1, 3 expose ofSyntax to F# as curried: first the automaton, then the
		/// terminal set, then the three lookups as one tuple.
		/// </summary>
		[CompilationArgumentCounts(new int[] { 1, 1, 3 })]
		public static Automaton ofSyntax(HORS.SynPAutomaton a, FSharpSet<Terminal> ts, FSharpFunc<HORS.SynIdent, FSharpOption<NonTerminal>> ntmap, FSharpFunc<HORS.SynIdent, FSharpOption<Terminal>> tmap, FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap)
		{
			// The converter unwraps each lookup with OptionModule.GetValue, which throws when an
			// identifier does not resolve.
			FSharpFunc<HORS.SynTransition, Transition> converter = new AutomatonModule.SynTransitionConverter(tmap, smap);
			// Transitions that SameSourceComparer judges equal share a group. At this point each
			// converted transition holds exactly one alternative.
			FSharpList<FSharpList<Transition>> groups = List.groupBy<Transition>(new AutomatonModule.SameSourceComparer(), ListModule.Map<HORS.SynTransition, Transition>(converter, a.Transitions));
			// Each group contributes one map entry. If two groups carry the same key, the later
			// Add replaces the earlier one.
			FSharpMap<Pair, PrioritySequence> m = ListModule.Fold<FSharpList<Transition>, FSharpMap<Pair, PrioritySequence>>(new AutomatonModule.TransitionGroupFolder(), MapModule.Empty<Pair, PrioritySequence>(), groups);
			// A state listed twice in the priorities keeps the last value given.
			FSharpMap<State, int> pr = ListModule.Fold<Tuple<HORS.SynIdent, int>, FSharpMap<State, int>>(new AutomatonModule.PriorityFolder(smap), MapModule.Empty<State, int>(), a.Priorities);
			// The initial state is the source of the first transition. Head throws when the
			// automaton has no transitions.
			HORS.SynIdent state = a.Transitions.Head.State;
			return new Automaton(ts, pr, m, OptionModule.GetValue<State>(smap.Invoke(state)));
		}

		[Serializable]
		internal class CrossAppendFunction<U, T> : FSharpFunc<IEnumerable<T>, IEnumerable<IEnumerable<T>>> where U : IEnumerable<T>
		{
			/// <summary>
			/// The prefixes are enumerated anew each time the result of Invoke is enumerated. The
			/// argument sequence is enumerated once per prefix.
			/// </summary>
			public IEnumerable<U> acc;
			internal CrossAppendFunction(IEnumerable<U> acc)
			{
				this.acc = acc;
			}

			public override IEnumerable<IEnumerable<T>> Invoke(IEnumerable<T> sequence)
			{
				foreach (U x in this.acc)
				{
					foreach (T y in sequence)
					{
						// Builds a new sequence rather than changing x. For example, prefix [1]
						// with y = 3 gives [1;3].
						yield return SeqModule.Append<T>(x, FSharpList<T>.Cons(y, FSharpList<T>.Empty));
					}
				}
			}
		}

		[Serializable]
		internal class ListToSequenceFunction<T> : FSharpFunc<FSharpList<T>, IEnumerable<IEnumerable<T>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<IEnumerable<T>, IEnumerable<IEnumerable<T>>> appender;
			internal ListToSequenceFunction(FSharpFunc<IEnumerable<T>, IEnumerable<IEnumerable<T>>> appender)
			{
				this.appender = appender;
			}
			public override IEnumerable<IEnumerable<T>> Invoke(FSharpList<T> list)
			{
				// Adapts the appender so a fold over FSharpList elements can call it directly.
				return this.appender.Invoke(list);
			}
		}

		[Serializable]
		internal class SequenceOfSequencesFunction<T> : FSharpFunc<IEnumerable<IEnumerable<T>>, FSharpFunc<FSharpList<T>, IEnumerable<IEnumerable<T>>>>
		{
			internal SequenceOfSequencesFunction()
			{
			}
			/// <summary>
			/// Fold step of Cartesian: the accumulator is the product so far, and the returned
			/// function extends it by one more list.
			/// </summary>
			public override FSharpFunc<FSharpList<T>, IEnumerable<IEnumerable<T>>> Invoke(IEnumerable<IEnumerable<T>> acc)
			{
				FSharpFunc<IEnumerable<T>, IEnumerable<IEnumerable<T>>> appender = AutomatonModule.CrossAppend<IEnumerable<T>, T>(acc);
				return new AutomatonModule.ListToSequenceFunction<T>(appender);
			}
		}

		[Serializable]
		internal partial class CombineSuccessorsFolder : OptimizedClosures.FSharpFunc<PrioritySequence, IEnumerable<Tuple<int, State>>, PrioritySequence>
		{
			internal CombineSuccessorsFolder()
			{
			}
			public override PrioritySequence Invoke(PrioritySequence acc, IEnumerable<Tuple<int, State>> combo)
			{
				// Each combination becomes one alternative of the result.
				return PrioritySequence.Cons(ListModule.OfSeq<Tuple<int, State>>(combo), acc);
			}
		}

		[Serializable]
		internal class PriorityMapFolder : OptimizedClosures.FSharpFunc<FSharpMap<Pair, PrioritySequence>, Pair, FSharpMap<Pair, PrioritySequence>>
		{
			public Automaton Source;
			internal PriorityMapFolder(Automaton a)
			{
				this.Source = a;
			}
			public override FSharpMap<Pair, PrioritySequence> Invoke(FSharpMap<Pair, PrioritySequence> ts, Pair pair)
			{
				State state = pair.Item1;
				Terminal symbol = pair.Item2;
				FSharpOption<PrioritySequence> fSharpOption = MapModule.TryFind<Pair, PrioritySequence>(new Pair(state, symbol), this.Source.transitionMap);
				// A missing key comes back as null, which is how F# represents None.
				if (fSharpOption != null)
				{
					PrioritySequence value = fSharpOption.Value;
					PrioritySequence pseqs = AutomatonModule.CombineSuccessors(value);
					// TailOrNull is null only for the empty list. So a pair whose product is
					// empty, because one of its alternatives has no successors, is left out of the
					// new map.
					if (pseqs.TailOrNull == null)
					{
						return ts;
					}
					Pair key = new Pair(state, symbol);
					return ts.Add(key, pseqs);
				}
				else
				{
					Pair key2 = new Pair(state, symbol);
					// A pair with no transition gets one empty alternative, [[]], rather than no
					// alternatives.
					PrioritySequence pseqs2 = PrioritySequence.Cons(FSharpList<Tuple<int, State>>.Empty, PrioritySequence.Empty);
					return ts.Add(key2, pseqs2);
				}
			}
		}

		[Serializable]
		internal class PriorityIncrementer : OptimizedClosures.FSharpFunc<State, int, int>
		{
			internal PriorityIncrementer()
			{
			}
			public override int Invoke(State state, int n)
			{
				// The state is ignored, and each priority rises by exactly one.
				return n + 1;
			}
		}

		[Serializable]
		internal partial class TrivialPredicate : OptimizedClosures.FSharpFunc<State, int, bool>
		{
			internal TrivialPredicate()
			{
			}
			/// <summary>
			/// Even priority: every infinite path through such states is accepted.
			/// </summary>
			public override bool Invoke(State q, int priority)
			{
				return priority % 2 == 0;
			}
		}

		[Serializable]
		internal partial class CoTrivialPredicate : OptimizedClosures.FSharpFunc<State, int, bool>
		{
			internal CoTrivialPredicate()
			{
			}
			/// <summary>
			/// Odd priority: the dual of TrivialPredicate.
			/// </summary>
			public override bool Invoke(State q, int priority)
			{
				return priority % 2 != 0;
			}
		}

		[Serializable]
		internal class SingleSuccessorPredicate : FSharpFunc<PrioritySequence, bool>
		{
			internal SingleSuccessorPredicate()
			{
			}
			public override bool Invoke(PrioritySequence rhs)
			{
				// Length walks the whole list, so a long list of alternatives costs linear time.
				return rhs.Length == 1;
			}
		}

		[Serializable]
		internal class ConjunctivePredicate : FSharpFunc<Pair, FSharpFunc<PrioritySequence, bool>>
		{
			internal ConjunctivePredicate()
			{
			}
			public override FSharpFunc<PrioritySequence, bool> Invoke(Pair pair)
			{
				// The key is ignored, and only the value is tested.
				return new AutomatonModule.SingleSuccessorPredicate();
			}
		}

		[Serializable]
		internal class SuccessorStateMapper : FSharpFunc<Tuple<int, HORS.SynIdent>, Tuple<int, State>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap;
			internal SuccessorStateMapper(FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap)
			{
				this.smap = smap;
			}
			public override Tuple<int, State> Invoke(Tuple<int, HORS.SynIdent> succ)
			{
				int direction = succ.Item1;
				HORS.SynIdent ident = succ.Item2;
				// The int is kept as is. Only the identifier is resolved, and it throws if smap
				// has no state for it.
				return new Tuple<int, State>(direction, OptionModule.GetValue<State>(this.smap.Invoke(ident)));
			}
		}

		[Serializable]
		internal class SynTransitionConverter : FSharpFunc<HORS.SynTransition, Transition>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<HORS.SynIdent, FSharpOption<Terminal>> tmap;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap;
			internal SynTransitionConverter(FSharpFunc<HORS.SynIdent, FSharpOption<Terminal>> tmap, FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap)
			{
				this.tmap = tmap;
				this.smap = smap;
			}
			public override Transition Invoke(HORS.SynTransition tr)
			{
				HORS.SynIdent ident = tr.State;
				State state = OptionModule.GetValue<State>(this.smap.Invoke(ident));
				ident = tr.Symbol;
				Pair label = new Pair(state, OptionModule.GetValue<Terminal>(this.tmap.Invoke(ident)));
				FSharpList<Tuple<int, State>> successors = ListModule.Map<Tuple<int, HORS.SynIdent>, Tuple<int, State>>(new AutomatonModule.SuccessorStateMapper(this.smap), tr.Succs);
				// Wrapping the successor list as the sole alternative lets TransitionGroupFolder
				// concatenate alternatives across a group.
				return new Transition(label, PrioritySequence.Cons(successors, PrioritySequence.Empty));
			}
		}

		[Serializable]
		internal partial class TransitionRhsFunction<T, U> : FSharpFunc<ModelCheckLib.Transition<T, U>, FSharpList<FSharpList<Tuple<int, T>>>>
		{
			internal TransitionRhsFunction()
			{
			}
			/// <summary>
			/// The alternatives (successor lists) of the transition, which TransitionGroupFolder
			/// concatenates over a group.
			/// </summary>
			public override FSharpList<FSharpList<Tuple<int, T>>> Invoke(ModelCheckLib.Transition<T, U> tr)
			{
				return tr.Rhs;
			}
		}

		[Serializable]
		internal class SameSourceComparer : OptimizedClosures.FSharpFunc<Transition, Transition, bool>
		{
			internal SameSourceComparer()
			{
			}
			public override bool Invoke(Transition tr1, Transition tr2)
			{
				Pair first = tr1.Lhs;
				Pair second = tr2.Lhs;
				State firstState = first.Item1;
				Terminal firstSymbol = first.Item2;
				State secondState = second.Item1;
				Terminal secondSymbol = second.Item2;
				// Both the state and the terminal must match under F# generic equality. The
				// terminal is compared only when the states agree.
				if (firstState.Equals(secondState, LanguagePrimitives.GenericEqualityComparer))
				{
					return firstSymbol.Equals(secondSymbol, LanguagePrimitives.GenericEqualityComparer);
				}
				return false;
			}
		}

		[Serializable]
		internal class TransitionGroupFolder : OptimizedClosures.FSharpFunc<FSharpMap<Pair, PrioritySequence>, FSharpList<Transition>, FSharpMap<Pair, PrioritySequence>>
		{
			internal TransitionGroupFolder()
			{
			}
			public override FSharpMap<Pair, PrioritySequence> Invoke(FSharpMap<Pair, PrioritySequence> m, FSharpList<Transition> trs)
			{
				// The key is taken from the first member, so the group must be non-empty. Its
				// members share that key through SameSourceComparer.
				Pair key = trs.Head.Lhs;
				// Concatenates the alternatives of every transition in the group, in list order.
				PrioritySequence value = ListModule.Collect<Transition, FSharpList<Tuple<int, State>>>(AutomatonModule.TransitionRhs<State, Terminal>(), trs);
				return m.Add(key, value);
			}
		}

		[Serializable]
		internal class PriorityFolder : OptimizedClosures.FSharpFunc<FSharpMap<State, int>, Tuple<HORS.SynIdent, int>, FSharpMap<State, int>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap;
			internal PriorityFolder(FSharpFunc<HORS.SynIdent, FSharpOption<State>> smap)
			{
				this.smap = smap;
			}
			public override FSharpMap<State, int> Invoke(FSharpMap<State, int> m, Tuple<HORS.SynIdent, int> entry)
			{
				HORS.SynIdent ident = entry.Item1;
				int priority = entry.Item2;
				// The priority entry is resolved through smap the same way transitions are, and it
				// throws for an unknown state.
				State key = OptionModule.GetValue<State>(this.smap.Invoke(ident));
				return m.Add(key, priority);
			}
		}

	}
}
