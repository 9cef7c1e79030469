/*
 * Public wrapper that passes every argument straight to Module1.root_secant and returns its
 * aComplex pointer.
 */
using System.Runtime.CompilerServices;

public struct FittingExports
{
    public static unsafe Efi.aComplex* root_secant(Efi.EfiCallContext* cc, double dtol, Efi.delegate_cplx_to_cplx the_func, Efi.aComplex* var)
    {
        return Module1.root_secant(cc, dtol, the_func, var);
    }
}
