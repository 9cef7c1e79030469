/*
 * Models Mpl function values as an abstract base class, with rules that decide from the argument
 * count whether to invoke, curry, pad optional arguments or over-apply. Typed app overloads, boxed
 * DynCall and Invoke, Call_N, Apply and the AsF delegates all end in either an inv overload or
 * appVec. By default the inv overloads box their arguments into an array for invVec. appVec checks
 * the count against MinArgs, Purity and Varargs, pads missing optional arguments with null, wraps
 * too few in Fn_papp, and splits too many into a call whose result receives the rest. The arity
 * fields are set by the constructor and by the chaining option methods, and every path reads them;
 * VectorFn is a nested subclass that applies a matrix of functions to one argument list.
 */
using System;
using Lorrevex;

namespace Mpl.Run
{
    /// <summary>
    /// Function values of Mpl. A function expects Purity more arguments: the arity of the
    /// function it was made from less the arguments already bound into it (the second
    /// constructor argument). Applying it to exactly that many arguments invokes it; to fewer
    /// gives a closure over them; to more invokes it on the first ones and applies the result to
    /// the rest. A varargs function takes any number of at least MinArgs, and a function with
    /// optional arguments (OptFunc) takes from MinArgs to Purity, the missing ones passed as null.
    /// Subclasses implement invVec or InvokeVec, and may override the typed inv/app overloads and
    /// the old-style Call_N/Invoke entry points to avoid boxing.
    /// </summary>
    [Serializable]
    public abstract class Function : FunctionUtilities
    {
        /// <summary>
        /// Number of arguments still expected: the arity less the count bound at construction.
        /// appVec invokes directly when given exactly this many, or between MinArgs and this many
        /// when optional arguments are allowed.
        /// </summary>
        protected int m_purity;
        /// <summary>
        /// Display name; ToString falls back to the runtime type name while it is null.
        /// </summary>
        protected string m_name;
        /// <summary>
        /// Least argument count that invokes; it equals m_purity unless OptFunc lowers it. For a
        /// varargs function it is the only bound that Accepts checks.
        /// </summary>
        protected int m_minargs;
        /// <summary>
        /// When set, Accepts has no upper bound, and the typed app overloads skip their direct inv
        /// path and route through appVec.
        /// </summary>
        protected bool m_varargs;
        /// <summary>
        /// Set by IgnoreVectorization; it makes VecApply pass the arguments, matrices included, to
        /// Apply whole instead of mapping over their elements.
        /// </summary>
        protected bool m_no_vectorize;
        /// <summary>
        /// Stored by DeclareInverse and read back through InverseFunction; this class does nothing
        /// else with it.
        /// </summary>
        protected Function m_inverse;

        /// <summary>
        /// purity is the arity of the underlying function and nclo the number of arguments already
        /// bound into this value.
        /// </summary>
        public Function(int purity, int nclo)
        {
            // Example: a three-argument function with one argument bound gets Purity 3 - 1 = 2.
            m_purity = purity - nclo;
            // MinArgs starts equal to Purity, so a plain function accepts only its exact count.
            // OptFunc unboxes its argument as int, which throws InvalidCastException for any other
            // boxed type, and lowers MinArgs to allow optional trailing arguments.
            m_minargs = m_purity;
            m_dim = Dim.function_dim;
        }

        public int Purity { get { return m_purity; } }
        public int MinArgs { get { return m_minargs; } }
        public bool Varargs { get { return m_varargs; } }

        /// <summary>
        /// Virtual so that subclasses can compute a name; the base only stores and returns m_name.
        /// </summary>
        public virtual string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public override string ToString() { return Name ?? GetType().Name; }

        /// <summary>
        /// Returns the name unchanged.
        /// </summary>
        public static string canonical_name(string name) { return name; }

        public static string format_vector(object[] args)
        {
            // Renders each element with ToString, writes null elements as the text null, and joins
            // them with comma and space; for example {1, null} gives [1, null].
            return "[" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + "]";
        }

        // --- options

