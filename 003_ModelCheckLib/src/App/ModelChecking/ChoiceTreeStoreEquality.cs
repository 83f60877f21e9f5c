/*
 * Gives a ChoiceTreeStore structural hashing and equality under a caller-supplied
 * IEqualityComparer, covering the same seven fields: the root, both domination tables, the
 * maxCompats cell, the compatibility table, bad transitions and new children. Hashing folds each
 * field's hash into one accumulator, while equality checks the fields in the reverse order and
 * stops at the first mismatch. Both methods ignore their unit argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ModelCheckLib;
namespace App.ModelChecking {
  internal static class ChoiceTreeStoreEquality {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpRef<int> CounterCell = new FSharpRef<int>(0);
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int init;

    /// <summary>
    /// The accumulator starts at 0, and each step computes num = -1640531527 + fieldHash + (num
    /// &lt;&lt; 6) + (num &gt;&gt; 2), so the result depends on the order of the fields. Overflow
    /// wraps in the default unchecked context, and &gt;&gt; keeps the sign of a negative num.
    /// </summary>
    internal static int GetStructuralHashCode(System.Collections.IEqualityComparer comp, ChoiceTreeStore store, Microsoft.FSharp.Core.Unit unitVar) {
      int num = 0;
      // Because num is still 0 here, the shift terms add nothing and num becomes -1640531527 plus
      // the newChildren hash.
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<HashSet<ModelCheckLib.ChoiceTree>>(comp, store.newChildren) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<Tuple<State, Terminal, int>, int>>(comp, store.badTransitions) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool>>(comp, store.compatTable) + ((num << 6) + (num >> 2));
      // The reference cell is hashed through its own structural hash under comp, matching how
      // StructurallyEquals compares it.
      num = -1640531527 + store.maxCompats.GetHashCode(comp) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>>>(comp, store.pathDomination) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpSet<ChoiceTree>>>(comp, store.simpleDomination) + ((num << 6) + (num >> 2));
      num = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ChoiceTree>(comp, store.Root) + ((num << 6) + (num >> 2));
      return num;
    }
    
    /// <summary>
    /// The as cast accepts any ChoiceTreeStore, subclasses included. Every field is compared under
    /// the same comp that GetStructuralHashCode uses, so stores that compare equal also hash alike.
    /// </summary>
    internal static bool StructurallyEquals(ChoiceTreeStore store, object obj, IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar) {
      if (obj != null) {
        ChoiceTreeStore other = (obj as ChoiceTreeStore);
        if (other != null) {
          if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ChoiceTree>(comp, store.Root, other.Root)) {
            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpSet<ChoiceTree>>>(comp, store.simpleDomination, other.simpleDomination)) {
              if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<ChoiceTree, FSharpMap<TvType.TyVar, ChoiceTree>>>(comp, store.pathDomination, other.pathDomination)) {
                // The cell is compared through its own Equals with comp, which mirrors how it is
                // hashed.
                if (store.maxCompats.Equals(other.maxCompats, comp)) {
                  if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<Tuple<ChoiceTree, ChoiceTree>, bool>>(comp, store.compatTable, other.compatTable)) {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Dictionary<Tuple<State, Terminal, int>, int>>(comp, store.badTransitions, other.badTransitions)) {
                      // Once every earlier field has matched, the newChildren comparison decides
                      // the result.
                      return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<HashSet<ModelCheckLib.ChoiceTree>>(comp, store.newChildren, other.newChildren);
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Reached for a null obj, an obj of another type, or any field that does not match.
      return false;
    }
  }
}
