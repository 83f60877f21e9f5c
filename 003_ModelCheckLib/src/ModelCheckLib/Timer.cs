/*
 * Holds timing state as a record of three parts: a Stopwatch, a running total as a double, and a
 * mutable reference cell holding a list of lap times. The constructor stores the given objects as
 * they are, so the Stopwatch and the lap cell stay shared with the caller, and replacing the
 * cell's contents changes what Laps shows without creating a new Timer. Equality and hashing cover
 * all three parts. Unlike the symbol types, Timer defines no ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace ModelCheckLib
{
	[CompilationMapping(SourceConstructFlags.RecordType)]
	[Serializable]
	public sealed class Timer : IEquatable<Timer>, IStructuralEquatable
	{
		


		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public Stopwatch Watch
		{
			get
			{
				return this.Clock;
			}
		}
		


		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public double total
		{
			get
			{
				return this.ElapsedTotal;
			}
		}
		


		[CompilationMapping(SourceConstructFlags.Field, 2)]
		public FSharpRef<FSharpList<double>> Laps
		{
			get
			{
				return this.LapTimes;
			}
		}
		
		
		public Timer(Stopwatch sw, double total, FSharpRef<FSharpList<double>> ts)
		{
			this.Clock = sw;
			this.ElapsedTotal = total;
			this.LapTimes = ts;
		}
		public int GetHashCode(IEqualityComparer comp)
		{
			bool flag = this == null;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				int num = 0;
				
				
				
				// Fields are folded in the order laps, total, clock. Each step adds the constant
				// and the next field's hash to a shift mix of the running value, so reordering
				// these lines changes every hash. The first step starts from 0 and so reduces to
				// the constant plus the laps hash.
				num = -1640531527 + (this.LapTimes.GetHashCode(comp) + ((num << 6) + (num >> 2)));
				num = -1640531527 + (comp.GetHashCode(this.ElapsedTotal) + ((num << 6) + (num >> 2)));
				num = -1640531527 + (comp.GetHashCode(this.Clock) + ((num << 6) + (num >> 2)));
				result = num;
			}
			return result;
		}
		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		public bool Equals(object obj, IEqualityComparer comp)
		{
			bool flag = this == null;
			bool result;
			if (flag)
			{
				result = (obj == null);
			}
			else
			{
				Timer timer = obj as Timer;
				bool flag2 = timer != null;
				if (flag2)
				{
					// Here the Stopwatch is compared through comp and the totals with plain ==, so
					// two NaN totals do not match on this path.
					bool flag3 = comp.Equals(this.Clock, timer.Clock);
					if (flag3)
					{
						bool flag4 = this.ElapsedTotal == timer.ElapsedTotal;
						if (flag4)
						{
							FSharpRef<FSharpList<double>> fsharpRef = this.LapTimes;
							FSharpRef<FSharpList<double>> other = timer.LapTimes;
							result = fsharpRef.Equals(other, comp);
						}
						else
						{
							result = false;
						}
					}
					else
						result = false;
				}
				else
					result = false;
			}
			return result;
		}
		public bool Equals(Timer obj)
		{
			bool flag = this == null;
			bool result;
			if (flag)
			{
				result = (obj == null);
			}
			else
			{
				bool flag2 = !(obj == null);
				if (flag2)
				{
					// Stopwatch does not overload ==, so this is a reference check: two Timers can
					// match only if they share the same Stopwatch instance.
					bool flag3 = this.Clock == obj.Clock;
					if (flag3)
					{
						double a = this.ElapsedTotal;
						double b = obj.ElapsedTotal;
						bool flag4;
						
						{
							// a != a holds only for NaN. When both totals are NaN they count as
							// equal; otherwise ordinary == decides, e.g. 1.5 against 1.5 is equal
							// and NaN against 1.5 is not.
							bool flag5 = a != a;
							
							bool flag6;
							if (flag5)
							{
								flag6 = !(b == b);
							}
							else
							{
								flag6 = false;
							}
							
							if (flag6)
							{
								flag4 = true;
							}
							else
							{
								flag4 = (a == b);
							}	
						}
						if (flag4)
						{
							// The lap cells are compared last, and only after the clock and total
							// already match.
							result = (FSharpRef<FSharpList<double>>.Equals(this.LapTimes, obj.LapTimes));
						}
						else
						{
							result = false;
						}
					}
					else
						result = false;
				}
				else
					result = false;
			}
			return result;
		}
		public sealed override bool Equals(object obj)
		{
			Timer timer = obj as Timer;
			bool flag = timer != null;
			bool result;
			if (flag)
			{
				result = this.Equals(timer);
			}
			else
				result = false;
			return result;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		
		

		internal Stopwatch Clock;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		

		internal double ElapsedTotal;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		

		internal FSharpRef<FSharpList<double>> LapTimes;

	}
}
