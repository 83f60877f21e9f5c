/*
 * Converts a parsed scheme (SynScheme) into a HORSC value and rewrites ground terms with it.
 * ofSyntax turns each syntactic rule into a RewriteRuleCase and groups the rules by their
 * left-hand nonterminal. It rejects any nonterminal that does not have exactly one rule. It then
 * builds sort environments for terminals, nonterminals and rule variables from the scheme's
 * context, taking variable sorts from PairArgsWithSorts. reduce uses the rule map of the finished
 * HORSC: it rewrites a nonterminal head once and passes through terminal heads into their
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using HORSSyntax;

namespace ModelCheckLib
{
    public static class HORSCModule
    {
        /// <summary>
        /// Folds over every entry of the scheme's context. An identifier is kept, under its
        /// converted key, only when synmap returns Some for it. Passing tmap or ntmap therefore
        /// selects the terminal or nonterminal entries of the same context.
        /// </summary>
        internal static SortEnv<T> MakeSortEnv<T>(SynScheme s, FSharpFunc<SynIdent, FSharpOption<T>> synmap)
        {
            return new SortEnv<T>(
                MapModule.Fold<SynIdent, Sort, FSharpMap<T, Sort>>(
                    FSharpFunc<FSharpMap<T, Sort>, FSharpFunc<SynIdent, FSharpFunc<Sort, FSharpMap<T, Sort>>>>.FromConverter(
                        m => FSharpFunc<SynIdent, FSharpFunc<Sort, FSharpMap<T, Sort>>>.FromConverter(
                            id => FSharpFunc<Sort, FSharpMap<T, Sort>>.FromConverter(
                                sort =>
                                {
                                    FSharpOption<T> v = synmap.Invoke(id);
                                    // A null FSharpOption is None, so identifiers of the other
                                    // kind are skipped. If two identifiers convert to the same
                                    // key, the one folded later overwrites the earlier sort.
                                    return v != null ? m.Add(v.Value, sort) : m;
                                }))),
                    MapModule.Empty<T, Sort>(), s.Cxt.Env));
        }

        /// <summary>
        /// Pairs each parameter with the domain of one arrow of the sort, then recurses on the
        /// codomain. The arrows must be used up exactly. For example, [x;y] with o-&gt;o-&gt;o
        /// gives [(x,o);(y,o)]. But [x] with the same sort stops at o-&gt;o with no parameters left
        /// and fails.
        /// </summary>
        internal static FSharpList<Tuple<T, Sort>> PairArgsWithSorts<T>(Tuple<FSharpList<T>, Sort> varsAndSort)
        {
            FSharpList<T> vars = varsAndSort.Item1;
            Sort sort = varsAndSort.Item2;

            if (sort is Sort.SArrow)
            {
                Sort.SArrow arrow = (Sort.SArrow)sort;
                // TailOrNull is null only for the empty F# list, so this means there are
                // parameters left to pair.
                if (vars.TailOrNull != null)
                {
                    FSharpList<T> rest = vars.TailOrNull;
                    T first = vars.HeadOrDefault;
                    Sort codomain = arrow.Item2;
                    Sort domain = arrow.Item1;
                    return FSharpList<Tuple<T, Sort>>.Cons(new Tuple<T, Sort>(first, domain), PairArgsWithSorts<T>(new Tuple<FSharpList<T>, Sort>(rest, codomain)));
                }
            }
            else if (vars.TailOrNull == null)
            {
                // This is the only successful base case: no parameters remain and the remaining
                // sort is not an arrow.
                return FSharpList<Tuple<T, Sort>>.Empty;
            }
            // Reached for an arrow with no parameters left, or for a non-arrow with parameters
            // left. The continuation throws an Exception carrying the formatted message, so the
            // return below never gives a value.
            FSharpFunc<Sort, FSharpFunc<FSharpList<T>, FSharpList<Tuple<T, Sort>>>> fail = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpList<Tuple<T, Sort>>, FSharpFunc<Sort, FSharpFunc<FSharpList<T>, FSharpList<Tuple<T, Sort>>>>>(
              FSharpFunc<string, FSharpList<Tuple<T, Sort>>>.FromConverter(message => { throw new Exception(message); }),
              new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<Sort, FSharpFunc<FSharpList<T>, FSharpList<Tuple<T, Sort>>>>, Unit, string, FSharpList<Tuple<T, Sort>>, Tuple<Sort, FSharpList<T>>>("Bad arity for a nonterminal: '%A' '%A'")
                );

            // Applies the printf format to the sort and the parameter list in that order, matching
            // the two %A holes.
            return FSharpFunc<Sort, FSharpList<T>>.InvokeFast(FSharpFunc<Sort, FSharpFunc<FSharpList<T>, FSharpList<Tuple<T, Sort>>>>.FromConverter(
              (arg10 => {
                  FSharpFunc<FSharpList<T>, FSharpList<Tuple<T, Sort>>> clo2 = fail.Invoke(arg10);
                  return FSharpFunc<FSharpList<T>, FSharpList<Tuple<T, Sort>>>.FromConverter(
                    (arg20 => { return clo2.Invoke(arg20); })
                  );
              })), sort, vars);
        }

        public static HORSC ofSyntax(SynScheme s, FSharpFunc<SynIdent, FSharpOption<NonTerminal>> ntmap, FSharpFunc<SynIdent, FSharpOption<Terminal>> tmap, FSharpFunc<SynIdent, FSharpOption<State>> smap)
        {
            // Fold step that registers one rule parameter in a per-rule variable map through
            // ClassificationModule.mkSym.
            FSharpFunc<FSharpMap<SynIdent, Variable>, FSharpFunc<SynIdent, FSharpMap<SynIdent, Variable>>> mkv =
              FSharpFunc<FSharpMap<SynIdent, Variable>, FSharpFunc<SynIdent, FSharpMap<SynIdent, Variable>>>.FromConverter(
              (m => FSharpFunc<SynIdent, FSharpMap<SynIdent, Variable>>.FromConverter((i => ClassificationModule.mkSym(FSharpFunc<Identifier.Ident, Variable>.FromConverter((id => new Variable(id))), FSharpFunc<Variable, Identifier.Ident>.FromConverter((nt => nt.name)), m, i)))));

            FSharpFunc<SynRule, RewriteRuleCase> mk = FSharpFunc<SynRule, RewriteRuleCase>.FromConverter(r =>
            {
                // Each rule gets its own variable map, so parameter names are local to their rule.
                FSharpMap<SynIdent, Variable> m = ListModule.Fold<SynIdent, FSharpMap<SynIdent, Variable>>(mkv, MapModule.Empty<SynIdent, Variable>(), r.Vars);

                FSharpFunc<SynIdent, FSharpOption<Variable>> vmap = FSharpFunc<SynIdent, FSharpOption<Variable>>.FromConverter((e => MapModule.TryFind(e, m)));

                SynIdent id1 = ((r.Head));
                // OptionModule.GetValue throws if ntmap does not know the head, or if vmap does
                // not know a parameter.
                return new RewriteRuleCase(
                    OptionModule.GetValue<NonTerminal>(ntmap.Invoke(id1)),
                    ListModule.Map<SynIdent, Variable>(FSharpFunc<SynIdent, Variable>.FromConverter((x => OptionModule.GetValue<Variable>(vmap.Invoke(x)))), r.Vars),
                    TermCaseModule.ofSyntax(vmap, ntmap, tmap, smap, r.Rhs)
                );
            });

            // Rules whose left-hand nonterminals are equal under generic equality end up in the
            // same group.
            FSharpList<FSharpList<RewriteRuleCase>> xs = List.groupBy<RewriteRuleCase>(
              FSharpFunc<RewriteRuleCase, FSharpFunc<RewriteRuleCase, bool>>.FromConverter(
              (r1 => FSharpFunc<RewriteRuleCase, bool>.FromConverter(
                  (r2 => r1.LeftHandSide.Equals(r2.LeftHandSide, LanguagePrimitives.GenericEqualityComparer)
                    )
                )
              )),
              ListModule.Map<SynRule, RewriteRuleCase>(mk, s.Rules)
            );


            FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>> rs = ListModule.Fold<FSharpList<RewriteRuleCase>, FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>>(
              FSharpFunc<FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>, FSharpFunc<FSharpList<RewriteRuleCase>, FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>>>.FromConverter(
                (m => 
                    FSharpFunc<FSharpList<RewriteRuleCase>, FSharpMap<NonTerminal, FSharpList<RewriteRuleCase>>>.FromConverter(
                        (group => {
                            NonTerminal nt = group.Head.LeftHandSide;
                            // If two groups shared a nonterminal, Add would keep only the later
                            // one. Every group's Head exists because groupBy yields groups built
                            // from rules.
                            return m.Add(nt, group);
                        })
                    )
                )
              ),
              MapModule.Empty<NonTerminal, FSharpList<RewriteRuleCase>>(),
              xs);

            // Adapts PairArgsWithSorts to Variable so it can be passed to ListModule.Collect
            // below.
            FSharpFunc<Tuple<FSharpList<Variable>, Sort>, FSharpList<Tuple<Variable, Sort>>> specializedFunc = FSharpFunc<Tuple<FSharpList<Variable>, Sort>, FSharpList<Tuple<Variable, Sort>>>.FromConverter(
                varsAndSort =>
                {
                    FSharpList<Variable> vars = varsAndSort.Item1;
                    Sort sort = varsAndSort.Item2;
                    return HORSCModule.PairArgsWithSorts<Variable>(new Tuple<FSharpList<Variable>, Sort>(vars, sort));
                });

             // Looks for any nonterminal whose rule list does not have length 1.
             FSharpOption<NonTerminal> cp = MapModule.TryFindKey<NonTerminal, FSharpList<RewriteRuleCase>>(FSharpFunc<NonTerminal, FSharpFunc<FSharpList<RewriteRuleCase>, bool>>.FromConverter(nt => FSharpFunc<FSharpList<RewriteRuleCase>, bool>.FromConverter(rules => !(rules.Length == 1))), rs);

             // This check must come before the variable environment is built. That step reads
             // rs[...].Head and assumes it is the nonterminal's only rule.
             if (cp != null)
             {
             FSharpOption<NonTerminal> cp1 = cp;
             NonTerminal p = cp1.Value;

                 // As in PairArgsWithSorts, the continuation throws, so reaching this branch
                 // always ends in an Exception naming the nonterminal and its rules.
                 var a1 = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<NonTerminal, FSharpFunc<FSharpList<RewriteRuleCase>, Unit>>>(
                     FSharpFunc<string, Unit>.FromConverter(message=>{ throw new Exception(message); }),
                     new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<NonTerminal, FSharpFunc<FSharpList<RewriteRuleCase>, Unit>>, Unit, string, Unit, Tuple<NonTerminal, FSharpList<RewriteRuleCase>>>(
                           "NonTerminal %A does not have exactly one RHS: '%A'"));
                   FSharpFunc<NonTerminal, FSharpList<RewriteRuleCase>>.InvokeFast<Unit>(
                     FSharpFunc<NonTerminal, FSharpFunc<FSharpList<RewriteRuleCase>, Unit>>.FromConverter(
                     (arg10 => {
                         FSharpFunc<FSharpList<RewriteRuleCase>, Unit> clo2 = a1.Invoke(arg10);
                         return FSharpFunc<FSharpList<RewriteRuleCase>, Unit>.FromConverter(
                           (arg20 => { return clo2.Invoke(arg20); }));
                     })), p, rs[p]);
             }

            // Each rule contributes its parameters, paired with sorts peeled from its head's sort
            // in s.Cxt.Env. A head missing from that map makes the indexer throw.
            FSharpList<Tuple<Variable, Sort>> vl = ListModule.Collect<Tuple<FSharpList<Variable>, Sort>, Tuple<Variable, Sort>>(specializedFunc,
                ListModule.Map<SynRule, Tuple<FSharpList<Variable>, Sort>>(FSharpFunc<SynRule, Tuple<FSharpList<Variable>, Sort>>.FromConverter(
                    r =>
                    {
                        SynIdent i = r.Head;
                        return new Tuple<FSharpList<Variable>, Sort>(
                          rs[OptionModule.GetValue<NonTerminal>(ntmap.Invoke(i))].Head.Variables,
                          s.Cxt.Env[r.Head]);
                    }),
                    s.Rules));
            // Variables are keys of one shared map, so two variables that compare equal keep the
            // sort of the later one.
            SortEnv<Variable> env = new SortEnv<Variable>(
                ListModule.Fold<Tuple<Variable, Sort>, FSharpMap<Variable, Sort>>(FSharpFunc<FSharpMap<Variable, Sort>, FSharpFunc<Tuple<Variable, Sort>, FSharpMap<Variable, Sort>>>.FromConverter(
                  (m => FSharpFunc<Tuple<Variable, Sort>, FSharpMap<Variable, Sort>>.FromConverter(
                      (kv) => {
                          Variable x = kv.Item1;
                          Sort y = kv.Item2;
                          return m.Add(x, y);
                      }
                ))),
                MapModule.Empty<Variable, Sort>(),
                vl));

            // s.Rules.Head throws on an empty rule list, so a scheme needs at least one rule. The
            // first rule's head nonterminal becomes the last HORSC argument.
            SynIdent id2 = s.Rules.Head.Head;

            return new HORSC(
              MakeSortEnv(s, tmap),
              MakeSortEnv(s, ntmap),
              env,
              rs,
              OptionModule.GetValue(ntmap.Invoke(id2)));
        }

        /// <summary>
        /// Performs one rewrite step on a ground term. A nonterminal head is replaced by its rule's
        /// right-hand side. Under a terminal head, each argument is reduced the same way. Example:
        /// with F x -&gt; c x, reducing a (F b) gives a (c b).
        /// </summary>
        public static TermCase reduce(HORSC h, TermCase t)
        {
            // Splits the term into its head symbol and its list of arguments.
            Tuple<Symbol, FSharpList<TermCase>> tuple = TermCaseModule.@long(t);
            if (tuple.Item1 is Symbol.NonTerminalSymbol)
            {
                Symbol.NonTerminalSymbol snt = (Symbol.NonTerminalSymbol) tuple.Item1;
                FSharpList<TermCase> tcs = tuple.Item2;
                NonTerminal nt = snt.item;
                // Takes Head because ofSyntax ensures each nonterminal has exactly one rule. A
                // nonterminal with no entry makes the indexer throw.
                RewriteRuleCase r = h.rules[nt].Head;
                // ListModule.Zip throws when the number of arguments differs from the number of
                // rule parameters, so only fully applied nonterminals can be rewritten.
                FSharpMap<Variable,TermCase> m = MapModule.OfList(ListModule.Zip(r.Variables,tcs));
                return TermCaseModule.substitute(r.RightHandSide,m);
            }
            else if (tuple.Item1 is Symbol.VariableSymbol)
                throw new Exception("reduce only handles ground terms");
            else
            {
                // Only the terminal case is left once nonterminal and variable heads have been
                // handled.
                Symbol.TerminalSymbol st = (Symbol.TerminalSymbol)tuple.Item1;
                FSharpList<TermCase> tcs = tuple.Item2;
                Terminal s = st.item;
                // Reduces each argument, then rebuilds left-nested applications onto the terminal:
                // arguments [u;v] give App(App(Sym a, u'), v').
                return ListModule.Fold<TermCase, TermCase>(
                  FSharpFunc<TermCase, FSharpFunc<TermCase, TermCase>>.FromConverter(x => FSharpFunc<TermCase, TermCase>.FromConverter(y => TermCase.NewApp(x, y))), TermCase.NewSym(Symbol.NewT(s)), ListModule.Map<TermCase, TermCase>(FSharpFunc<TermCase, TermCase>.FromConverter(
                    t1 => reduce(h,t1)), tcs));
            }
        }
    }
}
