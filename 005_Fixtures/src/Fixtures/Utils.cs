/*
 * Provides small FParsec parsers that each match one fixed character or string and yield unit,
 * along with a Debug module and its shared state. The Debug module's verbose and categories
 * properties return the same mutable ref cells held in DebugState, so assigning through the cell's
 * contents is seen by every reader of either name. Format<T> builds one placeholder value per type
 * T. For an F# function type it is a curried chain of functions that ignore their arguments and
 * end in null. For any other type the placeholder is null. That value is built once during the
 * static initialization of Format<T> and is then read through Instance.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using FParsec;
namespace Fixtures
{
    /// <summary>
    /// Holds the symbol parsers as static readonly function values, so each is built once when the
    /// class initializes and the same parser object is reused by every caller.
    /// </summary>
    internal static class SymbolParsers
    {
        /// <summary>
        /// Each parser here is pchar followed by &gt;&gt;. preturn (), so the matched char is
        /// dropped and unit (null in compiled form) is the result. On a mismatch pchar fails
        /// without consuming input, which lets an enclosing choice try other alternatives.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> OpenParen = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('(')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// Same shape as OpenParen, differing only in the character matched, as do the
        /// single-character parsers below.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> CloseParen = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>(')')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> OpenBrace = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('{')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> CloseBrace = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('}')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Comma = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>(',')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Colon = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>(':')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Semicolon = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>(';')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// The C# literal '\\' is one backslash character, so this consumes a single backslash from
        /// the input.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Backslash = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('\\')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> EqualsSign = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('=')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// Pipe consumes a lone '|', including the first character of "|-", so where Pipe and
        /// Turnstile are alternatives in one choice, Turnstile has to be tried first.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Pipe = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('|')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Underscore = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('_')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Dot = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('.')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// Arrow needs "-&gt;" in full. A lone '-' fails with
        /// nothing consumed, so a choice can move on to the next alternative.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Arrow = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pstring<Microsoft.FSharp.Core.Unit>("->")), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Tilde = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('~')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> LessThan = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('<')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> GreaterThan = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pchar<Microsoft.FSharp.Core.Unit>('>')), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// Like Arrow, this needs the full two-character string "|-". With only '|' present, it
        /// fails without consuming anything.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> Turnstile = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pstring<Microsoft.FSharp.Core.Unit>("|-")), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// Matches the five characters "false" with no check of what follows, so input such as
        /// "falsey" succeeds after consuming "false" and leaves "y" for the next parser.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>,FParsec.Reply<Microsoft.FSharp.Core.Unit>> FalseKeyword = FParsec.Primitives.op_GreaterGreaterDot((FParsec.CharParsers.pstring<Microsoft.FSharp.Core.Unit>("false")), (FParsec.Primitives.preturn<Microsoft.FSharp.Core.Unit,Unit>(null)));
        /// <summary>
        /// Created once with the class and shared by every user of SymbolParsers.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Parsers.SParseBuilder Builder = new Parsers.SParseBuilder();
        /// <summary>
        /// Static int that starts at zero and is shared across all callers.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int Counter;
    }

}

/// <summary>
/// Exposes the debug settings by returning the ref cells owned by DebugState rather than copies of
/// their values.
/// </summary>
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class Debug
{
    /// <summary>
    /// Returns the same FSharpRef instance on every call, so code that sets its contents changes
    /// the flag for everyone holding it; it starts as false.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static Microsoft.FSharp.Core.FSharpRef<bool> verbose
    {
        get
        {
            return Fixtures.DebugState.VerboseFlag;
        }
    }
    /// <summary>
    /// The cell initially holds null, which is how F# represents None for an option, meaning no
    /// category set has been chosen. Storing Some of a set replaces that for all readers.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpSet<string>>> categories
    {
        get
        {
            return Fixtures.DebugState.CategoryFilter;
        }
    }
    /// <summary>
    /// Caches one placeholder per closed type T, since each generic instantiation gets its own
    /// static fields and runs its own initializer.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.SealedAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public sealed class Format<T>
    {
        /// <summary>
        /// Runs during static initialization, and UnboxGeneric converts the object from
        /// MakeFunctionStub to T. For a non-function T that object is null.
        /// </summary>
        internal static T instance = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(Debug.Format<T>.MakeFunctionStub(typeof(T)));
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static T Instance
        {
            get
            {
                // Static initializers run in textual order, so instance is assigned before
                // initState becomes 2. A read of Instance during that window sees initState below
                // 2 and fails via FailStaticInit instead of returning an unset value.
                if (Debug.Format<T>.initState < 2)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                return Debug.Format<T>.instance;
            }
        }

        /// <summary>
        /// Set to 2 after instance has been initialized, which marks initialization as complete for
        /// the Instance getter.
        /// </summary>
        internal static int initState = 2;
        /// <summary>
        /// Recurses on the result side of a function type, so a curried type gets a stub at each
        /// arrow. Example: for int -&gt; string -&gt; unit, the outer function ignores its int and
        /// returns a stub for string -&gt; unit. That stub ignores its string and returns the stub
        /// for unit. Unit is not a function type, so that stub is null.
        /// </summary>
        internal static object MakeFunctionStub(System.Type ty)
        {
            if (Microsoft.FSharp.Reflection.FSharpType.IsFunction(ty))
            {
                // Item1 is the argument type and Item2 the result type; only the result type needs
                // a stub, since arguments are ignored.
                System.Tuple<System.Type, System.Type> elements = Microsoft.FSharp.Reflection.FSharpType.GetFunctionElements(ty);
                System.Type resultType = elements.Item2;
                object resultStub = Debug.Format<T>.MakeFunctionStub(resultType);
                // MakeFunction wraps the constant function so the returned object has the exact F#
                // function type ty, which UnboxGeneric later needs.
                return Microsoft.FSharp.Reflection.FSharpValue.MakeFunction(ty, (new Debug.ConstantFunction(resultStub)));
            }
            else
                return null;
        }
    }

    /// <summary>
    /// An F# function over object that hands back the same stored object for any input;
    /// MakeFunctionStub uses it as the body of each stub.
    /// </summary>
    [System.Serializable]
    internal class ConstantFunction : Microsoft.FSharp.Core.FSharpFunc<object, object>
    {
        public object Value;
        internal ConstantFunction(object f)
        {
            this.Value = f;
        }
        /// <summary>
        /// The argument is ignored, so calling the stub has no effect beyond returning Value, which
        /// may be null or a further stub.
        /// </summary>
        public override object Invoke(object _arg1)
        {
            return this.Value;
        }
    }

}

namespace Fixtures
{
    /// <summary>
    /// Owns the mutable debug settings that the Debug module hands out. Both cells are created once
    /// when this class initializes.
    /// </summary>
    internal static class DebugState
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpRef<bool> VerboseFlag = new Microsoft.FSharp.Core.FSharpRef<bool>(false);
        /// <summary>
        /// Starts at null, the F# None, and holds a set of category names once one is assigned.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpSet<string>>> CategoryFilter = new Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpSet<string>>>(null);
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int Counter;
    }

}
