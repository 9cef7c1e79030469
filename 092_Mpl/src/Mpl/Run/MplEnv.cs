/*
 * Defines the parts used during macro expansion: symbol and constant atoms, the hardwired
 * keywords, two list forms used for printing, static environments, and the macro kinds. Each
 * keyword singleton overrides walk_declaration_as, walk_definition_as or walk_expression_as, so a
 * form is walked according to the symbol at its head. Walking a declaration returns a Cons of
 * declarations and may add bindings to the environment. Walking a definition or expression
 * rebuilds the form only when a subform changed, and expands any macro found through
 * MplEnv.LoadMacro. LocalEnv levels chain to a parent, and lookups fall through to it; foreign
 * macros are resolved lazily and cached.
 */
using System;
using System.Globalization;
namespace Mpl.Run
{
    // SAppend - expressions of the form (append e1 tail) where e1 is not null (see SList)
    public class SAppend : Sexpr
    {
        /// <summary>
        /// Field1 is printed as the head element and Field2 as the rest of the sequence through its
        /// FormatAppend.
        /// </summary>
        public Sexpr Field1;
        public Sexpr Field2;
        public SAppend(object first, object rest) : this (first as Sexpr, rest as Sexpr) {}
        public SAppend(Sexpr first, Sexpr rest) : base(7) 
        { Field1 = first; Field2 = rest; }
        /// <summary>
        /// Prints this node as the continuation of a list: a space, the head, then whatever the
        /// tail's FormatAppend gives. Nested SAppend nodes therefore flatten, so SAppend(a,
        /// SAppend(b, t)) yields " a b" followed by t.FormatAppend().
        /// </summary>
        public override string FormatAppend() { return " " + Field1.ToString() + Field2.FormatAppend(); }
        public override string ToString() { 
            string s = "(SAPPEND " + Field1.ToString() + Field2.FormatAppend() + ")";
            return s;
        }
    }
    
    // SList - internal representation of list expressions during macro-expansion
    //   Field1 - Cons, list of exressions with head element not null
    //   Field2 - Sexpr tail of list, may be a () or an SAppend expression
    public class SList : Sexpr
    {
        public Cons Field1;
        public Sexpr Field2;
        /// <summary>
        /// The object overload converts with "as", so an argument of the wrong type becomes null
        /// instead of throwing.
        /// </summary>
        public SList(object first, object tail) : this(first as Cons, tail as Sexpr) {}
        public SList(Cons first, Sexpr tail) : base(8) { Field1 = first; Field2 = tail; }
        /// <summary>
        /// Recurses along Field2, putting a space before each element. It stops when the tail is
        /// not a Cons, because the cast then gives null, which the guard turns into an empty
        /// string.
        /// </summary>
        private static string FormatCons(Cons c) {
            if (c == null) return "";
            return " " + c.Field1.ToString() + FormatCons(c.Field2 as Cons);
        }
        public override string ToString() {
            // The tail is compared by reference with the empty-list singleton. A proper list
            // prints as "(SLIST  a b)"; any other tail is printed after the elements under
            // "(SLIST# ...)".
            if (Field2 == Nul.singleton) return "(SLIST " + FormatCons(Field1) + ")"; 
            string s = "(SLIST# " + FormatCons(Field1) + " " + Field2.ToString() + ")"; 
            return s;
        }
    }

    // Atom - base class for Mpl constants and symbols
    public abstract class Atom : Tag
    {
        /// <summary>
        /// Tag values passed to the Tag base. Keyword is a Sym but carries KeyTag, so tag tests and
        /// type tests can disagree for keywords.
        /// </summary>
        public const int SymTag = 0;
        public const int IntTag = 1;
        public const int RealTag = 2;
        public const int CharTag = 3;
        public const int StrTag = 4;
        public const int KeyTag = 5;

        public Atom(int tag) : base(tag) { }
        /// <summary>
        /// The default accessors all throw AppException. Each constant class overrides only the
        /// accessor matching its kind, so asking an atom for the wrong kind of value fails. The
        /// first three also put the tag in the exception.
        /// </summary>
        public virtual int KeyNum { 
            get { 
                // The exception is thrown for any non-keyword atom.
                throw new AppException("not a keyword", (uint)m_tag); }
        }
        public virtual double RealCon {
            get { throw new AppException("not a real constant", (uint)m_tag); }
        }
        public virtual int IntCon {
            get { throw new AppException("not an integer constant", (uint)m_tag); }
        }
        public virtual char CharCon {
            get { throw new AppException("not a character constant"); }
        }
        public virtual string StrCon {
            get { throw new AppException("not a string constant"); }
        }
        /// <summary>
        /// Overrides return a construction form: a head token plus the value as a fresh constant,
        /// for example an int_constant 5 gives (IntCon 5). char_constant does not override it, so
        /// quoting a character throws here.
        /// </summary>
        public virtual Sexpr quote_atom { // produce atom expression for constant
            get { throw new AppException("quotation not implemented", 0, 0); }
        }
        /// <summary>
        /// These are checked casts that give null for the wrong type. Since Keyword derives from
        /// Sym, sym is non-null for keywords too.
        /// </summary>
        public Sym sym {
            get {   return this as Sym; }
        }
        public Keyword Key {
            get {  return this as Keyword; }
        }
    }

    // Sym - symbol constants of Mpl
    public class Sym : Atom
    {
        public string Field1; // name
        public string Field2; // qualifier

    
        public string name { get { return Field1; } }
        public string qualifier { get { return Field2; } }

