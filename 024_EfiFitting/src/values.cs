/*
 * Sends a fit request to one of two Efi.Fitting routines, chosen by an integer flag, and returns
 * its result as is.
 */
#nullable disable
namespace EfiFitting;

public class values
{
  static values()
  {
    Update();
  }

  public static void Update()
  {
  }

  public static object mc_genfit(double temp, int param, object y, object Uinfo, object stab, object d_efi)
  {
    // Only 0 selects genfit2; every other value, negatives included, falls through to genfit.
    return param switch
    {
      0 => Efi.Fitting.genfit2((double)temp, y, Uinfo, stab, d_efi),
      _ => Efi.Fitting.genfit((double)temp, y, Uinfo, stab, d_efi)
    };
  }
}
