/*
 * Builds FParsec parsers over a Unit user state and exposes them to C# callers as F# function
 * values. The single-symbol parsers are read from Fixtures.SymbolParsers. pair, pInParens and
 * pInBraces wrap a caller's parser in "(", "," and ")" or in "{" and "}", and skip whitespace
 * after each token. pInParens and pInBraces pass a thunk to SParseBuilder.Delay; that thunk chains
 * three closures with >>=? (opening token, inner parser, closing token) and ends in a preturn of
 * the inner value. ParseError is an exception whose equality and hash depend only on its text.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using FParsec;

public static partial class Parsers   { 
  /// <summary>
  /// Returns a curried two-argument closure that takes the parser first and then the input string,
  /// and produces FParsec's ParserResult.
  /// </summary>
  public static FSharpFunc<FSharpFunc<CharStream<Unit>,Reply<T>>,FSharpFunc<string,CharParsers.ParserResult<T,Unit>>> run<T>() { 
  return new ParserRunner<T>(); }

  /// <summary>
  /// Each symbol property returns the matching Fixtures.SymbolParsers field on every read. All of
  /// them yield Unit, so they only check and consume input and carry no value.
  /// </summary>
  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pLParen   { 
  get{ return Fixtures.SymbolParsers.OpenParen;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pRParen   { 
  get{ return Fixtures.SymbolParsers.CloseParen;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pLBrace   { 
  get{ return Fixtures.SymbolParsers.OpenBrace;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pRBrace   { 
  get{ return Fixtures.SymbolParsers.CloseBrace;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pComma   { 
  get{ return Fixtures.SymbolParsers.Comma; } }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pColon   { 
  get{ return Fixtures.SymbolParsers.Colon;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pSemicolon   { 
  get{ return Fixtures.SymbolParsers.Semicolon;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pBStroke   { 
  get{ return Fixtures.SymbolParsers.Backslash;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pEq   { 
  get{ return Fixtures.SymbolParsers.EqualsSign;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pBar   { 
  get{ return Fixtures.SymbolParsers.Pipe;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pUScore   { 
  get{ return Fixtures.SymbolParsers.Underscore;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pDot   { 
  get{ return Fixtures.SymbolParsers.Dot;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pArrow   { 
  get{ return Fixtures.SymbolParsers.Arrow;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pTilde   { 
  get{ return Fixtures.SymbolParsers.Tilde; } }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pLAngle   { 
  get{ return Fixtures.SymbolParsers.LessThan;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pRAngle   { 
  get{ return Fixtures.SymbolParsers.GreaterThan;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pTurnstile   { 
  get{ return Fixtures.SymbolParsers.Turnstile;} }

  public static FSharpFunc<CharStream<Unit>,Reply<Unit>> pFalse   { 
  get{ return Fixtures.SymbolParsers.FalseKeyword;} }

  /// <summary>
  /// Unlike the other members here, the parser it yields is generic in the user state T rather than
  /// fixed to Unit, and it yields a string.
  /// </summary>
  public static FSharpFunc<string,FSharpFunc<CharStream<T>,Reply<string>>> pString<T>() { 
  return new StringParser<T>(); }

  /// <summary>
  /// Accepts "(" p1 "," p2 ")" with spaces allowed after each token, so "( 1 , 2 ) " with integer
  /// parsers gives (1, 2). Every step except the last spaces joins with a backtracking operator
  /// (.&gt;&gt;? or .&gt;&gt;.?). If a later step fails without consuming input, the whole parser
  /// fails at its starting position, so an alternative can retry from there.
  /// </summary>
  public static FSharpFunc<CharStream<Unit>,Reply<Tuple<TFirst,TSecond>>> pair<TFirst,TSecond>(FSharpFunc<CharStream<Unit>,Reply<TFirst>> p1,
                                                                                                 FSharpFunc<CharStream<Unit>,Reply<TSecond>> p2) { 
    // The value so far is Tuple<Unit,TFirst>. Each .>>.? below nests the previous tuple one level
    // deeper, and .>>? keeps the left value, which gives exactly the shape PairSelector unpacks.
    var openAndFirst = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(pLParen, CharParsers.spaces<Unit>()), p1);
    var upToComma = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(openAndFirst, CharParsers.spaces<Unit>()), pComma);
    var upToSecond = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(upToComma, CharParsers.spaces<Unit>()), p2);
    var upToClose = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(upToSecond, CharParsers.spaces<Unit>()), pRParen);
    var select = new PairSelector<TFirst,TSecond>();
    // spaces accepts zero whitespace, so this final step cannot fail and uses plain .>>. Its Unit
    // result is discarded before the selector runs.
    return Primitives.op_BarGreaterGreater(Primitives.op_DotGreaterGreater(upToClose, CharParsers.spaces<Unit>()), select); }

  /// <summary>
  /// Builds the same grammar and yields the same tuple as pair; only the selector class differs,
  /// and that class reads the same slots.
  /// </summary>
  public static FSharpFunc<CharStream<Unit>,Reply<Tuple<TFirst,TSecond>>> pPair<TFirst,TSecond>(FSharpFunc<CharStream<Unit>,Reply<TFirst>> p1,
                                                                                                  FSharpFunc<CharStream<Unit>,Reply<TSecond>> p2) { 
    var openAndFirst = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(pLParen, CharParsers.spaces<Unit>()), p1);
    var upToComma = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(openAndFirst, CharParsers.spaces<Unit>()), pComma);
    var upToSecond = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(upToComma, CharParsers.spaces<Unit>()), p2);
    var upToClose = Primitives.op_DotGreaterGreaterDotQmark(Primitives.op_DotGreaterGreaterQmark(upToSecond, CharParsers.spaces<Unit>()), pRParen);
    var select = new PairSelectorAlt<TFirst,TSecond>();
    return Primitives.op_BarGreaterGreater(Primitives.op_DotGreaterGreater(upToClose, CharParsers.spaces<Unit>()), select); }

  /// <summary>
  /// The builder whose Delay wraps the paren and brace thunks below.
  /// </summary>
  public static Parsers.SParseBuilder sparse   { 
  get{ return Fixtures.SymbolParsers.Builder;} }

  /// <summary>
  /// Accepts "(" p ")" with spaces after each token and returns p's value, so "( x ) " gives x's
  /// result. ParenthesizedParser is the thunk that builds the chain when invoked.
  /// </summary>
  public static FSharpFunc<CharStream<Unit>,Reply<T>> pInParens<T>(FSharpFunc<CharStream<Unit>,Reply<T>> p) { 
  return sparse.Delay<T>(new ParenthesizedParser<T>(p)); }

  /// <summary>
  /// The same chain as pInParens, but with "{" and "}" and the Brace closure classes.
  /// </summary>
  public static FSharpFunc<CharStream<Unit>,Reply<T>> pInBraces<T>(FSharpFunc<CharStream<Unit>,Reply<T>> p) { 
  return sparse.Delay<T>(new BracedParser<T>(p)); }

  /// <summary>
  /// Delay does not call f. It only stores f in a DelayedParser.
  /// </summary>
  [Serializable]
  public class SParseBuilder  { public FSharpFunc<CharStream<Unit>,Reply<T>> Delay<T>(FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> f) { 
                                return new DelayedParser<T>(f);} }

  /// <summary>
  /// An exception carrying a single text field. Two instances are equal when their texts are equal,
  /// whatever their exception state.
  /// </summary>
  [Serializable]
  public class ParseError : Exception, IStructuralEquatable { internal String errorText;
                                                              public ParseError(String data0) { 
                                                                errorText=data0; } 
                                                              public ParseError() { }
  /// <summary>
  /// The deserialization constructor for the [Serializable] pattern; it passes info and context to
  /// Exception's constructor.
  /// </summary>
  protected ParseError(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
  {}

  /// <summary>
  /// CompilationMapping marks Data0 as field 0 of the F# exception, which F# uses to read the
  /// field.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
  public String Data0 { get { return this.errorText; } }
  /// <summary>
  /// hash is still 0 when the shift terms are added, so the result is always seed plus the text's
  /// hash. Null text gives -1640531527. In C#'s default unchecked context the sum wraps on overflow
  /// instead of throwing.
  /// </summary>
  public Int32 GetHashCode(IEqualityComparer comp) { 
    if (this == null) {
      return 0; }
    int hash = 0;
    int seed = -1640531527;
    string text = this.Data0;
    int textHash = text != null ? text.GetHashCode() : 0;
    hash = seed + (textHash + ((hash << 6) + (hash >> 2)));
    return hash; }
  public          override Int32 GetHashCode()              { 
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
  /// <summary>
  /// Returns true only when obj is a ParseError (or a subclass) with an ordinally equal text.
  /// String.Equals treats two null texts as equal, so two errors built with the parameterless
  /// constructor compare equal and also hash alike.
  /// </summary>
  public          Boolean Equals(Object obj, IEqualityComparer comp) { if (this == null) {
                                                                                  return obj == null; } else { 
                                                                                  Exception _x = obj as Exception;
                                                                                  if (_x != null) { if (!(_x is Parsers.ParseError)) {
                                                                                                      return false; } return String.Equals(
                                                                                                                        this.errorText,
                                                                                                                        ((Parsers.ParseError)
                                                                                                                         _x).errorText); } else {
                                                                                                      return false; }}}

  /// <summary>
  /// Does the same comparison as the comparer overload but typed to Exception; a null obj returns
  /// false.
  /// </summary>
  public              Boolean Equals(Exception obj)                             { if (this == null) {
                                                                                  return obj == null; } else { 
                                                                                  if (obj != null) { if (!(obj is Parsers.ParseError)) {
                                                                                                       return false; } return String.Equals(
                                                                                                                         this.errorText,
                                                                                                                         ((Parsers.ParseError)
                                                                                                                          obj).errorText); } else {
                                                                                                       return false; } } }

  /// <summary>
  /// A non-Exception obj becomes null through "as" and so compares false, which keeps this
  /// consistent with the comparer overload.
  /// </summary>
  public          override Boolean Equals(Object obj)                             { 
                                                    return this.Equals(obj as Exception); } }

  [Serializable]
  internal partial class ParserRunner<T> : OptimizedClosures.FSharpFunc<FSharpFunc<CharStream<Unit>,Reply<T>>,string,CharParsers.ParserResult<T,Unit>> { 
    /// <summary>
    /// As an OptimizedClosures two-argument function, it can be called with the parser and the
    /// string in one Invoke, or partially applied.
    /// </summary>
    internal ParserRunner() { } }

  [Serializable]
  internal partial class StringParser<T> : FSharpFunc<string,FSharpFunc<CharStream<T>,Reply<string>>> { 
    /// <summary>
    /// Maps a string to a parser over CharStream&lt;T&gt; that yields a string.
    /// </summary>
    internal StringParser() { } }

  /// <summary>
  /// Maps the nested tuple built by pair to a flat (first, second). The Unit slots from the tokens
  /// are dropped.
  /// </summary>
  [Serializable]
  internal class PairSelector<TFirst,TSecond> : FSharpFunc<Tuple<Tuple<Tuple<Tuple<Unit,TFirst>,Unit>,TSecond>,Unit>,Tuple<TFirst,TSecond>> { 
    internal PairSelector() { }

    /// <summary>
    /// The Unit slots hold the results of "(", "," and ")". first is
    /// nested.Item1.Item1.Item1.Item2 and second is nested.Item1.Item2. The trailing spaces
    /// were already dropped by .&gt;&gt;.
    /// </summary>
    public override Tuple<TFirst,TSecond> Invoke(Tuple<Tuple<Tuple<Tuple<Unit,TFirst>,Unit>,TSecond>,Unit> nested) { 
      Tuple<Tuple<Tuple<Unit,TFirst>,Unit>,TSecond> parsed = nested.Item1;
      return new Tuple<TFirst,TSecond>(parsed.Item1.Item1.Item2, parsed.Item2); } }

  /// <summary>
  /// Used by pPair. It reads the same slots as PairSelector, so both builders give identical
  /// results.
  /// </summary>
  [Serializable]
  internal class PairSelectorAlt<TFirst,TSecond> : FSharpFunc<Tuple<Tuple<Tuple<Tuple<Unit,TFirst>,Unit>,TSecond>,Unit>,Tuple<TFirst,TSecond>> { 
    internal PairSelectorAlt() { }

    public override Tuple<TFirst,TSecond> Invoke(Tuple<Tuple<Tuple<Tuple<Unit,TFirst>,Unit>,TSecond>,Unit> nested) { 
      Tuple<Tuple<Tuple<Unit,TFirst>,Unit>,TSecond> parsed = nested.Item1;
      return new Tuple<TFirst,TSecond>(parsed.Item1.Item1.Item2, parsed.Item2); } }

  [Serializable]
  internal partial class DelayedParser<T> : FSharpFunc<CharStream<Unit>,Reply<T>> { 
    /// <summary>
    /// The Unit-to-parser function given to Delay. The constructor stores it without calling it.
    /// </summary>
    public FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> Thunk;
    internal DelayedParser(FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> f) { 
      this.Thunk = f; } }

  /// <summary>
  /// The last link of the paren chain. It ignores its Unit argument and returns a parser that
  /// consumes nothing and succeeds with the captured value.
  /// </summary>
  [Serializable]
  internal class ConstantParser<T> : FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    public T value;
    internal ConstantParser(T value) { 
      this.value = value; }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(Unit _arg3) { 
      return Primitives.preturn<T,Unit>(value); } }

  /// <summary>
  /// Receives the inner parser's result, requires ")" and then spaces, and then hands the value on
  /// to ConstantParser.
  /// </summary>
  [Serializable]
  internal class ValueAfterRParen<T> : FSharpFunc<T,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    internal ValueAfterRParen() { }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(T value) { 
      FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> next = new ConstantParser<T>(value);
      // Because of >>=?, if ")" fails without consuming input, this whole parser fails without
      // consuming input too, which lets the enclosing links rewind.
      return Primitives.op_GreaterGreaterEqualsQmark<Unit,Unit,T>(Primitives.op_DotGreaterGreaterQmark<Unit,Unit,Unit>(pRParen, CharParsers.spaces<Unit>()), next); } }

  /// <summary>
  /// The middle link. It runs Inner and then spaces, and feeds Inner's value to ValueAfterRParen.
  /// </summary>
  [Serializable]
  internal class ParenInnerParser<T> : FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    public FSharpFunc<CharStream<Unit>,Reply<T>> Inner;
    internal ParenInnerParser(FSharpFunc<CharStream<Unit>,Reply<T>> p) { 
      this.Inner = p; }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(Unit _arg1) { 
      FSharpFunc<T,FSharpFunc<CharStream<Unit>,Reply<T>>> next = new ValueAfterRParen<T>();
      // With >>=?, a failure of the ")" step that leaves the state unchanged rewinds to before
      // Inner, even though Inner and spaces consumed input.
      return Primitives.op_GreaterGreaterEqualsQmark<T,Unit,T>(Primitives.op_DotGreaterGreaterQmark<T,Unit,Unit>(Inner, CharParsers.spaces<Unit>()), next); } }

  /// <summary>
  /// The first link of the paren chain and the thunk that pInParens passes to Delay.
  /// </summary>
  [Serializable]
  internal class ParenthesizedParser<T> : FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    public FSharpFunc<CharStream<Unit>,Reply<T>> Inner;
    internal ParenthesizedParser(FSharpFunc<CharStream<Unit>,Reply<T>> p) { 
      this.Inner = p; }

    /// <summary>
    /// Each link joins with &gt;&gt;=?, so a ")" that fails without consuming input rewinds through
    /// every link to the position before "(". For example, "(x ]" fails at its start rather than
    /// after x, provided the closing-token parser consumes nothing when it fails.
    /// </summary>
    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(Unit unitVar) { 
      FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> next = new ParenInnerParser<T>(Inner);
      return Primitives.op_GreaterGreaterEqualsQmark<Unit,Unit,T>(Primitives.op_DotGreaterGreaterQmark<Unit,Unit,Unit>(pLParen, CharParsers.spaces<Unit>()), next); } }

  /// <summary>
  /// The last link of the brace chain. It returns a parser that consumes nothing and succeeds with
  /// the value taken from Inner.
  /// </summary>
  [Serializable]
  internal class ConstantBraceParser<T> : FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    public T value;
    internal ConstantBraceParser(T value) { 
      this.value = value; }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(Unit _arg3) { 
      return Primitives.preturn<T,Unit>(value); } }

  /// <summary>
  /// Receives Inner's result, then requires "}" and spaces. A "}" that fails without consuming
  /// input leaves this parser's state unchanged as well.
  /// </summary>
  [Serializable]
  internal class ValueBeforeRBrace<T> : FSharpFunc<T,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    internal ValueBeforeRBrace() { }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(T value) { 
      FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> next = new ConstantBraceParser<T>(value);
      return Primitives.op_GreaterGreaterEqualsQmark<Unit,Unit,T>(Primitives.op_DotGreaterGreaterQmark<Unit,Unit,Unit>(pRBrace, CharParsers.spaces<Unit>()), next); } }

  /// <summary>
  /// The middle link of the brace chain. It runs Inner and then spaces, and passes the value to
  /// ValueBeforeRBrace.
  /// </summary>
  [Serializable]
  internal class BraceInnerParser<T> : FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    public FSharpFunc<CharStream<Unit>,Reply<T>> Inner;
    internal BraceInnerParser(FSharpFunc<CharStream<Unit>,Reply<T>> p) { 
      this.Inner = p; }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(Unit _arg1) { 
      FSharpFunc<T,FSharpFunc<CharStream<Unit>,Reply<T>>> next = new ValueBeforeRBrace<T>();
      // As in ParenInnerParser, >>=? rewinds to before Inner when the closing step fails without
      // consuming input.
      return Primitives.op_GreaterGreaterEqualsQmark<T,Unit,T>(Primitives.op_DotGreaterGreaterQmark<T,Unit,Unit>(Inner, CharParsers.spaces<Unit>()), next); } }

  /// <summary>
  /// The first link of the brace chain and the thunk that pInBraces passes to Delay.
  /// </summary>
  [Serializable]
  internal class BracedParser<T> : FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> { 
    public FSharpFunc<CharStream<Unit>,Reply<T>> Inner;
    internal BracedParser(FSharpFunc<CharStream<Unit>,Reply<T>> p) { 
      this.Inner = p; }

    public override FSharpFunc<CharStream<Unit>,Reply<T>> Invoke(Unit unitVar) { 
      FSharpFunc<Unit,FSharpFunc<CharStream<Unit>,Reply<T>>> next = new BraceInnerParser<T>(Inner);
      // "{" and spaces come first. A later failure that consumes nothing rewinds through the links
      // to the position before "{".
      return Primitives.op_GreaterGreaterEqualsQmark<Unit,Unit,T>(Primitives.op_DotGreaterGreaterQmark<Unit,Unit,Unit>(pLBrace, CharParsers.spaces<Unit>()), next); } }
}