        /// <summary>
        /// Both test only the first character of the name, so an empty name makes
        /// Char.IsUpper/IsLower throw ArgumentOutOfRangeException.
        /// </summary>
        public bool UpId { get { return Char.IsUpper(Field1, 0); } }
        public bool LowId { get { return Char.IsLower(Field1, 0); } }
        /// <summary>
        /// Joins name and qualifier with a dot, for example "defun.Keyword" for the defun keyword.
        /// Symbols built by the two- and three-argument constructors get a null qualifier, so for
        /// them this is just the name.
        /// </summary>
        public string long_name 
        { get { if (Field2 == null) return Field1; 
            else return Field1 + "." + Field2; } }
        private uint m_umgd; // gensym unique mangling number

        /// <summary>
        /// Set only by the three-argument constructor or by this setter; otherwise it stays 0.
        /// </summary>
        public uint uid { get { return m_umgd; } set { m_umgd = value; } }

        /// <summary>
        /// Plain symbols answer -1 instead of throwing, so KeyNum can be read on any Sym; Keyword
        /// overrides it with its own number.
        /// </summary>
        public override int KeyNum { get { return -1; } }

        /// <summary>
        /// Head tokens used by quote_atom. They are built by MakeSymQ, whose constructor drops the
        /// "MplMacro" argument, so they carry only a name.
        /// </summary>
        public static readonly Tok make_sym;
        public static readonly Tok make_symq;
        static Sym()
        {
            make_sym = MakeSymQ("Sym", "MplMacro");
            make_symq = MakeSymQ("make_symbolq", "MplMacro");
        }

        /// <summary>
        /// A non-string argument becomes a null name through the "as" cast.
        /// </summary>
        public Sym(object nm) : this(nm as string, null) {}
        public Sym(string nm, string q) : base(SymTag)
        { Field1 = nm; Field2 = null; } // don't use qualifier for lexical analysis
        public Sym(string nm, string q, uint id) : this(nm, q) {  uid = id; }

        // for Keywords
        public Sym(string nm, string q, int tag) : base(tag)
        { Field1 = nm; Field2 = q; }

        /// <summary>
        /// The NewTok overloads wrap a new Sym in a Tok carrying the given tag. MakeSym and
        /// MakeSymQ pass tag 0, and the uid defaults to 0 unless given.
        /// </summary>
        public static Tok NewTok(string nm, uint tag) 
        { return new Tok(new Sym(nm, null), tag); }
        public static Tok NewTok(string nm, string q, uint tag)
        { return new Tok(new Sym(nm, q), tag); }
        public static Tok NewTok(string nm, uint uid, uint tag) 
        { return new Tok(new Sym(nm, null, uid), tag); }
        public static Tok NewTok(string nm, string q, uint uid, uint tag)
        { return new Tok(new Sym(nm, q, uid), tag); }
        public static Tok MakeSym(string nm) { return NewTok(nm, 0); }
        public static Tok MakeSymQ(string nm, string q) { return NewTok(nm, q, 0); }

        public override string ToString() { return Field1; }

        /// <summary>
        /// A qualified symbol quotes as (make_symbolq "name" "qualifier"); otherwise it quotes as
        /// (Sym "name"), so symbol x becomes (Sym "x").
        /// </summary>
        public override Sexpr quote_atom
        { get {
                if (qualifier != null)
                    return SCons.list3(
                         make_symq
                        ,str_constant.NewTok(Field1,0)
                        ,str_constant.NewTok(Field2,0)); 
                return SCons.list2(make_sym, str_constant.NewTok(Field1,0)); }
        }
        /// <summary>
        /// A declaration headed by a plain symbol is treated as a macro call. The macro is looked
        /// up, and a missing one is reported with BadDeclaration. The expansion is then walked as a
        /// declaration again, so macros that expand into further macro calls keep expanding.
        /// </summary>
        public virtual Cons walk_declaration_as(MplEnv env, SCons form)
        {
            MplMacro macro = env.LoadMacro(this);
            if (macro == null) Sexpr.BadDeclaration(form);
            Sexpr de = macro.ExpandCall(env, form);
            return de.walk_declaration_lhs(env);
        }
        /// <summary>
        /// A form headed by an ordinary symbol is not accepted as a definition; only some keyword
        /// subclasses return a form here.
        /// </summary>
        public virtual SCons walk_definition_as(MplEnv env, SCons form)
        {
            Sexpr.BadDeclaration(form);
            return null;
        }
        /// <summary>
        /// Only symbols starting with a lowercase letter are looked up as macros. Without a macro,
        /// the form is treated as an application: its arguments are walked, and a new SCons is
        /// built only if the walked tail is a different object. Otherwise the original form is
        /// returned, which lets callers detect "unchanged" by reference. With a macro, the
        /// expansion is walked again.
        /// </summary>
        public virtual Sexpr walk_expression_as(MplEnv env, SCons form)
        {
            MplMacro macro = LowId ? env.LoadMacro(this) : null;
            if (macro == null)
            {
                Sexpr tl = SCons.walk_expressions(env, form.tail);
                if (tl != form.Field2) 
                    return new SCons(form.head,tl);
                return form;
            }
            Sexpr te = macro.ExpandCall(env, form);
            return te.walk_expression(env);
        }
    }

