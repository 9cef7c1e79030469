// Types of the fitting half that its files name and no file holds: the fit-model callback and the
// error slot of its argument checks (a size-only struct, as Native.cs renders them).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Efi
{
    /// <summary>
    /// A fit model as the Levenberg-Marquardt fit calls it: for x and the na parameters a, the
    /// model value into *y and its derivatives by each parameter into dyda.
    /// </summary>
    public unsafe delegate void genfit_delegate(double x, double* a, double* y, double* dyda, int na);
}

namespace ExternalFunctions.Error
{
    /// <summary>Error slot handed by reference to the argument checks; they leave it as it is.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct ErrorState
    {
        private long _value;
    }
}
