/*
 * Holds shared lookup state for turning parsed identifiers into model-checking symbols. Four
 * dictionaries keyed by SynIdent cover one symbol kind each: non-terminals, terminals, variables
 * and states. A tuple holds three classification functions, each mapping a SynIdent to an F#
 * option of its kind. The fields are static and readonly, so their references never change, but
 * any code in the assembly can fill and read the dictionaries themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace App.ModelChecking
{
    /// <summary>
    /// Being static, the class has no instances, and all its state is set up once when the type is
    /// first used.
    /// </summary>
    static class SymbolMaps
    {
        /// <summary>The representations of <see cref="T:HORSSyntax.SynIdent"/>.</summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.NonTerminal> NonTerminalMap = new Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.NonTerminal>();

        /// <summary>The representations of <see cref="T:HORSSyntax.SynIdent"/>.</summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.Terminal> TerminalMap = new Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.Terminal>();

        /// <summary>The representations of <see cref="T:HORSSyntax.SynIdent"/>.</summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.Variable> VariableMap = new Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.Variable>();

        /// <summary>The representations of <see cref="T:HORSSyntax.SynIdent"/>.</summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.State> StateMap = new Dictionary<global::HORSSyntax.SynIdent, global::ModelCheckLib.State>();

        /// <summary>
        /// The tuple order is Item1 for non-terminals, Item2 for terminals and Item3 for states,
        /// and there is no variable classifier to go with VariableMap. Each function object is
        /// created once here and then shared by every caller.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::System.Tuple<Microsoft.FSharp.Core.FSharpFunc<global::HORSSyntax.SynIdent, Microsoft.FSharp.Core.FSharpOption<global::ModelCheckLib.NonTerminal>>, Microsoft.FSharp.Core.FSharpFunc<global::HORSSyntax.SynIdent, Microsoft.FSharp.Core.FSharpOption<global::ModelCheckLib.Terminal>>, Microsoft.FSharp.Core.FSharpFunc<global::HORSSyntax.SynIdent, Microsoft.FSharp.Core.FSharpOption<global::ModelCheckLib.State>>> ClassifierTuple = new global::System.Tuple<Microsoft.FSharp.Core.FSharpFunc<global::HORSSyntax.SynIdent, Microsoft.FSharp.Core.FSharpOption<global::ModelCheckLib.NonTerminal>>, Microsoft.FSharp.Core.FSharpFunc<global::HORSSyntax.SynIdent, Microsoft.FSharp.Core.FSharpOption<global::ModelCheckLib.Terminal>>, Microsoft.FSharp.Core.FSharpFunc<global::HORSSyntax.SynIdent, Microsoft.FSharp.Core.FSharpOption<global::ModelCheckLib.State>>>(
            new global::ModelCheckLib.ClassificationModule.NonTerminalConventionFunc(),
            new global::ModelCheckLib.ClassificationModule.TerminalConventionFunc(),
            new global::ModelCheckLib.ClassificationModule.StateConventionFunc());

        /// <summary>
        /// Unlike the other fields this one is not readonly, so any code in the assembly can change
        /// its value, which starts at zero.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int init = 0;
    }
}