    // Keywords - symbols with special syntax and semantics - hardwired
    public class Keyword : Sym
    {
        /// <summary>
        /// Each keyword number is the index that key() maps to a singleton and that quote_atom
        /// stores; Nkeys counts the 15 numbers 0 to 14.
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
        /// The interned string "Keyword" is the qualifier of every keyword, which is what
        /// distinguishes a keyword's long_name from a plain symbol's.
        /// </summary>
        public static string keyword; // identifies keywords
        public static Tok key_tok;     // (Key keynum)
        protected readonly int m_keynum;
        static Keyword ()
        { key_tok = Sym.MakeSymQ("Key","MplMacro");
            keyword = string.Intern("Keyword"); }
        public Keyword(string nm, int keynum)
            : base(nm, keyword, KeyTag)
        { m_keynum = keynum;  
        }
        public override int KeyNum { get { return m_keynum; } }
        /// <summary>
        /// Maps a number to the shared singleton, for example key(9) gives if_keyword.singleton.
        /// Any number outside 0 to 14 yields the defun keyword.
        /// </summary>
        public static Keyword key(int n) // value constructor
        {
            switch (n)
            {
                case KeyDefun: return defun_keyword.singleton;
                case KeyDefine: return define_keyword.singleton;
                case KeyDeftype: return deftype_keyword.singleton;
                case KeyDefdata: return defdata_keyword.singleton;
                case KeyBlock: return block_keyword.singleton;
                case KeyDeclare: return declare_keyword.singleton;
                case KeyLambda: return lambda_keyword.singleton;
                case KeyLet: return let_keyword.singleton;
                case KeyLocally: return locally_keyword.singleton;
                case KeyIf: return if_keyword.singleton;
                case KeyCase: return case_keyword.singleton;
                case KeyDo: return do_keyword.singleton;
                case KeyTry: return try_keyword.singleton;
                case KeyList: return List_keyword.singleton;
                case KeyTuple: return Tuple_keyword.singleton;
            }
            return defun_keyword.singleton; // formally only
        }
        public static Tok keytok(int n) { return new Tok(key(n), 0); }
        /// <summary>
        /// A keyword quotes as (Key n) with its number, for example "if" becomes (Key 9).
        /// </summary>
        public override Sexpr quote_atom
        {
            get
            {
                return SCons.list2(key_tok, int_constant.NewTok(m_keynum,0));
            }
        }
        /// <summary>
        /// By default a keyword cannot start a declaration; defdata, deftype, block, define, defun
        /// and declare override this.
        /// </summary>
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        {
            Sexpr.BadDeclaration(form);
            return null;
        }
        // default is to walk expressions nested inside form
        public override Sexpr walk_expression_as(MplEnv env, SCons form)
        { Sexpr tl = SCons.walk_expressions(env, form.tail);
        if (tl == form.Field2) return form;
        return new SCons(form.head, tl); }
    }

    // defdata_keyword - "defdata" identifies type declarations of union types
    public class defdata_keyword : Keyword
    {
        public static defdata_keyword singleton;
        static defdata_keyword() { singleton = new defdata_keyword(); }
        public defdata_keyword() : base("defdata", Keyword.KeyDefdata) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Union type declarations pass through unwalked as a one-element list, and their
        /// definition walk returns them unchanged, so nothing inside them is expanded.
        /// </summary>
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        { return new Cons(form, null); }
        public override SCons walk_definition_as(MplEnv env, SCons form)
        { return form; }

    }
    
    // deftype_keyword - "deftype" identifies type definitions
    public class deftype_keyword : Keyword
    {
        public static deftype_keyword singleton;
        static deftype_keyword() { singleton = new deftype_keyword(); }
        public deftype_keyword() : base("deftype", Keyword.KeyDeftype) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Same pass-through handling as defdata: the form is neither walked nor rewritten.
        /// </summary>
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        { return new Cons(form, null); }
        public override SCons walk_definition_as(MplEnv env, SCons form)
        { return form; }

    }
    
    /// <summary>
    /// Groups declarations; walking a block walks each declaration in turn and joins the resulting
    /// lists in order.
    /// </summary>
    public class block_keyword : Keyword
    {
        public static block_keyword singleton;
        static block_keyword() { singleton = new block_keyword(); }
        public block_keyword() : base("block", Keyword.KeyBlock) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        // the form handed over is (block D1 Dn) - subforms to traverse are exactly the di declarations
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        {
            // Each call walks the head of form.tail and then recurses with that tail treated as a
            // form. For (block D1 D2 D3), D1, D2 and D3 are walked in turn; the last call, on
            // (D3), has no tail and walks the final Field2 instead. The lists are joined with
            // destructive_append.
            SCons nexts = form.tail;
            if (nexts != null) // form.tail tail wants to be nul - except for parser produced nonsense
            {
                Cons x = nexts.head.walk_declaration_lhs(env);
                return Cons.destructive_append(x, walk_declaration_as(env,nexts));
            }
            return form.Field2.walk_declaration_lhs(env);
        }
        /// <summary>
        /// The handle goes on the head token, and forms is used unchanged as the rest of the list.
        /// </summary>
        public static SCons MakeBlock(uint handle, Sexpr forms)
        {
            Tok x = new Tok(singleton,handle);
            return new SCons(x, forms);
        }
    }

