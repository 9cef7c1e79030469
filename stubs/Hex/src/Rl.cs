// Stand-in for the native MPL interpreter "Hex": translation of the worksheet's RL into the MPL
// source of a region, compilation of that source into an Mpl.IRegion, and evaluation of the region
// with the runtime's values (Lorrevex.NumVal, strings, Mpl.Run.Function) and functions (the
// primitives of Mpl.Run.Primitive, with the foreign methods they name; the members of the
// imported MPL modules). The region source is itself an S-expression:
//   (region (imports (x "type") ...) (exports f x _result ...) (body FORM ...))
// with the forms (define x E), (define (x ...) E) (the elements of E), (function f (p ...) E),
// (result E), (import "Module" "prefix") and (engine n) (the engine whose components it calls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Engine;
using Lorrevex;
using Mathcad.Automation;
using Mpl.Run;

namespace Hex
{
    /// <summary>
    /// A symbol of RL: a name, its labels ("{a,b}") and the tag the region put on it.
    /// </summary>
    class Sym
    {
        public string Name;
        public string Labels;
        public string Tag;

        public string Full { get { return Labels == null ? Name : Name + Labels; } }

        public override string ToString() { return Full; }
    }

    /// <summary>
    /// The imported MPL modules, each under its prefix ("" for the unprefixed one).
    /// </summary>
    class ModuleTable
    {
        List<KeyValuePair<string, System.Type>> m_modules = new List<KeyValuePair<string, System.Type>>();

        public void Import(string module, string prefix)
        {
            System.Type t = System.Type.GetType(module + ".values, " + module);
            if (t == null)
                throw new Error("bad_import\t" + module);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            // The table is shared by the engines, and a computation that imports may be aborted (its
            // engine disposed): a new list replaces the old one whole, so no abort leaves it half changed.
            lock (this)
            {
                List<KeyValuePair<string, System.Type>> modules = new List<KeyValuePair<string, System.Type>>(m_modules);
                modules.RemoveAll(p => p.Key == prefix);
                modules.Add(new KeyValuePair<string, System.Type>(prefix, t));
                m_modules = modules;
            }
        }

        /// <summary>
        /// A name of the worksheet as the imported modules hold it: under "mc_" + name (their
        /// names for the worksheet's built-in functions and units), else under the name itself. A
        /// field that holds a bare delegate is a module's own helper, not a value.
        /// </summary>
        public bool TryName(string name, out object value)
        {
            double d;
            // A name as the worksheet's editor writes it, with its label (mc_m{UNIT}): the modules
            // hold it by the name alone. The worksheet's own definitions keep the label, so a unit
            // and a variable of one name are two names.
            if (name.StartsWith("mc_") && name.EndsWith("}")) name = name.Substring(3, name.IndexOf('{') - 3);
            lock (m_variables)
                if (m_variables.TryGetValue("mc_" + name, out value) || m_variables.TryGetValue(name, out value))
                    return true;
            // A worksheet name is a module's mc_ member, its _ encoded or as it is (polyroots_1); only
            // names in the modules' own scheme (op_, mc_) go as they are: the modules' other members
            // (x, e...) are not worksheet names.
            if ((TryMember(null, "mc_" + Encode(name), out value) || name.Contains("_") && TryMember(null, "mc_" + name, out value) || (name.StartsWith("op_") || name.StartsWith("mc_")) && TryMember(null, name, out value)) && !(value is Delegate))
                return true;
            if (!s_system.TryGetValue("mc_" + name, out d) && !s_system.TryGetValue(name, out d))
                return false;
            value = NumVal.RealDv(d);
            return true;
        }

        /// <summary>
        /// A worksheet name as the modules spell it: each character other than a letter or digit
        /// as _XX_, its code in hex (get_subband: get_5F_subband, J0.sc: J0_2E_sc).
        /// </summary>
        static string Encode(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in name) sb.Append(char.IsLetterOrDigit(ch) ? ch.ToString() : "_" + ((int)ch).ToString("X2") + "_");
            return sb.ToString();
        }

        /// <summary>
        /// The worksheet's system variables at their default values, until the host sets them.
        /// </summary>
        static readonly Dictionary<string, double> s_system = new Dictionary<string, double>
        {
            { "mc_ORIGIN", 0 }, { "mc_TOL", 1e-3 }, { "mc_CTOL", 1e-3 }, { "mc_PRNPRECISION", 4 }, { "mc_PRNCOLWIDTH", 8 },
        };

        /// <summary>
        /// The system variable that a method-form entry's parameter p takes, by its type: an int
        /// ORIGIN (the ints after a folder PRNPRECISION, then PRNCOLWIDTH), a double TOL; null for
        /// any other, the worksheet's folder.
        /// </summary>
        public static string HiddenVariable(ParameterInfo p, ParameterInfo first)
        {
            System.Type t = p.ParameterType;
            return t == typeof(double) ? "mc_TOL" : t != typeof(int) ? null : first.ParameterType == typeof(int) ? "mc_ORIGIN" : p.Position == 1 ? "mc_PRNPRECISION" : "mc_PRNCOLWIDTH";
        }

        /// <summary>
        /// The hidden value of a method-form entry's parameter p: its system variable, or the
        /// worksheet's folder (mc_CWD; unset, the current folder).
        /// </summary>
        public object Hidden(ParameterInfo p, ParameterInfo first)
        {
            object v;
            if (!TryName(HiddenVariable(p, first) ?? "mc_CWD", out v)) return Directory.GetCurrentDirectory();
            return p.ParameterType == typeof(int) ? ((DimVal)v).asDimlessInt() : p.ParameterType == typeof(double) ? ((NumVal)v).Real : v;
        }

        /// <summary>
        /// The variables the host sets by name (IBuiltin.SetVariable: "mc_ORIGIN", "mc_CWD"...):
        /// numbers as the runtime's numbers, strings as they are; null unsets one.
        /// </summary>
        readonly Dictionary<string, object> m_variables = new Dictionary<string, object>();

        public void SetVariable(string name, object value)
        {
            lock (m_variables)
            {
                if (value == null) m_variables.Remove(name);
                else m_variables[name] = value is IConvertible && !(value is string) ? NumVal.RealDv(Convert.ToDouble(value, CultureInfo.InvariantCulture)) : value;
            }
        }

