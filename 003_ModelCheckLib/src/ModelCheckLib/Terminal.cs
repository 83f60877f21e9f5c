/*
 * Models a terminal symbol as a one-field record around an Ident, exposed through both name and
 * show. Comparison, hashing and equality all defer to that Ident, which lets Terminal values be
 * sorted, hashed and deduplicated by their identifier. Null is treated as smaller than any
 * instance.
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
	public sealed class Terminal : IEquatable<Terminal>, IStructuralEquatable, IComparable<Terminal>, IComparable, IStructuralComparable
	{
		


		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public Ident name
		{
			get
			{
				return this.IdentValue;
			}
		}
		
		
		public Terminal(Ident name)
		{
			this.IdentValue = name;
		}
		/// <summary>
		/// Null orders below every instance: a non-null receiver returns 1 against null. Otherwise
		/// the result is F# generic comparison of the two Idents.
		/// </summary>
		public int CompareTo(Terminal obj)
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
		/// A null argument yields 1 through the cast; a non-Terminal argument throws
		/// InvalidCastException.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((Terminal)obj);
		}
		
		/// <summary>
		/// Mirrors CompareTo(Terminal) except that the supplied comparer orders the Idents, so
		/// outer structural comparisons keep their own rules.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			Terminal terminal = (Terminal)obj;
			bool flag = this == null;
			int result;
			if (flag)
			{
				bool flag2 = terminal != null;
				if (flag2)
				{
					result = -1;
				}
				else
					result = 0;
			}
			else
			{
				bool flag3 = terminal == null;
				if (flag3)
				{
					result = 1;
				}
				else
				{
					int num = comp.Compare(this.IdentValue, terminal.IdentValue);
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
				
				// Starting from num = 0 removes both shift terms, leaving the constant plus the
				// Ident's hash; e.g. an Ident hash of 1 gives -1640531526.
				num = -1640531527 + (comp.GetHashCode(this.IdentValue) + ((num << 6) + (num >> 2)));
				result = num;
			}
			return result;
		}
		/// <summary>
		/// Hashing through F# generic equality keeps Terminals with equal Idents in the same hash
		/// bucket.
		/// </summary>
		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}
		
		/// <summary>
		/// Non-Terminal objects are never equal; otherwise comp decides whether the two Idents
		/// match.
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
				Terminal terminal = obj as Terminal;
				bool flag2 = terminal != null;
				if (flag2)
				{
					result = comp.Equals(this.IdentValue, terminal.IdentValue);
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
		
		public bool Equals(Terminal obj)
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
		/// Returns false for null or any other type; only a Terminal reaches the typed comparison.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			Terminal terminal = obj as Terminal;
			bool flag = terminal != null;
			bool result;
			if (flag)
			{
				result = this.Equals(terminal);
			}
			else
				result = false;
			return result;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		

		internal Ident IdentValue;

	}
}