    // "define" of the form (define lhs rhs)
    public class define_keyword : Keyword
    {
        public static define_keyword singleton;
        static define_keyword() { singleton = new define_keyword(); }
        public define_keyword() : base("define", Keyword.KeyDefine) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Requires exactly (define lhs rhs). Only the pattern is walked here; the right-hand side
        /// waits for walk_definition_as. The form is rebuilt only when the walked pattern is a
        /// different object.
        /// </summary>
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        {
            if (form.Length != 3) Sexpr.BadDeclaration(form); 
            Sexpr p = form.second.walk_pattern(env); // no need to traverse third - unexpanded
            Sexpr d = form.third;
            if (p == form.second)
                return new Cons(form, null);
            return new Cons(SCons.list3(form.head, p, d), null);
        }
        /// <summary>
        /// Walks only the right-hand side and rebuilds with the original head and pattern when it
        /// changed.
        /// </summary>
        public override SCons walk_definition_as(MplEnv env, SCons form)
        {
            Sexpr d = form.third.walk_expression(env);
            if (d != form.third)
                return SCons.list3(form.first, form.second, d);
            return form;
        }
        /// <summary>
        /// This overload takes the whole tail as is; the next one builds (define pat def) from its
        /// parts.
        /// </summary>
        public static SCons MakeDefine(uint handle, Sexpr forms)
        {
            Tok x = new Tok(singleton,handle);
            return new SCons(x,forms);
        }
        public static SCons MakeDefine(uint handle, Sexpr pat, Sexpr def)
        {
            return MakeDefine(handle, SCons.list2(pat, def));
        }
    }

    // defun of the form (defun id argseq exp)
    public class defun_keyword : Keyword
    {
        public static defun_keyword singleton;
        static defun_keyword() { singleton = new defun_keyword(); }
        public defun_keyword() : base("defun", Keyword.KeyDefun) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Records the function name with AddLocalEquation, which overwrites an existing entry at
        /// this level instead of failing. The form is kept unchanged. The environment is modified
        /// in place, so the base MplEnv throws here because it is read-only.
        /// </summary>
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        {
            Sym x = form.second.AsSym;
            env.AddLocalEquation(x,form.handle);
            return new Cons(form, null);
        }
        /// <summary>
        /// Requires (defun id params body). The body is walked with the parameter list bound;
        /// walk_with_bindings returns the walked body and, through its out argument, the walked
        /// parameters. The result is always a fresh defun node with the same handle.
        /// </summary>
        public override SCons walk_definition_as(MplEnv env, SCons form)
        {
            if (form.Length != 4) Sexpr.BadDeclaration(form);
            Sexpr lhs = form.second; // should be a Sym
            SCons bvl = form.third.scons; 
            Sexpr body = form.fourth;
            Sexpr bvlout;
            Sexpr rout = body.walk_with_bindings(env, bvl, out bvlout);
            return MakeDefun(form.handle, lhs, bvlout, rout);
        }
        public static SCons MakeDefun(uint handle, Sexpr forms)
        {
            Tok x = new Tok(singleton,handle);
            return new SCons(x,forms);
        }
        public static SCons MakeDefun(uint handle, Sexpr id, Sexpr pats, Sexpr expr)
        {
            return MakeDefun(handle, SCons.list3(id, pats, expr));
        }
    }
    
    // declare keyword
    public class declare_keyword : Keyword
    {
        public static declare_keyword singleton;
        static declare_keyword() {  singleton = new declare_keyword(); }
        public declare_keyword () : base("declare", Keyword.KeyDeclare) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// A three-element declare passes through. (declare name type rep) adds a binding chosen by
        /// type. SymMacro registers a symbol macro and returns null, so the declaration disappears
        /// from the walked result. Macro registers a foreign macro whose signature is rep's string,
        /// and keeps the declaration. Any other type adds a plain local. All other lengths, and a
        /// non-symbol name, are reported as bad.
        /// </summary>
        public override Cons walk_declaration_as(MplEnv env, SCons form)
        {
            uint len = form.Length;
            if (len == 3) return new Cons(form, null);
            if (len == 4)
            {
                Sym m_name = form.second.sym;
                if (m_name == null) Sexpr.BadDeclaration(form);
                Sexpr ty = form.third;
                Sexpr rep = form.fourth;
                if (IsSymMacro(ty)) { env.AddSymbolMacro(m_name, form.handle, rep); return null; }
                if (IsMacro(ty)) { env.AddForeignMacro(m_name, form.handle, rep.AsStr); return new Cons(form, null); }
                env.AddLocal(m_name,form.handle); return new Cons(form, null); 
            }
            Sexpr.BadDeclaration(form);
            return null;
        }
        public override SCons walk_definition_as(MplEnv env, SCons form)
        { return form; }
        // testing for Macro kind
        public static bool IsMacro(Sexpr type) 
        { Sym s = type.sym; if (s == null) return false; return s.name == "Macro"; }
        public static bool IsSymMacro(Sexpr type)
        { Sym s = type.sym; if (s == null) return false; return s.name == "SymMacro"; }
    }

    // lambda_keyword - "lambda" (lambda (p1 p2 ... pn) b1 b2 ... bm) introduces a lambda expression
    // no walk_declaration_as since "lambda" expressions should be fully expanded and walked
    public class lambda_keyword : Keyword
    {
        public static lambda_keyword singleton;
        static lambda_keyword() { singleton = new lambda_keyword(); }
        public lambda_keyword() : base("lambda", Keyword.KeyLambda) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Walks the third element as the body, with the second element's parameter list bound, and
        /// builds a new lambda from the walked parameters and body.
        /// </summary>
        public override Sexpr walk_expression_as(MplEnv env, SCons form)
        {
            Sexpr bvl;
            Sexpr rout = form.third.walk_with_bindings(env, form.second.scons, out bvl);
            return MakeLambda(form.handle, bvl, rout);
        }
        public static SCons MakeLambda(uint handle, Sexpr forms)
        {
            Tok x = new Tok(singleton,handle);
            return new SCons(x,forms);
        }
        public static SCons MakeLambda(uint handle, Sexpr pats, Sexpr body)
        {
            return MakeLambda(handle, SCons.list2(pats, body));
        }
    }
    
