using System;
using System.Reflection;

namespace Mpl.Run
{
    /// <summary>
    /// Conversions between the delegates that implement functions and the F delegate types.
    /// </summary>
    public static class Delegates
    {
        /// <summary>
        /// The delegate f as the all-object F delegate type ftype, or null when f's method does
        /// not take and return objects only, or takes another number of arguments.
        /// </summary>
        public static Delegate toFDelegate(System.Type ftype, Delegate f)
        {
            if (f == null) return null;
            if (f.GetType() == ftype) return f;
            MethodInfo m = f.Method;
            ParameterInfo[] ps = m.GetParameters();
            if (m.ReturnType != typeof(object) || ps.Length != ftype.GetMethod("Invoke").GetParameters().Length)
                return null;
            foreach (ParameterInfo p in ps)
                if (p.ParameterType != typeof(object)) return null;
            return Delegate.CreateDelegate(ftype, f.Target, m, false);
        }

        // Each premium delegate runs Function.CheckPremium before the wrapped one.
        public static F<object, object> Premium_1(F<object, object> f)
        { return a => { Function.CheckPremium(); return f(a); }; }
        public static F<object, object, object> Premium_2(F<object, object, object> f)
        { return (a, b) => { Function.CheckPremium(); return f(a, b); }; }
        public static F<object, object, object, object> Premium_3(F<object, object, object, object> f)
        { return (a, b, c) => { Function.CheckPremium(); return f(a, b, c); }; }
        public static F<object, object, object, object, object> Premium_4(F<object, object, object, object, object> f)
        { return (a, b, c, d) => { Function.CheckPremium(); return f(a, b, c, d); }; }

        /// <summary>The type arguments of Function.Call_N: the result type, then the argument types.</summary>
        public static System.Type[] fparams(System.Type r, System.Type[] args)
        {
            System.Type[] ts = new System.Type[args.Length + 1];
            ts[0] = r;
            args.CopyTo(ts, 1);
            return ts;
        }
    }
}