        public Function OptFunc(object minargs) { m_minargs = (int)minargs; return this; }
        /// <summary>
        /// The option methods change this instance and return it so they can chain, as in
        /// f.OptFunc(1).IgnoreVectorization(). They copy nothing, so every holder of the same
        /// instance sees the change.
        /// </summary>
        public Function IgnoreVectorization() { return IgnoreVectorization(true); }
        /// <summary>
        /// Passing false restores element-wise mapping in VecApply.
        /// </summary>
        public Function IgnoreVectorization(bool ignore) { m_no_vectorize = ignore; return this; }
        /// <summary>
        /// Sets the inverse only on this instance; the inverse function's own m_inverse is left as
        /// it was.
        /// </summary>
        public Function DeclareInverse(Function inverse) { m_inverse = inverse; return this; }
        public Function InverseFunction { get { return m_inverse; } }

        // --- premium functions

        /// <summary>
        /// Premium functions are not available while the engine runs in restricted (freemium)
        /// mode, RuntimeOptions.s_restricted_mode, which the host sets from its engine options
        /// ("restricted_mode"); a call then raises the engine error "premium%_only".
        /// </summary>
        public static void CheckPremium()
        {
            // The static flag is read on each call, so changing it affects the next check without
            // rebuilding any function.
            if (RuntimeOptions.s_restricted_mode)
                AppException.Raise("premium%_only");
        }

        /// <summary>This function, checking CheckPremium before every call.</summary>
        public virtual Function Premium() { return new PremiumFunction(this); }

        // --- construction

        public static Function closure<CLO>(Delegate f, CLO a, int purity) { return new Fn_clo<CLO>(f, a, purity); }
        public static Function Compose(Function f, Function g) { return new FnCompose(f, g); }

        // support for currying: this function with its first argument bound
        protected virtual Function clo<CLO>(CLO a) { return new Fn_clo<CLO>(this, a); }

        // --- arity

        bool Accepts(int n)
        {
            // Varargs has only a lower bound: with MinArgs 2, counts of 2, 3 or 20 are all
            // accepted.
            if (m_varargs) return n >= m_minargs;
            // Otherwise the count must lie in [MinArgs, Purity]: with Purity 3 after OptFunc(1),
            // counts 1, 2 and 3 pass, while 0 and 4 fail.
            return n >= m_minargs && n <= m_purity;
        }

        /// <summary>
        /// For call sites that need a complete call: too few or too many arguments raise an error
        /// here instead of currying or over-applying.
        /// </summary>
        public void AssertFullApp(int n)
        {
            // The expected count reported is MinArgs when too few were given and Purity when too
            // many. A varargs function can therefore only fail on the low side.
            if (!Accepts(n)) WrongNumberOfArguments(n < m_minargs ? m_minargs : m_purity, n);
        }

        /// <summary>
        /// A Function is its own function view, so these conversions return this without raising.
        /// </summary>
        public override Function IsFunction { get { return this; } }
        public override Function asFunction(string m, uint a) { return this; }
        /// <summary>
        /// Returns null instead of raising when argc is outside the accepted range, so callers can
        /// test the arity first.
        /// </summary>
        public override Function IsFunctionN(int argc) { return Accepts(argc) ? this : null; }
        public override Function asFunctionN(int argc, uint errpos)
        {
            // Same range check as IsFunctionN, but it raises, passing errpos on to the error.
            if (!Accepts(argc)) WrongNumberOfArguments(argc < m_minargs ? m_minargs : m_purity, argc, errpos);
            return this;
        }

        // --- application of an argument vector

        public virtual void invVec<R>(out R r, object[] args) { r = (R)InvokeVec(args); }

        /// <summary>
        /// invVec and InvokeVec default to each other, so a subclass must override at least one of
        /// them. If it overrides neither, a call recurses until the stack overflows.
        /// </summary>
        public virtual object InvokeVec(object[] args) { object r; invVec<object>(out r, args); return r; }