    // if_keyword - "if" (if e1 e2 e3) conditional expressions
    public class if_keyword : Keyword
    {
        public static if_keyword singleton;
        static if_keyword() {  singleton = new if_keyword(); }
        public if_keyword() : base("if", Keyword.KeyIf) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Walks every subexpression and always returns a new node; the number of subexpressions is
        /// not checked.
        /// </summary>
        public override Sexpr walk_expression_as(MplEnv env, SCons form)
        {
            Sexpr tl = SCons.walk_expressions(env, form.tail);
            return new SCons(form.head, tl);
        }
        public static SCons MakeIf(uint handle, Sexpr forms)
        {
            Tok x = new Tok(singleton,handle);
            return new SCons(x,forms);
        }
        public static SCons MakeIf(uint handle, Sexpr cond_expr, Sexpr then_expr, Sexpr else_expr)
        {
            return MakeIf(handle, SCons.list3(cond_expr, then_expr, else_expr));
        }
    }

    // locally_keyword - "locally" (locally (decl1 ... decln) e) where decli are declarations
    public class locally_keyword : Keyword
    {
        public static locally_keyword singleton;
        static locally_keyword() {  singleton = new locally_keyword(); }
        public locally_keyword() : base("locally", Keyword.KeyLocally) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Requires (locally decls body). The declarations are wrapped in a block and walked, which
        /// also produces, through the out argument, the environment e that holds their bindings.
        /// The body is walked in e so it sees them. When the walk returns no declarations, the body
        /// alone is returned without a locally wrapper.
        /// </summary>
        public override Sexpr walk_expression_as(MplEnv env, SCons form)
        {
            if (form.Length != 3)
                Sexpr.BadExpression(form);
            MplEnv e;
            Cons d = block_keyword.MakeBlock(form.handle, form.second).walk(env, out e);
            Sexpr ty = form.third.walk_expression(e);
            if (d != null)
                return MakeLocally(form.handle, d, ty);
            return ty;
        }
        public static SCons MakeLocally(uint handle, Sexpr forms)
        {
            Tok x = new Tok(singleton,handle);
            return new SCons(x,forms);
        }
        public static SCons MakeLocally(uint handle, Sexpr defs, Sexpr body)
        {
            return MakeLocally(handle, SCons.list2(defs, body));
        }
        /// <summary>
        /// Converts the Cons of walked declarations to an Sexpr list with SCons.as_Sexpr before
        /// building (locally defs body).
        /// </summary>
        public static SCons MakeLocally(uint handle, Cons defs, Sexpr body)
        {
            return MakeLocally(handle, SCons.list2(SCons.as_Sexpr(defs), body));
        }
    }

    // let expressions of the form (let (e1 ... en) body) are expanded - see ExpandLet
    public class let_keyword : Keyword
    {
        public static let_keyword singleton;
        static let_keyword() {  singleton = new let_keyword(); }
        public let_keyword() : base("let", Keyword.KeyLet) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        /// <summary>
        /// Turns each let binding into a define, recursing down the list and ending with the
        /// empty-list singleton. A pair (v e) is reused directly as the tail of (define v e). A
        /// triple (f params body) becomes (define f (lambda params body)), taking its own tail for
        /// the lambda. For example, ((x 1) (f (y) y)) becomes ((define x 1) (define f (lambda (y)
        /// y))). Every generated node gets the let form's handle.
        /// </summary>
        private static Sexpr ExpandDefs(uint handle, SCons defs)
        {
            if (defs == null) return Nul.singleton;
            SCons d = defs.head as SCons;
            if (d == null) Sexpr.SyntaxError(defs.head);
            Sexpr x;
            if (d.Length == 2) // (local v e)
            {
                x = define_keyword.MakeDefine(handle, d);
            } else if (d.Length == 3){ // (fun v s)
                Sexpr lm = lambda_keyword.MakeLambda(handle, d.Field2);
                x = define_keyword.MakeDefine(handle, d.head, lm);
            } else  {
                Sexpr.SyntaxError(d);
                return null;
            }
            return new SCons(x, ExpandDefs(handle, defs.tail));
        }
        /// <summary>
        /// Rewrites (let bindings body) to (locally defines body), for example (let ((x 1)) x)
        /// becomes (locally ((define x 1)) x), so that scoping is handled by locally.
        /// </summary>
        public static Sexpr ExpandLet(MplEnv env, SCons form)
        {
            Sexpr decls = ExpandDefs(form.handle, form.second.scons);
            return locally_keyword.MakeLocally(form.handle, decls, form.third);
        }

        public override Sexpr walk_expression_as(MplEnv env, SCons form)
        {
            // The rewritten form is walked again rather than returned, so its definitions are
            // bound and its body expanded.
            Sexpr e = ExpandLet(env, form);
            return e.walk_expression(env);
        }
    }

    // case keyword - does not work yet
    public class case_keyword : Keyword
    {
        public static case_keyword singleton;
        static case_keyword() {  singleton = new case_keyword(); }
        public case_keyword() : base("case",Keyword.KeyCase) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        public override Sexpr walk_expression_as(MplEnv env, SCons form) 
        {  Sexpr.NotImplemented(form); return null; }
    }

    // try keyword - not implemented  
    public class try_keyword : Keyword
    {
        public static try_keyword singleton;
        static try_keyword() {  singleton = new try_keyword(); }
        public try_keyword() : base("try",Keyword.KeyTry) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        public override Sexpr walk_expression_as(MplEnv env, SCons form) 
        {  Sexpr.NotImplemented(form); return null; }
    }

