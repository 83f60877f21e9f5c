/*
 * Wraps an Ident as a variable so that variables form a distinct type from the other
 * identifier-based symbols. name and show both return the Ident, and equality, hashing and
 * ordering are all computed from it alone. Null compares as less than any Variable, and two
 * Variables with equal Idents are treated as the same.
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
	public sealed class Variable : IEquatable<Variable>, IStructuralEquatable, IComparable<Variable>, IComparable, IStructuralComparable
	{
		

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public Ident name
		{
			get
			{
				return this.IdentValue;
			}
		}
		
		
		public Variable(Ident name)
		{
			this.IdentValue = name;
		}
		/// <summary>
		/// A null receiver returns 0 against null and -1 otherwise; a non-null receiver returns 1
		/// against null. Two non-null Variables are ordered by F# generic comparison of their
		/// Idents.
		/// </summary>
		public int CompareTo(Variable obj)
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
		/// Casts first, so a null argument yields 1 and an argument of another type throws
		/// InvalidCastException.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((Variable)obj);
		}
		/// <summary>
		/// Applies the same null ordering but delegates the Ident comparison to the given comparer.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			Variable variable = (Variable)obj;
			bool flag = this == null;
			int result;
			if (flag)
			{
				bool flag2 = variable != null;
				if (flag2)
				{
					result = -1;
				}
				else
					result = 0;
			}
			else
			{
				bool flag3 = variable == null;
				if (flag3)
				{
					result = 1;
				}
				else
				{
					int num = comp.Compare(this.IdentValue, variable.IdentValue);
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
				
				
				// Because num is 0, the shifts contribute nothing and the hash is the constant
				// plus comp's hash of the Ident; an Ident hash of 7 gives -1640531520.
				num = -1640531527 + (comp.GetHashCode(this.IdentValue) + ((num << 6) + (num >> 2)));
				result = num;
			}
			return result;
		}
		/// <summary>
		/// Generic equality hashing lets Variables with structurally equal Idents share a hash.
		/// </summary>
		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		/// <summary>
		/// Anything other than a Variable is unequal; for two Variables, comp compares the Idents.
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
				Variable variable = obj as Variable;
				bool flag2 = variable != null;
				if (flag2)
				{
					result = comp.Equals(this.IdentValue, variable.IdentValue);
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
		public bool Equals(Variable obj)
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
		/// Null and non-Variable arguments return false before the typed Equals is reached.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			Variable variable = obj as Variable;
			bool flag = variable != null;
			bool result;
			if (flag)
			{
				result = this.Equals(variable);
			}
			else
				result = false;
			return result;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		
		

		internal Ident IdentValue;
	}
}
