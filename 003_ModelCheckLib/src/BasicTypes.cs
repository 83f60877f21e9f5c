/*
 * Builds the basic value types a model checker passes around and renders them as text. FormatTerm
 * turns an application tree of TermCase values into a TeX string, bracketing only applications
 * that sit in argument position. GroundSym is a two-case union that wraps either a Terminal or a
 * NonTerminal. Binding pairs a term with its type, and Result is a three-case outcome: a Yes map
 * from nonterminals to IntType sets, a shared No, or an Error message. Each type compares, hashes
 * and tests equality by case tag first and payload second, and Result.show uses BindingShowFunc to
 * print each map entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;

using Microsoft.FSharp.Collections;

using Identifier;
using ModelCheckLib;

public static class BasicTypes {
  /// <summary>
  /// Recursive printer in which b says whether an App node must be wrapped in parentheses. The
  /// function part is always printed with false and the argument part with true, so applications
  /// chained to the left stay flat and an application used as an argument is bracketed. Worked
  /// example: App(App(f,x),y) gives "f \; x \; y", while App(f,App(x,y)) gives "f \; (x \; y)".
  /// Leaves are printed with %A.
  /// </summary>
  internal static string FormatTerm(bool b, TermCase t) {
    if (t is TermCase.App) {
      var a = (TermCase.App)t;
      var e2 = a.Item2;
      var e1 = a.Item1;
      if (b) {
        return "(" + FormatTerm(false, e1) + " \\; " + FormatTerm(true, e2) + ")";
      }
      else {
        return FormatTerm(false, e1) + " \\; " + FormatTerm(true, e2);
      }
    }

    // Every node that is not an App is cast to Sym, so the input tree may contain only these two
    // cases.
    var t1 = (TermCase.Sym)t;
    var sym = t1.Item;
    // The %A format prints the Symbol through F# structured formatting, so its output is whatever
    // that formatter produces for a Symbol.
    return PrintfModule.PrintFormatToStringThen<FSharpFunc<Symbol, string>>(new PrintfFormat<FSharpFunc<Symbol, string>, Unit, string, string, Symbol>("%A")).Invoke(sym);
  }

  /// <summary>
  /// A whole term in TeX, through FormatTerm: the outermost application is not bracketed.
  /// </summary>
  public static string symbolTermCaseToTex(TermCase t) {
    return FormatTerm(false, t);
  }

  /// <summary>
  /// Two-case union over grammar symbols. GroundTerminal carries tag 0 and GroundNonTerminal tag 1.
  /// All ordering, hashing and equality members first tell the cases apart and only then compare
  /// the wrapped item.
  /// </summary>
  [Serializable]
  [StructuredFormatDisplay("{show}")]
  [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  public abstract class GroundSym : IEquatable<BasicTypes.GroundSym>, System.Collections.IStructuralEquatable, System.IComparable<BasicTypes.GroundSym>, System.IComparable, System.Collections.IStructuralComparable {
    /// <summary>
    /// The internal constructor means only the nested case classes derive from this type, and
    /// outside code builds values through NewTG and NewNG.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroundSym() {
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static BasicTypes.GroundSym NewTG(Terminal item) {
      return new BasicTypes.GroundSym.GroundTerminal(item);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsTG {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this is BasicTypes.GroundSym.GroundTerminal;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static BasicTypes.GroundSym NewNG(NonTerminal item) {
      return new BasicTypes.GroundSym.GroundNonTerminal(item);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsNG {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this is BasicTypes.GroundSym.GroundNonTerminal;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        BasicTypes.GroundSym _this = this;
        return
            _this is BasicTypes.GroundSym.GroundNonTerminal ? 1 : 0;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.SpecialName()]
    internal object __DebugDisplay() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BasicTypes.GroundSym, string>>(new PrintfFormat<FSharpFunc<BasicTypes.GroundSym, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Ordering: a null sorts before any value, every terminal sorts before every nonterminal, and
    /// within one case the wrapped items are compared with F#'s GenericComparer.
    /// </summary>
    public int CompareTo(BasicTypes.GroundSym obj) {
      if (this != null) {
        if (obj != null) {
          // Example: comparing a terminal with a nonterminal gives 0 - 1 = -1, so the terminal
          // comes first. A result of 0 means both values are the same case.
          int tagDifference = (this is GroundNonTerminal ? 1 : 0) - (obj is GroundNonTerminal ? 1 : 0);
          if (tagDifference == 0) {
            if (this is GroundTerminal) {
              var tg1 = (GroundTerminal)this;

              // The tags matched in the check above, so obj is also a GroundTerminal here.
              var tg2 = (GroundTerminal)obj;
                return tg1.item.CompareTo(tg2.item, LanguagePrimitives.GenericComparer);
            } else {
              var ng1 = (GroundNonTerminal)this;

              var ng2 = (GroundNonTerminal)obj;
               return ng1.item.CompareTo(ng2.item, LanguagePrimitives.GenericComparer);
            }

          } else {
            return tagDifference;
          }
        } else {
          return 1;
        }
      } else {
        return obj == null ? 0 : -1;
      }
    }
    /// <summary>
    /// A non-GroundSym argument makes the cast throw InvalidCastException. A null argument casts to
    /// null and compares as greater, returning 1.
    /// </summary>
    public int CompareTo(object obj) {
      return this.CompareTo((BasicTypes.GroundSym)obj);
    }
    /// <summary>
    /// Same ordering as the typed CompareTo, but it hands the caller's comparer down to the item
    /// comparison. This makes structural comparison through IStructuralComparable respect that
    /// comparer.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      BasicTypes.GroundSym obj2 = (BasicTypes.GroundSym)obj;
      if (this != null) {
        if (obj2 != null) {
          int tagDifference = (this is GroundNonTerminal ? 1 : 0) - (obj2 is GroundNonTerminal ? 1 : 0);
          if (tagDifference == 0) {
            if (this is GroundTerminal) {
              var tg1 = (GroundTerminal)this;

              var tg2 = (GroundTerminal)obj2;
                return tg1.item.CompareTo(tg2.item, comp);
            } else {
              var ng1 = (GroundNonTerminal)this;

              var ng2 = (GroundNonTerminal)obj2;
               return ng1.item.CompareTo(ng2.item, comp);
            }
          } else {
            return tagDifference;
          }
        } else {
          return 1;
        }
      } else {
        return obj == null ? 0 : -1;
      }
    }
    /// <summary>
    /// The hash is seeded with the case tag and then mixed with the item hash as constant +
    /// itemHash + (res &lt;&lt; 6) + (res &gt;&gt; 2). Worked example: for a terminal res starts at
    /// 0, so the shifts add nothing. For a nonterminal res starts at 1, and (1 &lt;&lt; 6) + (1
    /// &gt;&gt; 2) = 64. A terminal and a nonterminal whose items hash alike therefore differ by
    /// 64.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      if (this != null) {
        int res = 0;
          if (this is GroundTerminal) {
            var tg1 = (GroundTerminal)this;

              res = 0;
              res = -1640531527 + (tg1.item.GetHashCode(comp) + ((res << 6) + (res >> 2)));
          } else {
            var ng1 = (GroundNonTerminal)this;

              res = 1;
              res = -1640531527 + (ng1.item.GetHashCode(comp) + ((res << 6) + (res >> 2)));
          }
        return res;
      } else {
        return 0;
      }
    }
    /// <summary>
    /// Uses the same generic equality comparer as the structural Equals path, so values that are
    /// equal get equal hashes.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Structural equality: the result is false for an argument that is not a GroundSym or belongs
    /// to the other case. Otherwise the items are compared with the supplied comparer.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      if (this != null) {
        var tg = obj as BasicTypes.GroundSym;
        if (tg != null) {
          var this_int = this is GroundNonTerminal ? 1 : 0;
          var tg_int = tg is GroundNonTerminal ? 1 : 0;

          if (this_int == tg_int) {
            if (this is GroundTerminal) {
              var that = (GroundTerminal)this;
              var obj2 = (GroundTerminal)tg;
              return that.item.Equals(obj2.item, comp);
            } else {
              var that = (GroundNonTerminal)this;
              var obj2 = (GroundNonTerminal)tg;
              return that.item.Equals(obj2.item, comp);
            }
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
      else {
        return obj != null ? false : true;
      }
    }
    /// <summary>
    /// StructuredFormatDisplay("{show}") points %A at this property, so a GroundSym prints as the
    /// name of its wrapped terminal or nonterminal and not as a union dump.
    /// </summary>
    public Identifier.Ident show {
      get {
        if (this is GroundNonTerminal) {
          var ng = (GroundNonTerminal)this;

          return ng.item.name;
        } else {
          var tg = (GroundTerminal)this;

          return tg.item.name;
        }
      }
    }
    /// <summary>
    /// Typed equality: the same case check as above, then the items' own Equals with no comparer.
    /// </summary>
    public bool Equals(BasicTypes.GroundSym obj) {
      if (this != null) {
        if (obj != null) {
          var this_int = this is GroundNonTerminal ? 1 : 0;
          var tg = obj as BasicTypes.GroundSym;
          var tg_int = tg is GroundNonTerminal ? 1 : 0;

          if (this_int == tg_int) {
            if (this is GroundTerminal) {
              var that = (GroundTerminal)this;
              var obj2 = (GroundTerminal)tg;
              return that.item.Equals(obj2.item);
            } else {
              var that = (GroundNonTerminal)this;
              var obj2 = (GroundNonTerminal)tg;
              return that.item.Equals(obj2.item);
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj != null ? false : true;
      }
    }
    /// <summary>
    /// Any argument that is not a GroundSym, null included, gives false without reaching the typed
    /// overload.
    /// </summary>
    public sealed override bool Equals(object obj) {
      var tg = obj as BasicTypes.GroundSym;
      if (tg != null) {
        return this.Equals(tg);
      } else {
        return false;
      }
    }
    [System.Serializable]
    [System.Diagnostics.DebuggerTypeProxy(typeof(BasicTypes.GroundSym.TerminalDebugProxy))]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName()]
    public class GroundTerminal : GroundSym {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Terminal item;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal GroundTerminal(Terminal item) {
        this.item = item;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public Terminal Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this.item;
        }
      }
    }
    [System.Serializable]
    [System.Diagnostics.DebuggerTypeProxy(typeof(BasicTypes.GroundSym.NonTerminalDebugProxy))]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName()]
    public class GroundNonTerminal : GroundSym {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly NonTerminal item;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal GroundNonTerminal(NonTerminal item) {
        this.item = item;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public NonTerminal Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this.item;
        }
      }
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal class TerminalDebugProxy {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BasicTypes.GroundSym.GroundTerminal _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public TerminalDebugProxy(BasicTypes.GroundSym.GroundTerminal obj) {
        this._obj = obj;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public Terminal Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this._obj.item;
        }
      }
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal class NonTerminalDebugProxy {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BasicTypes.GroundSym.GroundNonTerminal _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public NonTerminalDebugProxy(BasicTypes.GroundSym.GroundNonTerminal obj) {
        this._obj = obj;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public NonTerminal Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this._obj.item;
        }
      }
    }
  }

  /// <summary>
  /// Generic pair of a term and its type. Ordering, hashing and equality are structural over both
  /// fields, and StructuredFormatDisplay routes %A output through show.
  /// </summary>
  [Serializable]
  [StructuredFormatDisplay("{show}")]
  public sealed class Binding<a,b> : IEquatable<BasicTypes.Binding<a, b>>, System.Collections.IStructuralEquatable, System.IComparable<BasicTypes.Binding<a, b>>, System.IComparable, System.Collections.IStructuralComparable {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal a termValue;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal b tyValue;

    public a Term {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this.termValue;
      }
    }
    public b Type {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this.tyValue;
      }
    }

    public Binding(a term, b ty) {
      this.termValue = term;
      this.tyValue = ty;
    }
    /// <summary>
    /// Lexicographic order: terms are compared first, and types only break ties. Worked example:
    /// (x, int) vs (y, bool) is decided by x vs y alone. (x, int) vs (x, bool) falls through to
    /// comparing int with bool.
    /// </summary>
    public int CompareTo(BasicTypes.Binding<a, b> obj) {
      if (this != null) {
        if (obj != null) {
          int cmp = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(LanguagePrimitives.GenericComparer, this.termValue, obj.termValue);
          if (cmp != 0) return cmp;
          else {
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<b>(LanguagePrimitives.GenericComparer, this.tyValue, obj.tyValue);
          }
        } else {
          return 1;
        }
      } else {
        return obj == null ? 0 : -1;
      }
    }
    public int CompareTo(object obj) {
      return this.CompareTo((BasicTypes.Binding<a, b>)obj);
    }
    /// <summary>
    /// Same lexicographic order as the typed CompareTo, but both field comparisons go through the
    /// caller's comparer.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      var obj1 = (BasicTypes.Binding<a, b>)obj;
      if (this != null) {
        if (obj1 != null) {
          int cmp = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, this.termValue, obj1.termValue);
          if (cmp != 0) return cmp;
          else {
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<b>(comp, this.tyValue, obj1.tyValue);
          }
        } else {
          return 1;
        }
      } else {
        return obj == null ? 0 : -1;
      }
    }
    /// <summary>
    /// Mixes the type hash in first and the term hash second, each step being constant + fieldHash
    /// + (res &lt;&lt; 6) + (res &gt;&gt; 2). Worked example: after the first step res is constant
    /// + typeHash, because the shifts of 0 add nothing. The term step then adds (res &lt;&lt; 6) +
    /// (res &gt;&gt; 2) of that value.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      if (this != null) {
        int res = 0;
        res = (-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<b>(comp, this.tyValue) + (res << 6) + (res >> 2));
        // The shifts read the previous res, so the term hash is chained on top of the type hash.
        res = (-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, this.termValue) + (res << 6) + (res >> 2));
        return res;
      } else {
        return 0;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Both term and type must be equal under the supplied comparer. A non-Binding argument gives
    /// false.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      if (this != null) {
        var tg = obj as BasicTypes.Binding<a, b>;
        if (tg != null) {
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, this.termValue, tg.termValue)) {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<b>(comp, this.tyValue, tg.tyValue)) {
              return true;
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj != null ? false : true;
      }
    }
    /// <summary>
    /// Formats as "%A: %A", the term followed by a colon, a space and the type, each in F#
    /// structured form. ToString returns the same text.
    /// </summary>
    public string show {
      get {
        var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<a, FSharpFunc<b, string>>>(new PrintfFormat<FSharpFunc<a, FSharpFunc<b, string>>, Unit, string, string, Tuple<a, b>>("%A: %A"));
        return FSharpFunc<a, b>.InvokeFast<string>(format, this.termValue, this.tyValue);
      }
    }
    public override string ToString() {
      return this.show;
    }
    /// <summary>
    /// Typed equality uses F#'s equivalence-relation generic equality on each field. The comparer
    /// overload above uses the comparer it is given.
    /// </summary>
    public bool Equals(BasicTypes.Binding<a, b> obj) {
      if (this != null) {
        if (obj != null) {
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(this.termValue, obj.termValue)) {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<b>(this.tyValue, obj.tyValue)) {
              return true;
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj != null ? false : true;
      }
    }
    /// <summary>
    /// Null or a non-Binding argument gives false. Otherwise the typed Equals decides.
    /// </summary>
    public sealed override bool Equals(object obj) {
      var tg = obj as BasicTypes.Binding<a, b>;
      if (tg != null) {
        return this.Equals(tg);
      } else {
        return false;
      }
    }
  }

  /// <summary>
  /// Outcome with three cases: Yes carries a map from NonTerminal to a set of IntType, No carries
  /// nothing, and Error carries a message. Tags are Yes 0, No 1 and Error 2, and these tags drive
  /// the ordering of unlike cases.
  /// </summary>
  [Serializable]
  [StructuredFormatDisplay("{show}")]
  [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  public abstract class Result : IEquatable<BasicTypes.Result>, System.Collections.IStructuralEquatable, System.IComparable<BasicTypes.Result>, System.IComparable, System.Collections.IStructuralComparable {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly BasicTypes.Result _unique_No = new BasicTypes.Result.NoCase();
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal Result() {
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static BasicTypes.Result NewYes(FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> item) {
      return new BasicTypes.Result.Yes(item);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public  bool IsYes {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this is BasicTypes.Result.Yes;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static BasicTypes.Result No {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return BasicTypes.Result._unique_No;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsNo {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this is BasicTypes.Result.NoCase;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static BasicTypes.Result NewError(string item) {
      return new BasicTypes.Result.Error(item);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsError {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return this is BasicTypes.Result.Error;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        BasicTypes.Result _this = this;
        return
            _this is BasicTypes.Result.Error ? 2 :
            _this is BasicTypes.Result.NoCase ? 1 : 0;
      }
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.SpecialName()]
    internal object __DebugDisplay() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BasicTypes.Result, string>>(new PrintfFormat<FSharpFunc<BasicTypes.Result, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Orders by tag first, so every Yes precedes every No, which precedes every Error. Example:
    /// Yes vs Error gives 0 - 2 = -2. Within Yes the maps are compared generically, and within
    /// Error the messages are compared ordinally with string.CompareOrdinal.
    /// </summary>
    public int CompareTo(BasicTypes.Result obj) {
      if (this != null) {
        if (obj != null) {
          var tag1 = this.Tag;
          var tag2 = obj.Tag;
          int tagDifference = tag1 - tag2;
          if (tagDifference == 0) {
            var _this = this;
            if (_this is BasicTypes.Result.Yes) {
              var tg1 = (BasicTypes.Result.Yes)this;
              var tg2 = (BasicTypes.Result.Yes)obj;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>>>(LanguagePrimitives.GenericComparer, tg1.item, tg2.item);
            } else if (_this is BasicTypes.Result.Error) {
              var tg1 = (BasicTypes.Result.Error)this;
              var tg2 = (BasicTypes.Result.Error)obj;
                return string.CompareOrdinal(tg1.item, tg2.item);
            } else {
              return 0;
            }
          } else {
            return tagDifference;
          }
        } else {
          return 1;
        }
      } else {
        return obj == null ? 0 : -1;
      }
    }
    public int CompareTo(object obj) {
      return this.CompareTo((BasicTypes.Result)obj);
    }
    /// <summary>
    /// Same as the typed CompareTo, except the Yes maps go through the caller's comparer. Error
    /// messages stay ordinal whatever comparer is given.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      var obj1 = (BasicTypes.Result)obj;
      if (this != null) {
        if (obj1 != null) {
          var tag1 = this.Tag;
          var tag2 = obj1.Tag;
          int tagDifference = tag1 - tag2;
          if (tagDifference == 0) {
            var _this = this;
            if (_this is BasicTypes.Result.Yes) {
              var tg1 = (BasicTypes.Result.Yes)this;
              var tg2 = (BasicTypes.Result.Yes)obj1;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>>>(comp, tg1.item, tg2.item);
            } else if (_this is BasicTypes.Result.Error) {
              var tg1 = (BasicTypes.Result.Error)this;
              var tg2 = (BasicTypes.Result.Error)obj1;
                return string.CompareOrdinal(tg1.item, tg2.item);
            } else {
              return 0;
            }
          } else {
            return tagDifference;
          }
        } else {
          return 1;
        }
      } else {
        return obj == null ? 0 : -1;
      }
    }
    /// <summary>
    /// Seeds res with the tag and mixes in the payload hash. Worked example: Yes starts at 0, so it
    /// hashes to constant + mapHash. No is just 1. Error starts at 2, and (2 &lt;&lt; 6) + (2
    /// &gt;&gt; 2) = 128, so it hashes to constant + messageHash + 128. A null message contributes
    /// 0.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      if (this != null) {
        var this1 = this;
        int res = 0;
        if (this1 is BasicTypes.Result.Yes) {
          var tg1 = (BasicTypes.Result.Yes)this1;
            res = 0;
            res = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>>>(comp, tg1.item) + ((res << 6) + (res >> 2)));
        } else if (this1 is BasicTypes.Result.NoCase) {
          res = 1;
        } else {
          var tg1 = (BasicTypes.Result.Error)this1;
            res = 2;
            var message = tg1.item;
            // The message uses string.GetHashCode and ignores comp, which matches Equals comparing
            // messages with ==.
            res = -1640531527 + ((message != null ? message.GetHashCode() : 0) + ((res << 6) + (res >> 2)));
        }
        return res;
      } else {
        return 0;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Values with different tags are never equal. Yes maps are compared with the supplied
    /// comparer, and Error messages with ordinal string ==. Two No values are always equal.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      if (this != null) {
        var tg = obj as BasicTypes.Result;
        if (tg != null) {
          var tag1 = this.Tag;
          var tag2 = tg.Tag;
          int tagDifference = tag1 - tag2;
          if (tagDifference == 0) {
            var _this = this;
            if (_this is BasicTypes.Result.Yes) {
              var that = (BasicTypes.Result.Yes)this;
              var obj2 = (BasicTypes.Result.Yes)tg;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>>>(comp, that.item, obj2.item);
            } else if (_this is BasicTypes.Result.Error) {
              var that = (BasicTypes.Result.Error)this;
              var obj2 = (BasicTypes.Result.Error)tg;
                return that.item == obj2.item;
            } else {
              return true;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj != null ? false : true;
      }
    }
    /// <summary>
    /// No prints "No" and Error prints "Error: " plus its message. Yes prints "Gamma =" and a
    /// newline, followed by one block per map entry in key order. An empty map yields only the
    /// header line.
    /// </summary>
    public  string show {
      get {
        var _this = this;
        if (_this is BasicTypes.Result.NoCase) {
          return "No";
        } else if (_this is BasicTypes.Result.Error) {
          var _this1 = (BasicTypes.Result.Error)this;
          return "Error: " + _this1.item;
        } else {
          var _this1 = (BasicTypes.Result.Yes)this;
          var g = _this1.item;
          // This format has no placeholders, so PrintFormatToStringThen returns the finished
          // header string directly.
          var header = PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Unit>("Gamma =\n"));
          var g1 = MapModule.ToList<NonTerminal, FSharpSet<IntTypeADT.IntType>>(g);
          // Each (NonTerminal, type set) pair from the map list is formatted by BindingShowFunc.
          var g3 = ListModule.Map<Tuple<NonTerminal, FSharpSet<IntTypeADT.IntType>>, string>(new BasicTypes.BindingShowFunc(), g1);
            var i1 = (IEnumerable<string>)g3;
            // The blocks are joined with no separator, so any spacing between entries comes from
            // BindingShowFunc's own output.
            return header + string.Join("", SeqModule.ToArray<string>(i1));
        }
      }
    }

    /// <summary>
    /// Typed equality: the same rules as the comparer overload, but Yes maps use F#'s
    /// equivalence-relation generic equality.
    /// </summary>
    public bool Equals(BasicTypes.Result obj) {
      if (this != null) {
        if (obj != null) {
          var tag1 = this.Tag;
          var tag2 = obj.Tag;
          int tagDifference = tag1 - tag2;
          if (tagDifference == 0) {
            var _this = this;
            if (_this is BasicTypes.Result.Yes) {
              var that = (BasicTypes.Result.Yes)this;
              var obj2 = (BasicTypes.Result.Yes)obj;
              if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>>>(that.item, obj2.item)) {
                return true;
              } else {
                return false;
              }
            } else if (_this is BasicTypes.Result.Error) {
              var that = (BasicTypes.Result.Error)this;
              var obj2 = (BasicTypes.Result.Error)obj;
                return that.item == obj2.item;
            } else {
              return true;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return obj != null ? false : true;
      }
    }
    /// <summary>
    /// Null or any non-Result argument gives false. Otherwise the typed overload decides.
    /// </summary>
    public sealed override bool Equals(object obj) {
      var tg = obj as BasicTypes.Result;
      if (tg != null) {
        return this.Equals(tg);
      } else {
        return false;
      }
    }

    //****************************************************************[[[YES]]]********************************//
    [System.Serializable]
    [System.Diagnostics.DebuggerTypeProxy(typeof(BasicTypes.Result.YesDebugProxy))]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class Yes : BasicTypes.Result {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> item;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal Yes(FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> item) {
        this.item = item;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this.item;
        }
      }
    }
    //****************************************************************[[[NO]]]********************************//
    [System.Serializable()]
    [System.Diagnostics.DebuggerTypeProxy(typeof(NoDebugProxy))]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    internal class NoCase : BasicTypes.Result {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal NoCase() {
      }
    }
    [System.Serializable()]
    [System.Diagnostics.DebuggerTypeProxy(typeof(ErrorDebugProxy))]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Runtime.CompilerServices.SpecialName]
    public class Error : BasicTypes.Result {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string item;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal Error(string item) {
        this.item = item;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this.item;
        }
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal class YesDebugProxy {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BasicTypes.Result.Yes _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public YesDebugProxy(BasicTypes.Result.Yes obj) {
        this._obj = obj;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public FSharpMap<NonTerminal, FSharpSet<IntTypeADT.IntType>> Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this._obj.item;
        }
      }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal class NoDebugProxy {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BasicTypes.Result.NoCase _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public NoDebugProxy(BasicTypes.Result.NoCase obj) {
        this._obj = obj;
      }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal class ErrorDebugProxy {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BasicTypes.Result.Error _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public ErrorDebugProxy(BasicTypes.Result.Error obj) {
        this._obj = obj;
      }
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Item {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get {
          return this._obj.item;
        }
      }
    }
  }

  [Serializable]
  internal class BindingShowFunc : FSharpFunc<Tuple<NonTerminal, FSharpSet<IntTypeADT.IntType>>, string> {
    internal BindingShowFunc() {
    }
    /// <summary>
    /// The nonterminal is printed with %A, then a colon with no space, then the text built from the
    /// types. The set is turned into a list in its ascending order and passed to
    /// List.toStringWithDelims with three delimiter strings.
    /// </summary>
    public override string Invoke(Tuple<NonTerminal, FSharpSet<IntTypeADT.IntType>> binding) {
      NonTerminal nonTerminal = binding.Item1;
      FSharpSet<IntTypeADT.IntType> types = binding.Item2;
      var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<NonTerminal, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<NonTerminal, FSharpFunc<string, string>>, Unit, string, string, Tuple<NonTerminal, string>>("%A:%s"));
      var typeList = List.toStringWithDelims<IntTypeADT.IntType>("\n  ", "\n  ", "\n\n", SeqModule.ToList<IntTypeADT.IntType>(types));
      return FSharpFunc<NonTerminal, string>.InvokeFast<string>(format, nonTerminal, typeList);
    }
  }
}