    // do keyword - not implemented
    public class do_keyword : Keyword
    {
        public static do_keyword singleton;
        static do_keyword() {  singleton = new do_keyword(); }
        public do_keyword() : base("do",Keyword.KeyDo) {}
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
        public override Sexpr walk_expression_as(MplEnv env, SCons form) 
        {  Sexpr.NotImplemented(form); return null; }
    }

    // List keyword - not implemented
    public class List_keyword : Keyword
    {
        /// <summary>
        /// List and Tuple override no walk methods, so they inherit Keyword's default of walking
        /// the nested expressions.
        /// </summary>
        public static List_keyword singleton;
        static List_keyword() { singleton = new List_keyword(); }
        public List_keyword() : base("List", Keyword.KeyList) { }
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
    }

    // Tuple keyword - not implemented
    public class Tuple_keyword : Keyword
    {
        public static Tuple_keyword singleton;
        static Tuple_keyword() { singleton = new Tuple_keyword(); }
        public Tuple_keyword() : base("Tuple", Keyword.KeyTuple) { }
        public static Tok NewTok(uint handle) { return new Tok(singleton, handle); }
    }

    // int_constant
    public class int_constant : Atom
    {
        public int Field1;
        /// <summary>
        /// Head token of a quoted integer, giving (IntCon n).
        /// </summary>
        private static Tok token = Sym.NewTok("IntCon", "MplMacro", 0);
        public static Tok zero = NewTok(0, 0);
        /// <summary>
        /// int.TryParse uses the integer style of the current culture. Text that does not parse, or
        /// that overflows an int, leaves Field1 at 0, so "12x" gives 0.
        /// </summary>
        public int_constant(string name) : base(IntTag) { int.TryParse(name, out Field1); }
        public int_constant(int num) : base(IntTag) { Field1 = num; }
        public static Tok NewTok(int num,uint tag) { return new Tok(new int_constant(num), tag); }
        public static Tok NewTok(string nm,uint tag) { return new Tok(new int_constant(nm), tag); }
        public override int IntCon { get { return Field1; } }
        public override Sexpr quote_atom { get { return SCons.list2(token, NewTok(Field1,0)); } }
        public override string ToString() { return Field1.ToString(); }
    }

    // real_constant
    public class real_constant : Atom
    {
        public double Field1;
        private static Tok token = Sym.NewTok("RealCon", "MplMacro", 0);
        /// <summary>
        /// Parsed with the invariant culture; as with integers, unparsable text gives 0.0 without an error.
        /// </summary>
        public real_constant(string name) : base(RealTag) { double.TryParse(name, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Field1); }
        public real_constant(double v) : base(RealTag) { Field1 = v; }
        public static Tok NewTok(double v,uint tag) { return new Tok(new real_constant(v), tag); }
        public static Tok NewTok(string nm,uint tag) { return new Tok(new real_constant(nm), tag); }
        public override double RealCon { get { return Field1; } }
        /// <summary>
        /// Quotes as (RealCon v), built from a new constant with the same double.
        /// </summary>
        public override Sexpr quote_atom { get { return SCons.list2(token, NewTok(Field1,0)); } }
        public override string ToString() { return Field1.ToString(); }
    }

    // str_constant
    public class str_constant : Atom
    {
        public string Field1;
        private static Tok token = Sym.NewTok("StrCon", "MplMacro", 0);

        public str_constant(string v) : base(StrTag) { Field1 = v; }
        public static Tok NewTok(string v,uint tag) { return new Tok(new str_constant(v), tag); }
        public override string StrCon { get { return Field1; } }
        /// <summary>
        /// Quotes as (StrCon "text"); ToString below returns the raw text without quotes.
        /// </summary>
        public override Sexpr quote_atom { get { return SCons.list2(token, NewTok(Field1,0)); } }
        public override string ToString() { return Field1; }
    }

    // char_constant
    public class char_constant : Atom
    {
        public char Field1;

        /// <summary>
        /// There is no quote_atom override here, so quoting a character constant throws the base
        /// "quotation not implemented" error.
        /// </summary>
        public char_constant(char v) : base(CharTag) { Field1 = v; }
        public static Tok NewTok(char v,uint tag) { return new Tok(new char_constant(v), tag); }
        public override char CharCon { get { return Field1; } }
        public override string ToString() { return Field1.ToString(); }
    }

    // MplEnv - denotation of static environments during syntax expansion

    // MplEnv - is an associtaion from a list of Syms to the corresponding list of bindings
    // not strictly a functional interface - but 'referentially transparent', i.e., as long
    // as the structure is not modified it behaves like a functional interface

    // MplEnv is an abstract class, concrete derived classes implement 
    // the modifications of interest.  The minimal such environment is LocalEnv.

