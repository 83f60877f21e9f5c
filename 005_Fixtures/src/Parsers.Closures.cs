using System;
using Microsoft.FSharp.Core;
using FParsec;

public static partial class Parsers   { 
  internal partial class ParserRunner<T> { 
    public override CharParsers.ParserResult<T,Unit> Invoke(FSharpFunc<CharStream<Unit>,Reply<T>> p, string s) { 
      return CharParsers.run<T>(p, s); } }

  internal partial class StringParser<T> { 
    public override FSharpFunc<CharStream<T>,Reply<string>> Invoke(string s) { 
      return CharParsers.pstring<T>(s); } }

  internal partial class DelayedParser<T> { 
    /// <summary>
    /// Builds the parser from the thunk on each use, then runs it on the stream.
    /// </summary>
    public override Reply<T> Invoke(CharStream<Unit> stream) { 
      return Thunk.Invoke(null).Invoke(stream); } } }
