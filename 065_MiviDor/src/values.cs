using System;
using Mpl;
using Mpl.Run;
using Lorrevex;
using xx = MplPrelude.values;

namespace MiviDor {
  public class values {
    /// <summary>Make a trace of one of various linetypes.</summary>
    public static object maketrace0;
    /// <summary>Make a quick trace (line segment).</summary>
    public static object quick_trace;
    /// <summary>Make a range trace (line).</summary>
    public static object range_trace;
    /// <summary>Make a vector trace (line with direction arrow(s)).</summary>
    public static object vector_trace;
    /// <summary>Delegate applying the scale function to one element.</summary>
    public static System.Delegate scale_element_fn;
    /// <summary>Update dependencies</summary>
    public static void Update() {
      // Each trace kind is maketrace0 with its first argument fixed: 2 gives quick, 1 range, 0
      // vector. Call Update again after replacing maketrace0, or these keep the old function.
      quick_trace = ((Function)maketrace0).Call_1<object, int>(2); range_trace = ((Function)maketrace0).Call_1<object, int>(1); vector_trace = ((Function)maketrace0).Call_1<object, int>(0);
    }
    public static object cplot(int width, int height, int xaxtype, int yaxtype, int plotflags, object labels, object traces, object xadj, object yadj, object xgrad, object ygrad, object c) {
        return Efi.Plot.cplot(width, height, xaxtype, yaxtype, plotflags, (Int32[])xx.vector_i4(labels), (Int32[])xx.vector_i4(traces), (object[])xx.vector(xadj), (object[])xx.vector(yadj), (object[])xx.vector(xgrad), (object[])xx.vector(ygrad), (object[])xx.vector(c));
    }
    /// <summary>A matrix where each element is transformed by the scale function d.</summary>
    public static object map_scale(object c, object d) {
      {var c1 = d; return EfiMatrix.values.map_scalar(Function.closure<object>(scale_element_fn, c1, 2), c);
      }
    }
    public static object scale_element(object c, object d) {
      // Argument order is reversed here: the scale d goes first to op_scale.
      return EfiMatrix.values.op_scale(d, c);
    }
    /// <summary>Format an xy plot with its x and y components inverse-scaled.</summary>
    public static object op_scale_xy_plot(object c, object d, object e) {
      // Element 0 is passed through unchanged; only elements 1 and 2 are inverse-scaled, by d and
      // e respectively.
      return Efi.Plot.format_xy_plot((DimVal)((DimVal)c).matrix_get_1(0), (DimVal)EfiMatrix.values.map_scale_inverse(((DimVal)c).matrix_get_1(1), d), (DimVal)EfiMatrix.values.map_scale_inverse(((DimVal)c).matrix_get_1(2), e));
    }
    public static object op_xy_plot2(int n, object a1, object a2, object xscale, object yscale, object sa1, object sa2) {
        object n1 = op_scale_xy_plot(Efi.Plot.eval_xy_plot(n, a1, a2, (object[])sa1, (object[])sa2), xscale, yscale);
        object x_scale = ((DimVal)n1).matrix_get_1(7), y_scale = ((DimVal)n1).matrix_get_1(4);
        // The seven-element result keeps the source order but skips indices 4 and 7, which hold
        // the y and x scales; indices 0, 2 and 3 are scaled by y, 1, 5 and 6 by x, and index 8
        // passes through unscaled.
        return MatVal.reserve(7,1).PushRaw(map_scale(((DimVal)n1).matrix_get_1(0),y_scale)).PushRaw(map_scale(((DimVal)n1).matrix_get_1(1),x_scale)).PushRaw(map_scale(((DimVal)n1).matrix_get_1(2),y_scale)).PushRaw(map_scale(((DimVal)n1).matrix_get_1(3),y_scale)).PushRaw(map_scale(((DimVal)n1).matrix_get_1(5),x_scale)).PushRaw(map_scale(((DimVal)n1).matrix_get_1(6),x_scale)).PushRaw(((DimVal)n1).matrix_get_1(8)).SetShape();
    }
    /// <summary>Evaluate an xy plot and scale it.</summary>
    public static object op_xy_plot(int n, object a1, object a2, object xscale, object yscale, object sa1, object sa2) {
      return op_scale_xy_plot(Efi.Plot.eval_xy_plot(n, a1, a2, (object[])sa1, (object[])sa2), xscale, yscale);
    }
    static values() {
      // The static constructor must build maketrace0 before Update runs, since Update calls it.
      maketrace0 = DelegateFunction.make(new F<object, int, object, Function, Function, int, int>(Efi.Plot.maketrace), 6);
      // scale_element_fn must be set before map_scale is used; it is captured in a closure with
      // the scale bound.
      scale_element_fn = new F<object, object, object>(scale_element);
      Update();
    }
  }
}
