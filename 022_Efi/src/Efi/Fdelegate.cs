/*
 * Wraps a Function in typed delegates. Each static factory builds a new Fdelegate that holds the
 * function and one reusable NumVal argument, then returns one of its bound invoke methods. A call
 * writes the double input into that argument's Data.rp, calls the function, and returns one of
 * three things: the result object whole, its Data.rp, or its Data.ip. The double-returning
 * variants call je when the result is not a NumVal.
 */
using System;
using Mpl.Run;
using Lorrevex;
using static Efi.Module1;

namespace Efi
{
    public partial class Fdelegate
    {
        private F<object, object> m_f;
        /// <summary>
        /// Every call on this instance reuses this argument. Only Data.rp is rewritten, so Data.ip
        /// keeps whatever the constructor gave it, and calls on one delegate share it.
        /// </summary>
        private NumVal m_arg;
        /// <summary>
        /// The factories that take no Dim pass null here, so m_arg starts as NumVal(0.0, 0.0,
        /// null).
        /// </summary>
        private Fdelegate(Function f, Dim d) { m_f = new F<object, object>(f.AsDelegate_1()); m_arg = new NumVal(0.0, 0.0, d); }
        private Fdelegate(Function f) { m_f = new F<object, object>(f.AsDelegate_1()); m_arg = new NumVal(); }

        private object invoke_dbl_to_obj(double v)
        {
            // GC.KeepAlive(this) keeps this instance reachable until the call has returned.
            m_arg.Data.rp = v; var ret = m_f(m_arg); GC.KeepAlive(this); return ret;
        }

        private double invoke_dbl_to_dbl(double v)
        {
            m_arg.Data.rp = v;
            var ret = m_f(m_arg) as NumVal;
            // A result that is not a NumVal goes to je. Data.ip is ignored, so a result with
            // Data.rp 1 and Data.ip 2 yields 1.
            if (ret != null) { GC.KeepAlive(this); return ret.Data.rp; }
            else { je("argument function error", 1); return 0.0; }
        }

        private double invoke_dbl_to_dbl_pure(double v)
        {
            m_arg.Data.rp = v;
            NumVal ret = m_f(m_arg) as NumVal;
            if (ret != null) {
                // je is called when Data.ip exceeds 1e-16 in magnitude (1e-10 does, 1e-17 does
                // not), and Data.rp is returned afterwards.
                if (Math.Abs(ret.Data.ip) > 1e-16) { je("argument function error", 1); }
                GC.KeepAlive(this); return ret.Data.rp;
            }
            else { je("argument function error", 1); return 0.0; }
        }

        private double invoke_dbl_to_dbl_img(double v)
        {
            m_arg.Data.rp = v; var ret = m_f(m_arg) as NumVal;
            // Returns Data.ip instead, so a result with Data.rp 1 and Data.ip 2 yields 2.
            if (ret != null) {  GC.KeepAlive(this);  return ret.Data.ip; }
            else { je("argument function error", 1); return 0.0; }
        }

        public static unsafe delegate_dbl_to_obj dbl_to_obj(Function f, Dim d)
        {
            return new Fdelegate(f, d).invoke_dbl_to_obj;
        }

        public static unsafe delegate_dbl_to_obj dbl_to_obj(Function f)
        {
            // Null goes to the Dim constructor, which gives an argument built with a null Dim.
            return new Fdelegate(f, null).invoke_dbl_to_obj;
        }

        public static unsafe delegate_dbl_to_dbl dbl_to_dbl_pure(Function f, Dim d)
        {
            return new Fdelegate(f, d).invoke_dbl_to_dbl_pure;
        }

        public static unsafe delegate_dbl_to_dbl dbl_to_dbl_pure(Function f)
        {
            return new Fdelegate(f, null).invoke_dbl_to_dbl_pure;
        }

        public static unsafe delegate_dbl_to_dbl dbl_to_dbl(Function f, Dim d)
        {
            return new Fdelegate(f, d).invoke_dbl_to_dbl;
        }

        public static unsafe delegate_dbl_to_dbl dbl_to_dbl(Function f)
        {
            return new Fdelegate(f, null).invoke_dbl_to_dbl;
        }

        public static unsafe delegate_dbl_to_dbl dbl_to_dbl_img(Function f, Dim d)
        {
            return new Fdelegate(f, d).invoke_dbl_to_dbl_img;
        }

        public static unsafe delegate_dbl_to_dbl dbl_to_dbl_img(Function f)
        {
            return new Fdelegate(f, null).invoke_dbl_to_dbl_img;
        }

        public static unsafe delegate_cplx_to_cplx cplx_to_cplx(Function f, Dim d)
        {
            return new Fdelegate(f, d).invoke_cplx_to_cplx;
        }

        public static unsafe delegate_cplx_to_cplx cplx_to_cplx(Function f)
        {
            return new Fdelegate(f, null).invoke_cplx_to_cplx;
        }

        public static unsafe delegate_dbl_to_cplx dbl_to_cplx(Function f, Dim d)
        {
            return new Fdelegate(f, d).invoke_dbl_to_cplx;
        }

        public static unsafe delegate_dbl_to_cplx dbl_to_cplx(Function f)
        {
            return new Fdelegate(f, null).invoke_dbl_to_cplx;
        }

    }
}
