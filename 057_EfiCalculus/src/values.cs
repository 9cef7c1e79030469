/*
 * Exposes calculus operators as static methods over untyped Object arguments: each derivative
 * operator casts its first argument to Mpl.Run.Function and passes it, a fixed NumVal and the
 * second argument to Efi.Calculus.NthDerivative. The integral operator forwards to
 * Efi.Calculus.Integrate, while the limit and indefinite-integral operators only raise an
 * application exception. The shared static fields supply the fixed values.
 */
namespace EfiCalculus
{
  using System;
  using Mpl;
  using Lorrevex;

  public class values
  {
    /// <summary>
    /// Built from 5, matching the suffix of op_pderiv_5 and op_deriv_5, which pass it; b, c and d
    /// follow the same pattern with 4, 3 and 2.
    /// </summary>
    public static NumVal a = NumVal.NumDv(5,0);
    public static NumVal b = NumVal.NumDv(4,0);
    public static NumVal c = NumVal.NumDv(3,0);
    public static NumVal d = NumVal.NumDv(2,0);
    /// <summary>
    /// Runs once, after the field initializers above, so Update sees a to d already set.
    /// </summary>
    static values()
    {
      Update();
    }
    public static void Update()
    {
    }
    /// <summary>
    /// A non-null e that is not an Mpl.Run.Function throws InvalidCastException before
    /// NthDerivative runs.
    /// </summary>
    public static Object op_pderiv_5(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,a,f);
    }
    public static Object op_pderiv_4(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,b,f);
    }
    public static Object op_pderiv_3(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,c,f);
    }
    public static Object op_pderiv_2(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,d,f);
    }
    public static Object op_pderiv_1(Object e, Object f)
    {
      // Suffixes 1 and 0 use NumVal.One and NumVal.Zero instead of a field.
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,NumVal.One,f);
    }
    public static Object op_pderiv_0(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,NumVal.Zero,f);
    }
    /// <summary>
    /// Passes the same value as op_pderiv_5; the deriv and pderiv families differ only in name.
    /// </summary>
    public static Object op_deriv_5(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,a,f);
    }
    public static Object op_deriv_4(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,b,f);
    }
    public static Object op_deriv_3(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,c,f);
    }
    public static Object op_deriv_2(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,d,f);
    }
    public static Object op_deriv_1(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,NumVal.One,f);
    }
    public static Object op_deriv_0(Object e, Object f)
    {
      return Efi.Calculus.NthDerivative((Mpl.Run.Function)e,NumVal.Zero,f);
    }
    /// <summary>
    /// Here the second argument f is cast, while e, g and h pass through uncast, with 0 as the last
    /// argument.
    /// </summary>
    public static Object op_integral_0(Object e, Object f, Object g, Object h)
    {
      return Efi.Calculus.Integrate(e,(Mpl.Run.Function)f,g,h,0);
    }
    public static Object op_limitleft(Object e, Object f)
    {
      // All three limit operators raise the same message, so it does not say which direction was
      // requested.
      return Mpl.Run.AppException.Raise((Object)"limit symbolic operator only");
    }
    public static Object op_limitright(Object e, Object f)
    {
      return Mpl.Run.AppException.Raise((Object)"limit symbolic operator only");
    }
    public static Object op_limit(Object e, Object f)
    {
      return Mpl.Run.AppException.Raise((Object)"limit symbolic operator only");
    }
    public static Object op_indef_integral(Object e)
    {
      return Mpl.Run.AppException.Raise((Object)"symbolic operator only");
    }
  }
}
