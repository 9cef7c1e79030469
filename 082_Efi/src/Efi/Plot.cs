/*
 * Static entry points for plotting. Most calls build a fresh helper (Plot2D, Engine, Contour,
 * Plot3D, PlotTools) and forward their arguments, so no state carries over between calls.
 * eval_xy_plot and cplot hold the main branching: they turn x and y expressions into point
 * matrices and run one engine per y axis. logspace and logpts build sample vectors, and
 * validate_plot_limit accepts or rejects a limit value.
 */
using System;
using Mpl;
using Mpl.Run;
using Lorrevex;
using ElvenoMatrix = EfiMatrix;

namespace Efi
{
    public static class Plot
    {
        /// <summary>
        /// With free variables, x and y are first turned into functions and evaluated over them,
        /// which also sets the range flags; if both results are still functions, a parametric plot
        /// is returned. Otherwise scalars become one-element matrices. With exactly one free range
        /// variable the data pass through massageData: only the ys call runs if x passes
        /// isIdentityFunction, only the xs call if y does, else both, ys first.
        /// </summary>
        public static object eval_xy_plot(int x_tag_signed, object x, object y, object[] free, object[] points)
        {
            uint x_tag = (uint)(x_tag_signed);
            DimVal xvalue = x as DimVal;
            DimVal yvalue = y as DimVal;

            int is_range_x = 0;
            int is_range_y = 0;
            Plot2D plotter = new Plot2D();

            if (free.Length != 0)
            {
                Function fx = (x as DimVal).asFunction(1u);
                Function fy = (y as DimVal).asFunction(2u);
                plotter.eval_range_plot(fx, fy, free, out xvalue, out is_range_x, out yvalue, out is_range_y);
            }

            if (xvalue.IsFunction != null && yvalue.IsFunction != null)
                return plotter.eval_parametric_plot(x_tag, xvalue, yvalue, plotter.plot_range(points));

            if (!(xvalue is MatVal))
                xvalue = MatVal.Singleton(xvalue);

            if (!(yvalue is MatVal))
                yvalue = MatVal.Singleton(yvalue);

            MatVal ys = yvalue.asMatrix();
            MatVal xs = xvalue.asMatrix();

            if (free.Length == 1 && free[0] is RngVal)
            {
                if (plotter.isIdentityFunction(x as Function))
                    plotter.massageData(x_tag, ref ys, ref xs, y);
                else if (plotter.isIdentityFunction(y as Function))
                    plotter.massageData(x_tag, ref xs, ref ys, x);
                else
                {
                    plotter.massageData(x_tag, ref ys, ref xs, y);
                    plotter.massageData(x_tag, ref xs, ref ys, x);
                }
            }
            // The kind is "range" when either range flag was set, otherwise "vector".
            return MatVal.Triple(new StrVal(is_range_x + is_range_y > 0 ? "range" : "vector"), xs, ys);
        }
        public static object format_xy_plot(DimVal kind, DimVal xs, DimVal ys)
        {
            Plot2D p = new Plot2D();
            return p.format_xy_plot(kind, xs, ys);
        }

        public static object parametric_plot(DimVal xf, DimVal yf, DimVal points)
        {
            Plot2D p = new Plot2D();
            return p.parametric_plot(xf, yf, points);
        }
        public static object range_eval(Function f, object args)
        {
            Plot2D p = new Plot2D();
            return p.range_eval(f, args);
        }

