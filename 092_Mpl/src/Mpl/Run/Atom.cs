/*
 * Defines the atomic leaves of the syntax tree: symbols, keywords, and integer, real, string and
 * character constants, each wrapped in a Token that carries a source handle. The
 * walk_declaration_as, walk_definition_as and walk_expression_as methods take the whole form
 * headed by the symbol, so each keyword subclass decides how its own special form is checked and
 * rebuilt. Declarations are gathered into a Cons list while names are bound in the MplEnv.
 * Definitions and expressions are rewritten, and any macro expansion is walked again. Each keyword
 * class keeps one shared singleton made by its static constructor, and KeywordByNumber maps KeyNum
 * values back to those singletons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mpl.Run
{
	public abstract class Atom : Tag
	{
		/// <summary>
		/// Tag numbers passed to the Tag base; Symbol uses SymTag unless its tag-taking constructor
		/// supplies another, and Keyword passes KeyTag.
		/// </summary>
		public const int SymTag = 0;
		public const int IntTag = 1;
		public const int RealTag = 2;
		public const int CharTag = 3;
		public const int StrTag = 4;
		public const int KeyTag = 5;

		public Atom(int tag) : base(tag) { }

		/// <summary>
		/// Each accessor throws AppException unless the subclass holding that kind of value
		/// overrides it; the first three also pass the atom's tag with the message.
		/// </summary>
		public virtual int KeyNum { get { throw new AppException("not a keyword", (uint)m_tag); } }
		public virtual double RealCon { get { throw new AppException("not a real constant", (uint)m_tag); } }
		public virtual int IntCon { get { throw new AppException("not an integer constant", (uint)m_tag); } }
		public virtual char CharCon { get { throw new AppException("not a character constant"); } }
		public virtual string StrCon { get { throw new AppException("not a string constant"); } }

		/// <summary>
		/// Quoting turns an atom into a form that rebuilds it; a subclass without an override
		/// throws here, as char_constant does.
		/// </summary>
		public virtual Sexpr quote_atom
		{
			get { throw new AppException("quotation not implemented", (uint)0, (uint)0); }
		}

		/// <summary>
		/// Both are as-casts, so they yield null instead of throwing when the atom is of another
		/// kind; Key is non-null only for Keyword instances.
		/// </summary>
		public Symbol sym { get { return this as Symbol; } }
		public Keyword Key { get { return this as Keyword; } }
	}

	public class Symbol : Atom
	{
		public String NameText; // name
		public String QualifierText;  // qualifier

		/// <summary>
		/// Backing field for uid; it stays zero unless the id-taking constructor or the setter
		/// assigns it.
		/// </summary>
		private uint m_umgd;

		public String name {
			get { return NameText; }
		}

		public String qualifier {
			get { return QualifierText; }
		}

		/// <summary>
		/// Both test only the first character, so the name must be non-empty; a name starting with
		/// neither case is neither UpId nor LowId. Token walking uses UpId for pattern macros and
		/// LowId for expression macros.
		/// </summary>
		public bool UpId { get { return Char.IsUpper(NameText, 0); }}
		public bool LowId { get { return Char.IsLower(NameText, 0); }}

		/// <summary>
		/// Example: name "foo" with qualifier "bar" gives "foo.bar"; with a null qualifier just
		/// "foo".
		/// </summary>
		public String long_name {
			get {
				if (QualifierText != null) {
					return NameText + "." + QualifierText;
				} else {
					return NameText;
				}
			}
		}

		public uint uid {
			get { return m_umgd; }
			set { m_umgd = value; }
		}

		/// <summary>
		/// Heads used by quote_atom, so a quoted symbol becomes a call that rebuilds it.
		/// </summary>
		public static readonly Token make_sym = MakeSymQ("Sym", "MplMacro");
		public static readonly Token make_symq = MakeSymQ("make_symbolq", "MplMacro");

		/// <summary>
		/// Plain symbols report -1 instead of throwing, so any symbol can be asked for a keyword
		/// number.
		/// </summary>
		public override int KeyNum { get { return -1; } }

		public Symbol(object nm) : this(nm as String, (String)null) { }
		public Symbol(String nm, String q) : base(Atom.SymTag) { NameText = nm; QualifierText = null; }
		public Symbol(String nm, String q, uint id) : this(nm, q) { uid = id; }
		/// <summary>
		/// The only Symbol constructor that takes a tag other than SymTag, which is how Keyword
		/// gets KeyTag.
		/// </summary>
		public Symbol(String nm, String q, int tag) : base(tag) { NameText = nm; QualifierText = q; }

		/// <summary>
		/// The NewTok overloads wrap a fresh Symbol in a Token with the given handle; MakeSym and
		/// MakeSymQ pass 0, the handle meaning no source location.
		/// </summary>
		public static Token NewTok(String nm, uint tag)
		{
			return new Token(new Symbol(nm, null), tag);
		}

		public static Token NewTok(String nm, String q, uint tag)
		{
			return new Token(new Symbol(nm, q), tag);
		}

		public static Token NewTok(String nm, uint uid, uint tag)
		{
			return new Token(new Symbol(nm, null, uid), tag);
		}

		public static Token NewTok(String nm, String q, uint uid, uint tag)
		{
			return new Token(new Symbol(nm, q, uid), tag);
		}

		public static Token MakeSym(String nm)
		{
			return NewTok(nm, 0);
		}

		public static Token MakeSymQ(String nm, String q)
		{
			return NewTok(nm, q, 0);
		}

		/// <summary>
		/// Prints the bare name only; long_name is the text that includes the qualifier.
		/// </summary>
		public override String ToString()
		{
			return NameText;
		}

		public override Sexpr quote_atom
		{
			// Yields (make_symq "name" "qualifier") or (make_sym "name"), with string-constant
			// tokens of handle 0.
			get {
				if (qualifier != null) {
					return SCons.list3(make_symq,
							   str_constant.NewTok(NameText, 0),
							   str_constant.NewTok(QualifierText, 0));
				} else {
					return SCons.list2(make_sym,
							   str_constant.NewTok(NameText, 0));
				}
			}
		}

		public virtual Cons walk_declaration_as (MplEnv env, SCons form)
		{
			// LoadMacro yields null for keywords and for names bound without a macro, which leads
			// to BadDeclaration; the expansion is then walked as a declaration, so it may itself
			// be another macro call.
			MplMacro m = env.LoadMacro(this);	// This has to be a macro based declaration.
			if (m == null) Sexpr.BadDeclaration(form);

			Sexpr expansion = m.ExpandCall(env, form);
			return expansion.walk_declaration_lhs(env);
		}

		public virtual SCons walk_definition_as (MplEnv env, SCons form)
		{
			// A plain symbol cannot head a definition; only keyword subclasses that override this
			// accept one.
			Sexpr.BadDeclaration(form);
			return null;
		}

		public virtual Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			// Only names starting with a lower-case letter are looked up as macros; any other head
			// is treated as an ordinary call and only its arguments are walked.
			MplMacro m = LowId ? env.LoadMacro(this) : null;

			if (m == null) {
				Sexpr foo = SCons.walk_expressions(env, form.tail);

				// Reference comparison: when walking returns the same argument object, the
				// original form is reused, so untouched subtrees are shared rather than copied.
				if (foo != form.Field2) {
					return new SCons(form.head, foo);
				} else {
					return form;
				}
			} else {
				Sexpr expansion = m.ExpandCall(env, form);
				// The expansion is walked again, so a macro that expands into further macro calls
				// is expanded until none remain.
				return expansion.walk_expression(env);
			}
		}
	}

	public class Keyword : Symbol
	{
		/// <summary>
		/// These numbers are what KeyNum returns and what KeywordByNumber takes; Nkeys is one past
		/// the last.
		/// </summary>
		public const int KeyDefun = 0;
		public const int KeyDefine = 1;
		public const int KeyDeftype = 2;
		public const int KeyDefdata = 3;
		public const int KeyBlock = 4;
		public const int KeyDeclare = 5;
		public const int KeyLambda = 6;
		public const int KeyLet = 7;
		public const int KeyLocally = 8;
		public const int KeyIf = 9;
		public const int KeyCase = 10;
		public const int KeyDo = 11;
		public const int KeyTry = 12;
		public const int KeyList = 13;
		public const int KeyTuple = 14;

		public const int Nkeys = 15;

		/// <summary>
		/// Qualifier given to every keyword symbol through the base constructor.
		/// </summary>
		public static String keyword = "Keyword";

		protected readonly int m_keynum;

		public override int KeyNum { get { return m_keynum; } }

		public Keyword (string nm, int keynum) : base(nm, keyword, Atom.KeyTag)
		{
			m_keynum = keynum;
		}

		/// <summary>
		/// Maps a keyword number to its shared singleton; any number outside 0 to 14, including the
		/// -1 of a plain Symbol, falls through to the defun singleton.
		/// </summary>
		public static Keyword KeywordByNumber(int n) {
			switch (n) {
			case KeyDefun:
				return defun_keyword.singleton;
			case KeyDefine:
				return define_keyword.singleton;
			case KeyDeftype:
				return deftype_keyword.singleton;
			case KeyDefdata:
				return defdata_keyword.singleton;
			case KeyBlock:
				return block_keyword.singleton;
			case KeyDeclare:
				return declare_keyword.singleton;
			case KeyLambda:
				return lambda_keyword.singleton;
			case KeyLet:
				return let_keyword.singleton;
			case KeyLocally:
				return locally_keyword.singleton;
			case KeyIf:
				return if_keyword.singleton;
			case KeyCase:
				return case_keyword.singleton;
			case KeyDo:
				return do_keyword.singleton;
			case KeyTry:
				return try_keyword.singleton;
			case KeyList:
				return List_keyword.singleton;
			case KeyTuple:
				return Tuple_keyword.singleton;
			default:
				return defun_keyword.singleton;
			}
		}

		/// <summary>
		/// Wraps the singleton in a handle-0 Token, so all such tokens share one Keyword object.
		/// </summary>
		public static Token keytok(int n)
		{
			return new Token(KeywordByNumber(n), 0);
		}

		public static Token key_tok = Symbol.MakeSymQ("Key", "MplMacro");

		public override Sexpr quote_atom
		{
			// Quoted by number, not name: the if keyword becomes (key_tok 9) with 9 as a handle-0
			// integer token.
			get { return SCons.list2(key_tok,
						 int_constant.NewTok(m_keynum, 0)); }
		}

		public override Cons walk_declaration_as (MplEnv env, SCons form)
		{
			// A keyword heads a declaration only when its subclass overrides this; the generic
			// case rejects the form.
			Sexpr.BadDeclaration(form);
			return null;
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			// Same argument walk as Symbol, but keywords never reach macro lookup, so a keyword
			// form with no override of its own keeps its head and has only its arguments walked.
			Sexpr foo = SCons.walk_expressions(env, form.tail);

			if (foo != form.Field2) {
				return new SCons(form.head, foo);
			} else {
				return form;
			}
		}
	}

	public class defdata_keyword : Keyword
	{
		public static defdata_keyword singleton;

		static defdata_keyword() { singleton = new defdata_keyword(); }
		public defdata_keyword() : base ("defdata", Keyword.KeyDefdata) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Cons walk_declaration_as (MplEnv env, SCons form)
		{
			// Kept unchanged as a one-element declaration list; the definition pass below also
			// returns the form unchanged.
			return new Cons(form, null);
		}

		public override SCons walk_definition_as (MplEnv env, SCons form)
		{
			return form;
		}
	}

	public class deftype_keyword : Keyword
	{
		public static deftype_keyword singleton;

		static deftype_keyword() { singleton = new deftype_keyword(); }
		public deftype_keyword() : base ("deftype", Keyword.KeyDeftype) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Cons walk_declaration_as (MplEnv env, SCons form)
		{
			return new Cons(form, null);
		}

		public override SCons walk_definition_as (MplEnv env, SCons form)
		{
			return form;
		}
	}

	public class block_keyword : Keyword
	{
		public static block_keyword singleton;

		static block_keyword() { singleton = new block_keyword(); }
		public block_keyword() : base("block", Keyword.KeyBlock) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Cons walk_declaration_as (MplEnv env, SCons form)
		{
			// Recurses along the argument list. For (block a b), a's declarations come first, then
			// b's, all joined by destructive_append; when form.tail is null, the form's second
			// field is walked as the final piece.
			SCons rest = form.tail;

			if (rest != null) {
				Cons first_decs = rest.head.walk_declaration_lhs(env);
				Cons rest_decs = walk_declaration_as(env, rest);
				return Cons.destructive_append(first_decs, rest_decs);
			} else {
				Cons decls = form.Field2.walk_declaration_lhs(env);
				return decls;
			}
		}

		/// <summary>
		/// forms becomes the block's tail as given, so a list of declarations becomes its
		/// arguments.
		/// </summary>
		public static SCons MakeBlock(uint handle, Sexpr forms)
		{
			Token id = new Token(singleton, handle);
			SCons form = new SCons(id, forms);
			return form;
		}
	}

	public class define_keyword : Keyword
	{
		public static define_keyword singleton;

		static define_keyword() { singleton = new define_keyword(); }
		public define_keyword() : base ("define", Keyword.KeyDefine) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Cons walk_declaration_as (MplEnv env, SCons form)
		{
			// Expects (define pattern expr). Walking the pattern binds its variables in env and
			// expands upper-case macros; the expression is left for walk_definition_as.
			if (form.Length != 3)  Sexpr.BadDeclaration(form);

			Sexpr pat = form.second.walk_pattern(env);	// DEFINE takes Patterns or expressions.
			Sexpr D = form.third;

			// An unchanged pattern keeps the original form; otherwise it is rebuilt with the
			// walked pattern and the original expression.
			if (pat == form.second) {
				return new Cons(form, null);
			} else {
				return new Cons(SCons.list3(form.head, pat, D), null);
			}
		}

		public override SCons walk_definition_as (MplEnv env, SCons form)
		{
			// Only the right-hand side is walked here, since the pattern was walked in the
			// declaration pass.
			Sexpr def = form.third.walk_expression(env);

			if (def != form.third) {
				return SCons.list3(form.first, form.second, def);
			} else {
				return form;
			}
		}

		public static SCons MakeDefine(uint handle, Sexpr forms)
		{
			Token id = new Token(singleton, handle);
			SCons form = new SCons(id, forms);
			return form;
		}

		/// <summary>
		/// Builds (define pat def).
		/// </summary>
		public static SCons MakeDefine(uint handle, Sexpr pat, Sexpr def)
		{
			return MakeDefine(handle, SCons.list2(pat, def));
		}
	}

	public class defun_keyword : Keyword
	{
		public static defun_keyword singleton;

		static defun_keyword() { singleton = new defun_keyword(); }
		public defun_keyword() : base ("defun", Keyword.KeyDefun) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Cons walk_declaration_as (MplEnv env, SCons form)
		{
			// AddLocalEquation overwrites any earlier entry for the name in that table, so a
			// repeated defun replaces it instead of throwing as AddLocal would.
			Symbol id = form.second.AsSym;
			env.AddLocalEquation(id, form.handle);
			return new Cons(form, null);
		}

		public override SCons walk_definition_as (MplEnv env, SCons form)
		{
			// Expects (defun name args body) with args a list. walk_with_bindings returns the
			// walked body and, through pats, the walked argument patterns, which replace args in
			// the rebuilt form under the same handle.
			if (form.Length != 4) Sexpr.BadDeclaration(form);

			Sexpr id = form.second;
			SCons args = form.third.scons;
			Sexpr body = form.fourth;
			Sexpr pats;

			Sexpr def = body.walk_with_bindings(env, args, out pats);

			return MakeDefun(form.handle, id, pats, def);
		}

		public static SCons MakeDefun(uint handle, Sexpr forms)
		{
			Token id = new Token(singleton, handle);
			SCons form = new SCons(id, forms);
			return form;
		}

		public static SCons MakeDefun(uint handle, Sexpr id, Sexpr pats, Sexpr expr)
		{
			return MakeDefun(handle, SCons.list3(id, pats, expr));
		}
	}

	public class declare_keyword : Keyword
	{
		public static declare_keyword singleton;

		static declare_keyword() { singleton = new declare_keyword(); }
		public declare_keyword() : base ("declare", Keyword.KeyDeclare) { }

		public static Token NewTok (uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Cons walk_declaration_as(MplEnv env, SCons form)
		{
			uint len = form.Length;
			
			// A three-element (declare id type) passes through without binding anything.
			if (3 == len) {
				return new Cons(form, null);
			} else if (4 == len) {
				// (declare symbol type (foobar)) is the macro form.
				Symbol id = form.second.sym;
				if (id == null) Sexpr.BadDeclaration(form);

				Sexpr type = form.third;
				Sexpr clause = form.fourth;

				// SymMacro registers a symbol macro and returns null, so the declaration adds
				// nothing to the output; Macro registers a foreign macro whose clause must be a
				// string; any other type binds id as an ordinary local.
				if (IsSymMacro(type)) {
					env.AddSymbolMacro(id, form.handle, clause);
					return null;
				} else if (IsMacro(type)) {
					env.AddForeignMacro(id, form.handle, clause.AsStr);
					return new Cons(form, null);
				} else {
					env.AddLocal(id, form.handle);
					return new Cons(form, null);
				}
			} else {
				Sexpr.BadDeclaration(form);
				return null;
			}
		}

		public override SCons walk_definition_as(MplEnv env, SCons form)
		{
			return form;
		}

		public static bool IsMacro(Sexpr type)
		{
			// Exact match on the bare name; the qualifier is not consulted.
			Symbol s = type.sym;
			if (s == null) return false;
			return s.name == "Macro";
		}

		public static bool IsSymMacro(Sexpr type)
		{
			Symbol s = type.sym;
			if (s == null) return false;
			return s.name == "SymMacro";
		}
	}

	public class lambda_keyword : Keyword
	{
		public static lambda_keyword singleton;

		static lambda_keyword() { singleton = new lambda_keyword(); }
		public lambda_keyword() : base("lambda", KeyLambda) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			Sexpr pats;
			// (lambda args body): the body is walked with args bound, then rebuilt with the walked
			// patterns.
			Sexpr body = form.third.walk_with_bindings(env, form.second.scons, out pats);
			return MakeLambda(form.handle, pats, body);
		}

		public static SCons MakeLambda(uint handle, Sexpr forms)
		{
			return new SCons(new Token(lambda_keyword.singleton, handle), forms);
		}

		public static SCons MakeLambda(uint handle, Sexpr pats, Sexpr body)
		{
			return MakeLambda(handle, SCons.list2(pats, body));
		}
	}

	public class if_keyword : Keyword
	{
		public static if_keyword singleton;

		static if_keyword() { singleton = new if_keyword(); }
		public if_keyword() : base("if", KeyIf) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			// Unlike Symbol, this always builds a new form, even when the arguments are unchanged.
			Sexpr foo = SCons.walk_expressions(env, form.tail);
			return new SCons(form.head, foo);
		}

		public static SCons MakeIf(uint handle, Sexpr forms)
		{
			return new SCons(new Token(if_keyword.singleton, handle), forms);
		}

		public static SCons MakeIf(uint handle, Sexpr cond_expr, Sexpr then_expr, Sexpr else_expr)
		{
			return MakeIf(handle, SCons.list3(cond_expr, then_expr, else_expr));
		}
	}

	public class locally_keyword : Keyword
	{
		public static locally_keyword singleton;

		static locally_keyword() { singleton = new locally_keyword(); }
		public locally_keyword() : base("locally", KeyLocally) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			// Expects (locally defs body). The defs are wrapped in a block and walked first,
			// giving the declaration list and env2 with their bindings; the body must be walked
			// afterwards in env2 so it sees them.
			if (form.Length != 3) Sexpr.BadExpression(form);

			MplEnv env2;
			Cons defs = block_keyword.MakeBlock(form.handle, form.second).walk(env, out env2);
			Sexpr body = form.third.walk_expression(env2);

			// With no declarations left, the locally wrapper is dropped and only the walked body
			// is returned.
			if (defs != null) {
				return MakeLocally(form.handle, defs, body);
			} else {
				return body;
			}
		}

		public static SCons MakeLocally(uint handle, Sexpr forms)
		{
			return new SCons(new Token(locally_keyword.singleton, handle), forms);
		}

		public static SCons MakeLocally(uint handle, Sexpr defs, Sexpr body)
		{
			return MakeLocally(handle, SCons.list2(defs, body));
		}

		public static SCons MakeLocally(uint handle, Cons defs, Sexpr body)
		{
			// The Cons of declarations is converted to an Sexpr list before wrapping.
			return MakeLocally(handle, SCons.list2(SCons.as_Sexpr(defs), body));
		}
	}

	public class let_keyword : Keyword
	{
		public static let_keyword singleton;

		static let_keyword() { singleton = new let_keyword(); }
		public let_keyword() : base("let", KeyLet) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		/// <summary>
		/// Example: ((x 1) (f (y) y)) becomes ((define x 1) (define f (lambda (y) y))), ending in
		/// the nil singleton; an empty list yields just that singleton.
		/// </summary>
		private static Sexpr ExpandDefs (uint tag, SCons defs)
		{
			if (defs == null) {
				return NilValue.singleton;
			} else {
				SCons xdef = defs.head as SCons;
				// Each binding must itself be a list of two or three elements.
				if (xdef == null) Sexpr.SyntaxError(defs.head);

				Sexpr define = null;

				if (xdef.Length == 2) {
					define = define_keyword.MakeDefine(tag, xdef);
				} else if (xdef.Length == 3) {
					Sexpr lambda = lambda_keyword.MakeLambda(tag, xdef.Field2);
					define = define_keyword.MakeDefine(tag, xdef.head, lambda);
				} else {
					Sexpr.SyntaxError(xdef);
					return null;
				}

				return new SCons(define, ExpandDefs(tag, defs.tail));
			}
		}

		public static Sexpr ExpandLet (MplEnv env, SCons form)
		{
			// (let bindings body) becomes (locally defs body), which is then walked as an
			// expression, so let needs no walking logic of its own.
			Sexpr defs = ExpandDefs(form.handle, form.second.scons);
			return locally_keyword.MakeLocally(form.handle, defs, form.third);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			return ExpandLet(env, form).walk_expression(env);
		}
	}

	public class case_keyword : Keyword
	{
		public static case_keyword singleton;

		static case_keyword() { singleton = new case_keyword(); }
		public case_keyword() : base("case", KeyCase) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			// Walking this form goes to NotImplemented instead of producing a result.
			Sexpr.NotImplemented(form);
			return null;
		}
	}

	public class try_keyword : Keyword
	{
		public static try_keyword singleton;

		static try_keyword() { singleton = new try_keyword(); }
		public try_keyword() : base("try", KeyTry) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			Sexpr.NotImplemented(form);
			return null;
		}
	}

	public class do_keyword : Keyword
	{
		public static do_keyword singleton;

		static do_keyword() { singleton = new do_keyword(); }
		public do_keyword() : base("do", KeyDo) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}

		public override Sexpr walk_expression_as (MplEnv env, SCons form)
		{
			Sexpr.NotImplemented(form);
			return null;
		}
	}

	/// <summary>
	/// No walk override, so List and Tuple forms keep their head and have their arguments walked,
	/// as in Keyword.
	/// </summary>
	public class List_keyword : Keyword
	{
		public static List_keyword singleton;

		static List_keyword() { singleton = new List_keyword(); }
		public List_keyword() : base("List", KeyList) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}
	}

	public class Tuple_keyword : Keyword
	{
		public static Tuple_keyword singleton;

		static Tuple_keyword() { singleton = new Tuple_keyword(); }
		public Tuple_keyword() : base("Tuple", KeyTuple) { }

		public static Token NewTok(uint handle)
		{
			return new Token(singleton, handle);
		}
	}

	public class int_constant : Atom
	{
		public Int32 Value;

		/// <summary>
		/// Head for quoted integers: quote_atom yields (IntCon n), with n a handle-0 token.
		/// </summary>
		static Token token = Symbol.NewTok("IntCon", "MplMacro", 0);

		/// <summary>
		/// Shared handle-0 token for 0, used as the last element of a quoted Token.
		/// </summary>
		public static Token zero = NewTok(0, 0);

		/// <summary>
		/// Parses with the current culture; text that fails, including values outside Int32, leaves
		/// Value at 0.
		/// </summary>
		public int_constant(String name) : base(Atom.IntTag) { Int32.TryParse(name, out Value); }
		public int_constant(int num) : base(Atom.IntTag) { Value = num; }

		public static Token NewTok(int num, uint tag)
		{
			return new Token(new int_constant(num), tag);
		}

		public static Token NewTok(String nm, uint tag)
		{
			return new Token(new int_constant(nm), tag);
		}

		public override int IntCon { get { return Value; } }

		public override Sexpr quote_atom
		{
			get { return SCons.list2(token, NewTok(Value, 0)); }
		}

		public override String ToString() { return Value.ToString(); }
	}

	public class real_constant : Atom
	{
		public double Value;

		/// <summary>
		/// Head for quoted reals, built as (RealCon v) by quote_atom.
		/// </summary>
		static Token token = Symbol.NewTok("RealCon", "MplMacro", 0);

		/// <summary>
		/// Parsed with the invariant culture, and unparsable text leaves 0.0.
		/// </summary>
		public real_constant(String name) : base(Atom.RealTag) { double.TryParse(name, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Value); }
		public real_constant(double v) : base(Atom.RealTag) { Value = v; }

		public static Token NewTok(double v, uint tag)
		{
			return new Token(new real_constant(v), tag);
		}

		public static Token NewTok(String nm, uint tag)
		{
			return new Token(new real_constant(nm), tag);
		}

		public override double RealCon { get { return Value; } }

		public override Sexpr quote_atom
		{
			get { return SCons.list2(token, NewTok(Value, 0)); }
		}

		public override String ToString() { return Value.ToString(); }
	}

	public class str_constant : Atom
	{
		public String Text;

		/// <summary>
		/// Head for quoted strings, built as (StrCon text) by quote_atom.
		/// </summary>
		static Token token = Symbol.NewTok("StrCon", "MplMacro", 0);

		public str_constant(String v) : base(Atom.StrTag) { Text = v; }

		public static Token NewTok(String v, uint tag)
		{
			return new Token(new str_constant(v), tag);
		}

		public override string StrCon { get { return Text; } }

		public override Sexpr quote_atom { 
			get { return SCons.list2(token, NewTok(Text, 0)); }
		}

		public override String ToString() { return Text; }
	}

	public class char_constant : Atom
	{
		public char Value;

		public char_constant(char v) : base(Atom.CharTag) { Value = v; }

		public static Token NewTok(char v, uint tag)
		{
			return new Token(new char_constant(v), tag);
		}

		public override char CharCon { get { return Value; } }

		public override String ToString() { return Value.ToString(); }
	}
}
