// The complex half of Efi.Fdelegate and the delegate types its factories return, written from
// their uses in Fdelegate.cs (the real-valued invokers show the pattern).
using System.Numerics;
using Lorrevex;
using static Efi.Module1;

namespace Efi
{
    public delegate object delegate_dbl_to_obj(double v);
    public delegate double delegate_dbl_to_dbl(double v);
    public delegate Complex delegate_cplx_to_cplx(Complex v);
    public delegate Complex delegate_dbl_to_cplx(double v);

    public partial class Fdelegate
    {
        /// <summary>
        /// Both parts of the argument are written; a non-numeric result is an error.
        /// </summary>
        private Complex invoke_cplx_to_cplx(Complex v)
        {
            m_arg.Data.rp = v.Real; m_arg.Data.ip = v.Imaginary;
            NumVal ret = m_f(m_arg) as NumVal;
            if (ret != null) { System.GC.KeepAlive(this); return new Complex(ret.Data.rp, ret.Data.ip); }
            else { je("argument function error", 1); return Complex.Zero; }
        }

        private Complex invoke_dbl_to_cplx(double v)
        {
            m_arg.Data.rp = v;
            NumVal ret = m_f(m_arg) as NumVal;
            if (ret != null) { System.GC.KeepAlive(this); return new Complex(ret.Data.rp, ret.Data.ip); }
            else { je("argument function error", 1); return Complex.Zero; }
        }
    }
}
