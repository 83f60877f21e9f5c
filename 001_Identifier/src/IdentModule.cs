/*
 * Creates identifier values (Ident) with unique numeric ids and exposes the parsers that read
 * identifiers from source text. Ids come from one shared counter, number, which mkWithSuffix,
 * mkArbitrary and CachedIdentFactory each increment before reading, so each freshly made Ident
 * takes the next integer. The nested Parsers class forwards its members to values held in
 * App.Parsing.IdentifierParsers: complete identifier parsers, the pieces that capture start
 * position, text and end position, and builders that turn those tuples into an Ident. The closure
 * classes at the end supply the character test and the tuple-to-Ident step, passing the start
 * position and joined text to mkIdent. Because the counter and IdentCache are shared static state,
 * every caller draws ids from the same sequence.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Identifier {
  [CompilationRepresentation(CompilationRepresentationFlags.ModuleSuffix), CompilationMapping(SourceConstructFlags.Module)]
  public static class IdentModule
  {
    /// <summary>
    /// Shared mutable counter for Ident ids; the getter returns the same reference cell held in
    /// IdentifierParsers, so writes through it are seen by every other user of IdCounter.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpRef<int> number => App.Parsing.IdentifierParsers.IdCounter;

    /// <summary>
    /// Increments the counter first and then reads it, so with the counter at 4,
    /// mkWithSuffix("tmp") yields id 5 and the name "tmp5", marked with Span.Generated rather than
    /// a source position.
    /// </summary>
    public static Ident mkWithSuffix(string str) {
      number.contents = number.contents + 1;
      int id = number.contents;
      return new Ident(id, (str + Convert.ToString(id)), Span.Generated);
    }
    
    /// <summary>
    /// Same numbering as mkWithSuffix with the fixed prefix "gen", so a counter at 9 gives id 10
    /// and the name "gen10"; the Unit argument only makes this a function call.
    /// </summary>
    public static Ident mkArbitrary(Unit _arg1) {
      number.contents = number.contents + 1;
      int id = number.contents;
      return new Ident(id, ("gen" + Convert.ToString(id)), Span.Generated);
    }

    /// <summary>
    /// The same name and id with the span of another occurrence.
    /// </summary>
    public static Ident mkSameWithSrcs(Ident i, Span span) {
      // Keeps UniqId and SrcString unchanged and swaps in the given span; the counter is not
      // touched, so both Idents share one id.
      return new Ident(i.UniqId, i.SrcString, span);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Parsers
    {
      /// <summary>
      /// Dictionary forwarded from IdentifierParsers.IdTransTbl, keyed by string; each read of this
      /// property returns the shared instance, not a copy of it.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static Dictionary<string, Ident> idTransTbl => App.Parsing.IdentifierParsers.IdTransTbl;
      
      /// <summary>
      /// Builder taking a start position and the identifier text; the closure classes below pass it
      /// the start position and the full text.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.Position, FSharpFunc<string, Ident>> mkIdent => App.Parsing.IdentifierParsers.MakeIdent;

      /// <summary>
      /// String-to-Ident cache read and written by CachedIdentFactory, so repeated text maps back
      /// to a previously created Ident.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static Dictionary<string, Ident> IdentCache => App.Parsing.IdentifierParsers.IdentCache;

      /// <summary>
      /// Accepts ASCII letters, digits, underscore, hyphen and apostrophe; above code 127 only
      /// characters that char.IsLower or char.IsUpper accepts. So 'é' passes, while a non-ASCII
      /// digit, or a letter with no case, fails.
      /// </summary>
      public static bool isIdChar(char c) => c >= 'a' && c <= 'z' ? true : ((c > 127 ? char.IsLower(c) : false) ? true : ((c >= 'A' && c <= 'Z' ? true : ((c > 127 ? char.IsUpper(c) : false) ? true : (c >= '0' && c <= '9' ? true : c == '_' ? true : (c == '-' ? true : c == '\''))))));

      /// <summary>
      /// Forwards IdentifierParsers.SpacedUpperIdent; the Upper members that follow hold its
      /// pieces.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Ident>> pIdentU => App.Parsing.IdentifierParsers.SpacedUpperIdent;

      /// <summary>
      /// Result shape is ((start position, (head char, rest of text)), end position), the tuple
      /// MakeUpperIdent takes.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>>> UpperIdentWithSpan => App.Parsing.IdentifierParsers.UpperIdentWithSpan;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<FParsec.Position, Tuple<char, string>>>> UpperIdentHeadTail => App.Parsing.IdentifierParsers.UpperIdentHeadTail;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> UpperIdentStartPosition => App.Parsing.IdentifierParsers.UpperIdentStartPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<char, string>>> UpperIdentStartAndRest => App.Parsing.IdentifierParsers.UpperCaseWord;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<char>> UpperIdentStartChar => App.Parsing.IdentifierParsers.UpperLetter;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> UpperIdentEndPosition => App.Parsing.IdentifierParsers.UpperIdentEndPosition;

      /// <summary>
      /// Turns the span tuple into an Ident; UpperIdentFromSpan below shows one conversion of this
      /// shape.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>, Ident> MakeUpperIdent => App.Parsing.IdentifierParsers.MakeUpperIdent;

      /// <summary>
      /// Forwards IdentifierParsers.SpacedLowerIdent; the Lower members mirror the Upper ones with
      /// the same tuple shapes.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Ident>> pIdentL => App.Parsing.IdentifierParsers.SpacedLowerIdent;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>>> LowerIdentWithSpan => App.Parsing.IdentifierParsers.LowerIdentWithSpan;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<FParsec.Position, Tuple<char, string>>>> LowerIdentHeadTail => App.Parsing.IdentifierParsers.LowerIdentHeadTail;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> LowerIdentStartPosition => App.Parsing.IdentifierParsers.LowerIdentStartPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<char, string>>> LowerIdentStartAndRest => App.Parsing.IdentifierParsers.LowerCaseWord;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<char>> LowerIdentStartChar => App.Parsing.IdentifierParsers.LowerLetter;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> LowerIdentEndPosition => App.Parsing.IdentifierParsers.LowerIdentEndPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>, Ident> MakeLowerIdent => App.Parsing.IdentifierParsers.MakeLowerIdent;

      /// <summary>
      /// Forwards IdentifierParsers.PlainIdent; the Plain members use the same ((start, (head,
      /// rest)), end) shape as Upper and Lower.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Ident>> PlainIdent => App.Parsing.IdentifierParsers.PlainIdent;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>>> PlainIdentWithSpan => App.Parsing.IdentifierParsers.PlainIdentWithSpan;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<FParsec.Position, Tuple<char, string>>>> PlainIdentHeadTail => App.Parsing.IdentifierParsers.PlainIdentHeadTail;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> PlainIdentStartPosition => App.Parsing.IdentifierParsers.PlainIdentStartPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<char, string>>> PlainIdentStartAndRest => App.Parsing.IdentifierParsers.PlainIdentStartAndRest;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> PlainIdentEndPosition => App.Parsing.IdentifierParsers.PlainIdentEndPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>, Ident> MakePlainIdent => App.Parsing.IdentifierParsers.MakePlainIdent;

      /// <summary>
      /// Forwards IdentifierParsers.SpacedRawIdent; unlike the others, its span tuple carries the
      /// text as one string, ((start, text), end), with no head character split off.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Value)]
      public static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Ident>> pIdent => App.Parsing.IdentifierParsers.SpacedRawIdent;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<Tuple<FParsec.Position, string>, FParsec.Position>>> RawIdentWithSpan => App.Parsing.IdentifierParsers.RawIdentWithSpan;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<Tuple<FParsec.Position, string>>> RawIdentText => App.Parsing.IdentifierParsers.RawIdentText;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> RawIdentEndPosition => App.Parsing.IdentifierParsers.RawIdentEndPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<string>> RawIdentString => App.Parsing.IdentifierParsers.RawIdentString;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FParsec.Position>> RawIdentStartPosition => App.Parsing.IdentifierParsers.RawIdentStartPosition;

      [CompilationMapping(SourceConstructFlags.Value)]
      internal static FSharpFunc<Tuple<Tuple<FParsec.Position, string>, FParsec.Position>, Ident> MakeRawIdent => App.Parsing.IdentifierParsers.MakeRawIdent;

      /// <summary>
      /// Two-argument closure over position and text that returns one Ident for each distinct
      /// string, numbering only strings it has not seen.
      /// </summary>
      [Serializable]
      internal class CachedIdentFactory : OptimizedClosures.FSharpFunc<FParsec.Position, string, Ident>
      {
        internal CachedIdentFactory() { }
        public override Ident Invoke(FParsec.Position p, string s) {
          // The span always names the file "ThisFile"; FParsec's Line and Column are 64-bit and
          // are narrowed to int here.
          Span span = Span.NewSourced(new SpanData("ThisFile", (int)p.Line, (int)p.Column));
          Ident cached = null;
          Ident ident;
          // On a hit the cached Ident is returned as is, so it keeps the id and span of the first
          // occurrence and the span built above goes unused.
          if (IdentModule.Parsers.IdentCache.TryGetValue(s, out cached)) {
            ident = cached;
          } else {
            // Only a miss advances the shared counter, so "x" seen three times uses one id in
            // total.
            IdentModule.number.contents = IdentModule.number.contents + 1;
            ident = new Ident(IdentModule.number.contents, s, span);
          }
          // Writing back on every call stores a new Ident on a miss; on a hit it stores the same
          // object again.
          IdentModule.Parsers.IdentCache[s] = ident;
          return ident;
        }
      }
      /// <summary>
      /// Character predicate that defers entirely to isIdChar, so it accepts exactly the set
      /// described there.
      /// </summary>
      [Serializable]
      internal class UpperIdentCharMatcher : FSharpFunc<char, bool>
      {
        internal UpperIdentCharMatcher() { }
        public override bool Invoke(char c) => Identifier.IdentModule.Parsers.isIdChar(c);
      }
      /// <summary>
      /// Joins the head char and the rest into one string and calls mkIdent with the start
      /// position; the end position is read by nothing here.
      /// </summary>
      [Serializable]
      internal class UpperIdentFromSpan : FSharpFunc<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>, Ident>
      {
        internal UpperIdentFromSpan() { }
        public override Ident Invoke(Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position> parsed) {
          // For ((p, ('F', "oo")), q) this calls mkIdent p "Foo"; q is dropped.
          return Microsoft.FSharp.Core.FSharpFunc<FParsec.Position, string>.InvokeFast<Ident>(IdentModule.Parsers.mkIdent, parsed.Item1.Item1, parsed.Item1.Item2.Item1.ToString() + parsed.Item1.Item2.Item2);
        }
      }
      /// <summary>
      /// Same test as UpperIdentCharMatcher, since both call isIdChar with nothing added.
      /// </summary>
      [Serializable]
      internal class LowerIdentCharMatcher : FSharpFunc<char, bool>
      {
        internal LowerIdentCharMatcher() { }
        public override bool Invoke(char c) => Identifier.IdentModule.Parsers.isIdChar(c);
      }
      /// <summary>
      /// Same conversion as UpperIdentFromSpan: ((p, ('b', "ar")), q) becomes mkIdent p "bar".
      /// </summary>
      [Serializable]
      internal class LowerIdentFromSpan : FSharpFunc<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>, Ident>
      {
        internal LowerIdentFromSpan() { }
        public override Ident Invoke(Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position> parsed) {
          return Microsoft.FSharp.Core.FSharpFunc<FParsec.Position, string>.InvokeFast<Ident>(IdentModule.Parsers.mkIdent, parsed.Item1.Item1, parsed.Item1.Item2.Item1.ToString() + parsed.Item1.Item2.Item2);
        }
      }
      /// <summary>
      /// Also a plain call to isIdChar, so all four matchers accept identical characters.
      /// </summary>
      [Serializable]
      internal class PlainIdentCharMatcher : FSharpFunc<char, bool>
      {
        internal PlainIdentCharMatcher() { }
        public override bool Invoke(char c) => Identifier.IdentModule.Parsers.isIdChar(c);
      }
      /// <summary>
      /// Same head-plus-rest joining as the Upper and Lower builders, for the Plain tuple shape.
      /// </summary>
      [Serializable]
      internal class PlainIdentFromSpan : FSharpFunc<Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position>, Ident>
      {
        internal PlainIdentFromSpan() { }
        public override Ident Invoke(Tuple<Tuple<FParsec.Position, Tuple<char, string>>, FParsec.Position> parsed) {
          return Microsoft.FSharp.Core.FSharpFunc<FParsec.Position, string>.InvokeFast<Ident>(IdentModule.Parsers.mkIdent, parsed.Item1.Item1, parsed.Item1.Item2.Item1.ToString() + parsed.Item1.Item2.Item2);
        }
      }
      /// <summary>
      /// The raw variant also tests characters with isIdChar alone.
      /// </summary>
      [Serializable]
      internal class RawIdentCharMatcher : FSharpFunc<char, bool>
      {
        internal RawIdentCharMatcher() { }
        public override bool Invoke(char c) => Identifier.IdentModule.Parsers.isIdChar(c);
      }
      /// <summary>
      /// Raw tuples already hold the whole text, so ((p, "abc"), q) passes straight to mkIdent p
      /// "abc" with no joining and q unused.
      /// </summary>
      [Serializable]
      internal class IdentFromRawPair : FSharpFunc<Tuple<Tuple<FParsec.Position, string>, FParsec.Position>, Ident>
      {
        internal IdentFromRawPair() { }
        public override Ident Invoke(Tuple<Tuple<FParsec.Position, string>, FParsec.Position> parsed) {
          return Microsoft.FSharp.Core.FSharpFunc<FParsec.Position, string>.InvokeFast<Ident>(IdentModule.Parsers.mkIdent, parsed.Item1.Item1, parsed.Item1.Item2);
        }
      }
    }
  }
}
