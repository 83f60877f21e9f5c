/*
 * Turns a type handle into text. An atom prints its State through Ubiquitous.toString. An arrow
 * prints its argument components, then " -> ", then its result, recursing through both.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

//------------------------------------------------
//Fundamental representation
namespace ModelCheckLib
{
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class IntTypeADT
  {
    internal static string Format(IntType type)
    {
      IntTypeImpl.Atom atom = type.item2 as IntTypeImpl.Atom;
      if (atom != null)
      {
        return Ubiquitous.toString<State>(atom.item);
      }

      IntTypeImpl.Arrow arrow = (IntTypeImpl.Arrow)type.item2;
      string args;
      // Zero components print as T, one prints as (type,priority), and more are joined with " ^ "
      // in set order, that is, by type Id and then priority.
      switch (arrow.item1.Count)
      {
        case 0:
          args = PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Unit>("T"));
          break;
        case 1:
          Tuple<IntType, int> single = SeqModule.ExactlyOne<Tuple<IntType, int>>(arrow.item1);
          FSharpFunc<string, FSharpFunc<int, string>> pairFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<int, string>>, Unit, string, string, Tuple<string, int>>("(%s,%d)"));
          args = FSharpFunc<string, int>.InvokeFast<string>(new StringIntFormatClosureAlt(pairFormat), Format(single.Item1), single.Item2);
          break;
        default:
          FSharpList<string> parts = SeqModule.ToList<string>(SeqModule.Map<Tuple<IntType, int>, string>(new PairToString(), arrow.item1));
          args = string.Join(" ^ ", SeqModule.ToArray<string>(parts));
          break;
      }

      FSharpFunc<string, FSharpFunc<string, string>> arrowFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s -> %s"));
      // The result is formatted recursively with no added parentheses, so nested arrows chain to
      // the right. If the State prints as q, an arrow with an empty argument set whose result is
      // another such arrow gives "T -> T -> q".
      return FSharpFunc<string, string>.InvokeFast<string>(new StringPairFormatClosure(arrowFormat), args, Format(arrow.item2));
    }
  }
}