    public abstract class MplEnv
    {
        /// <summary>
        /// Returns the binding for the symbol's name; LocalEnv gives null when no level of the
        /// chain binds it.
        /// </summary>
        public abstract BindingInfo lookup(Sym s);
        /// <summary>
        /// Nesting depth: 0 here and for a root LocalEnv, and parent.Level + 1 for a child.
        /// </summary>
        public virtual int Level { get { return 0; } }
        /// <summary>
        /// Every Add method throws through MayNotModify unless a subclass overrides it, so
        /// environments that don't override them are read-only.
        /// </summary>
        public virtual MplEnv AddLocal(Sym s, uint tag) { MayNotModify(); return null; }
        public virtual MplEnv AddLocalEquation(Sym s, uint tag) { MayNotModify(); return null; }
        public virtual BindingInfo AddSymbolMacro(Sym s, uint tag, Sexpr rep) { MayNotModify(); return null; }
        public virtual MplEnv AddFunctionMacro(Sym s, uint tag, MplEnv env, Sexpr rep) { MayNotModify(); return null; }
        public virtual BindingInfo AddForeignMacro(Sym s, uint tag, string sig) { MayNotModify(); return null; }
        /// <summary>
        /// Keywords are never macros. An unbound name or a value binding yields null, because
        /// BindingInfo.macro is null unless the binding is a MacroBindingInfo.
        /// </summary>
        public MplMacro LoadMacro(Sym s) { 
            if (s as Keyword != null) return null; // keywords are not macros
            BindingInfo b = lookup(s);
            if (b != null) return b.macro;
            return null;
        }
        /// <summary>
        /// Throws through CanNotResolve unless overridden; the signature is not included in the
        /// message.
        /// </summary>
        public virtual MplMacro LoadForeignMacro(string foreign_id) { CanNotResolve(foreign_id); return null; }
        public static void CanNotResolve(string sig) { throw new AppException("Can not resolve signature"); }
        public static void MayNotModify() { throw new AppException("May not modify import environment"); }
        
    }

    // Bindings are pairs of a symbol s, a symbol macro BindingInfo.Macro or a variable BindingInfo.Value
    public class BindingInfo
    {
        /// <summary>
        /// Zone values stored in m_zone: Value for variables, Macro for bindings set up by
        /// MacroBindingInfo.
        /// </summary>
        public const int Value = 0;
        public const int Macro = 1;
        private uint m_handle;
        private int m_zone;
        /// <summary>
        /// The default binding has handle 0 and zone Value.
        /// </summary>
        public BindingInfo() : this(0)
        { }
        public BindingInfo(uint handle, int zone)
        { m_handle = handle; m_zone = zone; }
        public BindingInfo(uint handle) : this(handle,Value)
        { }
        public virtual MplMacro macro { get { return null; } }
    }

    public class MacroBindingInfo : BindingInfo
    {
        private MplMacro m_macro;
        public MacroBindingInfo(uint handle, MplMacro m) : base(handle,Macro)
        { m_macro = m; }
        public override MplMacro macro { get { return m_macro; } }
    }
    // LocalEnv - a lexical level of scoping, chained together
    // in closed scope (no parent) at toplevel
    // during syntax expansion
    public class LocalEnv : MplEnv
    {
        /// <summary>
        /// 0 for the root and one more for each nested level; AddFunctionMacro checks it.
        /// </summary>
        private int m_level;
        private MplEnv m_parent;
        /// <summary>
        /// Keyed by name only, so qualifier and uid are ignored: two Syms with the same name share
        /// one entry at a level.
        /// </summary>
        private System.Collections.Generic.SortedDictionary<string, BindingInfo> m_table;

        public override int Level { get { return m_level; } }

        public LocalEnv(MplEnv parent) 
        { m_level = parent.Level + 1; m_parent = parent;
            m_table = new System.Collections.Generic.SortedDictionary<string, BindingInfo>(); }
        public LocalEnv()
        { m_level = 0; m_parent = null; 
        m_table = new System.Collections.Generic.SortedDictionary<string, BindingInfo>(); }
        
        /// <summary>
        /// TryGetValue leaves b null on a miss, so an unbound name returns null.
        /// </summary>
        public BindingInfo lookup_local(Sym s) 
        { BindingInfo b; m_table.TryGetValue(s.name,out b); return b; }
        public override BindingInfo lookup(Sym s)
        { BindingInfo x = lookup_local(s); 
        // An unbound name falls through to the parent; the root has no parent, so a miss there
        // gives null.
        if (x != null || m_parent == null) return x; return m_parent.lookup(s); }
        /// <summary>
        /// Foreign macro resolution is always forwarded to the parent.
        /// </summary>
        public override MplMacro LoadForeignMacro(string sig)
        { return m_parent.LoadForeignMacro(sig); }

        /// <summary>
        /// Dictionary Add throws ArgumentException if the name is already bound at this level. An
        /// outer binding is only shadowed, since each level has its own table. Returns this so
        /// calls can be chained.
        /// </summary>
        public override MplEnv AddLocal(Sym s, uint handle) 
        { m_table.Add(s.name, new BindingInfo(handle)); return this; }

        /// <summary>
        /// The indexer replaces any existing entry at this level, including a macro binding, so
        /// repeated equations for one name do not fail.
        /// </summary>
        public override MplEnv AddLocalEquation(Sym s, uint handle)
        { m_table[s.name] = new BindingInfo(handle); return this; }

        public override BindingInfo AddSymbolMacro(Sym s, uint handle, Sexpr e)
        {
            MacroBindingInfo x = new MacroBindingInfo(handle, new MplSymbolMacro(s, e));
            m_table.Add(s.name, x); return x;
        }
        /// <summary>
        /// Only levels 0 and 1 may hold function macros: a child of the root (level 1) is accepted,
        /// and a grandchild (level 2) is rejected through NotAtTopLevel.
        /// </summary>
        public override MplEnv AddFunctionMacro(Sym s, uint handle, MplEnv env, Sexpr def)
        {
            if (Level > 1) MplMacro.NotAtTopLevel(s, handle);
            m_table.Add(s.name, new MacroBindingInfo(handle, new MplLocalFunctionMacro(env, s, handle, def)));
            return this;
        }
        public override BindingInfo AddForeignMacro(Sym s, uint handle, string sig)
        {
            // The macro keeps this environment, so its later resolution goes through this level's
            // LoadForeignMacro and from there to the parent.
            MacroBindingInfo x = new MacroBindingInfo(handle, new MplForeignMacro(this, s, sig));
            m_table.Add(s.name, x);
            return x;
        }
    }

