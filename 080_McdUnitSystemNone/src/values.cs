/*
 * Mirrors the unit system and eight base-dimension values of McdStaticUnitSystemNone into public
 * static fields, wrapping each dimension through McdRun.values.dnum with a descriptor string. The
 * static constructor fills the fields on first use, and Update refills them on demand. The op_
 * methods multiply an argument by one cached value via times_unit.
 */
using Mpl.Run;
using System;
using System.Linq;

using McdRun;

using McdStaticUnitSystemNone;

namespace McdUnitSystemNone {
public class values { public static object system,mc_D,mc_S,mc_C,mc_K,mc_Q,mc_T,mc_L,mc_M;
// basics
   static values() {
       Update();
   }

   public values() {
   }

   // if we are doing #define mechanics, we should reset from the static lib
   public static void Update() {
       system=McdStaticUnitSystemNone.values.system;
       mc_D=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_D,
			       @"Value {Money 60000}");
       mc_S=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_S,
			      @"Value {Substance 60000}");
       mc_C=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_C,
			      @"Value {Luminosity 60000}");
       mc_K=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_K,
			      @"Value {Temperature 60000}");
       mc_Q=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_Q,
			      @"Value {Current 60000}");
       mc_T=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_T,
			      @"Value {Time 60000}");
       mc_L=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_L,
			      @"Value {Length 60000}");
       mc_M=McdRun.values.dnum(McdStaticUnitSystemNone.values.mc_M,
			      @"Value {Mass 60000}");
   }

    /// <summary>
    /// Wraps the argument with dnum under a fixed descriptor and combines it with no unit field.
    /// </summary>
    public static object dyn(Object a) { return McdRun.values.dnum(a,@"V {d}");}

    /// <summary>
    /// Reads mc_D at call time, so results follow the most recent Update.
    /// </summary>
    public static object op_D(Object a) {return McdRun.values.times_unit(a, mc_D);}
    public static object op_S(Object a) {return McdRun.values.times_unit(a, mc_S);}
    public static object op_C(Object a) {return McdRun.values.times_unit(a, mc_C);}
    public static object op_K(Object a) {return McdRun.values.times_unit(a, mc_K);}
    public static object op_Q(Object a) {return McdRun.values.times_unit(a, mc_Q);}
    public static object op_T(Object a) {return McdRun.values.times_unit(a, mc_T);}
    public static object op_L(Object a) {return McdRun.values.times_unit(a, mc_L);}
    public static object op_M(Object a) {return McdRun.values.times_unit(a, mc_M);}
}
}
