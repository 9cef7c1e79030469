/*
 * Holds five static genfit_delegate fields, one per named model; they stay null until assigned,
 * and the class has only an empty constructor.
 */
using System.Runtime.CompilerServices;

internal class models
{
    public static Efi.genfit_delegate Fsinfit;
    public static Efi.genfit_delegate Flogfit;
    public static Efi.genfit_delegate PowerFit;
    public static Efi.genfit_delegate Flgsfit;
    public static Efi.genfit_delegate Fexpfit;

    public models()
    {
    }
}
