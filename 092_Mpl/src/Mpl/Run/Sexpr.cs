/*
 * Defines syntax-tree nodes: the reader's quote, backquote, unquote and unquote-splice wrappers,
 * the Token leaf pairing an Atom with a source handle, and the SAppend and SList nodes, each
 * passing its own tag number to the Sexpr base. Token holds the leaf rules of the walk. In
 * patterns, symbols not starting with an upper-case letter become new locals, while upper-case
 * ones may expand as macros; in expressions only lower-case symbols are checked for macros. The
 * expression walk leaves quoted forms as they are, and backquoted forms are expanded by the
 * backquote macro and then walked.
 */
using System;

namespace Mpl.Run
{
	// Use the internal Q mechanism for representing quote in the
	// metalanguage.
	public class QuoteForm : Sexpr
	{
		public Sexpr QuotedForm;

		public QuoteForm(object a) : base (3) { QuotedForm = a as Sexpr; }
		public QuoteForm(Sexpr a) : base(3) { QuotedForm = a; }

		public override Sexpr quotation
		{
			// Gives the quoted form's own quote, without the Qt wrapper that quote adds.
			get { return QuotedForm.quote; }
		}

		public override Sexpr quote
		{
			get { return SCons.list2(new Token(Qt_constructor, m_tag),
						 QuotedForm.quote); }
		}

		public override String ToString ()
		{
			return "'" + QuotedForm.ToString();
		}

		/// <summary>
		/// Quoted content is not walked, so macros inside a quote stay unexpanded.
		/// </summary>
		public override Sexpr walk_expression (MplEnv env)
		{
			return this;
		}

		private static Symbol Qt_constructor = new Symbol("Qt", "MplMacro");
	}

	public class BackquoteForm : Sexpr
	{
		public Sexpr BackquotedForm;

		public BackquoteForm(object a) : base (4) { BackquotedForm = a as Sexpr; }
		public BackquoteForm(Sexpr a) : base(4) { BackquotedForm = a; }

		public override String ToString() { return "`" + BackquotedForm.ToString(); }

		public override Sexpr walk_expression (MplEnv env)
		{
			// The backquote expansion is itself walked, so any macro calls it produces are
			// expanded too.
			return MplBackquoteMacro.singleton.ExpandCall(env, this).walk_expression(env);
		}
	}

	public class UnquoteForm : Sexpr
	{
		public Sexpr UnquotedForm;

		public UnquoteForm(object a) : base (5) { UnquotedForm = a as Sexpr; }
		public UnquoteForm(Sexpr a) : base(5) { UnquotedForm = a; }

		public override String ToString() { return "," + UnquotedForm.ToString(); }
	}

	public class UnquoteSpliceForm : Sexpr
	{
		public Sexpr SplicedForm;

		public UnquoteSpliceForm(object a) : base (6) { SplicedForm = a as Sexpr; }
		public UnquoteSpliceForm(Sexpr a) : base(6) { SplicedForm = a; }

		public override String ToString() { return ",@" + SplicedForm.ToString(); }
	}

	public class Token : Sexpr
	{
		public Atom Payload;
		public uint HandleTag;	// The source handle on the atom.

		public override uint handle { get { return HandleTag; } }

		public Atom atom { get { return Payload; } }
		public override Symbol Key { get { return Payload as Symbol; } }
		public override Symbol sym { get { return Payload as Symbol; } }
		/// <summary>
		/// Throws through Atom.StrCon unless the payload is a string constant.
		/// </summary>
		public override string str { get { return Payload.StrCon; } }

		public override Sexpr quote
		{
			// Quoted as (Tok quoted-atom 0), keeping this token's handle on the Tok head.
			get { return SCons.list3(new Token(tok, HandleTag),
						 Payload.quote_atom, int_constant.zero); }
		}

		public Token(object a, int tag) : this (a as Atom, tag) { }
		public Token(Atom a, int tag) : base(2) { Payload = a; HandleTag = (uint)tag; }
		public Token(Atom a, uint tag) : base(2) { Payload = a; HandleTag = tag; }

		public override String ToString()
		{
			// Example: handle 26 with payload foo prints "#T1A foo"; handle 0 prints just "foo".
			if (HandleTag == 0) {
				return Payload.ToString();
			} else {
				string r = "#T" + HandleTag.ToString("X") + " " + Payload.ToString();
				return r;
			}
		}

		public override Sexpr walk_pattern (MplEnv env)
		{
			Symbol sym = Key;
			
			if (sym == null) {
				return this;
			} else if (sym.UpId) {
				MplMacro m = env.LoadMacro(sym);	// Up id means possible macro.
				if (m == null) {
					return this;
				} else {
					Sexpr expansion = m.ExpandRef(env, this);
					return expansion.walk_pattern(env);
				}
			} else {
				// Any symbol not starting with an upper-case letter is a pattern variable bound in
				// env, so repeating it within one LocalEnv throws.
				env.AddLocal(sym, handle);
				return this;
			}
		}

		public override Sexpr walk_expression (MplEnv env)
		{
			Symbol sym = Key;

			if (sym == null) {
				// Only lower-case symbols can be symbol macros in expressions; other symbols pass
				// through unchanged.
				return this;
			} else if (sym.LowId) {
				MplMacro m = env.LoadMacro(sym);
				if (m == null) {
					return this;
				} else {
					Sexpr expansion = m.ExpandRef(env, this);
					return expansion.walk_expression(env);
				}
			} else {
				return this;
			}
		}

		private static Symbol tok = new Symbol("Tok", "MplMacro");
	}

	public class SAppend : Sexpr
	{
		public Sexpr FirstForm;
		public Sexpr RestForm;

		public SAppend(object first, object rest) : this(first as Sexpr, rest as Sexpr) { }
		public SAppend(Sexpr first, Sexpr rest) : base(7) { FirstForm = first; RestForm = rest; }

		public override string FormatAppend ()
		{
			// Each link adds a space and its first form, then defers to the rest's FormatAppend,
			// so a chain prints as one flat list.
			return " " + FirstForm.ToString() + RestForm.FormatAppend();
		}

		public override String ToString()
		{
			string r = "(SAPPEND " + FirstForm.ToString() + RestForm.FormatAppend() + ")";
			return r;
		}
	}

	public class SList : Sexpr
	{
		public Cons Items;
		public Sexpr Tail;

		public SList(object first, object tail) : this(first as Cons, tail as Sexpr) { }
		public SList(Cons first, Sexpr tail) : base(8) { Items = first; Tail = tail; }

		private static String FormatCons(Cons c)
		{
			if (c == null) {
				return "";
			} else {
				// Stops at the first Field2 that is not a Cons. Items a and b with a nil tail
				// print "(SLIST  a b)": the prefix's space plus each item's leading space.
				return " " + c.Field1.ToString() + FormatCons(c.Field2 as Cons);
			}
		}
		
		public override String ToString()
		{
			if (Tail == NilValue.singleton) {
				return "(SLIST " + FormatCons(Items) + ")";
			} else {
				string r = "(SLIST# " + FormatCons(Items) + " " + Tail.ToString() + ")";
				return r;
			}
		}
	}
}