    // MplMacro- a datatype for Mpl macros used during syntax expansion (MplEnv)

    // ExpandRef and ExpandCall define the semantics of macro references
    
    // See MplSymbolMacro, MplFunctionMacro, MplForeignMacro, MplQuoteMacro
    public abstract class MplMacro
    {
        public Sym m_name;
        public MplMacro(Sym sym) { m_name = sym; }
        /// <summary>
        /// Both defaults always throw, so a macro kind supports only the uses its subclass
        /// overrides.
        /// </summary>
        public virtual Sexpr ExpandRef(MplEnv e, Tok s) { return IllegalMacroRef(s); }
        public virtual Sexpr ExpandCall(MplEnv e, Sexpr form) { return IllegalMacroCall(form); }
        public Sexpr IllegalMacroCall(Sexpr form) { 
            throw new AppException("illegal macro call", 0, form.handle); }
        public Sexpr IllegalMacroRef(Tok form) {
            throw new AppException("illegal macro reference", 0, form.handle); }
        public static void NotAtTopLevel(Sym s, uint handle) {
            throw new AppException("function macro definition not at top level", 0, handle); }
        // context is not suitable for macro expansion
        public static void CanNotExpand(uint handle) {
            throw new AppException("Can not expand this macro in the current compilation unit.", 0, handle); }
        public override string ToString() { return m_name.ToString(); }
    }
    public class MplSymbolMacro : MplMacro
    {
        private Sexpr m_replacement;
        public MplSymbolMacro(Sym s, Sexpr rep) : base(s)
        { m_replacement = rep;}
        /// <summary>
        /// A reference is replaced by the stored expression itself, the same object on every
        /// expansion.
        /// </summary>
        public override Sexpr ExpandRef(MplEnv e, Tok s) { return m_replacement; }
        /// <summary>
        /// Only the head of the call is replaced: if m stands for g, then (m a b) becomes (g a b),
        /// and the arguments are not walked here.
        /// </summary>
        public override Sexpr ExpandCall(MplEnv e, Sexpr f) 
        {  SCons form = f as SCons;
            return new SCons(m_replacement, form.tail);
        }
        /// <summary>
        /// The symbol expands to an integer constant, so make(s, 3) makes s stand for 3. A non-Sym
        /// atom leaves the macro with a null name.
        /// </summary>
        public static MplMacro make(Atom s, int n) { return new MplSymbolMacro(s as Sym, int_constant.NewTok(n, 0)); }
        public override string ToString() { return "MplSymbolMacro: " + m_name.ToString() + " " + m_replacement.ToString(); }
    }

    public class MplQuoteMacro : MplMacro
    {
        public static MplQuoteMacro singleton;
        private MplQuoteMacro() : base(new Sym("quote", null)) { }
        static MplQuoteMacro() { singleton = new MplQuoteMacro(); }
        /// <summary>
        /// Accepts exactly (quote x) and wraps x, unwalked, in a Qt; any other length throws
        /// through IllegalMacroCall.
        /// </summary>
        public override Sexpr ExpandCall(MplEnv e, Sexpr f)
        {
            SCons form = f as SCons;
            if (form.Length != 2) IllegalMacroCall(form);
            return new Qt(form.second);
        }
    }

    // function macros
    // m_expander: environment -> Sexpr -> Sexpr 
    public class MplFunctionMacro : MplMacro
    {
        /// <summary>
        /// Called with the environment and the whole call form; its result must be an Sexpr, or the
        /// cast in ExpandCall throws InvalidCastException.
        /// </summary>
        private Function m_expander;
        public MplFunctionMacro(Sym name, Function expander)
            : base(name) { m_expander = expander; }
        public MplFunctionMacro(string name, Function expander)
            : this(new Sym(name, null), expander) { }

        public static MplMacro make(string name, Function expander)  {
            return new MplFunctionMacro(name, expander); }

        /// <summary>
        /// An AppException from the expander is wrapped in a new "illegal macro call" error
        /// carrying the call form's handle. Exceptions of other types pass through unchanged.
        /// </summary>
        public override Sexpr ExpandCall(MplEnv e, Sexpr form) {
            try { return (Sexpr)m_expander.Call(e, form); }
            catch (AppException ex) { throw new AppException("illegal macro call", ex, form.handle); }
        }

        /// <summary>
        /// Using a function macro as a plain reference is rejected with the same "illegal macro
        /// call" error.
        /// </summary>
        public override Sexpr ExpandRef(MplEnv e, Tok s) {
            return IllegalMacroCall(s); }
    }

    // foreign function macros
    // the foreign macro is resolved in the stored environment on first use
    public class MplForeignMacro : MplMacro
    {
        private MplEnv m_env;
        private string m_sig;
        private MplMacro m_macro;
        public MplForeignMacro(MplEnv env, Sym s, string sig)
            : base(s)
        { m_env = env;m_sig = sig;m_macro = null; }
        /// <summary>
        /// Resolved on first use and cached per instance. If resolution returns null, nothing is
        /// cached, so the next use tries again.
        /// </summary>
        private MplMacro Macro { get { if (m_macro != null) return m_macro; 
            m_macro = m_env.LoadForeignMacro(m_sig); return m_macro; } }
        public override Sexpr ExpandCall(MplEnv e, Sexpr form) {
            return Macro.ExpandCall(e, form); }
        public override Sexpr ExpandRef(MplEnv e, Tok s) {
            return Macro.ExpandRef(e, s); }
    }
}
