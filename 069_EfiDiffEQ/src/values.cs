/*
 * Runs a numerical solver from Efi.DiffEq and joins the array it returns into one matrix with
 * Efi.Matrix.augment. The solver gets callbacks built from static delegates that the static
 * constructor creates once. Each callback is a closure that binds a caller-supplied function as
 * its first argument. Delegates a and f forward five arguments to the bound function. The other
 * delegates evaluate the bound function at one point and pass the result to numol_help2 with one
 * of four index and letter pairs.
 */
using Mpl;
using Mpl.Run;
using McdRun;
using Lorrevex;
using Efi;
namespace EfiDiffEQ
{
 public class values
 { public static System.Delegate a;
  public static System.Delegate b;
  public static System.Delegate c;
  public static System.Delegate d;
  public static System.Delegate e;
  public static System.Delegate f;
  public static System.Delegate g;
  public static System.Delegate h;
  public static System.Delegate i;
  public static System.Delegate j;
  /// <summary>
  /// This runs before any member of the class is used, so the fields already hold delegates when
  /// mc_numol_alt or mc_numol first build closures from them.
  /// </summary>
  static values ()
  { a = new F<object, object, object, object, object, object, object, object>(k);
   b = new F<object, object, object, object>(l);
   c = new F<object, object, object, object>(m);
   d = new F<object, object, object, object>(n);
   e = new F<object, object, object, object>(o);
   f = new F<object, object, object, object, object, object, object, object>(p);
   g = new F<object, object, object, object>(q);
   h = new F<object, object, object, object>(r);
   i = new F<object, object, object, object>(s);
   j = new F<object, object, object, object>(t);
   Update();
  }
  public static void Update ()
  { }
  // function mc_numol_alt
  public static object mc_numol_alt (object u, object v, object w, object x, object y, object z, object aa, object ab, object ac, object ad) 
  { object ae;
   // The function made from ac is used twice: it is called at once with the first element of w,
   // and it is bound into the four closures made from b to e.
   ae = McdRun.values.as_function_a(9, ac);
   // The solver's result is cast to object[], and this cast throws InvalidCastException if the
   // solver returns any other type. The four closures differ only in the index 0 or 1 and the
   // letter "D" or "N" that their delegates pass on.
   return (Efi.Matrix.augment(((object[])Efi.DiffEq.numol_alt(ad, u, v, w, x, y, z, Function.closure(values.a, aa, 7), (Function)ab, Efi.DiffEq.numol_help1(((Function)ae).Call_1<object, object>(((Lorrevex.MatVal)McdRun.values.as_vector_a(3, w)).mcd_get_1(0))), Function.closure(values.b, ae, 3), Function.closure(values.c, ae, 3), Function.closure(values.d, ae, 3), Function.closure(values.e, ae, 3)))));
  }
  /// <summary>
  /// Calls the bound function with the next five arguments; the last parameter is never read.
  /// </summary>
  public static object k (object u, object v, object w, object x, object y, object z, object aa) 
  { object ab;
   ab = u;
   return ((Function)ab).Call_5<object, object, object, object, object, object>(v, w, x, y, z);
  }
  /// <summary>
  /// Calls the bound function with v and passes its result to numol_help2 with index 0 and "D"; w
  /// is never read. m, n and o do the same with 1 and "D", 0 and "N", and 1 and "N".
  /// </summary>
  public static object l (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 0;
   z = "D";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  public static object m (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 1;
   z = "D";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  public static object n (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 0;
   z = "N";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  public static object o (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 1;
   z = "N";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  // function mc_numol
  public static object mc_numol (object u, int v, object w, object x, object y, object z, object aa, object ab, object ac, object ad, object ae) 
  { return (Efi.Matrix.augment(((object[])Efi.DiffEq.numol_cpp((Function)u, v, w, x, y, z, aa, ab, Function.closure(values.f, ac, 7), (Function)ad, Efi.DiffEq.numol_help1(((Function)ae).Call_1<object, object>(((Lorrevex.MatVal)McdRun.values.as_vector(y)).mcd_get_1(0))), Function.closure(values.g, ae, 3), Function.closure(values.h, ae, 3), Function.closure(values.i, ae, 3), Function.closure(values.j, ae, 3)))));
  }
  /// <summary>
  /// Same as k; mc_numol reaches it through f.
  /// </summary>
  public static object p (object u, object v, object w, object x, object y, object z, object aa) 
  { object ab;
   ab = u;
   return ((Function)ab).Call_5<object, object, object, object, object, object>(v, w, x, y, z);
  }
  /// <summary>
  /// q, r, s and t repeat l, m, n and o for the closures that mc_numol builds.
  /// </summary>
  public static object q (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 0;
   z = "D";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  public static object r (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 1;
   z = "D";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  public static object s (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 0;
   z = "N";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
  public static object t (object u, object v, object w) 
  { int y;
   string z;
   object x;
   y = 1;
   z = "N";
   x = u;
   return Efi.DiffEq.numol_help2(y, z, ((Function)x).Call_1<object, object>(v));
  }
 }
}
