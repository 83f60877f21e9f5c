using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using FParsec;
using Identifier;

namespace App.Parsing {
  /// <summary>
  /// The values behind IdentModule and IdentModule.Parsers: the id counter, the name cache and the
  /// identifier parsers. Each parser reads the start position, the name and the end position, and
  /// turns them into an Ident through the name cache; the spaced ones also skip the white space
  /// after the name.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static class IdentifierParsers
  {
    internal static readonly FSharpRef<int> IdCounter = new FSharpRef<int>(0);
    internal static readonly Dictionary<string, Ident> IdentCache = new Dictionary<string, Ident>();
    // The cache that mkIdent fills is the same table as idTransTbl.
    internal static readonly Dictionary<string, Ident> KeywordCache = IdentCache;
    internal static readonly FSharpFunc<Position, FSharpFunc<string, Ident>> MakeIdent = new IdentModule.Parsers.CachedIdentFactory();

    // An identifier starting with an upper-case letter.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> CurrentPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<char>> UpperLetter = CharParsers.upper<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<char, string>>> UpperCaseWord = Primitives.op_DotGreaterGreaterDot(UpperLetter, CharParsers.manySatisfy<Unit>(new IdentModule.Parsers.IdCharMatcherOne()));
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, Tuple<char, string>>>> SpacedTokenWithPosition = Primitives.op_DotGreaterGreaterDot(CurrentPosition, UpperCaseWord);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> StartPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, Tuple<char, string>>, Position>>> SpacedIdentEnd = Primitives.op_DotGreaterGreaterDot(SpacedTokenWithPosition, StartPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, Tuple<char, string>>, Position>, Ident> SpanToIdent = new IdentModule.Parsers.IdentFromSpannedHead();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> SpacedIdent = Primitives.op_DotGreaterGreater(Primitives.op_BarGreaterGreater(SpacedIdentEnd, SpanToIdent), CharParsers.spaces<Unit>());

    // An identifier starting with a lower-case letter.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> LeftPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<char>> LowerLetter = CharParsers.lower<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<char, string>>> LowerCaseWord = Primitives.op_DotGreaterGreaterDot(LowerLetter, CharParsers.manySatisfy<Unit>(new IdentModule.Parsers.IdCharMatcherTwo()));
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, Tuple<char, string>>>> LowerStartToken = Primitives.op_DotGreaterGreaterDot(LeftPosition, LowerCaseWord);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> TailPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, Tuple<char, string>>, Position>>> SpacedIdentAltEnd = Primitives.op_DotGreaterGreaterDot(LowerStartToken, TailPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, Tuple<char, string>>, Position>, Ident> ToIdentFromSpan = new IdentModule.Parsers.IdentFromSpannedHeadAlt();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> SpacedIdentAlt = Primitives.op_DotGreaterGreater(Primitives.op_BarGreaterGreater(SpacedIdentAltEnd, ToIdentFromSpan), CharParsers.spaces<Unit>());

    // An identifier starting with a letter of either case; the white space after it stays.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> QuotePosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<char, string>>> QuotedBody = Primitives.op_DotGreaterGreaterDot(CharParsers.letter<Unit>(), CharParsers.manySatisfy<Unit>(new IdentModule.Parsers.IdCharMatcherThree()));
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, Tuple<char, string>>>> QuotedTokenWithPosition = Primitives.op_DotGreaterGreaterDot(QuotePosition, QuotedBody);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> EndPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, Tuple<char, string>>, Position>>> SpacedPlainIdentEnd = Primitives.op_DotGreaterGreaterDot(QuotedTokenWithPosition, EndPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, Tuple<char, string>>, Position>, Ident> QuotedSpanToIdent = new IdentModule.Parsers.IdentFromSpannedChars();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> PlainIdent = Primitives.op_BarGreaterGreater(SpacedPlainIdentEnd, QuotedSpanToIdent);

    // Any run of identifier characters, followed by white space.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> FinalPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<string>> IdentTail = CharParsers.many1Satisfy<Unit>(new IdentModule.Parsers.IdCharMatcherFour());
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, string>>> DottedWord = Primitives.op_DotGreaterGreaterDot(FinalPosition, IdentTail);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> StartPos = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, string>, Position>>> StringSpanEnd = Primitives.op_DotGreaterGreaterDot(DottedWord, StartPos);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, string>, Position>, Ident> StringToIdent = new IdentModule.Parsers.IdentFromRawPair();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> PlainIdentSpaced = Primitives.op_DotGreaterGreater(Primitives.op_BarGreaterGreater(StringSpanEnd, StringToIdent), CharParsers.spaces<Unit>());
  }
}