        /// <summary>
        /// Whether name is one of the host's variables (mc_ORIGIN, mc_CWD...), set or at its default.
        /// </summary>
        public bool IsVariable(string name)
        {
            lock (m_variables) return m_variables.ContainsKey(name) || s_system.ContainsKey(name);
        }

        /// <summary>
        /// The member name of the module imported under prefix, or of any module when prefix is
        /// null: a static field's value, or a static method as a function.
        /// </summary>
        public bool TryMember(string prefix, string name, out object value)
        {
            foreach (KeyValuePair<string, System.Type> m in m_modules)
            {
                if (prefix != null && m.Key != prefix) continue;
                FieldInfo f = m.Value.GetField(name, BindingFlags.Public | BindingFlags.Static);
                if (f != null) { value = f.GetValue(null); return true; }
                MethodInfo mi = m.Value.GetMethod(name, BindingFlags.Public | BindingFlags.Static);
                if (mi != null) { value = new MethodFunction(mi, this); return true; }
            }
            value = null;
            return false;
        }
    }

    /// <summary>
    /// A static method of a module, called as a function. A method-form entry of the function
    /// table (an mc_ method) takes the worksheet's hidden values (ModuleTable.Hidden) and gives the
    /// function that the worksheet's arguments are applied to; an mc_ method of object parameters,
    /// one for each argument, that answers the arguments with a value (UnitsOf) takes them itself.
    /// </summary>
    class MethodFunction : Function
    {
        readonly MethodInfo m_method;
        readonly ModuleTable m_mods;

        public MethodFunction(MethodInfo m, ModuleTable mods) : base(m.GetParameters().Length, 0) { m_method = m; m_mods = mods; Name = m.Name; }

        public override object Apply(object[] args)
        {
            ParameterInfo[] ps = m_method.GetParameters();
            if (!m_method.Name.StartsWith("mc_")) return base.Apply(args);
            object r;
            if (args.Length == ps.Length && Array.TrueForAll(ps, p => p.ParameterType == typeof(object)) && !((r = Rl.Invoke(m_method, args)) is Function)) return r;
            return WithHiddenValues().Apply(args);
        }

        /// <summary>
        /// The function an mc_ method gives for the worksheet's hidden values.
        /// </summary>
        Function WithHiddenValues()
        {
            ParameterInfo[] ps = m_method.GetParameters();
            return (Function)Rl.Invoke(m_method, Array.ConvertAll(ps, p => m_mods.Hidden(p, ps[0])));
        }

        public override object InvokeVec(object[] args) { return Rl.Invoke(m_method, args); }

        /// <summary>
        /// Element by element as the table entry says: an mc_ method's function, given its hidden
        /// values, through its own VecApply.
        /// </summary>
        public override object VecApply(object[] args)
        {
            if (!m_method.Name.StartsWith("mc_")) return base.VecApply(args);
            return WithHiddenValues().VecApply(args);
        }

        /// <summary>
        /// The system variables that an mc_ method takes as hidden values.
        /// </summary>
        public List<string> Variables()
        {
            ParameterInfo[] ps = m_method.GetParameters();
            List<string> vs = new List<string>();
            foreach (ParameterInfo p in ps)
            {
                string v = m_method.Name.StartsWith("mc_") ? ModuleTable.HiddenVariable(p, ps[0]) : null;
                if (v != null) vs.Add(v);
            }
            return vs;
        }
    }

    /// <summary>
    /// A function defined in the worksheet: its parameters and body, evaluated in the region's
    /// environment.
    /// </summary>
    class UserFunction : Function
    {
        readonly string[] m_params;
        readonly object m_body;
        readonly Rl.Env m_env;

        public UserFunction(string name, string[] ps, object body, Rl.Env env) : base(ps.Length, 0)
        {
            Name = name;
            m_params = ps;
            m_body = body;
            m_env = env;
        }

        public override object InvokeVec(object[] args)
        {
            Rl.Env e = new Rl.Env(m_env);
            for (int i = 0; i < m_params.Length; i++)
                e.Locals[m_params[i]] = args[i];
            return Rl.Eval(m_body, e);
        }
    }

    /// <summary>
    /// A compiled region: its body is evaluated with the imports bound to the parameters, and each
    /// export is written to its slot of the results.
    /// </summary>
    class RlRegion : Mpl.IRegion
    {
        public Symbol[] Imports;
        public Symbol[] Exports;
        public List<object> Body;
        public ModuleTable Modules;

        public override Symbol[] GetImports() { return Imports; }

        public override Symbol[] GetExports() { return Exports; }

        public override void Evaluate(object[] parms, object[] rv)
        {
            Rl.Env env = new Rl.Env(Modules);
            foreach (Symbol s in Imports)
                env.Imports[s.name] = parms[(int)s.ordinal];
            Dictionary<string, object> results = new Dictionary<string, object>();
            foreach (object form in Body)
            {
                PCons c = (PCons)form;
                string op = Rl.Name(c.hd);
                if (op == "import")
                    Modules.Import((string)c.tl.hd, (string)c.tl.tl.hd);
                else if (op == "define")
                {
                    // (define x E), or (define (x ...) E): x ... the elements of E's value, in order.
                    object v = Rl.Eval(c.tl.tl.hd, env);
                    PCons xs = c.tl.hd as PCons;
                    if (xs == null) results[Rl.Name(c.tl.hd)] = env.Locals[Rl.Name(c.tl.hd)] = v;
                    for (int k = 0; xs != null; xs = xs.tl, k++) results[Rl.Name(xs.hd)] = env.Locals[Rl.Name(xs.hd)] = ((MatVal)v).GetLinear(k);
                }
                else if (op == "engine")
                    env.Engine = ((DimVal)Rl.Eval(c.tl.hd, env)).asDimlessInt();
                else if (op == "function")
                {
                    string name = Rl.Name(c.tl.hd);
                    List<string> ps = new List<string>();
                    for (PCons p = c.tl.tl.hd as PCons; p != null; p = p.tl) ps.Add(Rl.Name(p.hd));
                    results[name] = env.Locals[name] = new UserFunction(name, ps.ToArray(), c.tl.tl.tl.hd, env);
                }
                else if (op == "result")
                    results["_result"] = Rl.Eval(c.tl.hd, env);
            }
            foreach (Symbol s in Exports)
            {
                object v;
                results.TryGetValue(s.name, out v);
                rv[(int)s.ordinal] = v;
            }
        }
    }

    static class Rl
    {
        /// <summary>
        /// The variables a body sees: its locals, the region's imports and the imported modules.
        /// </summary>
        public class Env
        {
            public readonly Dictionary<string, object> Locals = new Dictionary<string, object>();
            public readonly Dictionary<string, object> Imports;
            public readonly ModuleTable Modules;
            /// <summary>
            /// The engine whose region this is (its components are the ones it calls).
            /// </summary>
            public int Engine;
            readonly Env m_outer;

            public Env(ModuleTable m) { Modules = m; Imports = new Dictionary<string, object>(); }

            public Env(Env outer) { m_outer = outer; Modules = outer.Modules; Imports = outer.Imports; Engine = outer.Engine; }

            public bool TryGet(string name, out object v)
            {
                for (Env e = this; e != null; e = e.m_outer)
                    if (e.Locals.TryGetValue(name, out v)) return true;
                if (Imports.TryGetValue(name, out v)) return v != null;
                return Modules.TryName(name, out v);
            }
        }

        /// <summary>
        /// The operators of RL and the primitives of Mpl.Run.Primitive that compute them, or the
        /// method that does ("[assembly]Type::member", as a primitive names its foreign method).
        /// op_percent is EfiMatrix's op_percent without its inverse: x·%.
        /// </summary>
        static readonly Dictionary<string, string> s_operators = new Dictionary<string, string>
        {
            { "op_add", "add_v" }, { "op_sub", "sub_v" }, { "op_mult", "mul_v" }, { "op_div", "div_v" },
            { "op_negate", "neg_v" }, { "op_power", "pwr_v" },
            { "op_transpose", "[efimatrix_]Efi.Matrix::transpose" }, { "op_abs", "[efimatrix_]Efi.Matrix::abs" },
            { "op_det", "[efimatrix_]Efi.Matrix::det" }, { "op_sqrt", "[talnelin]Efi.Core::sqrt" },
            { "op_nthroot", "[talnelin]Efi.Core::rootn" }, { "op_factorial", "[talnelin]Efi.Core::fact" },
            { "op_conjugate", "[talnelin]Efi.Core::conjugate" }, { "op_and", "[talnelin]TalneLin.values::op_and" },
            { "op_or", "[talnelin]TalneLin.values::op_or" }, { "op_xor", "[talnelin]TalneLin.values::op_xor" },
            { "op_not", "[talnelin]TalneLin.values::op_not" }, { "op_scale", "[EfiMatrix]EfiMatrix.values::op_scale" },
            { "op_polar", "[EfiMatrix]EfiMatrix.values::op_polar" }, { "op_percent", "[EfiMatrix]EfiMatrix.values::j" },
            { "op_range2", "[Mpl.Run]Lorrevex.RngVal::mkRange2" }, { "op_range3", "[Mpl.Run]Lorrevex.RngVal::mkRange3" },
            { "op_integral", "[EfiCalculus]EfiCalculus.values::op_integral_0" }, { "op_limit", "[EfiCalculus]EfiCalculus.values::op_limit" },
            { "op_scale_inverse", "[EfiMatrix]EfiMatrix.values::op_scale_inverse" }, { "xyplot2", "[MiviDor]MiviDor.values::op_xy_plot2" },
        };

        static readonly Dictionary<string, Func<double, double, bool>> s_comparisons = new Dictionary<string, Func<double, double, bool>>
        {
            { "op_eq", (x, y) => Mpl.Run.Primitive.ceq_f8(x, y) != 0 }, { "op_neq", (x, y) => Mpl.Run.Primitive.cne_f8(x, y) != 0 },
            { "op_lt", (x, y) => Mpl.Run.Primitive.clt_f8(x, y) != 0 }, { "op_gt", (x, y) => Mpl.Run.Primitive.cgt_f8(x, y) != 0 },
            { "op_leq", (x, y) => Mpl.Run.Primitive.cle_f8(x, y) != 0 }, { "op_geq", (x, y) => Mpl.Run.Primitive.cge_f8(x, y) != 0 },
        };

        static readonly HashSet<string> s_forms = new HashSet<string> { "number", "string", "unboxed", "qualified", "numeric", "eval", "op_matrix", "list", "op_deriv_n", "op_pderiv_n", "op_sigmasum", "op_sigmaproduct" };

        // ---- reading

        public static object Read(string text)
        {
            Reader r = new Reader(s => MakeSym(s, null, null), (s, labels, tag) => MakeSym(s, labels, tag));
            PushbackReader t = new PushbackReader(new StringReader(text));
            try { return r.read(t, null); }
            catch (ReaderException e) { throw new Error("bad_syntax\t" + e.Message); }
        }

        static object MakeSym(string s, string labels, string tag)
        {
            if (s.StartsWith("\"") && s.EndsWith("\"") && s.Length >= 2) return s.Substring(1, s.Length - 2);
            return new Sym { Name = s, Labels = labels == "{}" ? null : labels, Tag = tag };
        }

        public static string Name(object o)
        {
            Sym s = o as Sym;
            return s != null ? s.Full : o as string;
        }

        // ---- translation

        /// <summary>
        /// RL of one region into region source. The definitions it makes are its exports; every
        /// other name it uses that a definition before it gives is an import, of that
        /// definition's type (so the worksheet's definitions hide the imported modules' members);
        /// the others must be members of an imported module.
        /// </summary>
        public static string Translate(string rl, ModuleTable mods, Func<string, IDictionary> lookup, int engine)
        {
            List<string> body = new List<string>();
            List<string> exports = new List<string>();
            List<string> free = new List<string>();
            Analyze(rl, body, exports, free, mods);
            StringBuilder sb = new StringBuilder("(region (imports");
            foreach (string v in free)
            {
                string key = "type " + v;
                IDictionary d = lookup(key);
                object member;
                if (d == null || !(d.Contains(key) || d.Contains("%errors")))
                {
                    if (mods.TryName(v, out member) || InPlot(Read(rl), v, false)) continue;
                    throw new Error("undefined_variable\t" + v);
                }
                sb.Append(" (").Append(v).Append(' ').Append(Quote(d[key] as string ?? "")).Append(')');
            }
            sb.Append(") (exports");
            foreach (string e in exports) sb.Append(' ').Append(e);
            sb.Append(") (body");
            if (engine != 0) sb.Append(" (engine ").Append(engine).Append(')');
            foreach (string b in body) sb.Append(' ').Append(b);
            sb.Append("))");
            return sb.ToString();
        }

        public static ICollection FreeNames(string rl, ModuleTable mods)
        {
            List<string> free = new List<string>();
            Analyze(rl, new List<string>(), new List<string>(), free, mods);
            return free;
        }

        static void Analyze(string rl, List<string> body, List<string> exports, List<string> free, ModuleTable mods)
        {
            object read = Read(rl);
            // nil (math still incomplete; the host adds each child of a solve block, spreadsheet
            // or chart as nil first): a region with nothing to compute.
            if (Name(read) == "nil") return;
            PCons form = read as PCons;
            if (form == null) throw new Error("bad_syntax");
            TranslateForm(form, body, exports, new HashSet<string>(), free, mods);
        }

        static void TranslateForm(PCons form, List<string> body, List<string> exports, HashSet<string> bound, List<string> free, ModuleTable mods)
        {
            string op = Tags.StripTag(Name(form.hd) ?? "");
            switch (op)
            {
            case "define":
            case "global":
            case "define-eval":
                {
                    object target = form.tl.hd;
                    object expr = form.tl.tl.hd;
                    PCons sig = target as PCons;
                    if (sig != null && Name(sig.hd) == "op_matrix")
                    {
                        // (define (op_matrix n 1 (list x ...)) E), as a spreadsheet defines its
                        // outputs: x ... the elements of E's value.
                        List<string> xs = new List<string>();
                        for (PCons p = ((PCons)sig.tl.tl.tl.hd).tl; p != null; p = p.tl) xs.Add(Name(p.hd));
                        body.Add("(define (" + string.Join(" ", xs) + ") " + Expr(expr, bound, free, mods) + ")");
                        bound.UnionWith(xs);
                        exports.AddRange(xs);
                    }
                    else if (sig != null)
                    {
                        string f = Name(sig.hd);
                        HashSet<string> locals = new HashSet<string>(bound);
                        StringBuilder ps = new StringBuilder();
                        for (PCons p = sig.tl; p != null; p = p.tl) { locals.Add(Name(p.hd)); ps.Append(' ').Append(Name(p.hd)); }
                        locals.Add(f);
                        body.Add("(function " + f + " (" + ps.ToString().Trim() + ") " + Expr(expr, locals, free, mods) + ")");
                        bound.Add(f);
                        exports.Add(f);
                    }
                    else
                    {
                        string x = Name(target);
                        body.Add("(define " + x + " " + Expr(expr, bound, free, mods) + ")");
                        bound.Add(x);
                        exports.Add(x);
                        if (op == "define-eval")
                        {
                            body.Add(Result(x, mods));
                            exports.Add("_result");
                        }
                    }
                    break;
                }
            case "eval":
            case "eval-top-top":
                body.Add(Result(Expr(form.tl.hd, bound, free, mods), mods));
                exports.Add("_result");
                break;
            case "import":
                for (PCons p = form.tl; p != null; p = p.tl)
                {
                    PCons spec = (PCons)p.hd;
                    string module = (string)spec.hd, prefix = (string)spec.tl.hd;
                    mods.Import(module, prefix);
                    body.Add("(import " + Quote(module) + " " + Quote(prefix) + ")");
                }
                break;
            default:
                body.Add(Result(Expr(form, bound, free, mods), mods));
                exports.Add("_result");
                break;
            }
        }

        /// <summary>
        /// The region's result: the value handed to the host through the translator module's
        /// op_result (which makes it a value of the host's automation interface), when a module
        /// imported so far holds it; else the value itself.
        /// </summary>
        static string Result(string expr, ModuleTable mods)
        {
            object v;
            return mods.TryMember(null, "op_result", out v) ? "(result (op_result " + expr + "))" : "(result " + expr + ")";
        }

        /// <summary>
        /// An expression as region source, with the names it uses sorted into free ones.
        /// </summary>
        static string Expr(object e, HashSet<string> bound, List<string> free, ModuleTable mods)
        {
            if (e is string) return Quote((string)e);
            Sym s = e as Sym;
            if (s != null)
            {
                string n = s.Full;
                if (!bound.Contains(n) && !IsNumber(n) && !free.Contains(n))
                    free.Add(n);
                // A host's variable as the editor writes it (mc_ORIGIN{VARIABLE}), and a method-form
                // entry, read the host's variables: the region depends on them.
                if (s.Labels != null && !bound.Contains(n) && mods.IsVariable(s.Name)) Expr(new Sym { Name = s.Name }, bound, free, mods);
                object m;
                if (!bound.Contains(n) && mods.TryName(n, out m) && m is MethodFunction)
                    foreach (string v in ((MethodFunction)m).Variables()) Expr(new Sym { Name = v }, bound, free, mods);
                return n;
            }
            PCons c = e as PCons;
            if (c == null) return e == null ? "()" : Convert.ToString(e, CultureInfo.InvariantCulture);
            string op = Name(c.hd);
            // v[i: the element of v at index i, counted from ORIGIN; the editor writes it
            // (op_elem_1 v i), and M[i,j (op_elem_2 M i j).
            if (op == "subscript" || (op == "op_elem_1" && c.tl.tl.tl == null))
                return Expr(List(new Sym { Name = "op_elem_1" }, c.tl.hd, new Sym { Name = "mc_ORIGIN" }, c.tl.tl.hd), bound, free, mods);
            if (op == "op_elem_2" && c.tl.tl.tl != null && c.tl.tl.tl.tl == null)
                return Expr(List(new Sym { Name = "op_elem_2" }, c.tl.hd, new Sym { Name = "mc_ORIGIN" }, c.tl.tl.hd, c.tl.tl.tl.hd), bound, free, mods);
            if (op == "solveblock")
                return SolveBlockExpr(c.tl, bound, free, mods);
            if (op == "named-component")
                return ComponentExpr(c.tl, bound, free, mods);
            // (op_apply f a ...), as the symbolic syntax writes a call: f applied to a ....
            if (op == "op_apply")
                return Expr(c.tl, bound, free, mods);
            PCons binding = Binding(c);
            if (binding != null)
            {
                // The integral reads TOL: it depends on it.
                if (op == "op_integral") Expr(new Sym { Name = "mc_TOL" }, bound, free, mods);
                return Expr(binding, bound, free, mods);
            }
            if (op == "lambda")
            {
                string x = Name(((PCons)c.tl.hd).hd);
                return "(lambda (" + x + ") " + Expr(c.tl.tl.hd, new HashSet<string>(bound) { x }, free, mods) + ")";
            }
            StringBuilder sb = new StringBuilder("(");
            if (op != null && (s_forms.Contains(op) || s_operators.ContainsKey(op) || s_comparisons.ContainsKey(op)))
            {
                sb.Append(op);
                if (op == "number" || op == "qualified")
                {
                    for (PCons p = c.tl; p != null; p = p.tl) sb.Append(' ').Append(Atom(p.hd));
                    return sb.Append(')').ToString();
                }
                c = c.tl;
            }
            else
            {
                sb.Append(Expr(c.hd, bound, free, mods));
                c = c.tl;
            }
            for (; c != null; c = c.tl) sb.Append(' ').Append(Expr(c.hd, bound, free, mods));
            return sb.Append(')').ToString();
        }

        /// <summary>
        /// An operator of the editor that binds a variable, (op_deriv_n x n E), (op_pderiv_n x n E),
        /// (op_integral a b E x), (op_limit x a side E), (op_sigmasum (op_eq i a) b E) or
        /// (op_sigmaproduct (op_eq i a) b E), in the translator's form of the derivative,
        /// (op_deriv_n (lambda (x) E) n x): the body as a function of the variable, then the
        /// operands (the point, the limits, the range). Null for any other form, or one already so.
        /// </summary>
        static PCons Binding(PCons c)
        {
            PCons a = c.tl;
            PCons first = a == null ? null : a.hd as PCons;
            if (first != null && Name(first.hd) == "lambda") return null;
            Func<object, object, PCons> lambda = (x, e) => List(new Sym { Name = "lambda" }, List(x), e);
            switch (Name(c.hd))
            {
            case "op_deriv_n":
            case "op_pderiv_n": return List(c.hd, lambda(a.hd, a.tl.tl.hd), a.tl.hd, a.hd);
            case "op_integral": return List(c.hd, lambda(a.tl.tl.tl.hd, a.tl.tl.hd), a.hd, a.tl.hd);
            case "op_limit": return List(c.hd, lambda(a.hd, a.tl.tl.tl.hd), a.tl.hd);
            case "op_sigmasum":
            case "op_sigmaproduct": return List(c.hd, lambda(first.tl.hd, a.tl.tl.hd), first.tl.tl.hd, a.tl.hd);
            }
            return null;
        }

        static PCons List(params object[] items)
        {
            PCons l = null;
            for (int i = items.Length - 1; i >= 0; i--) l = new PCons(items[i], l);
            return l;
        }

        /// <summary>
        /// The algorithm keywords that may follow the solver's name; EfiSolver uses one method for
        /// each, so they are dropped.
        /// </summary>
        static readonly HashSet<string> s_algorithms = new HashSet<string> { "smart", "linear", "levmar", "conjgrad", "sqp", "interpoint", "activeset", "mstart", "optim" };

        /// <summary>
        /// A component of the worksheet, (named-component V id (fragment F) ... E) as a spreadsheet or
        /// chart writes it, its fragments spliced in: each F gives the component a value,
        /// (define (subscript V place) E), written (set place E), or defines a name with one of its
        /// values, (define x (subscript V place)), written (get place x); V and those names are
        /// bound in the component's result E.
        /// </summary>
        static string ComponentExpr(PCons items, HashSet<string> bound, List<string> free, ModuleTable mods)
        {
            HashSet<string> inner = new HashSet<string>(bound) { Name(items.hd) };
            StringBuilder sb = new StringBuilder("(named-component ").Append(Atom(items.tl.hd));
            PCons p = items.tl.tl;
            for (; p.tl != null; p = p.tl)
            {
                PCons f = p.hd as PCons, item = f == null ? null : f.tl.hd as PCons;
                if (item == null) continue;
                PCons target = item.tl.hd as PCons;
                PCons place = (PCons)(target ?? item.tl.tl.hd);
                sb.Append(target != null ? " (set " : " (get ").Append(Expr(place.tl.tl.hd, inner, free, mods)).Append(' ');
                sb.Append(target != null ? Expr(item.tl.tl.hd, inner, free, mods) : Name(item.tl.hd)).Append(')');
                if (target == null) inner.Add(Name(item.tl.hd));
            }
            return sb.Append(' ').Append(Expr(p.hd, inner, free, mods)).Append(')').ToString();
        }

        /// <summary>
        /// A solve block, (solveblock (fragment E) ... (find x ...)), as region source: its
        /// fragments (guess values and other definitions, constraints) without their wrappers and
        /// then its solver; the names the block defines are bound inside it.
        /// </summary>
        static string SolveBlockExpr(PCons items, HashSet<string> bound, List<string> free, ModuleTable mods)
        {
            HashSet<string> inner = new HashSet<string>(bound);
            // The solver reads TOL and CTOL: the block depends on them.
            foreach (string v in new[] { "mc_TOL", "mc_CTOL" }) Expr(new Sym { Name = v }, inner, free, mods);
            StringBuilder sb = new StringBuilder("(solveblock");
            for (PCons p = items; p != null; p = p.tl)
            {
                // A fragment of math still incomplete, (fragment nil), gives the block nothing.
                PCons item = p.hd as PCons;
                if (item != null && Name(item.hd) == "fragment") item = item.tl.hd as PCons;
                if (item == null) continue;
                if (p.tl == null)
                {
                    sb.Append(" (").Append(Name(item.hd));
                    for (PCons a = item.tl; a != null; a = a.tl)
                        if (!s_algorithms.Contains(Name(a.hd) ?? "")) sb.Append(' ').Append(Expr(a.hd, inner, free, mods));
                    sb.Append(')');
                }
                else if (Name(item.hd) == "define")
                {
                    sb.Append(" (define ").Append(Name(item.tl.hd)).Append(' ').Append(Expr(item.tl.tl.hd, inner, free, mods)).Append(')');
                    inner.Add(Name(item.tl.hd));
                }
                else sb.Append(' ').Append(Expr(item, inner, free, mods));
            }
            return sb.Append(')').ToString();
        }

        static string Atom(object o)
        {
            if (o is string) return Quote((string)o);
            return Name(o) ?? Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

        static bool IsNumber(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        // ---- compilation

        public static Mpl.IRegion Compile(string source, ModuleTable mods)
        {
            PCons region = Read(source) as PCons;
            if (region == null || Name(region.hd) != "region") throw new Error("bad_syntax");
            PCons imports = (PCons)region.tl.hd, exports = (PCons)region.tl.tl.hd, body = (PCons)region.tl.tl.tl.hd;
            List<Mpl.IRegion.Symbol> imp = new List<Mpl.IRegion.Symbol>();
            for (PCons p = imports.tl; p != null; p = p.tl)
            {
                PCons i = (PCons)p.hd;
                imp.Add(new Mpl.IRegion.Symbol { name = Name(i.hd), type = (string)i.tl.hd, ordinal = (ulong)imp.Count });
            }
            List<Mpl.IRegion.Symbol> exp = new List<Mpl.IRegion.Symbol>();
            for (PCons p = exports.tl; p != null; p = p.tl)
                exp.Add(new Mpl.IRegion.Symbol { name = Name(p.hd), type = "Mcd.Value", ordinal = (ulong)exp.Count });
            List<object> forms = new List<object>();
            for (PCons p = body.tl; p != null; p = p.tl) forms.Add(p.hd);
            return new RlRegion { Imports = imp.ToArray(), Exports = exp.ToArray(), Body = forms, Modules = mods };
        }

        // ---- evaluation

        public static object Eval(object e, Env env)
        {
            if (e is string) return e;
            if (e is int) return NumVal.RealDv((int)e);
            Sym s = e as Sym;
            if (s != null)
            {
                object v;
                if (env.TryGet(s.Full, out v)) return v;
                double d;
                if (double.TryParse(s.Name, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return NumVal.RealDv(d);
                throw new Error("undefined_variable\t" + s.Full);
            }
            PCons c = (PCons)e;
            string op = Name(c.hd);
            switch (op)
            {
            case "number": return Number(c.tl.hd);
            case "string": return new StrVal(Name(c.tl.hd));
            case "unboxed":
            case "eval": return Eval(c.tl.hd, env);
            case "numeric":
                {
                    // (numeric (f a ...)): f applied to a ...; with no arguments, (numeric (x)), the value x.
                    PCons call = c.tl.hd as PCons;
                    return Eval(call != null && call.tl == null ? call.hd : c.tl.hd, env);
                }
            case "qualified":
                {
                    object v;
                    if (env.Modules.TryMember(Name(c.tl.hd), Name(c.tl.tl.hd), out v)) return v;
                    throw new Error("undefined_variable\t" + Name(c.tl.hd) + "." + Name(c.tl.tl.hd));
                }
            case "solveblock": return SolveBlock(c.tl, env);
            case "named-component": return Component(c.tl, env);
            case "lambda": return new UserFunction("lambda", new[] { Name(((PCons)c.tl.hd).hd) }, c.tl.tl.hd, env);
            case "list":
                {
                    // (list e ...): the list of the values, as the modules take one ((list) is none).
                    List<object> items = new List<object>();
                    for (PCons p = c.tl; p != null; p = p.tl) items.Add(Eval(p.hd, env));
                    return Cells(items);
                }
            case "op_matrix":
                {
                    // (op_matrix rows cols (list e ...)): the elements column by column, as McdRun's
                    // init_array takes them.
                    MethodInfo m = System.Type.GetType("McdRun.values, McdRun", true).GetMethod("init_array");
                    return Invoke(m, new object[] { ((DimVal)Eval(c.tl.hd, env)).asDimlessInt(), ((DimVal)Eval(c.tl.tl.hd, env)).asDimlessInt(), Eval(c.tl.tl.tl.hd, env) });
                }
            case "xyplot2":
                {
                    // (xyplot2 x y xscale yscale xmin xmax n), as a 2-D trace writes it: x and y as
                    // functions of the plot's variables, the values of those that are ranges, and a
                    // quick plot's range xmin..xmax (either NaN: the default range) in n + 1 points.
                    List<object> ranges = new List<object>(), a = new List<object>();
                    object[] xy = PlotFunctions(env, ranges, c.tl.hd, c.tl.tl.hd);
                    for (PCons p = c.tl.tl.tl; p != null; p = p.tl) a.Add(Eval(p.hd, env));
                    object n = NumVal.RealDv(((DimVal)a[4]).asDimlessInt() + 1);
                    object[] points = double.IsNaN(Real(a[2])) || double.IsNaN(Real(a[3])) ? new[] { n } : new[] { a[2], a[3], n };
                    return Prim(s_operators[op], new object[] { 1, xy[0], xy[1], a[0], a[1], ranges.ToArray(), points });
                }
            case "plot3d":
                {
                    // (plot3d z scale limits grid params), as a 3-D plot writes it: the function
                    // table's plot3d of z as a function of the plot's variables, the lists as
                    // vectors (McdTranslator's list2vec), an empty one as not given; with no
                    // params, the values of the variables that are ranges, which z is sampled over.
                    List<object> ranges = new List<object>(), a = new List<object> { PlotFunctions(env, ranges, c.tl.hd)[0] };
                    for (PCons p = c.tl.tl; p != null; p = p.tl) a.Add(Eval(p.hd, env));
                    if (a.Count == 5 && a[4] == null) a[4] = Cells(ranges);
                    return ((Function)Eval(c.hd, env)).Apply(a.ConvertAll(v => v is Cons ? Prim("[McdTranslator]McdTranslator.values::list2vec", new[] { v }) : v).ToArray());
                }
            }
            // A negative literal, (op_negate (number x)), is 0 - x: its imaginary part stays +0.
            PCons literal = op == "op_negate" ? c.tl.hd as PCons : null;
            if (literal != null && Name(literal.hd) == "number") return Prim(s_operators["op_sub"], new[] { NumVal.RealDv(0), Number(literal.tl.hd) });
            List<object> args = new List<object>();
            for (PCons p = c.tl; p != null; p = p.tl) args.Add(Eval(p.hd, env));
            if (op == "op_deriv_n" || op == "op_pderiv_n")
                return Prim("[EfiCalculus]EfiCalculus.values::" + op.Replace("_n", "_" + ((DimVal)args[1]).asDimlessInt()), new[] { args[0], args[2] });
            if (op == "op_sigmasum" || op == "op_sigmaproduct")
            {
                // No module holds a sum or product over a range variable: the body over the integers
                // of the range, added up (multiplied) with op_add (op_mult).
                object acc = NumVal.RealDv(op == "op_sigmasum" ? 0 : 1);
                for (int i = ((DimVal)args[1]).asDimlessInt(); i <= ((DimVal)args[2]).asDimlessInt(); i++)
                    acc = Prim(s_operators[op == "op_sigmasum" ? "op_add" : "op_mult"], new[] { acc, ((Function)args[0]).Apply(new object[] { NumVal.RealDv(i) }) });
                return acc;
            }
            if (op == "op_integral")
            {
                object tol;
                env.TryGet("mc_TOL", out tol);
                args.Insert(0, tol);
            }
            string prim;
            if (op != null && s_operators.TryGetValue(op, out prim)) return Prim(prim, args.ToArray());
            Func<double, double, bool> cmp;
            if (op != null && s_comparisons.TryGetValue(op, out cmp))
                return NumVal.RealDv(cmp(Real(args[0]), Real(args[1])) ? 1 : 0);
            Function f = Eval(c.hd, env) as Function;
            if (f == null) throw new Error("bad_application\t" + Name(c.hd));
            if (f is UserFunction) return f.Apply(args.ToArray());
            // A built-in takes its arguments as they are (rows, npv... take matrices); where that fails
            // on a matrix, it applies element by element through the runtime's VecApply, unless its
            // table entry ignores vectorization (make_vfunction). If that fails too, the first error stands.
            try { return f.Apply(args.ToArray()); }
            catch (Exception x) when (args.Exists(a => a is MatVal) && (x is AppException || x.InnerException is AppException))
            {
                try { return f.VecApply(args.ToArray()); }
                catch (Exception) { throw x; }
            }
        }

        static object Cells(List<object> items)
        {
            object cells = null;
            for (int i = items.Count - 1; i >= 0; i--) cells = new Cons(items[i], cells);
            return cells;
        }

        /// <summary>
        /// The expressions of a plot as functions of the plot's variables: the names in them that
        /// have no value (a quick plot's variable) or whose value is a range (added to ranges). With
        /// no such name, their values.
        /// </summary>
        static object[] PlotFunctions(Env env, List<object> ranges, params object[] exprs)
        {
            List<string> vars = new List<string>();
            foreach (object e in exprs) PlotVariables(e, env, vars, ranges);
            return Array.ConvertAll(exprs, e => vars.Count == 0 ? Eval(e, env) : new UserFunction("plot", vars.ToArray(), e, env));
        }

        static void PlotVariables(object e, Env env, List<string> vars, List<object> ranges)
        {
            object v;
            Sym s = e as Sym;
            if (s != null && !vars.Contains(s.Full) && !IsNumber(s.Full) && (!env.TryGet(s.Full, out v) || v is RngVal))
            {
                vars.Add(s.Full);
                if (v != null) ranges.Add(v);
            }
            // Operands only: not the function or operator, nor what a literal or a lambda holds.
            PCons c = e as PCons;
            if (c != null && !s_literals.Contains(Name(c.hd) ?? ""))
                for (PCons p = c.tl; p != null; p = p.tl) PlotVariables(p.hd, env, vars, ranges);
        }

        static readonly HashSet<string> s_literals = new HashSet<string> { "number", "string", "qualified", "lambda" };

        /// <summary>
        /// Whether name is an operand in the expressions of a plot (xyplot2, plot3d), where a name
        /// that is not defined is the plot's variable.
        /// </summary>
        static bool InPlot(object e, string name, bool plot)
        {
            PCons c = e as PCons;
            if (c == null) return plot && Name(e) == name;
            plot |= Name(c.hd) == "xyplot2" || Name(c.hd) == "plot3d";
            for (c = c.tl; c != null; c = c.tl) if (InPlot(c.hd, name, plot)) return true;
            return false;
        }

        static readonly Dictionary<string, string> s_senses = new Dictionary<string, string>
        {
            { "op_eq", "E" }, { "op_lt", "L" }, { "op_leq", "L" }, { "op_gt", "G" }, { "op_geq", "G" },
        };

        /// <summary>
        /// Calls the component that the region's engine registered under id, locked: (set place E)
        /// gives it the value of E at place, (get place x) defines x as its value at place (values
        /// as the automation interface holds them); then the result, with those names.
        /// </summary>
        static object Component(PCons items, Env env)
        {
            object id = ((DimVal)Eval(items.hd, env)).asDimlessInt();
            IMathcadComponent component = (IMathcadComponent)Prim("[MCFront12]Engine.ComponentSupport::LookupComponent", new object[] { env.Engine, id });
            Env inner = new Env(env);
            component.LockComponent(true);
            try
            {
                for (items = items.tl; items.tl != null; items = items.tl)
                {
                    PCons item = (PCons)items.hd;
                    string place = ((StrVal)Eval(item.tl.hd, inner)).m_string;
                    if (Name(item.hd) == "set") component.SetValue(place, (Mathcad.IValue)ValueFactory.ToAutomation(Eval(item.tl.tl.hd, inner), "V{}"));
                    else inner.Locals[Name(item.tl.tl.hd)] = ValueFactory.FromAutomation(component.GetValue(place));
                }
                component.Commit();
                return Eval(items.hd, inner);
            }
            finally { component.UnlockComponent(); }
        }

        /// <summary>
        /// Solves a solve block with EfiSolver's operator for its solver (find, minerr, minimize,
        /// maximize): the definitions give the guess values of the unknowns (the solver's
        /// arguments, after the objective function of minimize and maximize), each constraint is
        /// the difference of its sides as a function of the unknowns, to be 0 (=), at most 0 (&lt;,
        /// ≤) or at least 0 (&gt;, ≥). The result pairs the solution with its merit.
        /// </summary>
        static object SolveBlock(PCons items, Env env)
        {
            Env block = new Env(env);
            List<PCons> constraints = new List<PCons>();
            PCons solver = null;
            for (PCons p = items; p != null; p = p.tl)
            {
                PCons item = (PCons)p.hd;
                if (p.tl == null) solver = item;
                else if (Name(item.hd) == "define") block.Locals[Name(item.tl.hd)] = Eval(item.tl.tl.hd, block);
                else constraints.Add(item);
            }
            string name = Name(solver.hd);
            bool optimize = name == "minimize" || name == "maximize";
            PCons args = optimize ? solver.tl.tl : solver.tl;
            List<string> unknowns = new List<string>();
            List<object> guesses = new List<object>();
            for (PCons a = args; a != null; a = a.tl) { unknowns.Add(Name(a.hd)); guesses.Add(Eval(a.hd, block)); }
            System.Type t = System.Type.GetType("EfiSolver.values, EfiSolver", true);
            object cons = t.GetField("no_constraints").GetValue(null), senses = t.GetField("no_sense").GetValue(null);
            if (constraints.Count > 0)
            {
                object[] cs = new object[constraints.Count], ss = new object[constraints.Count];
                for (int i = 0; i < cs.Length; i++)
                {
                    PCons k = constraints[i];
                    string sense;
                    if (!s_senses.TryGetValue(Name(k.hd) ?? "", out sense)) throw new Error("slvIllegalConstraint");
                    cs[i] = new UserFunction("constraint", unknowns.ToArray(), List(new Sym { Name = "op_sub" }, k.tl.hd, k.tl.tl.hd), block);
                    ss[i] = new StrVal(sense);
                }
                cons = cs;
                senses = ss;
            }
            object tol, ctol;
            env.TryGet("mc_TOL", out tol);
            env.TryGet("mc_CTOL", out ctol);
            List<object> call = new List<object> { True.singleton, tol, ctol, 0, guesses.Count == 1 ? guesses[0] : guesses.ToArray(), cons, senses, 0, 0 };
            if (optimize) call.Add(Eval(solver.tl.hd, block));
            MethodInfo m = t.GetMethod("op_" + name);
            if (m == null) throw new Error("bad_application\t" + name);
            return Invoke(m, call.ToArray());
        }

        static object Number(object o)
        {
            if (o is int) return NumVal.RealDv((int)o);
            string s = Name(o);
            bool imaginary = s.EndsWith("i") || s.EndsWith("j");
            if (imaginary) s = s.Substring(0, s.Length - 1);
            double d = double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            return imaginary ? NumVal.NumDv(0, d) : NumVal.RealDv(d);
        }

        static double Real(object o)
        {
            NumVal n = o as NumVal;
            if (n == null) throw new Error("bad_application");
            return n.Data.rp;
        }

        public static object Invoke(MethodInfo m, object[] args)
        {
            try { return m.Invoke(null, args); }
            catch (TargetInvocationException e) { throw AppException.asAppException(e.InnerException); }
        }

        static readonly Dictionary<string, MethodInfo> s_foreign = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// The primitive's foreign method, or the method named ("[assembly]Type::member"), when its assembly is there;
        /// else the primitive computed on the numbers' real and imaginary parts with Mpl.Run's
        /// double primitives and Lorrevex.Dim.
        /// </summary>
        static object Prim(string name, object[] args)
        {
            MethodInfo m;
            lock (s_foreign)
            {
                if (!s_foreign.TryGetValue(name, out m))
                {
                    if (name[0] == '[') m = Foreign(name);
                    else foreach (Mpl.Run.Primitive p in Mpl.Run.Primitive.m_primitive)
                        if (p.m_name == name && p.m_foreign != null) { m = Foreign(p.m_foreign); break; }
                    s_foreign[name] = m;
                }
            }
            if (m != null) return Invoke(m, args);
            NumVal a = args[0] as NumVal;
            NumVal b = args.Length > 1 ? args[1] as NumVal : null;
            if (a == null || (args.Length > 1 && b == null)) throw new Error("bad_application\t" + name);
            double ar = a.Data.rp, ai = a.Data.ip;
            Dim ad = DimVal.DimOf(a);
            switch (name)
            {
            case "neg_v": return new NumVal(Mpl.Run.Primitive.neg_f8(ar), Mpl.Run.Primitive.neg_f8(ai), ad);
            case "add_v": return new NumVal(Mpl.Run.Primitive.add_f8(ar, b.Data.rp), Mpl.Run.Primitive.add_f8(ai, b.Data.ip), Dim.Eq(ad, DimVal.DimOf(b)));
            case "sub_v": return new NumVal(Mpl.Run.Primitive.sub_f8(ar, b.Data.rp), Mpl.Run.Primitive.sub_f8(ai, b.Data.ip), Dim.Eq(ad, DimVal.DimOf(b)));
            case "mul_v":
                return new NumVal(
                    Mpl.Run.Primitive.sub_f8(Mpl.Run.Primitive.mul_f8(ar, b.Data.rp), Mpl.Run.Primitive.mul_f8(ai, b.Data.ip)),
                    Mpl.Run.Primitive.add_f8(Mpl.Run.Primitive.mul_f8(ar, b.Data.ip), Mpl.Run.Primitive.mul_f8(ai, b.Data.rp)),
                    Dim.Mult(ad, DimVal.DimOf(b)));
            case "div_v":
                {
                    double br = b.Data.rp, bi = b.Data.ip;
                    double q = Mpl.Run.Primitive.add_f8(Mpl.Run.Primitive.mul_f8(br, br), Mpl.Run.Primitive.mul_f8(bi, bi));
                    double r = Mpl.Run.Primitive.div_f8(Mpl.Run.Primitive.add_f8(Mpl.Run.Primitive.mul_f8(ar, br), Mpl.Run.Primitive.mul_f8(ai, bi)), q);
                    double i = Mpl.Run.Primitive.div_f8(Mpl.Run.Primitive.sub_f8(Mpl.Run.Primitive.mul_f8(ai, br), Mpl.Run.Primitive.mul_f8(ar, bi)), q);
                    if (!Lorrevex.Utilities.IsFinite(r) || !Lorrevex.Utilities.IsFinite(i)) throw new Error("divide_by_zero");
                    return new NumVal(r, i, Dim.Div(ad, DimVal.DimOf(b)));
                }
            case "pwr_v":
                if (ai != 0 || b.Data.ip != 0) throw new Error("bad_application\t" + name);
                return new NumVal(Math.Pow(ar, b.Data.rp), 0, Dim.Pwr(ad, b.Data.rp));
            }
            throw new Error("bad_application\t" + name);
        }

        static MethodInfo Foreign(string def)
        {
            int close = def.IndexOf(']'), sep = def.IndexOf("::", StringComparison.Ordinal);
            if (def[0] != '[' || close < 0 || sep < 0) return null;
            string assembly = def.Substring(1, close - 1), type = def.Substring(close + 1, sep - close - 1), member = def.Substring(sep + 2);
            System.Type t;
            try { t = System.Type.GetType(type + ", " + assembly); }
            catch (IOException) { return null; }
            return t == null ? null : t.GetMethod(member, BindingFlags.Public | BindingFlags.Static);
        }
    }
}
