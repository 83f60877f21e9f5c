/*
 * Builds the FParsec parsers that read identifiers and turn them into Ident values, along with the
 * id counter and the name table they share. Every variant follows the same chain: record the start
 * position, read a first character and then the rest of the name, record the end position, and
 * pass the nested tuple to a converter. The converter builds the Ident through the shared name
 * table. Only the spaced variants also consume trailing white space. Static fields initialise in
 * textual order, so each parser is defined after the pieces it combines.
 */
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
    /// <summary>
    /// An F# ref cell that starts at 0; its contents are shared by everything that reads or updates
    /// it.
    /// </summary>
    internal static readonly FSharpRef<int> IdCounter = new FSharpRef<int>(0);
    /// <summary>
    /// IdentCache is assigned from this field, so this line must stay above that one; moved below
    /// it, IdentCache would be initialised to null.
    /// </summary>
    internal static readonly Dictionary<string, Ident> IdTransTbl = new Dictionary<string, Ident>();
    // The cache that mkIdent fills is the same table as idTransTbl.
    internal static readonly Dictionary<string, Ident> IdentCache = IdTransTbl;
    /// <summary>
    /// A curried function from a Position and a name string to an Ident, built from a shared
    /// instance rather than per call.
    /// </summary>
    internal static readonly FSharpFunc<Position, FSharpFunc<string, Ident>> MakeIdent = new IdentModule.Parsers.CachedIdentFactory();

    // An identifier starting with an upper-case letter.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> UpperIdentStartPosition = CharParsers.getPosition<Unit>();
    /// <summary>
    /// Takes exactly one upper-case character; on any other character it fails without consuming
    /// input, so an enclosing choice can still try another parser.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<char>> UpperLetter = CharParsers.upper<Unit>();
    /// <summary>
    /// Pairs the first letter with the run after it, which manySatisfy may leave empty: for "Foo
    /// bar" this gives ('F', "oo"), and for "F" alone it gives ('F', "").
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<char, string>>> UpperCaseWord = Primitives.op_DotGreaterGreaterDot(UpperLetter, CharParsers.manySatisfy<Unit>(new IdentModule.Parsers.UpperIdentCharMatcher()));
    /// <summary>
    /// Places the start position, taken before any input is read, in front of the (head, tail)
    /// pair.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, Tuple<char, string>>>> UpperIdentHeadTail = Primitives.op_DotGreaterGreaterDot(UpperIdentStartPosition, UpperCaseWord);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> UpperIdentEndPosition = CharParsers.getPosition<Unit>();
    /// <summary>
    /// The result nests as ((start, (head, tail)), end), and the end position is read right after
    /// the last name character, before any white space. That is the shape MakeUpperIdent takes
    /// apart.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, Tuple<char, string>>, Position>>> UpperIdentWithSpan = Primitives.op_DotGreaterGreaterDot(UpperIdentHeadTail, UpperIdentEndPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, Tuple<char, string>>, Position>, Ident> MakeUpperIdent = new IdentModule.Parsers.UpperIdentFromSpan();
    /// <summary>
    /// Reads the name, maps it to an Ident with |&gt;&gt;, then skips any white space with
    /// .&gt;&gt;, keeping only the Ident. For "Foo  bar" this leaves the stream at "bar".
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> SpacedUpperIdent = Primitives.op_DotGreaterGreater(Primitives.op_BarGreaterGreater(UpperIdentWithSpan, MakeUpperIdent), CharParsers.spaces<Unit>());

    // An identifier starting with a lower-case letter.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> LowerIdentStartPosition = CharParsers.getPosition<Unit>();
    /// <summary>
    /// The lower-case counterpart of UpperLetter; the rest of this group mirrors the upper-case
    /// chain step for step.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<char>> LowerLetter = CharParsers.lower<Unit>();
    /// <summary>
    /// The characters accepted after the first letter are decided by LowerIdentCharMatcher, which
    /// can differ from the upper-case matcher.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<char, string>>> LowerCaseWord = Primitives.op_DotGreaterGreaterDot(LowerLetter, CharParsers.manySatisfy<Unit>(new IdentModule.Parsers.LowerIdentCharMatcher()));
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, Tuple<char, string>>>> LowerIdentHeadTail = Primitives.op_DotGreaterGreaterDot(LowerIdentStartPosition, LowerCaseWord);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> LowerIdentEndPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, Tuple<char, string>>, Position>>> LowerIdentWithSpan = Primitives.op_DotGreaterGreaterDot(LowerIdentHeadTail, LowerIdentEndPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, Tuple<char, string>>, Position>, Ident> MakeLowerIdent = new IdentModule.Parsers.LowerIdentFromSpan();
    /// <summary>
    /// Same layout as SpacedUpperIdent: the Ident is returned and the white space after it is
    /// dropped.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> SpacedLowerIdent = Primitives.op_DotGreaterGreater(Primitives.op_BarGreaterGreater(LowerIdentWithSpan, MakeLowerIdent), CharParsers.spaces<Unit>());

    // An identifier starting with a letter of either case; the white space after it stays.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> PlainIdentStartPosition = CharParsers.getPosition<Unit>();
    /// <summary>
    /// letter accepts either case as the first character; the rest is filtered by
    /// PlainIdentCharMatcher.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<char, string>>> PlainIdentStartAndRest = Primitives.op_DotGreaterGreaterDot(CharParsers.letter<Unit>(), CharParsers.manySatisfy<Unit>(new IdentModule.Parsers.PlainIdentCharMatcher()));
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, Tuple<char, string>>>> PlainIdentHeadTail = Primitives.op_DotGreaterGreaterDot(PlainIdentStartPosition, PlainIdentStartAndRest);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> PlainIdentEndPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, Tuple<char, string>>, Position>>> PlainIdentWithSpan = Primitives.op_DotGreaterGreaterDot(PlainIdentHeadTail, PlainIdentEndPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, Tuple<char, string>>, Position>, Ident> MakePlainIdent = new IdentModule.Parsers.PlainIdentFromSpan();
    /// <summary>
    /// Because no spaces parser follows, a caller using this must handle any white space after the
    /// name itself.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> PlainIdent = Primitives.op_BarGreaterGreater(PlainIdentWithSpan, MakePlainIdent);

    // Any run of identifier characters, followed by white space.
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> RawIdentStartPosition = CharParsers.getPosition<Unit>();
    /// <summary>
    /// many1Satisfy needs at least one matching character, so empty input or a non-matching first
    /// character fails. Unlike the other variants, there is no separate first-letter rule.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<string>> RawIdentString = CharParsers.many1Satisfy<Unit>(new IdentModule.Parsers.RawIdentCharMatcher());
    /// <summary>
    /// This yields (start, text) with a single string rather than a (head, tail) pair, so its
    /// converter, IdentFromRawPair, takes a flatter tuple.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Position, string>>> RawIdentText = Primitives.op_DotGreaterGreaterDot(RawIdentStartPosition, RawIdentString);
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Position>> RawIdentEndPosition = CharParsers.getPosition<Unit>();
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Tuple<Tuple<Position, string>, Position>>> RawIdentWithSpan = Primitives.op_DotGreaterGreaterDot(RawIdentText, RawIdentEndPosition);
    internal static readonly FSharpFunc<Tuple<Tuple<Position, string>, Position>, Ident> MakeRawIdent = new IdentModule.Parsers.IdentFromRawPair();
    /// <summary>
    /// Like the other spaced parsers: it builds the Ident from ((start, text), end) and then skips
    /// any white space.
    /// </summary>
    internal static readonly FSharpFunc<CharStream<Unit>, Reply<Ident>> SpacedRawIdent = Primitives.op_DotGreaterGreater(Primitives.op_BarGreaterGreater(RawIdentWithSpan, MakeRawIdent), CharParsers.spaces<Unit>());
  }
}
