/*
 * Wraps .NET delegates and other Function objects in Function subclasses that the runtime can call
 * through typed inv/app overloads, vector calls (invVec, Apply) or boxed DynCall.
 * DelegateFunction.make is the entry point for raw delegates. For purity values 1 to 4 it tries to
 * convert the delegate to an all-object F delegate and returns a fixed-arity subclass that calls
 * it without reflection; otherwise the general class tries an exact generic cast on each call and
 * falls back to DynamicInvoke. The remaining classes build new functions from existing ones:
 * stored leading arguments, self-application, composition, constants, and packing arguments into
 * one array. PremiumFunction calls Function.CheckPremium before it forwards a call.
 */
using System;

namespace Mpl.Run
{
    /// <summary>
    /// General wrapper around any Delegate. The inherited m_purity sets the arity that make uses,
    /// and app0 reads it to decide whether to run the delegate. Each subclass passes its delegate
    /// to this constructor, so m_f, the Name getter and AsF still see it.
    /// </summary>
    public class DelegateFunction : Function
    {
        /// <summary>
        /// Wrapped delegate. Every inv overload first tries to use it as the exact Run.F type
        /// matching the call's type arguments, so a delegate built with those types is called
        /// directly.
        /// </summary>
        protected Delegate/*!*/ m_f;

        /// <summary>
        /// Each makeF overload wraps an all-object delegate in the subclass of matching arity (1 to
        /// 4 arguments) and sets its name to canonical_name(name). make passes null for the name.
        /// </summary>
        public static DelegateFunction makeF(F<object, object> f, string name)
        {
            DelegateFunction df = new UnaryDelegateFunction(f);
            df.Name = canonical_name(name);
            return df;
        }

        public static DelegateFunction makeF(F<object, object, object> f, string name)
        {
            DelegateFunction df = new BinaryDelegateFunction(f);
            df.Name = canonical_name(name);
            return df;
        }

        public static DelegateFunction makeF(F<object, object, object, object> f, string name)
        {
            DelegateFunction df = new TernaryDelegateFunction(f);
            df.Name = canonical_name(name);
            return df;
        }

        /// <summary>
        /// This is the four-argument form. No makeF exists for wider delegates, so make leaves
        /// those in the general class.
        /// </summary>
        public static DelegateFunction makeF(F<object, object, object, object, object> f, string name)
        {
            DelegateFunction df = new QuartnaryDelegateFunction(f);
            df.Name = canonical_name(name);
            return df;
        }

        /// <summary>
        /// Chooses the wrapper for a raw delegate. The purity value is read as an argument count: 1
        /// to 4 select the F&lt;object,...&gt; type with that many parameters, and toFDelegate is
        /// asked to convert f to it. A non-null result goes to makeF, so a convertible delegate
        /// with purity 2 becomes a BinaryDelegateFunction. A null result, purity 0, or any value
        /// above 4 falls through to a plain DelegateFunction that holds f unchanged.
        /// </summary>
        public static DelegateFunction make(Delegate f, int function_purity)
        {
            // newly refactored library functions are converted to their "F" counterparts.  This improves performance.
            switch (function_purity)
            {   default: break;
                case 1:
                    F<object, object> f1 = (F<object,object>)Delegates.toFDelegate(typeof(F<object, object>), f);
                    if (f1 != null)
                        return makeF(f1, null);
                    break;
                case 2:
                    F<object, object, object> f2 = (F<object, object, object>)Delegates.toFDelegate(typeof(F<object, object, object>), f);
                    if (f2 != null)
                        return makeF(f2, null);
                    break;
                case 3:
                    F<object, object, object, object> f3 = (F<object, object, object, object>)Delegates.toFDelegate(typeof(F<object, object, object, object>), f);
                    if (f3 != null)
                        return makeF(f3, null);
                    break;
                case 4:
                    F<object, object, object, object, object> f4 = (F<object, object, object, object, object>)Delegates.toFDelegate(typeof(F<object, object, object, object, object>), f);
                    if (f4 != null)
                        return makeF(f4, null);
                    break;
            }

            // Reached by every case the switch did not return from. Calls on this object then take
            // the per-call cast or DynamicInvoke paths below.
            return new DelegateFunction(f, function_purity);
        }

