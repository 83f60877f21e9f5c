/*
 * Holds static state shared across the model checker for integer types: a mutable counter that
 * starts at zero, an equality function and an equality comparer taken from IntTypeModule, and a
 * dictionary that maps IntTypeImpl keys to IntType values. The static constructor builds all four
 * before any member of the class is first used. The dictionary compares its keys with
 * IntTypeModule.flatCmp, not with the TypeComparer field.
 */
namespace App.ModelChecking {
      internal static class IntTypeTables {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Microsoft.FSharp.Core.FSharpRef<int> IdCounter;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::System.Collections.Generic.IEqualityComparer<global::ModelCheckLib.IntTypeADT.IntTypeImpl> TypeComparer;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::ModelCheckLib.IntTypeADT.IntTypeImpl, global::ModelCheckLib.IntTypeADT.IntTypeImpl, bool> TypeEquality;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::System.Collections.Generic.Dictionary<global::ModelCheckLib.IntTypeADT.IntTypeImpl, global::ModelCheckLib.IntTypeADT.IntType> TypeCache;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int init;
        static IntTypeTables() {
          global::App.ModelChecking.IntTypeTables.IdCounter = new global::Microsoft.FSharp.Core.FSharpRef<int>(0);
          global::App.ModelChecking.IntTypeTables.TypeEquality = global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::ModelCheckLib.IntTypeADT.IntTypeImpl, global::ModelCheckLib.IntTypeADT.IntTypeImpl, bool>.Adapt((global::Microsoft.FSharp.Core.FSharpFunc<global::ModelCheckLib.IntTypeADT.IntTypeImpl, global::Microsoft.FSharp.Core.FSharpFunc<global::ModelCheckLib.IntTypeADT.IntTypeImpl, bool>>)new global::ModelCheckLib.IntTypeADT.IntTypeModule.FlatEqualsFunc());
          global::App.ModelChecking.IntTypeTables.TypeComparer = (global::System.Collections.Generic.IEqualityComparer<global::ModelCheckLib.IntTypeADT.IntTypeImpl>)new global::ModelCheckLib.IntTypeADT.IntTypeModule.FlatComparer();
          global::App.ModelChecking.IntTypeTables.TypeCache = new global::System.Collections.Generic.Dictionary<global::ModelCheckLib.IntTypeADT.IntTypeImpl, global::ModelCheckLib.IntTypeADT.IntType>(global::ModelCheckLib.IntTypeADT.IntTypeModule.flatCmp);
        }
      }
    }
