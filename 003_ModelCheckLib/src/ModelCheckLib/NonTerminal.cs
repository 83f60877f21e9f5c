/*
 * Wraps a single Ident as a nonterminal symbol so it can serve as its own key type. Equality,
 * hashing and ordering all defer to the wrapped Ident, and both name and show return that same
 * Ident. Two NonTerminal values with equal Idents compare equal and hash alike, and any non-null
 * instance sorts after null.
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
	public sealed class NonTerminal : IEquatable<NonTerminal>, IStructuralEquatable, IComparable<NonTerminal>, IComparable, IStructuralComparable
	{
		
		

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public Ident name
		{
			get
			{
				return this.IdentValue;
			}
		}
		
		
		public NonTerminal(Ident name)
		{
			this.IdentValue = name;
		}
		/// <summary>
		/// Null ranks lowest. A non-null receiver against a null argument gives 1; otherwise the
		/// order is whatever F# generic comparison gives for the two Idents.
		/// </summary>
		public int CompareTo(NonTerminal obj)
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
		/// A null argument casts to null and yields 1. An argument of any other type makes the cast
		/// throw InvalidCastException instead of returning a result.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((NonTerminal)obj);
		}
		/// <summary>
		/// Keeps the same null rules as CompareTo(NonTerminal), but orders the Idents with the
		/// supplied comparer, so a structural comparison of an enclosing container passes its
		/// comparer down.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			NonTerminal nonTerminal = (NonTerminal)obj;
			bool flag = this == null;
			int result;
			if (flag)
			{
				bool flag2 = nonTerminal != null;
				if (flag2)
				{
					result = -1;
				}
				else
					result = 0;
			}
			else
			{
				bool flag3 = nonTerminal == null;
				if (flag3)
				{
					result = 1;
				}
				else
				{
					int num = comp.Compare(this.IdentValue, nonTerminal.IdentValue);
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
				
				
				// num is 0 here, so both shift terms vanish and the result is the fixed constant
				// plus comp's hash of the Ident; e.g. an Ident hash of 5 gives -1640531522.
				num = -1640531527 + (comp.GetHashCode(this.IdentValue) + ((num << 6) + (num >> 2)));
				result = num;
			}
			return result;
		}
		/// <summary>
		/// Hashes through F# generic equality so instances with structurally equal Idents hash the
		/// same.
		/// </summary>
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
				NonTerminal nonTerminal = obj as NonTerminal;
				bool flag2 = nonTerminal != null;
				if (flag2)
				{
					result = comp.Equals(this.IdentValue, nonTerminal.IdentValue);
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
		
		public bool Equals(NonTerminal obj)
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
		/// Any argument that is not a NonTerminal, including null, gives false before the typed
		/// Equals runs.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			NonTerminal nonTerminal = obj as NonTerminal;
			bool flag = nonTerminal != null;
			bool result;
			if (flag)
			{
				result = this.Equals(nonTerminal);
			}
			else
				result = false;
			return result;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		

		internal Ident IdentValue;

	}
}
