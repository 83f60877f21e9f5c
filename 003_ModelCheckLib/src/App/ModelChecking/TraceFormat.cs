/*
 * Formats a right-hand side as one indexed line of text by feeding its index and its openTypeList
 * of choice-tree and type-expression pairs to the F# printf format "%d: %A". RhsFormatter builds a
 * curried printer. IndexedTraceFormatter applies the index to that printer and wraps the resulting
 * one-argument function in a TraceListFormatter. TraceListFormatter then passes the list to it.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace App.ModelChecking
{
    internal static class TraceFormat
    {
        [System.Serializable]
        internal class TraceListFormatter : FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string>
        {
#region specialized bindings
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
public FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string> Formatter;
            internal TraceListFormatter(FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string> formatter){this.Formatter = formatter;}
public override string Invoke(FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>> list){return Formatter.Invoke(list);}
#endregion

        }
        [System.Serializable]
        internal class IndexedTraceFormatter : FSharpFunc<int, FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string>>
        {
#region specialized bindings
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
public FSharpFunc<int, FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string>> Factory;
            internal IndexedTraceFormatter(FSharpFunc<int, FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string>> factory){this.Factory = factory;}
/// <summary>
/// Each call gets a printer from the factory with the index already applied and returns a new
/// TraceListFormatter around it.
/// </summary>
public override FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string> Invoke(int index){FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string> formatter = Factory.Invoke(index);return new TraceListFormatter(formatter);}
#endregion

        }
        [System.Serializable]
        internal class RhsFormatter<T1,T2> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, ModelCheckLib.RightHandSide<T1,T2>, string>
        {
            internal RhsFormatter(){}
            public override string Invoke(int i, ModelCheckLib.RightHandSide<T1,T2> d)
            {
                // For i = 3 the result is "3: " followed by the %A rendering of openTypeList, and
                // InvokeFast passes both arguments through the wrapper in one step.
                FSharpFunc<int, FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string>> factory = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>, string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<ModelCheckLib.ChoiceTree,ModelCheckLib.TvType.TvTypeExpr>>,string>>,Microsoft.FSharp.Core.Unit,string,string,System.Tuple<int,FSharpList<System.Tuple<ModelCheckLib.ChoiceTree,ModelCheckLib.TvType.TvTypeExpr>>>>( @"%d: %A"));return FSharpFunc<int, FSharpList<System.Tuple<ModelCheckLib.ChoiceTree, ModelCheckLib.TvType.TvTypeExpr>>>.InvokeFast<string>(new IndexedTraceFormatter(factory), i, d.openTypeList);
            }
        }
    }
}
