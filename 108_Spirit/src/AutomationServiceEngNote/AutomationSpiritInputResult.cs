/*
 * Exposes a scalar state as an input result through explicit interface members that return the
 * base class's stored error code, value and units, falling back to -1, NaN or null on an
 * exception.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
  public class AutomationSpiritInputResult : AutomationSpiritResult, IMathcadPrimeInputResult
  {
    /// <summary>
    /// A null state gives error code -1, a value of 0 rather than NaN, and null units.
    /// </summary>
    public AutomationSpiritInputResult(IUnitedScalarState scalarState)
      : base(scalarState)
    {
    }

    int IMathcadPrimeInputResult.ErrorCode
    {
      get
      {
        try
        {
          return this.ErrorCode;
        }
        catch
        {
        }
        return -1;
      }
    }

    double IMathcadPrimeInputResult.RealResult
    {
      get
      {
        try
        {
          return this.RealResult;
        }
        catch
        {
        }
        return double.NaN;
      }
    }

    string IMathcadPrimeInputResult.Units
    {
      get
      {
        try
        {
          return this.Units;
        }
        catch
        {
        }
        return null;
      }
    }
  }
}
