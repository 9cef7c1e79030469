/*
 * Scales numbers, matrices and function values, maps a function over matrix elements, composes
 * functions, computes x times exp(a times v), and builds vectors from ranges. The scale helpers
 * multiply or divide unless the scale is a Function, in which case they call it or its inverse.
 * Static delegate fields are turned into closures at call time, and the static constructor pairs e
 * and f into op_percent and op_percent_inverse.
 */
namespace EfiMatrix
{
using global::System;
using global::Lorrevex;
using global::Mpl.Run;
public partial class values
{
public static NumVal a=global::Lorrevex.NumVal.NumDv(0, 1);
public static object map_scalar0=global::Mpl.Run.DelegateFunction.make(new global::Mpl.Run.F<object,object,object>(map_scalar),2);
public static Delegate b=new global::Mpl.Run.F<object,object,object>(g/*λx, y. op_scale_inverse(y, x)*/);
public static Delegate c=new global::Mpl.Run.F<object,object[],object,object>(h/*λu, f, x. op_scale_inverse(u[0](f, x), u[1])*/);
public static Delegate d=new global::Mpl.Run.F<object,object,object>(i/*λx, y. op_scale_inverse(y, x)*/);
public static object e=global::Mpl.Run.DelegateFunction.make(new global::Mpl.Run.F<object,object>(j/*λx. Matrix.mult(x, mc__25_)*/),1);
public static object f=global::Mpl.Run.DelegateFunction.make(new global::Mpl.Run.F<object,object>(k/*λx. Matrix.div(x, mc__25_)*/),1);
public static object op_percent_inverse,op_percent;
/// <summary>
/// Field initializers run before this body, so e and f are already set when Update pairs them.
/// </summary>
static values()
{
Update();
}
public static void Update()
{
// declare_inverse returns a pair: index 0 becomes op_percent and index 1 becomes
// op_percent_inverse.
object[] vn0=(object[])global::McdRun.values.declare_inverse(e, f);
op_percent_inverse=vn0[1];
op_percent=vn0[0];
}
public static object op_polar(object x, object y)
{
object v=global::McdRun.values.check_real_v(2, y);
// A real value passes through unchanged, a vector is also accepted, and anything else raises "must
// be vector".
object vn0=global::McdRun.values.is_real(v)==null? (global::McdRun.values.is_vector(v)==null? global::Mpl.Run.AppException.Raise("must be vector", 2): v): v;
return global::Efi.Matrix.mult(global::McdRun.values.check_non_negative_v(1, x), global::Efi.Core.exp(global::Efi.Matrix.mult(a, vn0)));
}
public static object map_scalar(object x, object y)
{
if(global::McdRun.values.is_number(y)!=null)
{
object t=x;
return ((global::Mpl.Run.Function)t).Call_1<object,object>(y);
}
if(global::McdRun.values.is_matrix(y)!=null)
{
// For a matrix, map_scalar0 is called with only x, and the resulting function is mapped over y's
// elements.
return global::Lorrevex.MatVal.map((Function)((global::Mpl.Run.Function)map_scalar0).Call_1<object,object>(x), (DimVal)y);
}
return y;
}
public static object op_scale_inverse(object x, object y)
{
global::Mpl.Run.Function vn0=y as global::Mpl.Run.Function;
// A Function scale is undone by calling its inverse on x; any other scale divides x.
if(y is global::Mpl.Run.Function)
{
object f=vn0;
return ((Function)f).InverseFunction.DynCall(x);
}
return global::Efi.Matrix.div(x, y);
}
public static object map_scale_inverse(Object m, Object v)
{
object y=v;
return map_scalar(Mpl.Run.Function.closure<object>(b,y,2), m);
}
public static object g(object x, object y)
{
return op_scale_inverse(y, x);
}
public static object inverse_scale_function2(Object f, Object u)
{
object[] vn0=new object[]{f, u};
return Mpl.Run.Function.closure<object[]>(c,vn0,3);
}
/// <summary>
/// u holds the function and the scale packed by inverse_scale_function2; the function's result on
/// (f, x) is then unscaled by u[1].
/// </summary>
public static object h(object[] u, object f, object x)
{
object fn=u[0];
return op_scale_inverse(((global::Mpl.Run.Function)fn).Call_2<object,object,object>(f, x), u[1]);
}
public static object compose_function(object g, object f)
{
// Both arguments must be DimVal or the cast throws.
return Mpl.Run.Function.Compose(((global::Lorrevex.DimVal)g).asFunction(), ((global::Lorrevex.DimVal)f).asFunction());
}
public static object inverse_scale_function(object g, object f)
{
object y=f;
return compose_function(Mpl.Run.Function.closure<object>(d,y,2), g);
}
public static object i(object x, object y)
{
return op_scale_inverse(y, x);
}
public static object op_scale(object x, object y)
{
global::Mpl.Run.Function vn0=y as global::Mpl.Run.Function;
if(y is global::Mpl.Run.Function)
{
object f=vn0;
// A Function scale is applied to x instead of being multiplied.
return ((global::Lorrevex.DimVal)f).DynCall(x);
}
return global::Efi.Matrix.mult(x, y);
}
public static object j(object x)
{
return global::Efi.Matrix.mult(x, TalneLin.values.mc__25_);
}
public static object k(object x)
{
return global::Efi.Matrix.div(x, TalneLin.values.mc__25_);
}
public static object mc_vec_2(object x, object y)
{
// vec0 turns the range bounded by x and y into a vector; mc_vec_3 builds its range from three
// values.
return global::Efi.Matrix.vec0(global::Lorrevex.RngVal.mkRange2((global::Lorrevex.DimVal)x, (global::Lorrevex.DimVal)y));
}
public static object mc_vec_3(object x, object y, object z)
{
return global::Efi.Matrix.vec0(global::Lorrevex.RngVal.mkRange3((global::Lorrevex.DimVal)x, (global::Lorrevex.DimVal)y, (global::Lorrevex.DimVal)z));
}


}
}