        public static object cplot(int origin,
                             int ioptions, int ixopt, int iyopt, int iy2opt, int[] yParams, int[] y2Params, object[] yTraces, object[] y2Traces,
                       object[] _xlimits, object[] _ylimits, object[] _y2limits)
        {
            // Both engines share the plot and x-axis options and the x limits. The second, with
            // iy2opt and _y2limits, runs only when there are y2 traces, but it is always passed to
            // CreateOutput. "NoPointsToPlot" is raised when neither run returned true.
            Engine e = new Engine(new PlotOptions(ioptions), new AxisOptions(ixopt), new AxisOptions(iyopt), origin);
            bool did_y = e.Run(yTraces, yParams, _xlimits, _ylimits);
            Engine e2 = new Engine(new PlotOptions(ioptions), new AxisOptions(ixopt), new AxisOptions(iy2opt), origin);
            if (y2Traces.Length > 0)
                did_y |= e2.Run(y2Traces, y2Params, _xlimits, _y2limits);
            if (!did_y)
                AppException.Raise("NoPointsToPlot");
            return Engine.CreateOutput(e, e2);
        }
        public static object maketrace(int type, object x, Function lambdax, Function lambday, int xtag, int ytag)
        { return new Trace.Spec((Trace.Spec.TraceType)type, x,lambdax,lambday, xtag, ytag);  }
        /// <summary>
        /// n values evenly spaced in log10 between min and max, carrying the dimension both ends
        /// must share. Example: 1, 100 and n = 3 give exponent step 1 and values 1, 10, 100.
        /// </summary>
        public static object logspace(object min, object max, object n)
        {
            Double lmin = Utl.as_preal(min, 1);
            Double lmax = Utl.as_preal(max, 2);
            DimVal vmin = min as DimVal;
            DimVal vmax = max as DimVal;
            Dim d = Dim.Eq(vmin.m_dim, vmax.m_dim);
            uint ln = Utl.as_pint(n, 3);
            MatVal lret = new MatVal((int)ln);
            Double llg10min = Math.Log10(lmin);
            Double ldel = (Math.Log10(lmax) - llg10min) / (ln - 1);
            for (int i = 0; i < ln; ++i)
                lret[i] = Math.Pow(10.0, i * ldel + llg10min);
            lret.m_dim = d;
            return lret;
        }
        /// <summary>
        /// decades blocks of n points each, linearly spaced within a decade. Block i starts at
        /// 10^(min+i) and steps by 9/n of that start, so each decade's upper end is not included.
        /// Example: min 0, decades 2, n 3 give 1, 4, 7, 10, 40, 70. min is an exponent, and the
        /// result is dimensionless.
        /// </summary>
        public static object logpts(object min, object decades, object n)
        {
            Double lmin = Utl.as_real(min, 1);
            uint ldec = Utl.as_pint(decades, 2);
            uint ln = Utl.as_pint(n, 3);
            MatVal lret = new MatVal((int)(ln * ldec));
            for (int i = 0; i < ldec; ++i)
            {
                Double base_i = Math.Pow(10, lmin + i);
                Double del = base_i * 9.0 / ln;
                for (int j = 0; j < ln; ++j)
                    lret[j + i * (int)ln] = base_i + j * del;
            }
            lret.m_dim = Dim.identity; 
            return lret;
        }
		public static object OpScaleInverse(object x, object y)
		{ return ElvenoMatrix.values.op_scale_inverse(x, y);  }
		public static Function InverseScaleFunction(Function f, object scale)
		{ return ElvenoMatrix.values.inverse_scale_function(f, scale) as Function; }

        public static object contour(int origin, object data, object scale, object grid, object limits, object levels, object[] param)
        {
            Contour lc = new Contour(origin, data, scale, limits, grid, levels, param);
            return lc.plot_Contour();
        }
        public static object plot3d_(int origin, object exp, object scale, object limits, object gridn, object[] param)
        {
            Plot3D lp3 = new Plot3D(origin, exp, scale, limits, gridn, param);
            return lp3.eval_3d_plot();
        }
        /// <summary>
        /// Unpacks an optional matrix of parameters into an object array, one element per row,
        /// before calling plot3d_; a null param is passed through as null.
        /// </summary>
        public static object plot3d(int origin, object exp, object scale, object limits, object gridn, object param)
        {
            object[] lparm = null;
            if (param != null)
            {
                MatVal mparm = param as MatVal;
                lparm = new object[mparm.Rows];
                for (int i = 0; i < mparm.Rows; ++i)
                    lparm[i] = mparm[i];
            }
            return plot3d_(origin, exp, scale, limits, gridn, lparm);
        }

        /// <summary>
        /// With N given, collinear elimination runs with N as a positive integer count; without it,
        /// near-point elimination runs. Both get xper from P as a non-negative real and receive xs
        /// and ys by ref.
        /// </summary>
        public static object ReduceData(object X, object Y, object P, object N)
        {
            MatVal xs = X as MatVal;
            MatVal ys = Y as MatVal;
            Double xper = Utl.as_nnreal(P, 3);
            PlotTools pt = new PlotTools();
            if (N != null)
            {
                uint ncollinear = Utl.as_pint(N, 4);
                return pt.EliminateCollinearPoints(ref xs, ref ys, xper, ncollinear);
            }
            else
                return pt.EliminateNearPoints(ref xs, ref ys, xper);
        }
        /// <summary>
        /// A real value passes unless it is NaN. A non-real value passes only if it is a function
        /// whose physical unit is real. Other cases raise "must be real".
        /// </summary>
        public static object validate_plot_limit(DimVal x)
        {
            if (x.IsReal != 0)
            {
                if (Double.IsNaN(x.asReal())) AppException.Raise("must be real");
                else
                    return x;
            }
            else
            {
                NumVal units = x.PhysicalUnit;
                if (x.IsFunction != null && units != null && units.IsReal != 0)
                    return x;
                AppException.Raise("must be real");
            }
            return x;
        }
    }
}
