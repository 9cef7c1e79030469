using System;

namespace Mpl.Run
{
    // Sexpr - forms of the Mpl metalanguage during macro expansion (see MplEnv). The tags are those
    // of the MplSexpr data type: 0 Nul, 1 SCons, 2 Tok, 3 Qt, 4 Bq, 5 Cm, 6 Ca, 7 SAppend, 8 SList.
    public abstract class Sexpr : Tag
    {
        public Sexpr(int tag) : base(tag) { }

        public virtual uint handle { get { return 0; } }
        public virtual Sym sym { get { return null; } }
        public virtual string str { get { return null; } }
        public SCons scons { get { return this as SCons; } }
        public Sym AsSym { get { Sym s = sym; if (s == null) SyntaxError(this); return s; } }
        public string AsStr { get { string s = str; if (s == null) SyntaxError(this); return s; } }

        // expression that rebuilds this form
        public virtual Sexpr quote
        {
            get { throw new AppException("quotation not implemented", 0, handle); }
        }

        // the tail of an SAppend as printed after its first form
        public virtual string FormatAppend() { return " " + ToString(); }

        public virtual Sexpr walk_expression(MplEnv env) { return this; }
        public virtual Sexpr walk_pattern(MplEnv env) { return this; }
        public virtual Cons walk_declaration_lhs(MplEnv env) { BadDeclaration(this); return null; }

        // walks this body in a new scope that binds the patterns of bvl
        public Sexpr walk_with_bindings(MplEnv env, SCons bvl, out Sexpr bvlout)
        {
            MplEnv e = new LocalEnv(env);
            bvlout = SCons.walk_patterns(e, bvl);
            return walk_expression(e);
        }

        public static void BadDeclaration(Sexpr form) { throw new AppException("bad declaration", 0, form.handle); }
        public static void BadExpression(Sexpr form) { throw new AppException("bad expression", 0, form.handle); }
        public static void SyntaxError(Sexpr form) { throw new AppException("syntax error", 0, form.handle); }
        public static void NotImplemented(Sexpr form) { throw new AppException("not implemented", 0, form.handle); }
    }

    // Nul - the empty list
    public class Nul : Sexpr
    {
        public static Nul singleton;
        private static Tok token;
        static Nul() { singleton = new Nul(); token = Sym.MakeSymQ("Nul", "MplMacro"); }
        public Nul() : base(0) { }
        public override Sexpr quote { get { return token; } }
        public override string FormatAppend() { return ""; }
        public override Cons walk_declaration_lhs(MplEnv env) { return null; }
        public override string ToString() { return "()"; }
    }

    // SCons - a list cell: Field1 is the head form, Field2 the rest (an SCons or Nul)
    public class SCons : Sexpr
    {
        public Sexpr Field1;
        public Sexpr Field2;
        public static readonly Tok token = Sym.MakeSymQ("Cons", "MplMacro");

        public SCons(object head, object tail) : this(head as Sexpr, tail as Sexpr) { }
        public SCons(Sexpr head, Sexpr tail) : base(1) { Field1 = head; Field2 = tail; }

        public Sexpr head { get { return Field1; } }
        public SCons tail { get { return Field2 as SCons; } }
        public Sexpr first { get { return Field1; } }
        public Sexpr second { get { return tail.Field1; } }
        public Sexpr third { get { return tail.tail.Field1; } }
        public Sexpr fourth { get { return tail.tail.tail.Field1; } }
        public uint Length
        {
            get { uint n = 0; for (SCons c = this; c != null; c = c.tail) n++; return n; }
        }
        public override uint handle { get { return Field1.handle; } }

        public static SCons list1(Sexpr a) { return new SCons(a, Nul.singleton); }
        public static SCons list2(Sexpr a, Sexpr b) { return new SCons(a, list1(b)); }
        public static SCons list3(Sexpr a, Sexpr b, Sexpr c) { return new SCons(a, list2(b, c)); }
        public static Sexpr as_Sexpr(Cons c)
        {
            if (c == null) return Nul.singleton;
            return new SCons((Sexpr)c.Field1, as_Sexpr(c.tail));
        }

        public override Sexpr quote { get { return list3(token, Field1.quote, Field2.quote); } }

        // Each walk returns the original cells where nothing changed.
        public static Sexpr walk_expressions(MplEnv env, SCons forms)
        {
            if (forms == null) return Nul.singleton;
            Sexpr h = forms.Field1.walk_expression(env);
            Sexpr t = walk_expressions(env, forms.tail);
            if (h == forms.Field1 && t == forms.Field2) return forms;
            return new SCons(h, t);
        }
        public static Sexpr walk_patterns(MplEnv env, SCons forms)
        {
            if (forms == null) return Nul.singleton;
            Sexpr h = forms.Field1.walk_pattern(env);
            Sexpr t = walk_patterns(env, forms.tail);
            if (h == forms.Field1 && t == forms.Field2) return forms;
            return new SCons(h, t);
        }

