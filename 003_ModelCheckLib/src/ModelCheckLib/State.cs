/*
 * Represents a state as a record holding one Ident; name and show both expose it. Equality,
 * hashing and ordering are all taken from that Ident, so two State values built from equal Idents
 * are interchangeable as dictionary or set keys. A null State orders before every non-null one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Identifier;

using Ident = Identifier.Ident;
namespace ModelCheckLib
{
	[CompilationMapping(SourceConstructFlags.RecordType)]
	[StructuredFormatDisplay("{show}")]
	[Serializable]
	public sealed class State : IEquatable<State>, IStructuralEquatable, IComparable<State>, IComparable, IStructuralComparable
	{
		
		

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public Ident name
		{
			get
			{
				return this.IdentValue;
			}
		}
		
		
		public State(Ident name)
		{
			this.IdentValue = name;
		}
		/// <summary>
		/// Null sorts first: null against null is 0, and a non-null receiver against null is 1. Two
		/// non-null States are ordered by F# generic comparison of their Idents.
		/// </summary>
		public int CompareTo(State obj)
		{
			bool flag = this == null;
			int result;
			if (flag)
			{
				bool flag2 = obj != null;
				if (flag2)
				{
					result = -1;
				}
				else
					result = 0;
			}
			else
			{
				bool flag3 = obj == null;
				if (flag3)
				{
					result = 1;
				}
				else
				{
					int num = LanguagePrimitives.GenericComparer.Compare(this.IdentValue, obj.IdentValue);
					result = num;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Casting means a non-State argument throws InvalidCastException, while a null argument
		/// returns 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((State)obj);
		}
		
		/// <summary>
		/// Same shape as CompareTo(State), but the Idents go through the caller's comparer rather
		/// than the generic one.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			State state = (State)obj;
			bool flag = this == null;
			int result;
			if (flag)
			{
				bool flag2 = state != null;
				if (flag2)
				{
					result = -1;
				}
				else
					result = 0;
			}
			else
			{
				bool flag3 = state == null;
				if (flag3)
				{
					result = 1;
				}
				else
				{
					int num = comp.Compare(this.IdentValue, state.IdentValue);
					result = num;
				}
			}
			return result;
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
				
	
				// With num still 0 the shift mix adds nothing, so the hash is the constant plus
				// comp's Ident hash; an Ident hash of 10 gives -1640531517.
				num = -1640531527 + (comp.GetHashCode(this.IdentValue) + ((num << 6) + (num >> 2)));
				result = num;
			}
			return result;
		}
		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		/// <summary>
		/// Returns false for any object that is not a State; matching States defer to comp for the
		/// Ident check.
		/// </summary>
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
				State state = obj as State;
				bool flag2 = state != null;
				if (flag2)
				{
					result = comp.Equals(this.IdentValue, state.IdentValue);
				}
				else
					result = false;
			}
			return result;
		}
		public Ident show
		{
			get
			{
				return this.IdentValue;
			}
		}
		public bool Equals(State obj)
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
					result = (this.IdentValue.Equals(obj.IdentValue));
				}
				else
					result = false;
			}
			return result;
		}
		/// <summary>
		/// A failed cast, including a null argument, returns false without calling the typed
		/// Equals.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			State state = obj as State;
			bool flag = state != null;
			bool result;
			if (flag)
			{
				result = this.Equals(state);
			}
			else
				result = false;
			return result;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		
		internal Ident IdentValue;

	}
}