        /// <summary>
        /// Passes purity and 0 to the base constructor. f is marked non-null, but this constructor
        /// does not check it.
        /// </summary>
        public DelegateFunction(Delegate/*!*/ f, int function_purity) : base(function_purity,0) { m_f = f; }

        /// <summary>
        /// With purity 0 the delegate runs at once with the shared empty argument vector. Any other
        /// purity returns this function itself, unapplied.
        /// </summary>
        object app0()
        {
            switch (m_purity)
            {
                case 0: return m_f.DynamicInvoke(FunctionUtilities.empty_vec);
                default: return this;
            }
        }

        // support for currying impure functions.    
        protected override Function clo<CLO>(CLO a)
        {
            // Hands Function.closure the raw delegate together with the purity, rather than this
            // wrapper, so the closure is built from the delegate itself.
            return Function.closure<CLO>(m_f, a, m_purity);
        }

        // Name derived from the wrapped delegate's method, computed once.
        public override string Name
        {
            // The name is cached after the first read: once m_name is non-null, the getter returns
            // it without touching the delegate. The method name goes through canonical_name, the
            // same step makeF applies to explicit names.
            get { return m_name ?? (m_name = canonical_name(m_f.Method.Name)); }
        }

        /// <summary>
        /// Strips a trailing "R.dll" or "D.dll", in any letter case, by dropping the last five
        /// characters. For example, "MathR.dll" becomes "Math"; any other name comes back
        /// unchanged.
        /// </summary>
        string remove_module_suffix(string name)
        {
            const StringComparison comp = StringComparison.InvariantCultureIgnoreCase;

            if (name.EndsWith("R.dll", comp) || name.EndsWith("D.dll", comp))
            {
                name = name.Substring(0, name.Length - 5);
            }

            return name;
        }