        // A form headed by a symbol is handed to the symbol (keyword forms and macro calls);
        // any other application walks all its forms.
        public override Sexpr walk_expression(MplEnv env)
        {
            Sym s = Field1.sym;
            if (s != null) return s.walk_expression_as(env, this);
            Sexpr h = Field1.walk_expression(env);
            Sexpr t = walk_expressions(env, tail);
            if (h == Field1 && t == Field2) return this;
            return new SCons(h, t);
        }
        // A constructor pattern: the head names the constructor, the rest are patterns.
        public override Sexpr walk_pattern(MplEnv env)
        {
            Sexpr t = walk_patterns(env, tail);
            if (t == Field2) return this;
            return new SCons(Field1, t);
        }
        public override Cons walk_declaration_lhs(MplEnv env)
        {
            Sym s = Field1.sym;
            if (s == null) BadDeclaration(this);
            return s.walk_declaration_as(env, this);
        }

        // Walks this block of declarations in a new scope e: first all left-hand sides, so every
        // name is visible to every definition, then the definitions.
        public Cons walk(MplEnv env, out MplEnv e)
        {
            e = new LocalEnv(env);
            return walk_definitions(e, walk_declaration_lhs(e));
        }
        private static Cons walk_definitions(MplEnv e, Cons decls)
        {
            if (decls == null) return null;
            SCons d = (SCons)decls.Field1;
            return new Cons(d.Field1.sym.walk_definition_as(e, d), walk_definitions(e, decls.tail));
        }

        public override string ToString()
        {
            string s = "(" + Field1.ToString();
            Sexpr t = Field2;
            for (; t is SCons; t = ((SCons)t).Field2) s += " " + ((SCons)t).Field1.ToString();
            if (!(t is Nul)) s += " . " + t.ToString();
            return s + ")";
        }
    }

    // Tok - an atom with its source handle
    public class Tok : Sexpr
    {
        public Atom Field1;
        public uint Field2;

        public Tok(object a, int tag) : this(a as Atom, (uint)tag) { }
        public Tok(Atom a, int tag) : this(a, (uint)tag) { }
        public Tok(Atom a, uint tag) : base(2) { Field1 = a; Field2 = tag; }

        public Atom atom { get { return Field1; } }
        public override uint handle { get { return Field2; } }
        public override Sym sym { get { return Field1 as Sym; } }
        public override string str { get { return Field1.StrCon; } }

        // (Tok <atom quote> 0); the source handle stays on the Tok head
        public override Sexpr quote
        {
            get { return SCons.list3(Sym.NewTok("Tok", "MplMacro", Field2), Field1.quote_atom, int_constant.zero); }
        }

        public override Sexpr walk_pattern(MplEnv env)
        {
            Sym s = sym;
            if (s == null) return this;
            if (s.UpId)
            {
                MplMacro m = env.LoadMacro(s);  // Up id means possible macro.
                if (m == null) return this;
                return m.ExpandRef(env, this).walk_pattern(env);
            }
            env.AddLocal(s, handle);
            return this;
        }

        public override Sexpr walk_expression(MplEnv env)
        {
            Sym s = sym;
            if (s == null || !s.LowId) return this;
            MplMacro m = env.LoadMacro(s);
            if (m == null) return this;
            return m.ExpandRef(env, this).walk_expression(env);
        }

        // Handle 0 means no source location and prints bare; handle 26 on foo prints "#T1A foo".
        public override string ToString()
        {
            if (Field2 == 0) return Field1.ToString();
            return "#T" + Field2.ToString("X") + " " + Field1.ToString();
        }
    }

    // Qt - quoted form 'x
    public class Qt : Sexpr
    {
        public Sexpr Field1;
        private static Tok token = Sym.MakeSymQ("Qt", "MplMacro");
        public Qt(object a) : this(a as Sexpr) { }
        public Qt(Sexpr a) : base(3) { Field1 = a; }
        // quoting a quote gives (Qt <quote of content>)
        public override Sexpr quote { get { return SCons.list2(token, Field1.quote); } }
        public override string ToString() { return "'" + Field1.ToString(); }
    }

    // Bq - backquoted form `x
    public class Bq : Sexpr
    {
        public Sexpr Field1;
        public Bq(object a) : this(a as Sexpr) { }
        public Bq(Sexpr a) : base(4) { Field1 = a; }
        // The backquote macro rewrites the template into construction code, which is then walked.
        public override Sexpr walk_expression(MplEnv env)
        {
            return MplBackquoteMacro.singleton.ExpandCall(env, this).walk_expression(env);
        }
        public override string ToString() { return "`" + Field1.ToString(); }
    }

    // Cm - unquoted form ,x inside a backquote
    public class Cm : Sexpr
    {
        public Sexpr Field1;
        public Cm(object a) : this(a as Sexpr) { }
        public Cm(Sexpr a) : base(5) { Field1 = a; }
        public override string ToString() { return "," + Field1.ToString(); }
    }

    // Ca - spliced form ,@x inside a backquote
    public class Ca : Sexpr
    {
        public Sexpr Field1;
        public Ca(object a) : this(a as Sexpr) { }
        public Ca(Sexpr a) : base(6) { Field1 = a; }
        public override string ToString() { return ",@" + Field1.ToString(); }
    }
}