        /// <summary>
        /// Dispatcher for a call given as an argument vector; the untyped paths and every typed
        /// fallback end here.
        /// </summary>
        public virtual void appVec<R>(out R r, object[] args)
        {
            int n = args.Length;
            // The count is in range, so the function is invoked after any padding.
            if (Accepts(n))
            {
                // Only a non-varargs function with optional arguments reaches here with fewer than
                // Purity; a varargs function receives the vector at the length it was given.
                if (!m_varargs && n < m_purity)
                {
                    // Example: with Purity 3 and MinArgs 1, args {x} becomes {x, null, null}, so
                    // invVec sees all Purity slots.
                    object[] full = new object[m_purity];  // missing optional arguments are null
                    Array.Copy(args, full, n);
                    // The caller's array is not modified; only the local reference is replaced by
                    // the padded copy.
                    args = full;
                }
                invVec<R>(out r, args);
            }
            else if (n == 0)
                r = (R)(object)this;
            else if (n < m_minargs)
                r = (R)(object)new Fn_papp(this, args);
            else
            {
                // Reached when the count exceeds Purity and the function is not varargs. With zero
                // arguments the function itself is returned; 1 to MinArgs-1 arguments are wrapped
                // in Fn_papp. Example: Purity 2 with {a, b, c} invokes on take(2, args) and
                // applies the result to but(2, args).
                object f;
                invVec<object>(out f, take(m_purity, args));
                // The surplus arguments can only be passed on if the first call returned a
                // Function.
                Function g = f as Function;
                // BadCall reports Purity and the total count; the default is assigned only to
                // satisfy the out parameter in case BadCall returns.
                if (g == null) { BadCall(m_purity, n); r = default(R); return; }
                // This recurses through g's own appVec, so the surplus may in turn curry,
                // over-apply or fail according to g's arity.
                g.appVec<R>(out r, but(m_purity, args));
            }
        }

        /// <summary>
        /// Lets a caller choose the result type R and get a return value instead of an out
        /// variable.
        /// </summary>
        public R Call_vec<R>(object[] args) { R r; appVec<R>(out r, args); return r; }

        /// <summary>
        /// Apply and DynApply behave the same here: both send the vector through appVec with an
        /// object result.
        /// </summary>
        public override object Apply(object[] args) { object r; appVec<object>(out r, args); return r; }
        public override object DynApply(object[] args) { object r; appVec<object>(out r, args); return r; }
        /// <summary>
        /// Because of params, f.Call(a, b) builds the vector. A single object[] argument is taken
        /// as the whole vector, not as one argument.
        /// </summary>
        public object Call(params object[] args) { return Apply(args); }
        /// <summary>
        /// Always wraps a in a one-element vector, so an array passed here counts as one argument,
        /// unlike with Call.
        /// </summary>
        public object Apply1(object a) { return Apply(new object[] { a }); }

        /// <summary>
        /// A function whose value is the vector of the elements of v applied to its arguments;
        /// an element that is not a function is taken as it is. It takes as many arguments as
        /// the first function among them.
        /// </summary>
        public static Function VectorFunction(MatVal v) { return new VectorFn(v); }

        /// <summary>
        /// Applies every function element of a matrix to the same arguments and collects the
        /// results in a matrix of the same shape.
        /// </summary>
        [Serializable]
        sealed class VectorFn : Function
        {
            readonly MatVal m_v;

            /// <summary>
            /// The arity is fixed at construction from the first function element; the other
            /// elements are not checked against it.
            /// </summary>
            public VectorFn(MatVal v) : base(FirstPurity(v), 0) { m_v = v; }

            static int FirstPurity(MatVal v)
            {
                // Scans in linear order; for example {3, f, g}, where f takes 2 arguments, gives
                // 2. With no function element the result is 0, so a zero-argument call returns a
                // copy of the matrix.
                for (int i = 0; i < v.Isize; i++)
                {
                    Function f = v.GetLinear(i) as Function;
                    if (f != null) return f.Purity;
                }
                return 0;
            }

            /// <summary>
            /// Runs once the base class has matched the argument count against that first arity.
            /// Each element function then gets the same args through Apply, so an element of
            /// another arity curries or over-applies by its own rules.
            /// </summary>
            public override object InvokeVec(object[] args)
            {
                // A fresh result with the same rows and columns; all writes go to r, so m_v is
                // left unchanged.
                MatVal r = new MatVal(m_v.Rows, m_v.Cols);
                for (int i = 0; i < m_v.Isize; i++)
                {
                    // The same linear index i is used for the read and for SetLinear on the
                    // result, so each result lands at its element's position.
                    object e = m_v.GetLinear(i);
                    Function f = e as Function;
                    // Elements that are not functions are copied into the result as they are.
                    r.SetLinear(i, f != null ? f.Apply(args) : e);
                }
                return r;
            }
        }