        /// <summary>
        /// Passes the argument array straight to DynamicInvoke, so its length must match the
        /// delegate's parameter count. The boxed result is cast to R.
        /// </summary>
        public override void invVec<R>(out R r, object[] args) { r = (R)m_f.DynamicInvoke(args); }
        /// <summary>
        /// Every inv overload follows the same pattern. If m_f can be used as Run.F with the call's
        /// type arguments, it is called as a typed delegate with no boxing. Otherwise the arguments
        /// are boxed into DynamicInvoke and the result is cast to R. For example, a delegate of
        /// type F&lt;int,int&gt; called as inv&lt;int,int&gt; takes the direct path.
        /// </summary>
        public override void inv<R>(out R r) { F<R> f = m_f as F<R>; r = f == null ? (R)m_f.DynamicInvoke(new object[0]) : f(); }
        public override void inv<R, A>(out R r, A aa) { F<R, A> f = m_f as F<R, A>; r = f == null ? (R)m_f.DynamicInvoke(aa) : f(aa); }
        public override void inv<R, A, B>(out R r, A aa, B bb) { F<R, A, B> f = m_f as F<R,A,B>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb) : f(aa, bb); }
        public override void inv<R, A, B, C>(out R r, A aa, B bb, C cc) { F<R, A, B, C> f = m_f as F<R,A,B,C>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc) : f(aa, bb, cc);  }
        public override void inv<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { F<R, A, B, C, D> f = m_f as F<R,A,B,C,D>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd) : f(aa, bb, cc, dd); }
        public override void inv<R, A, B, C, D, E>(out R r, A aa, B bb, C cc, D dd, E ee) { F<R, A, B, C, D, E> f = m_f as F<R,A,B,C,D,E>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee) : f(aa, bb, cc, dd, ee); }
        /// <summary>
        /// From seven type parameters on, F is also the name of a method type parameter. The
        /// delegate type is therefore written Run.F so it is not read as that parameter.
        /// </summary>
        public override void inv<R, A, B, C, D, E, F>(out R r, A aa, B bb, C cc, D dd, E ee, F ff) { Run.F<R,A,B,C,D,E,F> f = m_f as Run.F<R,A,B,C,D,E,F>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff) : f(aa, bb, cc, dd, ee, ff); }
        public override void inv<R, A, B, C, D, E, F, G>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg) { Run.F<R,A,B,C,D,E,F,G> f = m_f as Run.F<R,A,B,C,D,E,F,G>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg) : f(aa, bb, cc, dd, ee, ff, gg); }
        public override void inv<R, A, B, C, D, E, F, G, H>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh) { Run.F<R,A,B,C,D,E,F,G,H> f = m_f as Run.F<R,A,B,C,D,E,F,G,H>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh) : f(aa, bb, cc, dd, ee, ff, gg, hh);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii) { Run.F<R, A, B, C, D, E, F, G, H, I> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj) { Run.F<R, A, B, C, D, E, F, G, H, I, J> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk) { Run.F<R, A, B, C, D, E, F, G, H, I, J, K> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J, K>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll) { Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm) { Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn) { Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M,N> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm,nn) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm,nn);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo) { Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N,O> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm,nn,oo) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm,nn,oo);  }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo, P pp) { Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P> f = m_f as Run.F<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P>; r = f == null ? (R)m_f.DynamicInvoke(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp) : f(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp); }

        /// <summary>
        /// Returns the wrapped delegate itself when it already has the requested F type. Otherwise
        /// it defers to the base conversion and passes errpos along.
        /// </summary>
        public override F<A, B> AsF<A, B>(uint errpos) { return m_f as F<A, B> ?? base.AsF<A, B>(errpos); }
        public override F<A, B, C> AsF<A, B, C>(uint errpos) { return m_f as F<A, B, C> ?? base.AsF<A, B, C>(errpos); }
        public override F<A, B, C, D> AsF<A, B, C, D>(uint errpos) { return m_f as F<A, B, C, D> ?? base.AsF<A, B, C, D>(errpos); }
        public override F<A, B, C, D, E> AsF<A, B, C, D, E>(uint errpos) { return m_f as F<A, B, C, D, E> ?? base.AsF<A, B, C, D, E>(errpos); }
    }

    // Many library functions are converted to this special delegate kind.
    public class UnaryDelegateFunction : DelegateFunction
    {
        /// <summary>
        /// Holds the same delegate as the inherited m_f, kept under its exact type so the overrides
        /// here call it without a type test or reflection. Calls of other arities still use the
        /// inherited paths.
        /// </summary>
        F<object, object> m_F;

        /// <summary>
        /// Purity 1 is passed to the base, the same arity value make used to pick this class.
        /// </summary>
        public UnaryDelegateFunction(F<object, object> f) : base(f, 1) { m_F = f; }

        /// <summary>
        /// The delegate always returns object, which is then cast to R. R must therefore be object
        /// or a type the result converts to; a value-type R needs a result boxed as exactly that
        /// type.
        /// </summary>
        public override void inv<R, A>(out R r, A aa) { r = (R)m_F(aa); }
        public override void app<R, A>(out R r, A aa) { r = (R)m_F(aa); }

        /// <summary>
        /// This boxed entry point does no cast: the delegate's object result is returned as it is.
        /// </summary>
        public override object DynCall(object aa) { return m_F(aa); }

        /// <summary>
        /// Builds a new instance around the delegate returned by Delegates.Premium_1. It then calls
        /// OptFunc with this instance's MinArgs and IgnoreVectorization with its m_no_vectorize,
        /// handing both settings to the new function. This instance is not changed.
        /// </summary>
        public override Function Premium() { return new UnaryDelegateFunction(Delegates.Premium_1(m_F)).OptFunc(MinArgs).IgnoreVectorization(m_no_vectorize); }  
    }

    /// <summary>
    /// Two-argument counterpart of UnaryDelegateFunction, created with purity 2. Only the
    /// two-argument inv, app and DynCall are specialised.
    /// </summary>
    public class BinaryDelegateFunction : DelegateFunction
    {
        F<object, object, object> m_F;

        public BinaryDelegateFunction(F<object, object, object> f) : base(f, 2) { m_F = f; }

        public override void inv<R, A, B>(out R r, A aa, B bb) { r = (R)m_F(aa, bb); }

        public override void app<R, A, B>(out R r, A aa, B bb) { r = (R)m_F(aa, bb); }

        public override object DynCall(object aa, object bb) { return m_F(aa, bb); }

        /// <summary>
        /// Same steps as the unary Premium, but through Premium_2.
        /// </summary>
        public override Function Premium() { return new BinaryDelegateFunction(Delegates.Premium_2(m_F)).OptFunc(MinArgs).IgnoreVectorization(m_no_vectorize); }  
    }

    /// <summary>
    /// Three-argument counterpart, created with purity 3.
    /// </summary>
    public class TernaryDelegateFunction : DelegateFunction
    {
        F<object, object, object, object> m_F;

        public TernaryDelegateFunction(F<object, object, object, object> f) : base(f, 3) { m_F = f; }

        public override void inv<R, A, B, C>(out R r, A aa, B bb, C cc) { r = (R)m_F(aa, bb, cc); }

        public override void app<R, A, B, C>(out R r, A aa, B bb, C cc) { r = (R)m_F(aa, bb, cc); }

        public override object DynCall(object aa, object bb, object cc) { return m_F(aa, bb, cc); }

        public override Function Premium() { return new TernaryDelegateFunction(Delegates.Premium_3(m_F)).OptFunc(MinArgs).IgnoreVectorization(m_no_vectorize); }  
    }

    /// <summary>
    /// Four-argument counterpart, created with purity 4, the widest arity that make specialises.
    /// </summary>
    public class QuartnaryDelegateFunction : DelegateFunction
    {
        F<object, object, object, object, object> m_F;

        public QuartnaryDelegateFunction(F<object, object, object, object, object> f) : base(f, 4) { m_F = f; }

        public override void inv<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { r = (R)m_F(aa, bb, cc, dd); }

        public override void app<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { r = (R)m_F(aa, bb, cc, dd); }

        public override object DynCall(object aa, object bb, object cc, object dd) { return m_F(aa, bb, cc, dd); }

        public override Function Premium() { return new QuartnaryDelegateFunction(Delegates.Premium_4(m_F)).OptFunc(MinArgs).IgnoreVectorization(m_no_vectorize); }  
    }

    // Closure function (or "Partial Application" takes one argument)
    // 'CLO' is the type of partial argument.
    public class Fn_clo<CLO> : Function
    {
        /// <summary>
        /// Wrapped function; it receives the stored value as its first argument on every call.
        /// </summary>
        Function m_func;
        /// <summary>
        /// Stored leading argument. It is typed as CLO so the forwarding calls below can pass it
        /// under its own type argument instead of as object.
        /// </summary>
        CLO m_clo;

        /// <summary>
        /// Raw-delegate form. The delegate is first passed through DelegateFunction.make, so a
        /// delegate with purity 1 to 4 may end up in one of the fixed-arity subclasses.
        /// </summary>
        public Fn_clo(Delegate f, CLO clo, int function_purity) : base(function_purity, 1) { m_func = DelegateFunction.make(f,function_purity); m_clo = clo; }

        /// <summary>
        /// Takes its purity from the wrapped function. Both constructors pass 1 as the base
        /// constructor's second value.
        /// </summary>
        public Fn_clo(Function f, CLO clo) : base(f.Purity, 1) { m_func = f; m_clo = clo; }

        /// <summary>
        /// Builds a function whose stored argument is the function itself: g is created with a null
        /// argument, and m_clo is then set to g. Calling g with x therefore calls f with (g, x),
        /// which gives f a handle for calling itself again.
        /// </summary>
        public static Function Fixpoint(Function f)
        {
            Fn_clo<object> g = new Fn_clo<object>(f, null);
            g.m_clo = g;
            return g;
        }

        public override string Name
        {
            get
            {
                // Shows the wrapped name with the stored value in brackets. For example, the
                // result is "add[3]" when m_func is named add and m_clo is 3.
                return string.Format("{0}[{1}]", m_func.Name, m_clo.ToString());
            }
        }

        public override void invVec<R>(out R r, object[] args)
        {
            // PushFront puts the stored value ahead of the supplied arguments. appVec is used
            // rather than invVec, matching the typed overloads below, which also call app on the
            // wrapped function.
            m_func.appVec<R>(out r, FunctionUtilities.PushFront(m_clo, args));
        }

        // This is a more specialized solution because we can use the partial argument type 'CLO' to determine the appropriate specialization.
        public override void inv<R>(out R r) { m_func.app<R, CLO>(out r, m_clo); }
        /// <summary>
        /// Each overload shifts the arguments one place to the right: a call with (a, b) becomes
        /// m_func.app(m_clo, a, b). The longest overload takes 15 supplied arguments, so the
        /// wrapped call then gets 16.
        /// </summary>
        public override void inv<R, A>(out R r, A aa) { m_func.app<R, CLO, A>(out r, m_clo, aa); }
        public override void inv<R, A, B>(out R r, A aa, B bb) { m_func.app<R, CLO, A, B>(out r, m_clo, aa, bb); }
        public override void inv<R, A, B, C>(out R r, A aa, B bb, C cc) { m_func.app<R, CLO, A, B, C>(out r, m_clo, aa, bb, cc); }
        public override void inv<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { m_func.app<R, CLO, A, B, C, D>(out r, m_clo, aa, bb, cc, dd); }
        public override void inv<R, A, B, C, D, E>(out R r, A aa, B bb, C cc, D dd, E ee) { m_func.app<R, CLO, A, B, C, D, E>(out r, m_clo, aa, bb, cc, dd, ee); }
        public override void inv<R, A, B, C, D, E, F>(out R r, A aa, B bb, C cc, D dd, E ee, F ff) { m_func.app<R, CLO, A, B, C, D, E, F>(out r, m_clo, aa, bb, cc, dd, ee, ff); }
        public override void inv<R, A, B, C, D, E, F, G>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg) { m_func.app<R, CLO, A, B, C, D, E, F, G>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg); }
        public override void inv<R, A, B, C, D, E, F, G, H>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh) { m_func.app<R, CLO, A, B, C, D, E, F, G, H>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh); }
        public override void inv<R, A, B, C, D, E, F, G, H, I>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii); }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I, J>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj); }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I, J, K>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk); }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I, J, K, L>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll); }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I, J, K, L, M>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm); }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I, J, K, L, M, N>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn); }
        public override void inv<R, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(out R r, A aa, B bb, C cc, D dd, E ee, F ff, G gg, H hh, I ii, J jj, K kk, L ll, M mm, N nn, O oo) { m_func.app<R, CLO, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(out r, m_clo, aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo); }
    }

    // Wraps a given function with a class that will "officially" allow the caller to evaluate under premium conditions.
    public class PremiumFunction : Function
    {
        /// <summary>
        /// Wrapped function. Each override in this class calls Function.CheckPremium before
        /// forwarding to it.
        /// </summary>
        Function m_func;

        /// <summary>
        /// Passes 0 to the base constructor, then copies MinArgs and Varargs from the wrapped
        /// function so those two values match it.
        /// </summary>
        public PremiumFunction(Function f) : base(f.Purity, 0) { m_minargs = f.MinArgs; m_varargs = f.Varargs; m_func = f; }

        public override String Name
        {
            // The name is forwarded without a premium check.
            get { return m_func.Name; }
        }

        // invoke tuple
        public override void invVec<R>(out R r, object[] args)
        {
            Function.CheckPremium();
            m_func.invVec<R>(out r, args);
        }

        // vectorized call: element by element unless the wrapped function ignores vectorization
        public override object VecApply(object[] args)
        {
            Function.CheckPremium();
            return m_func.VecApply(args);
        }

        // apply delegate
        public override object DynCall(object aa)
        {
            // The DynCall overloads for 1 to 16 arguments each repeat this check-then-forward
            // step. The typed inv and app paths are not overridden in this class.
            Function.CheckPremium();
            return m_func.DynCall(aa);
        }

        public override object DynCall(object aa, object bb)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb);
        }

        public override object DynCall(object aa, object bb, object cc)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc);
        }

        public override object DynCall(object aa, object bb, object cc, object dd)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn);
        }

        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn, object oo)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo);
        }

        /// <summary>
        /// The widest overload takes 16 arguments, the same maximum as the DelegateFunction inv
        /// overloads.
        /// </summary>
        public override object DynCall(object aa, object bb, object cc, object dd, object ee, object ff, object gg, object hh, object ii, object jj, object kk, object ll, object mm, object nn, object oo, object pp)
        {
            Function.CheckPremium();
            return m_func.DynCall(aa, bb, cc, dd, ee, ff, gg, hh, ii, jj, kk, ll, mm, nn, oo, pp);
        }
    }

    // For library use only.
    public class FnCompose : Function
    {
        /// <summary>
        /// Outer function, applied to the result of m_g.
        /// </summary>
        Function m_f;
        /// <summary>
        /// Inner function. It receives the call's arguments and also supplies the purity given to
        /// the base constructor.
        /// </summary>
        Function m_g;

        public FnCompose(Function f, Function g) : base(g.Purity, 0) { m_f = f; m_g = g; }

        public override string Name
        {
            // For wrapped functions named f and g this gives "compose(f,g)". Calling the result
            // computes f(g(args)).
            get { return String.Format("compose({0},{1})", m_f.Name, m_g.Name); }
        }

        public override void invVec<R>(out R r, object[] args)
        {
            // The intermediate value is typed R. g must therefore produce a value usable as the
            // final result type, and f is called with R as both its argument and result type.
            R temp;
            m_g.invVec<R>(out temp, args);
            m_f.app<R, R>(out r, temp);
        }

        /// <summary>
        /// The typed forms for one to four arguments follow the same two steps. Other arities are
        /// not overridden here.
        /// </summary>
        public override void inv<R, A>(out R r, A aa) { R temp; m_g.app<R, A>(out temp, aa); m_f.app<R, R>(out r, temp); }
        public override void inv<R, A, B>(out R r, A aa, B bb) { R temp; m_g.app<R, A, B>(out temp, aa, bb); m_f.app<R, R>(out r, temp); }
        public override void inv<R, A, B, C>(out R r, A aa, B bb, C cc) { R temp; m_g.app<R, A, B, C>(out temp, aa, bb, cc); m_f.app<R, R>(out r, temp); }
        public override void inv<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { R temp; m_g.app<R, A, B, C, D>(out temp, aa, bb, cc, dd); m_f.app<R, R>(out r, temp); }

    }

    // For library use only.

    public class FnConstant : Function
    {
        /// <summary>
        /// Returned for every call, whatever the arguments.
        /// </summary>
        object m_val;

        /// <summary>
        /// Sets m_varargs, marking the function as taking a variable number of arguments, and none
        /// of them affect the result.
        /// </summary>
        public FnConstant(Object val) : base(1024, 0) { m_varargs = true; m_val = val; }

        public override string Name
        {
            get { return m_val.ToString(); }
        }

        /// <summary>
        /// Casts from object to R. For a value-type R, the stored value must be boxed as exactly
        /// that type or the cast throws InvalidCastException.
        /// </summary>
        public override void invVec<R>(out R r, object[] args) { r = (R)m_val; }
        /// <summary>
        /// Apply and DynApply both route through invVec&lt;object&gt;, so they return m_val without
        /// converting it.
        /// </summary>
        public override object Apply(object[] args) { object r; invVec<object>(out r, args); return r; }
        public override object DynApply(object[] args) { object r; invVec<object>(out r, args); return r; }
        public override void inv<R, A>(out R r, A aa) { r = (R)m_val; }
        public override void inv<R, A, B>(out R r, A aa, B bb) { r = (R)m_val; }
        public override void inv<R, A, B, C>(out R r, A aa, B bb, C cc) { r = (R)m_val; }
        public override void inv<R, A, B, C, D>(out R r, A aa, B bb, C cc, D dd) { r = (R)m_val; }

    }

    // Convenience wrappers (using inheritance to uniquely identify wrapped partial application types). 
    // Only Int, Double, and Object types currently use this wrapper. Other types are inferred to be object types only.
    public class CloObjFunction : DelegateFunction
    {
        /// <summary>
        /// Stored leading argument kept as object. The Int and Dbl siblings below differ only in
        /// the type of this field.
        /// </summary>
        public object m_clo;
        CloObjFunction() : base(null, 0) { }
    }

    public class CloIntFunction : DelegateFunction
    {
        public int m_clo;
        CloIntFunction() : base(null, 0) { }
    }

    public class CloDblFunction : DelegateFunction
    {
        public double m_clo;
        CloDblFunction() : base(null, 0) { }
    }

    // General (multi-arg) partial application type.
    public class Fn_papp : Function
    {
        /// <summary>
        /// Leading arguments fixed at construction. Their count is passed as the base constructor's
        /// second value.
        /// </summary>
        object[] m_args;
        Function m_f;

        /// <summary>
        /// Purity and Varargs are taken from f, so the partial application carries those settings.
        /// </summary>
        public Fn_papp(Function f, object[] args) : base(f.Purity, args.Length) { m_f = f; m_args = args; m_varargs = f.Varargs; }

        /// <summary>
        /// The stored arguments go first: with m_args [1, 2] and a call with [3], m_f.invVec
        /// receives [1, 2, 3].
        /// </summary>
        public override void invVec<R>(out R r, object[] args) { m_f.invVec<R>(out r, FunctionUtilities.concat(m_args, args)); }

        public override string Name
        {
            // The wrapped name followed by format_vector of the stored arguments.
            get { return string.Format("{0}{1}", m_f.Name, format_vector(m_args)); }
        }
    }

    public class Fn_tuple : Function
    {
        /// <summary>
        /// Leading tuple elements; each call adds its own arguments after them.
        /// </summary>
        object[] m_args;

        public Fn_tuple(object[] ptup, int purity) : base(purity, ptup.Length) { m_args = ptup; }
        /// <summary>
        /// Returns the joined array itself as the result, so R must be a type the array converts
        /// to, such as object or object[]. With stored [a] and a call with [b, c], the result is
        /// [a, b, c].
        /// </summary>
        public override void invVec<R>(out R r, object[] args) { r = (R)(object)FunctionUtilities.concat(m_args,args); }
    }

    public class Fn_varargs : Function
    {
        /// <summary>
        /// Takes all arguments packed into one object[]; no call in this class passes them to it
        /// separately.
        /// </summary>
        Function m_f;
        /// <summary>
        /// m_minargs 0 with m_varargs set marks the function as taking any number of arguments,
        /// including none.
        /// </summary>
        public Fn_varargs(Function f) : base(1024,0) { m_varargs = true; m_minargs = 0; m_f = f; }

        public override string Name
        {
            get { return m_f.Name; }
        }

        // vectorization of variable length functions
        public override void invVec<R>(out R r, object[] args) { m_f.inv<R, object[]>(out r, args); }
        /// <summary>
        /// Apply and DynApply go through invVec, so the argument array is handed to m_f as its one
        /// argument.
        /// </summary>
        public override object Apply(object[] args) { object r; invVec<object>(out r, args); return r; }
        public override object DynApply(object[] args) { object r; invVec<object>(out r, args); return r; }
        /// <summary>
        /// The fixed-count boxed calls each build a fresh array: DynCall(a, b) calls m_f with new
        /// object[] { a, b }. Only one to four arguments are covered here.
        /// </summary>
        public override object DynCall(object arg1) { object r; m_f.inv<object, object[]>(out r, new object[] { arg1 }); return r; }
        public override object DynCall(object arg1, object arg2) { object r; m_f.inv<object, object[]>(out r, new object[] { arg1, arg2 }); return r; }
        public override object DynCall(object arg1, object arg2, object arg3) { object r; m_f.inv<object, object[]>(out r, new object[] { arg1, arg2, arg3 }); return r; }
        public override object DynCall(object arg1, object arg2, object arg3, object arg4){ object r; m_f.inv<object, object[]>(out r, new object[] { arg1, arg2, arg3, arg4 }); return r; }
    }

    // Taking a type constructor through the evaluator doesn't resolve to a literal function.
    public class Fn_CurryTuple : Function
    {
        /// <summary>
        /// Takes the whole argument array as its single argument.
        /// </summary>
        Function m_f = null;

        /// <summary>
        /// The name is fixed at construction from name.ToString(), so name must be non-null or this
        /// constructor throws.
        /// </summary>
        public Fn_CurryTuple(Function f, int purity, Object name) : base(purity, 0) { m_name = name.ToString(); m_varargs = false; m_f = f; }

        public override string Name
        {
            get { return m_name; }
        }

        // invoke tuple
        public override void invVec<R>(out R r, object[] args)
        {
            // The argument count is passed to AssertFullApp before m_f is reached. The array is
            // then given to m_f unchanged, as one argument.
            AssertFullApp(args.Length);
            m_f.inv<R, object[]>(out r, args);
        }

        // call delegate with multiple deconstructions
        public override object Apply(object[] args) { object r; invVec<object>(out r, args); return r; }
        /// <summary>
        /// Like Apply above, this goes through invVec and so through AssertFullApp.
        /// </summary>
        public override object DynApply(object[] args) { object r; invVec<object>(out r, args); return r; }
    }
}
