using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ModelCheckLib;
namespace App.Timing2 {
  internal static class ChoiceTreeStoreEquality {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpRef<int> CounterCell = new FSharpRef<int>(0);
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int CurrentCount;

    /// <summary>
    /// Hashes the same seven fields that StructurallyEquals compares, so stores that compare equal
    /// under comp also hash equal. Each step folds the running value in by shifts, so the result
    /// depends on field order.
    /// </summary>
    internal static int GetStructuralHashCode(System.Collections.IEqualityComparer comp, ChoiceTreeStore store, Microsoft.FSharp.Core.Unit unitVar) {
      int num = 0;
      // num is still 0 here, so the shift terms add nothing and the first hash is only offset by
      // the constant.
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<HashSet<ModelCheckLib.ChoiceTree>>(comp, store.choiceTreeTable) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<Tuple<State, Terminal, int>, int>>(comp, store.lookupByPDash) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool>>(comp, store.diCache) + ((num << 6) + (num >> 2));
      // The reference cell is hashed through its own structural hash under comp, matching how line
      // 41 compares it.
      num = -1640531527 + store.ChoiceTree_uid.GetHashCode(comp) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>>>(comp, store.piCache) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpSet<ChoiceTree>>>(comp, store._alphaConvert) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ChoiceTree>(comp, store.start) + ((num << 6) + (num >> 2));
      return num;
    }
    
    /// <summary>
    /// The checks run in sequence and stop at the first mismatch. Cheaper fields come first, and
    /// the tree set comes last.
    /// </summary>
    internal static bool StructurallyEquals(ChoiceTreeStore store, object obj, IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar) {
      // A null or non-store argument is never equal.
      if (obj != null) {
        ChoiceTreeStore other = (obj as ChoiceTreeStore);
        if (other != null) {
          if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ChoiceTree>(comp, store.start, other.start)) {
            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpSet<ChoiceTree>>>(comp, store._alphaConvert, other._alphaConvert)) {
              if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>>>(comp, store.piCache, other.piCache)) {
                FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>> tmp1;
                FSharpRef<FSharpSet<FSharpSet<ChoiceTree>>> tmp2;
                tmp1 = store.ChoiceTree_uid;
                tmp2 = other.ChoiceTree_uid;
                // The cells are compared as F# records under comp, so two distinct cells holding
                // equal sets count as equal.
                if (tmp1.Equals((object)tmp2, comp)) {
                  if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool>>(comp, store.diCache, other.diCache)) {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<Tuple<State, Terminal, int>, int>>(comp, store.lookupByPDash, other.lookupByPDash)) {
                      // This last comparison decides the result once every earlier field has
                      // matched.
                      return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<HashSet<ModelCheckLib.ChoiceTree>>(comp, store.choiceTreeTable, other.choiceTreeTable);
                    }
                  }
                }
              }
            }
          }
        }
      }
      return false;
    }
  }
}
