using System;
using Microsoft.FSharp.Core;
namespace App.ModelChecking {
  /// <summary>
  /// All fields are static, so every part of the program shares one copy for its whole run.
  /// </summary>
  static class RuntimeState {
  	/// <summary>
  	/// readonly only fixes which cell each field points to; the value inside an FSharpRef can still
  	/// be changed, so these switches stay mutable.
  	/// </summary>
  	internal static readonly FSharpRef<bool>/*!*/ FirstFlag;
  	internal static readonly FSharpRef<bool>/*!*/ SecondFlag;
  	internal static readonly FSharpRef<bool>/*!*/ ThirdFlag;
  	internal static readonly FSharpRef<int>/*!*/ Index;
  	internal static readonly FSharpRef<bool>/*!*/ FourthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ FifthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ SixthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ SeventhFlag;
  	internal static readonly FSharpRef<bool>/*!*/ EighthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ NinthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ TenthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ EleventhFlag;
  	internal static readonly FSharpRef<bool>/*!*/ TwelfthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ ThirteenthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ FourteenthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ FifteenthFlag;
  	internal static readonly FSharpRef<bool>/*!*/ SixteenthFlag;
  	/// <summary>
  	/// Plain field, not set in the static constructor, so it starts at 0.
  	/// </summary>
  	internal static int/*!*/ Level;
  	static RuntimeState () {
  		FirstFlag = new FSharpRef<bool>(false);
  		SecondFlag = new FSharpRef<bool>(false);
  		ThirdFlag = new FSharpRef<bool>(false);
  		Index = new FSharpRef<int>(- 1);
  		FourthFlag = new FSharpRef<bool>(false);
  		FifthFlag = new FSharpRef<bool>(false);
  		// Only the sixth, seventh, tenth and fifteenth flags default to true.
  		SixthFlag = new FSharpRef<bool>(true);
  		SeventhFlag = new FSharpRef<bool>(true);
  		EighthFlag = new FSharpRef<bool>(false);
  		NinthFlag = new FSharpRef<bool>(false);
  		TenthFlag = new FSharpRef<bool>(true);
  		EleventhFlag = new FSharpRef<bool>(false);
  		TwelfthFlag = new FSharpRef<bool>(false);
  		ThirteenthFlag = new FSharpRef<bool>(false);
  		FourteenthFlag = new FSharpRef<bool>(false);
  		FifteenthFlag = new FSharpRef<bool>(true);
  		SixteenthFlag = new FSharpRef<bool>(false);
  	}
  }
}