        /// <summary>
        /// The VecCall overloads pack their arguments into a vector and go through VecApply.
        /// </summary>
        public override object VecCall(object b) { return VecApply(new object[] { b }); }
        public override object VecCall(object b, object c) { return VecApply(new object[] { b, c }); }
        public override object VecCall(object b, object c, object d) { return VecApply(new object[] { b, c, d }); }
        /// <summary>Applies the function element by element over matrix arguments, unless IgnoreVectorization.</summary>
        public override object VecApply(object[] args)
        {
            if (m_no_vectorize) return Apply(args);
            // The element-wise mapping itself is done by MatVal.vectorize.
            return MatVal.vectorize(this, args);
        }

        /// <summary>
        /// Closures over this instance, and each delegate call runs the full app dispatch. For
        /// example, AsDelegate_1 on a two-argument function returns a curried Function, not a
        /// value.
        /// </summary>
        public ResultFunc<object, object> AsDelegate_1() { return a => Call_1<object, object>(a); }
        public ResultFunc<object, object, object> AsDelegate_2() { return (a, b) => Call_2<object, object, object>(a, b); }

        // --- typed invocation with exactly Purity arguments; boxed through invVec by default

        public virtual void inv<R>(out R r) { invVec<R>(out r, empty_vec); }
        /// <summary>
        /// The default inv overloads box each typed argument into an object[] and call invVec. app
        /// reaches them only when the count equals Purity, and subclasses override the arity they
        /// implement to avoid the array.
        /// </summary>
        public virtual void inv<R, A>(out R r, A aa) { invVec<R>(out r, new object[] { aa }); }
        public virtual void inv<R, A, B>(out R r, A aa, B bb) { invVec<R>(out r, new object[] { aa, bb }); }
        public virtual void inv<R, A, B, C>(out R r, A aa, B bb, C cc) { invVec<R>(out r, new object[] { aa, bb, cc }); }
        public virtual void inv<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { invVec<R>(out r, new object[] { aa, bb, cc, dd }); }
        public virtual void inv<R, A, B, C, D, E>(out R r, A aa, B bb, C cc, D dd, E ee) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee }); }
        public virtual void inv<R, A, B, C, D, E, F>(out R r, A aa, B bb, C cc, D dd, E ee, F ff) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff }); }
        public virtual void inv<R, A, B, C, D, E, F, G>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J, K>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J, K, L>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn }); }
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo }); }
        /// <summary>
        /// The sixteen-argument overload is the largest; longer calls have to go through appVec
        /// with a vector.
        /// </summary>
        public virtual void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo, P pp) { invVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp }); }

        // --- typed application with any number of arguments
        public virtual void app<R>(out R r) { if (m_purity == 0) inv<R>(out r); else appVec<R>(out r, empty_vec); }
        /// <summary>
        /// Exact arity invokes directly. When Purity and MinArgs both exceed 1, clo binds aa as the
        /// first argument and returns a Function without going through appVec. Otherwise appVec
        /// decides: after OptFunc(1) on Purity 2, a single argument is padded with null and
        /// invoked.
        /// </summary>
        public virtual void app<R, A>(out R r, A aa) { if (m_purity == 1 && !m_varargs) inv<R, A>(out r, aa); else if (m_purity > 1 && m_minargs > 1 && !m_varargs) r = (R)(object)clo<A>(aa); else appVec<R>(out r, new object[] { aa }); }
        /// <summary>
        /// From two arguments on there is no clo shortcut. An exact non-varargs arity calls inv;
        /// any other count goes through appVec, so Purity 3 given two arguments yields an Fn_papp,
        /// and Purity 1 given two over-applies.
        /// </summary>
        public virtual void app<R, A, B>(out R r, A aa, B bb) { if (m_purity == 2 && !m_varargs) inv<R, A, B>(out r, aa, bb); else appVec<R>(out r, new object[] { aa, bb }); }
        public virtual void app<R, A, B, C>(out R r, A aa, B bb, C cc) { if (m_purity == 3 && !m_varargs) inv<R, A, B, C>(out r, aa, bb, cc); else appVec<R>(out r, new object[] { aa, bb, cc }); }
        public virtual void app<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { if (m_purity == 4 && !m_varargs) inv<R, A, B, C, D>(out r, aa, bb, cc, dd); else appVec<R>(out r, new object[] { aa, bb, cc, dd }); }
        public virtual void app<R, A, B, C, D, E>(out R r, A aa, B bb, C cc, D dd, E ee) { if (m_purity == 5 && !m_varargs) inv<R, A, B, C, D, E>(out r, aa, bb, cc, dd, ee); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee }); }
        public virtual void app<R, A, B, C, D, E, F>(out R r, A aa, B bb, C cc, D dd, E ee, F ff) { if (m_purity == 6 && !m_varargs) inv<R, A, B, C, D, E, F>(out r, aa, bb, cc, dd, ee, ff); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff }); }
        public virtual void app<R, A, B, C, D, E, F, G>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg) { if (m_purity == 7 && !m_varargs) inv<R, A, B, C, D, E, F, G>(out r, aa, bb, cc, dd, ee, ff, gg); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg }); }
        public virtual void app<R, A, B, C, D, E, F, G, H>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh) { if (m_purity == 8 && !m_varargs) inv<R, A, B, C, D, E, F, G, H>(out r, aa, bb, cc, dd, ee, ff, gg, hh); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii) { if (m_purity == 9 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj) { if (m_purity == 10 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J, K>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk) { if (m_purity == 11 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J, K>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J, K, L>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll) { if (m_purity == 12 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J, K, L>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J, K, L, M>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm) { if (m_purity == 13 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn) { if (m_purity == 14 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo) { if (m_purity == 15 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo }); }
        public virtual void app<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo, P pp) { if (m_purity == 16 && !m_varargs) inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp); else appVec<R>(out r, new object[] { aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp }); }

        // --- boxed calls
        public override object DynCall() { object r; app<object>(out r); return r; }
        /// <summary>
        /// Each DynCall fixes every type parameter to object and returns the boxed result of app,
        /// so subclass overrides of the typed app or inv overloads also serve dynamic calls.
        /// </summary>
        public override object DynCall(object aa) { object r; app<object, object>(out r, aa); return r; }
        public override object DynCall(object aa, object bb) { object r; app<object, object, object>(out r, aa, bb); return r; }
        public override object DynCall(object aa, object bb, object cc) { object r; app<object, object, object, object>(out r, aa, bb, cc); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd) { object r; app<object, object, object, object, object>(out r, aa, bb, cc, dd); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee) { object r; app<object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff) { object r; app<object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg) { object r; app<object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh) { object r; app<object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii) { object r; app<object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj) { object r; app<object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk) { object r; app<object, object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll) { object r; app<object, object, object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm) { object r; app<object, object, object, object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn) { object r; app<object, object, object, object, object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn, object oo) { object r; app<object, object, object, object, object, object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo); return r; }
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn, object oo, object pp) { object r; app<object, object, object, object, object, object, object, object, object, object, object, object, object, object, object, object, object>(out r, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp); return r; }
        /// <summary>
        /// Each Invoke forwards to the DynCall with the same count, so these overloads curry and
        /// over-apply like any other call instead of requiring the exact arity.
        /// </summary>
        public virtual object Invoke(object aa) { return DynCall(aa); }
        public virtual object Invoke(object aa, object bb) { return DynCall(aa, bb); }
        public virtual object Invoke(object aa, object bb, object cc) { return DynCall(aa, bb, cc); }
        public virtual object Invoke(object aa, object bb, object cc, object dd) { return DynCall(aa, bb, cc, dd); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee) { return DynCall(aa, bb, cc, dd, ee); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff) { return DynCall(aa, bb, cc, dd, ee, ff); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg) { return DynCall(aa, bb, cc, dd, ee, ff, gg); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn, object oo) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo); }
        public virtual object Invoke(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn, object oo, object pp) { return DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp); }

        // --- calls typed by the caller: Call_N<result, argument types>
        public A Call_0<A>() { A r; app<A>(out r); return r; }
        /// <summary>
        /// Call_N puts the result type first (A), then the argument types; N is the argument count
        /// and selects the app overload with that count. Call_0 is not virtual, but these are.
        /// </summary>
        public virtual A Call_1<A, B>(B b) { A r; app<A, B>(out r, b); return r; }
        public virtual A Call_2<A, B, C>(B b, C c) { A r; app<A, B, C>(out r, b, c); return r; }
        public virtual A Call_3<A, B, C, D>(B b, C c, D d) { A r; app<A, B, C, D>(out r, b, c, d); return r; }
        public virtual A Call_4<A, B, C, D, E>(B b, C c, D d, E e) { A r; app<A, B, C, D, E>(out r, b, c, d, e); return r; }
        public virtual A Call_5<A, B, C, D, E, FF>(B b, C c, D d, E e, FF ff) { A r; app<A, B, C, D, E, FF>(out r, b, c, d, e, ff); return r; }
        public virtual A Call_6<A, B, C, D, E, FF, GG>(B b, C c, D d, E e, FF ff, GG gg) { A r; app<A, B, C, D, E, FF, GG>(out r, b, c, d, e, ff, gg); return r; }
        public virtual A Call_7<A, B, C, D, E, FF, GG, HH>(B b, C c, D d, E e, FF ff, GG gg, HH hh) { A r; app<A, B, C, D, E, FF, GG, HH>(out r, b, c, d, e, ff, gg, hh); return r; }
        public virtual A Call_8<A, B, C, D, E, FF, GG, HH, II>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii) { A r; app<A, B, C, D, E, FF, GG, HH, II>(out r, b, c, d, e, ff, gg, hh, ii); return r; }
        public virtual A Call_9<A, B, C, D, E, FF, GG, HH, II, JJ>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ>(out r, b, c, d, e, ff, gg, hh, ii, jj); return r; }
        public virtual A Call_10<A, B, C, D, E, FF, GG, HH, II, JJ, KK>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk); return r; }
        public virtual A Call_11<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk, LL ll) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk, ll); return r; }
        public virtual A Call_12<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk, LL ll, MM mm) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk, ll, mm); return r; }
        public virtual A Call_13<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk, LL ll, MM mm, NN nn) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk, ll, mm, nn); return r; }
        public virtual A Call_14<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk, LL ll, MM mm, NN nn, OO oo) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo); return r; }
        public virtual A Call_15<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk, LL ll, MM mm, NN nn, OO oo, PP pp) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp); return r; }
        public virtual A Call_16<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ>(B b, C c, D d, E e, FF ff, GG gg, HH hh, II ii, JJ jj, KK kk, LL ll, MM mm, NN nn, OO oo, PP pp, QQ qq) { A r; app<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ>(out r, b, c, d, e, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp, qq); return r; }

        // --- typed delegates over this function
        public virtual F<A, B> AsF<A, B>(uint errpos) { asFunctionN(1, errpos); return (b) => Call_1<A, B>(b); }
        /// <summary>
        /// Each AsF checks the arity before building its delegate, so an unaccepted count raises at
        /// conversion, with errpos, instead of at the first call. The delegate then calls the
        /// matching Call_N.
        /// </summary>
        public virtual F<A, B, C> AsF<A, B, C>(uint errpos) { asFunctionN(2, errpos); return (b, c) => Call_2<A, B, C>(b, c); }
        public virtual F<A, B, C, D> AsF<A, B, C, D>(uint errpos) { asFunctionN(3, errpos); return (b, c, d) => Call_3<A, B, C, D>(b, c, d); }
        public virtual F<A, B, C, D, E> AsF<A, B, C, D, E>(uint errpos) { asFunctionN(4, errpos); return (b, c, d, e) => Call_4<A, B, C, D, E>(b, c, d, e); }
    }
}
