/*
 * Turns plotting requests into data by sampling one or two user functions over ranges of points,
 * recording minima, maxima and units, and packing the results into MatVal records for a 2D plot.
 * Range arguments are expanded in one of two ways: in lockstep, when one range object appears at
 * several argument positions, or as a cartesian product of distinct ranges. Sample counts larger
 * than the thread count are split across CalculationAssistantAdHoc tasks that fill shared result
 * arrays by index, with a sequential loop as fallback. Failed evaluations become NaN entries
 * instead of exceptions. For parametric plots, massageData then inserts NaN breaks where a sampled
 * curve seems to jump across a pole.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Efi.CalculationAssistant;
using Lorrevex;
using Mpl;
using Mpl.Run;

namespace Efi
{
    // A holder class for 2D plot functionality

    public class Plot2D
    {
        /// <summary>
        /// Value stored as a minimum or maximum when no sample moved it away from its starting
        /// infinity, for example when every value was NaN, every call failed or there were no
        /// points.
        /// </summary>
        public double no_min_max;
        /// <summary>
        /// Default interval used by the plot_range overloads that omit bounds or point count; the
        /// constructor sets it to -10 to 10 with 1000 points.
        /// </summary>
        public double default_lo;
        public double default_hi;
        public int default_n;

        public Plot2D()
        {
            no_min_max = 0.0;
            default_lo = -10.0;
            default_hi = 10.0;
            default_n = 1000;
        }

        /*------------------------------------------------------------*/
        #region higher level utilities
        /*------------------------------------------------------------*/
        public RngVal plot_range(double lo, double hi, int n)
        {
            // Builds an evenly stepped dimensionless range of n points that includes both ends.
            // The step is (hi-lo)/(n-1), so the defaults -10, 10 and 1000 give a step of 20/999,
            // about 0.02002, from -10 to 10.
            return RngVal.IncrRange(lo, (hi-lo)/(n-1), hi, Dim.identity);
        }
        private RngVal plot_range(double lo, double hi)
        {
            return plot_range(lo, hi, default_n);
        }
        private RngVal plot_range()
        {
            return plot_range(default_lo, default_hi, default_n);
        }
        private RngVal plot_range(int n)
        {
            return plot_range(default_lo, default_hi, n);
        }

        /// <summary>
        /// Dispatches on argument count: none uses all defaults, one is the point count, two are lo
        /// and hi, and three are lo, hi and count. Each argument must be a DimVal; any other count
        /// raises an AppException.
        /// </summary>
        public RngVal plot_range(object[] args)
        {
            switch (args.Length) {
            case 0: return plot_range();
            case 1: return plot_range(((DimVal)args[0]).asInt(3));
            case 2: return plot_range(((DimVal)args[0]).asReal(3), ((DimVal)args[1]).asReal(4));
            case 3: return plot_range(((DimVal)args[0]).asReal(3), ((DimVal)args[1]).asReal(4), ((DimVal)args[2]).asInt(5));
            default:
                AppException.Raise(args.Length == 1 ? "too few arguments" : "too many arguments");
                break;
            }
            return null;            // to satisfy the compiler
        }

        /// <summary>
        /// Script-facing form of parametric plotting. Two arguments use the default range, and a
        /// third argument is taken as the point set itself. Four arguments add lo and hi, and five
        /// also add the point count.
        /// </summary>
        private object parametric_quickplot(object[] args)
        {
            switch (args.Length) {
            case 2: return parametric_quickplot((DimVal)args[0], (DimVal)args[1]);
            case 3: return parametric_plot((DimVal)args[0], (DimVal)args[1], (DimVal)args[2]);
            case 4: return parametric_quickplot((DimVal)args[0], (DimVal)args[1], ((DimVal)args[2]).asReal(3), ((DimVal)args[3]).asReal(4));
            case 5: return parametric_quickplot((DimVal)args[0], (DimVal)args[1], ((DimVal)args[2]).asReal(3), ((DimVal)args[3]).asReal(4), ((DimVal)args[4]).asInt(5));
            default:
                AppException.Raise(args.Length < 2 ? "too few arguments" : "too many arguments");
                break;
            }
            return null;            // to satisfy the compiler
        }
        private object parametric_quickplot(DimVal xf, DimVal yf)
        {
            return parametric_plot(xf, yf, plot_range());
        }
        private object parametric_quickplot(DimVal xf, DimVal yf, double lo, double hi)
        {
            return parametric_plot(xf, yf, plot_range(lo, hi));
        }
        private object parametric_quickplot(DimVal xf, DimVal yf, double lo, double hi, int n)
        {
            return parametric_plot(xf, yf, plot_range(lo, hi, n));
        }
        #endregion
        /*------------------------------------------------------------*/
        #region Def
        /*------------------------------------------------------------*/
        public object parametric_plot(DimVal xf, DimVal yf, DimVal points)
        {
            // Both arguments must convert to functions; each is called once per point.
            Function fnxf = xf.asFunction(1);
            Function fnyf = yf.asFunction(2);
            // Isize is the number of points the iterator yields; both result vectors get that many
            // slots.
            int valCount = points.Isize;

            MatVal xval = new MatVal(valCount);
            MatVal yval = new MatVal(valCount);

            // The bounds start at opposite infinities so the first finite value sets both ends; a
            // bound that never moves signals that no value was usable.
            double xmin = double.PositiveInfinity;
            double xmax = double.NegativeInfinity;
            double ymin = double.PositiveInfinity;
            double ymax = double.NegativeInfinity;
            
            // x and y are evaluated at the same point, so slot i of both vectors belongs together.
            // A failed call leaves NaN in that slot and does not touch the bounds.
            for (int i=0; i<valCount; i++) {
                DimVal x = points.iterator_get(i);
                eval(fnxf, x, i, xval, ref xmin, ref xmax);
                eval(fnyf, x, i, yval, ref ymin, ref ymax);
            }

            // Result layout: slot 0 holds the xy matrix, 1 and 2 the x min and max, 3 the x unit
            // as 1.0 in x's dimension, 4 and 5 the y min and max, and 6 the y unit.
            MatVal res = new MatVal(7);
            res.m_dim = Dim.identity;

            // The dimensions are saved here because they are overwritten below and survive only in
            // slots 3 and 6.
            Dim xval_save_dim = xval.m_dim;
            Dim yval_save_dim = yval.m_dim;

            // xval temporarily takes yval's dimension while column 1 is set from yval. It then
            // becomes dimensionless, so the combined matrix carries no unit of its own.
            xval.m_dim = yval_save_dim;
            xval.setcolumn(1, yval);
            xval.m_dim = Dim.identity;

            res.set_ptrs_1(0, xval);
            // Example: if every x call threw, xmin is still +infinity, so no_min_max (0.0 by
            // default) is stored instead.
            res[1] = xmin == double.PositiveInfinity ? no_min_max : xmin;
            res[2] = xmax == double.NegativeInfinity ? no_min_max : xmax;
            res.set_1(3, 1.0, xval_save_dim);
            res[4] = ymin == double.PositiveInfinity ? no_min_max : ymin;
            res[5] = ymax == double.NegativeInfinity ? no_min_max : ymax;
            res.set_1(6, 1.0, yval_save_dim);

            return res;
        }

        /// <summary>
        /// Prepares explicit x and y data. Both inputs are made into matrices with equal row
        /// counts, scanned for bounds, and packed together with the plot kind into a nine-slot
        /// record.
        /// </summary>
        public object format_xy_plot(DimVal kind, DimVal xs, DimVal ys)
        {
            MatVal x_mat = xs.asMatrix(1);
            MatVal y_mat = ys.asMatrix(2);

            // Padding comes first so the loops below can read the same row i from both matrices.
            nan_fill(ref x_mat, ref y_mat);
            int rows = x_mat.Rows;
            int x_cols = x_mat.Cols;
            int y_cols = y_mat.Cols;

            double xmin = double.PositiveInfinity;
            double xmax = double.NegativeInfinity;
            double ymin = double.PositiveInfinity;
            double ymax = double.NegativeInfinity;

            // NaN entries, including the padding, never change the bounds, because any comparison
            // with NaN is false.
            for (int i = 0; i < rows; ++i) {
                for (int j = 0; j < x_cols; ++j) {
                    double d = x_mat.get_real(i, j);
                    if (d > xmax) {
                        xmax = d;
                    }
                    if (d < xmin) {
                        xmin = d;
                    }
                    // A pointer-marker NaN means the slot holds an object. A range there is
                    // replaced by a singleton ZeroId matrix, and a nested matrix is rejected.
                    if (MatVal.IsPtrNan(ref d)) {
                        object o = x_mat.GetAt(i, j);
                        if (o is RngVal)
                            x_mat.set_ptrs_2(i, j, MatVal.Singleton(NumVal.ZeroId));
                        else if (o is MatVal)
                            AppException.Raise("may not be nested");
                    }
                }
                for (int j = 0; j < y_cols; ++j) {
                    double d = y_mat.get_real(i, j);
                    if (d > ymax) {
                        ymax = d;
                    }
                    if (d < ymin) {
                        ymin = d;
                    }
                    if (MatVal.IsPtrNan(ref d)) {
                        object o = y_mat.GetAt(i, j);
                        if (o is RngVal)
                            y_mat.set_ptrs_2(i, j, MatVal.Singleton(NumVal.ZeroId));
                        else if (o is MatVal)
                            AppException.Raise("may not be nested");
                    }
                }
            }
            
            // Layout: slot 0 holds the x matrix, 1 the y matrix, 2 and 3 the x bounds, 4 the x
            // unit, 5 and 6 the y bounds, 7 the y unit, and 8 the kind argument unchanged.
            MatVal res = new MatVal(9);
            res.m_dim = Dim.identity;

            // The dimension divided out of each matrix is returned and kept as the unit value in
            // slots 4 and 7. This happens after the scan, so the bounds are read before the
            // division.
            Dim xsave_dim = x_mat.DivideByDefaultDimension();
            Dim ysave_dim = y_mat.DivideByDefaultDimension();

            res.set_ptrs_1(0, x_mat);
            res.set_ptrs_1(1, y_mat);
            res[2] = xmin == double.PositiveInfinity ? no_min_max : xmin;
            res[3] = xmax == double.NegativeInfinity ? no_min_max : xmax;
            res.set_1(4, 1.0, xsave_dim);
            res[5] = ymin == double.PositiveInfinity ? no_min_max : ymin;
            res[6] = ymax == double.NegativeInfinity ? no_min_max : ymax;
            res.set_1(7, 1.0, ysave_dim);
            res[8] = kind;

            return res;
        }

        /// <summary>
        /// Evaluates fn at p into slot i of xres and widens the running bounds with the stored real
        /// value. Any exception, including one from reading the result as a real, replaces the slot
        /// with NumVal.NaN and leaves the bounds unchanged.
        /// </summary>
        private void eval(Function fn, DimVal p, int i, MatVal xres, ref double xmin, ref double xmax)
        {
            try {
                object o = fn.DynCall(p);
                xres[i] = o;
                double d = xres.get_real(i);
                if (d > xmax) {
                    xmax = d;
                }
                if (d < xmin) {
                    xmin = d;
                }
            } catch (Exception) {
                xres[i] = NumVal.NaN;
            }
        }


        //
        // The following part is related to multi-threaded evaluation of functions.
        //

        private object ev(Function f, DimVal p)
        {
            // Any exception thrown by the call becomes NumVal.mcNaN, so one bad point does not end
            // a whole plot or a worker task.
            try {
                return f.DynCall(p);
            } catch (Exception) {
                return NumVal.mcNaN;
            }
        }

        /// <summary>
        /// Tries to compute x and y values in parallel. It returns false, leaving xres and yres
        /// untouched, when size is not above the thread count or no assistant instance exists; the
        /// caller then evaluates sequentially. On success it appends size values to each vector in
        /// index order.
        /// </summary>
        private bool try_calc_mt_values(Function xfn, Function yfn, int index_start, int size, 
            DimVal points, ref MatVal xres, ref MatVal yres)
        {
            if (size > CalculationAssistantAdHoc.Threads)
            {
                int threads = CalculationAssistantAdHoc.Threads;

                object[] dest_x = new object[size];
                object[] dest_y = new object[size];

                // The task loop treats index_end as inclusive, and each task writes only the slots
                // of its own interval in the shared dest_x and dest_y arrays.
                List<Interval> intervals = Interval.splitRange(index_start, size, threads);

                CalculationAssistantAdHoc staff = CalculationAssistantAdHoc.Instance();
                if (staff != null)
                {
                    ThreadAbortException abort_exception = null;
                    Exception task_exception = null;
                    try
                    {
                        List<TaskDefinition> defined_tasks = new List<TaskDefinition>(intervals.Count);
                        for (int idx = 0; idx < intervals.Count; idx++)
                        {
                            defined_tasks.Add(new TaskDefinition()
                            {
                                taskAction = delegate(object source, object destination, CancellationToken token)
                                {
                                    object[] sd = source as object[];
                                    object[] dd = destination as object[];

                                    Function fn_x = sd[0] as Function;
                                    Function fn_y = sd[1] as Function;
                                    int start = (int)sd[2];
                                    int end = (int)sd[3];
                                    DimVal pts = sd[4] as DimVal;

                                    object[] dd_x = dd[0] as object[];
                                    object[] dd_y = dd[1] as object[];

                                    for (int i = start; i <= end; i++)
                                    {
                                        // A cancelled task stops early and leaves its remaining
                                        // slots null.
                                        if (token.IsCancellationRequested)
                                        {
                                            break;
                                        }
                                        DimVal x = pts.iterator_get(i);
                                        dd_x[i] = ev(fn_x, x);
                                        dd_y[i] = ev(fn_y, x);
                                    }
                                },
                                inData = new object[] { xfn, yfn, intervals[idx].index_start, intervals[idx].index_end, points },
                                outData = new object[] { dest_x, dest_y }
                            });
                        }

                        staff.StartTasks(defined_tasks);
                    }
                    catch (ThreadAbortException exception)
                    {
                        // On thread abort the running tasks are aborted first; the exception is
                        // rethrown in the finally block, after Release.
                        staff.Abort();
                        abort_exception = exception;
                    }
                    finally
                    {
                        // Release is called on every exit path. An abort or a task's exception is
                        // rethrown after it, so no partial result is pushed in those cases.
                        if (abort_exception != null)
                        {
                            staff.Release();
                            throw abort_exception;
                        }
                        if (staff.HasException(out task_exception))
                        {
                            staff.Release();
                            throw task_exception;
                        }
                        staff.Release();

                        // Results are pushed in index order, whichever task finished first.
                        for (int i = 0; i < size; i++)
                        {
                            xres.PushRaw(dest_x[i]);
                            yres.PushRaw(dest_y[i]);
                        }
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Samples a parametric curve, using tasks where possible, then cuts the curve at apparent
        /// poles. x_tag is passed to massageData as its error handle. Returns a triple tagged
        /// "parametric" whose x and y vectors may have grown by the inserted NaN breaks.
        /// </summary>
        public object eval_parametric_plot(uint x_tag, DimVal xf, DimVal yf, DimVal points)
        {
            Function fnxf = xf.asFunctionN(1, 1);
            Function fnyf = yf.asFunctionN(1, 2);
            int valCount = points.Isize;

            MatVal xval = MatVal.reserve(valCount);
            MatVal yval = MatVal.reserve(valCount);

            // Cancellation is checked only on the sequential path; the parallel path reacts
            // through the tasks' tokens.
            if (!try_calc_mt_values(fnxf, fnyf, 0, valCount, points, ref xval, ref yval))
            {
                if (Rts.IsCancellationRequested())
                {
                    throw new AbortRequestedException();
                }
                // Sequential fallback that uses the same per-point evaluation as the tasks.
                for (int i = 0; i < valCount; i++)
                {
                    DimVal x = points.iterator_get(i);
                    xval.PushRaw(ev(fnxf, x));
                    yval.PushRaw(ev(fnyf, x));
                }
            }

            // Data adjustment
            // xval- and yval-vectors have to go through massageData twice because
            // two cases have to be handled:
            //  - f(x) = y; plot([x, f(x)])
            //  - f(x) = x; plot([f(x), y])  ... where y may be any function of x
            if (isIdentityFunction(fnxf) && !isIdentityFunction(fnyf)) {
                massageData(x_tag, ref yval, ref xval, fnyf);
            } else if (isIdentityFunction(fnyf) && !isIdentityFunction(fnxf)) {
                massageData(x_tag, ref xval, ref yval, fnxf);
            } else {
                // When both or neither function is the identity, y is cut against x first, then x
                // against the already extended y.
                massageData(x_tag, ref yval, ref xval, fnyf);
                massageData(x_tag, ref xval, ref yval, fnxf);
            }

            return MatVal.Triple(new StrVal("parametric"), xval, yval);
        }

        /// <summary>
        /// Applies a function to a full argument array; any exception becomes NumVal.mcNaN.
        /// </summary>
        private static object eval(Function xf, object[] argsX)
        {
            object o = null;
            try {
                o = xf.Apply(argsX);
            } catch (System.Exception) {
                o = NumVal.mcNaN;
            }
            return o;
        }
        /// <summary>
        /// Parallel counterpart of the loops in eval_range_plot. length is the number of
        /// evaluations: the first range's size, or with bmanyrng the product of all sizes, so
        /// ranges of 4 and 250 points give 1000. Returns false without setting results when length
        /// is not above the thread count or no assistant exists.
        /// </summary>
        private bool try_calc_mt_range(Function xf, Function yf, object[] args, arg_desc[] rngs, int nrngs, bool bmanyrng, out DimVal xs, out int xrngs, out DimVal ys, out int yrngs)
        {
            xs = null;
            ys = null;
            xrngs = 0;
            yrngs = 0;
            int length = rngs[0].rsize;
            if (bmanyrng)
            {
                for (int i = 1; i < nrngs; i++)
                {
                    length *= rngs[i].rsize;
                }
            }
            if (length > CalculationAssistantAdHoc.Threads)
            {
                int threads = CalculationAssistantAdHoc.Threads;

                object[] dest_x = new object[length];
                object[] dest_y = new object[length];

                List<Interval> intervals = Interval.splitRange(0, length, threads);

                CalculationAssistantAdHoc staff = CalculationAssistantAdHoc.Instance();
                if (staff != null)
                {
                    ThreadAbortException abort_exception = null;
                    Exception task_exception = null;
                    try
                    {
                        List<TaskDefinition> defined_tasks = new List<TaskDefinition>(intervals.Count);
                        for (int idx = 0; idx < intervals.Count; idx++)
                        {
                            defined_tasks.Add(new TaskDefinition()
                            {
                                taskAction = delegate(object source, object destination, CancellationToken token)
                                {
                                    object[] sd = source as object[];
                                    object[] dd = destination as object[];

                                    Function xf2 = sd[0] as Function;
                                    Function yf2 = sd[1] as Function;
                                    int start = (int)sd[2];
                                    int end = (int)sd[3];
                                    object[] argsx = sd[4] as object[];
                                    // Each task works on its own copy of the arguments, because
                                    // FetchInto writes range elements into the array and tasks run
                                    // at the same time.
                                    object[] argsx2 = new object[argsx.Length];
                                    for (int i = 0; i < argsx.Length; i++)
                                    {
                                        argsx2[i] = argsx[i];
                                    }
                                    object[] dd_x = dd[0] as object[];
                                    object[] dd_y = dd[1] as object[];
                                    if (bmanyrng)
                                    {
                                        IEnumerator rp_enumerator = ArgumentEnumerator(argsx2);
                                        int j = 0;
                                        // The product enumerator only moves forward, so each task
                                        // walks the combinations from the first one and evaluates
                                        // only those from start to end.
                                        while (j <= end && rp_enumerator.MoveNext())
                                        {
                                            if (token.IsCancellationRequested)
                                            {
                                                break;
                                            }
                                            if (j >= start)
                                            {
                                                dd_x[j] = eval(xf2, (object[])rp_enumerator.Current);
                                                dd_y[j] = eval(yf2, (object[])rp_enumerator.Current);
                                            }
                                            j++;
                                        }
                                        return;
                                    }
                                    // Lockstep mode: each range position receives element j of its
                                    // own range, so repeated uses of one range move together.
                                    arg_desc[] arg_per_rng = sd[5] as arg_desc[];
                                    for (int j = start; j <= end; j++)
                                    {
                                        if (token.IsCancellationRequested)
                                        {
                                            break;
                                        }
                                        for (int k = 0; k < nrngs; k++)
                                        {
                                            arg_per_rng[k].FetchInto(argsx2, j);
                                        }
                                        dd_x[j] = eval(xf2, argsx2);
                                        dd_y[j] = eval(yf2, argsx2);
                                    }
                                },
                                inData = new object[] { xf, yf, intervals[idx].index_start, intervals[idx].index_end, args, rngs },
                                outData = new object[] { dest_x, dest_y }
                            });
                        }

                        staff.StartTasks(defined_tasks);
                    }
                    catch (ThreadAbortException exception)
                    {
                        staff.Abort();
                        abort_exception = exception;
                    }
                    finally
                    {
                        if (abort_exception != null)
                        {
                            staff.Release();
                            throw abort_exception;
                        }
                        if (staff.HasException(out task_exception))
                        {
                            staff.Release();
                            throw task_exception;
                        }
                        staff.Release();

                        // fa and fb collect the results in index order.
                        MatVal fa = MatVal.reserve(length);
                        MatVal fb = MatVal.reserve(length);
                        for (int i = 0; i < length; i++)
                        {
                            fa.PushRaw(dest_x[i]);
                            fb.PushRaw(dest_y[i]);
                        }
                        // For a product of ranges, each result vector gets the dimension of its
                        // function's value at the first element of every range.
                        if (bmanyrng)
                        {
                            object[] argsx = new object[nrngs];
                            for (int i = 0; i < nrngs; i++)
                            {
                                argsx[i] = rngs[i].m_rng.range_get(0);
                            }
                            DimVal x = eval(xf, argsx) as DimVal;
                            xs = fa.SetDim(DimVal.DimOf(x));
                            x = eval(yf, argsx) as DimVal;
                            ys = fb.SetDim(DimVal.DimOf(x));
                        }
                        else
                        {
                            xs = fa;
                            ys = fb;
                        }
                        // The counts report how many argument positions hold ranges.
                        xrngs = nrngs;
                        yrngs = nrngs;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Wraps each enumerator's current value as a NumVal in a new array, so every yielded
        /// combination is a separate array.
        /// </summary>
        private object[] BuildArguments(IEnumerator<double>[] arguments)
        {
            object[] objects = new object[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                objects[i] = new NumVal(arguments[i].Current);
            }
            return objects;
        }
        /// <summary>
        /// Yields every combination of range values, with the last range changing fastest, like an
        /// odometer. An exhausted enumerator is reset and the one to its left is advanced; the
        /// sequence ends when the leftmost one is exhausted too. Example: ranges a of 2 and b of 3
        /// values yield (a0,b0), (a0,b1), (a0,b2), (a1,b0), (a1,b1), (a1,b2).
        /// </summary>
        private IEnumerator<object[]> MultiRangeEnumerator(IEnumerator<double>[] arguments)
        {
            System.Diagnostics.Trace.Assert(arguments != null);
            // Relies on RangeEnumerator exposing its first element before any call to MoveNext.
            yield return BuildArguments(arguments);
            while (true)
            {
                bool advanced = false;
                for (int i = arguments.Length - 1; i >= 0; i--)
                {
                    IEnumerator<double> range_enumerator = arguments[i];
                    if (!range_enumerator.MoveNext())
                    {
                        range_enumerator.Reset();
                        continue;
                    }
                    yield return BuildArguments(arguments);
                    advanced = true;
                    break;
                }
                if (!advanced)
                {
                    yield break;
                }
            }
        }
        /// <summary>
        /// Every argument must be a range, and any other value raises. One enumerator is built per
        /// range for MultiRangeEnumerator.
        /// </summary>
        private IEnumerator<object[]> ArgumentEnumerator(object[] ranges)
        {
            System.Diagnostics.Trace.Assert(ranges != null);
            IEnumerator<double>[] enumerators = new IEnumerator<double>[ranges.Length];
            int size = 1;
            for (int i = 0; i < ranges.Length; i++)
            {
                RngVal range = ranges[i] as RngVal;
                if (range == null)
                {
                    AppException.Raise("too many range variables");
                }
                size *= range.Rsize;
                enumerators[i] = new RangeEnumerator(range);
            }
            return MultiRangeEnumerator(enumerators);
        }


        /// <summary>
        /// Enumerates a range's elements. step starts at 0, so Current is the first element before
        /// MoveNext is called. MoveNext pre-increments, so a 3-element range returns true twice and
        /// then false. Reset returns to element 0.
        /// </summary>
        private class RangeEnumerator : IEnumerator<double>, IEnumerator, IDisposable
        {
            private readonly RngVal m_range;
            private readonly int count;
            private int step;
            public RangeEnumerator(RngVal range)
            {
                m_range = range;
                count = range.Rsize;
            }
            public double Current
            {
                get {
                    return m_range.get(step);
                }
            }
            public void Dispose()
            {
            }
            object IEnumerator.Current
            {
                get {
                    return Current;
                }
            }
            public bool MoveNext()
            {
                return ++step < count;
            }
            public void Reset()
            {
                step = 0;
            }
        }
        /// <summary>
        /// Describes one argument position that holds a range: m_pos is the position, rsize the
        /// range size, and m_idx the current element for args.Incr. FetchInto puts element i at
        /// that position; Restore puts the range object back.
        /// </summary>
        private struct arg_desc
        {
            public int m_pos;
            public RngVal m_rng;
            public int rsize;
            public int m_idx;
            public void FetchInto(object[] args, int i)
            {
                args[m_pos] = m_rng.range_get(i);
            }
            public void Restore(object[] args)
            {
                args[m_pos] = m_rng;
            }
        }
        /// <summary>
        /// Evaluates xf and yf over the range arguments in args. If every range position holds the
        /// same range object, it is walked in lockstep; distinct ranges are combined as a product,
        /// which is allowed only when there are no plain arguments. xrngs and yrngs return the
        /// number of range positions, with 0 meaning a single call on args as given.
        /// </summary>
        public void eval_range_plot(Mpl.Run.Function xf, Mpl.Run.Function yf, object[] args,
            out Lorrevex.DimVal xs, out int xrngs, out Lorrevex.DimVal ys, out int yrngs)
        {
            int a_size = args.Length;
            arg_desc[] rngs = null;
            int rng_size = 0;
            bool any_arg = false;
            bool many_rng = false;
            for (int i = 0; i < a_size; i++) {
                Lorrevex.RngVal rng_val = args[i] as Lorrevex.RngVal;
                if (rng_val != null) {

                    // The descriptor array is sized for the remaining arguments, which is enough
                    // for every range that follows.
                    if (rng_size == 0) {
                        rngs = new arg_desc[a_size - i];
                    } else if (rng_val != rngs[0].m_rng) {
                        if (any_arg) {
                            Mpl.Run.AppException.Raise("too many range variables");
                        } else {
                            many_rng = true;
                        }
                    }

                    rngs[rng_size].m_rng = rng_val;
                    rngs[rng_size].m_pos = i;
                    rngs[rng_size].m_idx = 0;
                    rngs[rng_size].rsize = rng_val.Rsize;
                    rng_size++;

                } else {
                    any_arg = true;
                }
            }

            if (rng_size == 0) {
                // Without ranges each function is applied once; a result that is not a DimVal
                // becomes null.
                xs = eval(xf, args) as Lorrevex.DimVal;
                ys = eval(yf, args) as Lorrevex.DimVal;
                xrngs = rng_size;
                yrngs = rng_size;
                return;
            }

            if (any_arg && many_rng)
                Mpl.Run.AppException.Raise("too many range variables");

            if (!try_calc_mt_range(xf, yf, args, rngs, rng_size, many_rng,
                    out xs, out xrngs, out ys, out yrngs)) {

                // Reached only when the parallel path declined, so this is the sequential path's
                // single cancellation check.
                if (Rts.IsCancellationRequested ()) {
                    throw new AbortRequestedException ();
                }

                // Result length: the first range's size, or the product of all sizes for distinct
                // ranges.
                int size = rngs[0].rsize;
                if (many_rng) {
                    for (int i = 1; i < rng_size; i++) {
                        size *= rngs[i].rsize;
                    }
                }

                Lorrevex.MatVal xr = Lorrevex.MatVal.reserve(size);
                Lorrevex.MatVal yr = Lorrevex.MatVal.reserve(size);

                if (many_rng) {
                    IEnumerator rp_enumerator = ArgumentEnumerator(args);

                    while (rp_enumerator.MoveNext()) {
                        xr.PushRaw(eval(xf, (object[]) rp_enumerator.Current) as Lorrevex.DimVal);
                        yr.PushRaw(eval(yf, (object[]) rp_enumerator.Current) as Lorrevex.DimVal);
                    }
                    // All arguments are ranges here, so the descriptors cover every position. The
                    // first combination is evaluated again only to obtain each result's dimension.
                    object[] argsx = new object[a_size];
                    for (int i = 0; i < a_size; i++) {
                        argsx[i] = rngs[i].m_rng.range_get(0);
                    }
                    Lorrevex.DimVal x = eval(xf, argsx) as Lorrevex.DimVal;
                    xs = xr.SetDim(Lorrevex.DimVal.DimOf(x));
                    x = eval(yf, argsx) as Lorrevex.DimVal;
                    ys = yr.SetDim(Lorrevex.DimVal.DimOf(x));

                } else {

                    // The copy keeps the range objects in the caller's args while elements are
                    // written into argsx.
                    object[] argsx = new object[a_size];
                    for (int i = 0; i < a_size; i++) 
                        argsx[i] = args[i];

                    // Lockstep loop: iteration i puts element i of each range at its position.
                    for (int i = 0; i < rngs[0].rsize; i++) {

                        for (int j = 0; j < rng_size; j++)  
                            rngs[j].FetchInto(argsx, i);
                        xr.PushRaw(eval(xf, argsx) as Lorrevex.DimVal);
                        yr.PushRaw(eval(yf, argsx) as Lorrevex.DimVal);
                    }

                    xs = xr;
                    ys = yr;
                }
                xrngs = rng_size;
                yrngs = rng_size;
            }
        }
        #endregion // Def

        /*------------------------------------------------------------*/
        #region Range-functions
        /*------------------------------------------------------------*/
        // Fills up x_mat or y_mat with NaNs depending what matrix has fewer rows
        // if the matrices are 'partially Nan filled' the missing '0|idx' are filled with NumVal.ZeroId
        private void nan_fill(ref MatVal x, ref MatVal y)
        {
            int x_rows = x.Rows;		// to avoid calling x.Rows several times
            int x_cols = x.Cols;
            int y_rows = y.Rows;
            int y_cols = y.Cols;

            if (x_rows == y_rows) {
                // no changes needed => return
                return;
            }
            if (y_rows < x_rows) {
                // y is smaller and needs padding
                y = y.ReAllocate(x_rows, y_cols);
                for (int i = 0; i < y_cols; ++i) {
                    for (int j = y_rows; j < x_rows; ++j) {
                        // Example: if x has 5 rows and y has 3 rows and 2 columns, y becomes 5
                        // rows with rows 3 and 4 set to NaN in both columns. The caller sees the
                        // reallocated matrix through ref.
                        y.set_2(j, i, double.NaN);
                    }
                }
            } else {            // y_rows > x_rows
                // x is smaller and needs padding
                x = x.ReAllocate(y_rows, x_cols);
                for (int i = 0; i < x_cols; ++i) {
                    for (int j = x_rows; j < y_rows; ++j) {
                        x.set_2(j, i, double.NaN);
                    }
                }
            }
        }

        #endregion
        /*------------------------------------------------------------*/
        #region additional data handling
        /*------------------------------------------------------------*/
        public bool isIdentityFunction(Function fn)
        {
            // Treats fn as the identity when it returns exactly its input at -123.4, 0 and 567.8.
            // A result that is not a NumVal makes the cast yield null, and the resulting exception
            // is caught and returns false.
            try {
                if ((ev(fn, new NumVal(-123.4)) as NumVal).asReal() != -123.4)
                    return false;
                if ((ev(fn, new NumVal(0)) as NumVal).asReal() != 0.0)
                    return false;
                if ((ev(fn, new NumVal(567.8)) as NumVal).asReal() != 567.8)
                    return false;
            } catch (System.Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts NaN breaks into ys and xs after points where ys = Fd(xs) seems to cross a pole,
        /// so the plot line is not drawn across it. error_handle is used only when reading the end
        /// values of xs. Both vectors are replaced by new ones when any break is added; otherwise
        /// they are left unchanged.
        /// </summary>
        public void massageData(uint error_handle,
            ref MatVal ys, ref MatVal xs, object Fd)
        {
            Function fd = Fd as Function;

            // Idea: "cut" the function ys=f(xs) at its poles.

            double xLo = xs.get_real_mixed_handle(0, error_handle);
            double xHi = xs.get_real_mixed_handle(xs.Rows-1, error_handle);   
            double delta_x = 0.4487989505128276; // simply a magic-number

            //  Check whether the plotting region may lie in the function's
            //  "undefined" region or may touch a pole. We cannot find such
            //  a bad situation for sure in all cases, so we have to accept
            //  some false negatives.

            int nok = 0;
            // Probes five points beyond each end at multiples of delta_x. If all ten return mcNaN,
            // the function is taken as undefined outside the sampled interval and nothing is cut.
            int ntest = 5;
            for (int k = 1; k <= ntest; k++) {
                if (ev(fd, new NumVal(xLo - k*delta_x)) as NumVal == NumVal.mcNaN)
                    nok++;
                if (ev(fd, new NumVal(xHi + k*delta_x)) as NumVal == NumVal.mcNaN)
                    nok++;
            }
            if (nok == 2*ntest)
                return;   // the function seems to be undefined outside the plotting region

            // SPECIAL: ys should be a matrix of numerical values at this stage
            if (!(ys.GetLinear(0) is NumVal))
                return;

            //  build an index array for inserting NaNs
            int[] ind = new int[ys.Rows];
            for (int i = 0; i < ys.Rows; i++)
                ind[i] = 0;

            int ndelete = 0;
            // j runs from 2 to Rows-4 so that neighbours j-2 through j+3 all exist; with fewer
            // than six rows the loop does not run.
            for (int j = 2; j < ys.Rows-3; j++) {      // reserve margins

                double y3 = ys.get_real_mixed(j-1);
                double y2 = ys.get_real_mixed(j);
                double y1 = ys.get_real_mixed(j+1);
                // The names run backwards: y3 is at j-1, y2 at j and y1 at j+1; later y4 is at j-2
                // and y0 at j+2.
                double dy21 = y1 - y2;
                double dy32 = y2 - y3;

                //  check whether ys changes its sign between j and j+1
                //  while the trend changes its direction
                if (y1*y2 < 0 && dy21*dy32 < 0) {

                    double y4 = ys.get_real_mixed(j-2);
                    double dy43 = y3 - y4;

                    //  ensure that we cut "isolated" poles only.
                    if (dy43*dy32 > 0) {

                        double y0 = ys.get_real_mixed(j+2);
                        double dy10 = y0 - y1;
                        double dyi0 = ys.get_real_mixed(j+3) - y0;

                        // Example of an accepted pattern: y4, y3, y2, y1, y0 and the next value
                        // are 1, 3, 10, -10, -3, -1. Then dy43=2, dy32=7, dy21=-20, dy10=7 and
                        // dyi0=2. The sign changes and the trend reverses between 10 and -10, the
                        // values rise on both sides, and every product tested is positive.
                        if (dy10*dyi0 > 0 && dy10*dy43 > 0) {

                            double x2 = xs.get_real_mixed(j);
                            double x1 = xs.get_real_mixed(j+1);

                            // The gap between the two samples is probed in steps of one
                            // ten-thousandth of its width, five steps inward from each side.
                            delta_x = (x1-x2)/10000.0;

                            //  check the trend left of x1
                            double ytest = y1;
                            bool yes = true;
                            nok = 0;
                            for (int i = 1; i <= ntest; i++) {
                                double xtest = x1 - delta_x*i;
                                NumVal ys_tmp = ev(fd, new NumVal(xtest)) as NumVal;
                                if (ys_tmp == NumVal.mcNaN) {
                                    nok++;
                                    continue;
                                }
                                double ynok = ys_tmp.asReal();
                                if (dy10 < 0) {
                                    if (ynok < ytest) {
                                        yes = false;
                                        break;
                                    }
                                } else {
                                    if (ynok > ytest) {
                                        yes = false;
                                        break;
                                    }
                                }
                                ytest = ynok;
                            }

                            if (yes && nok != ntest) {

                                //  check the trend right of x2
                                ytest = y2;
                                nok = 0;
                                for (int i = 1; i <= ntest; i++) {
                                    double xtest = x2 + delta_x*i;
                                    NumVal ys_tmp = ev(fd, new NumVal(xtest)) as NumVal;
                                    if (ys_tmp == NumVal.mcNaN) {
                                        nok++;
                                        continue;
                                    }
                                    double ynok = ys_tmp.asReal();
                                    if (dy32 < 0) {
                                        if (ynok > ytest) {
                                            yes = false;
                                            break;
                                        }
                                    } else {
                                        if (ynok < ytest) {
                                            yes = false;
                                            break;
                                        }
                                    }
                                    ytest = ynok;
                                }

                                if (yes && nok != ntest) {

                                    //  found a pole
                                    ndelete++;
                                    // Marks j for a break after it; the j++ also skips j+1 as the
                                    // next candidate.
                                    ind[j++] = 1;

                                }
                            }
                        }
                    }
                }
            }

            // Example: 6 rows with index 2 marked become 7 rows, with mcNaN after original row 2
            // in both vectors.
            if (ndelete > 0) {
                // construct new data, ind contains the indexes to insert a NaN
                MatVal ys_res = MatVal.reserve(ys.Rows + ndelete);
                MatVal xs_res = MatVal.reserve(ys.Rows + ndelete);
                for (int i = 0; i < ys.Rows; i++) {
                    ys_res.PushRaw(ys.GetLinear(i));
                    xs_res.PushRaw(xs.GetLinear(i));
                    if (ind[i] == 1) {
                        ys_res.PushRaw(NumVal.mcNaN);
                        xs_res.PushRaw(NumVal.mcNaN);
                    }
                }
                xs = xs_res;
                ys = ys_res;
            }
        }

        /// <summary>
        /// Convenience overload that discards the range count.
        /// </summary>
        public object rangeize(Function f, object[] args)
        {
            int size;
            return rangeize(f, args, out size);
        }
        /// <summary>
        /// Applies f once per element of the range in args, with all range positions moving in
        /// lockstep; a second, different range object raises. Without ranges f is applied once and
        /// its exceptions propagate, while with ranges each failing element becomes mcNaN. args is
        /// written in place and the range objects are put back afterwards.
        /// </summary>
        public object rangeize(Function f, object[] args, out int nrngs)
        {
            int arg_size = args.Length;
            arg_desc[] rngs = null;
            nrngs = 0;
            for (int i = 0; i < arg_size; i++) {
                Lorrevex.RngVal rng_val = args[i] as Lorrevex.RngVal;
                if (rng_val != null) {
                    if (nrngs == 0) {
                        rngs = new arg_desc[arg_size - i];
                    } else if (rng_val != rngs[0].m_rng) {
                        Mpl.Run.AppException.Raise("too many range variables");
                    }
                    rngs[nrngs].m_rng = rng_val;
                    rngs[nrngs].m_pos = i;
                    rngs[nrngs].m_idx = 0;
                    rngs[nrngs].rsize = rng_val.Rsize;
                    nrngs++;
                }
            }
            if (nrngs == 0)
                return f.Apply(args);

            Lorrevex.MatVal x = MatVal.reserve(rngs[0].rsize);
            for (int i = 0; i < rngs[0].rsize; i++) {
                for (int j = 0; j < nrngs; j++)
                    rngs[j].FetchInto(args, i);
                object a = null;
                try {
                    a = f.Apply(args);
                } catch (System.Exception) {
                    a = NumVal.mcNaN;
                }
                x.PushRaw(a);
            }
            for (int j = 0; j < nrngs; j++)
                rngs[j].Restore(args);
            return x;
        }

        /// <summary>
        /// Calls f for every combination of the ranges in args, with the first range changing
        /// fastest, and collects jsize results. A non-array args is treated as a single argument.
        /// Example: ranges a of 2 and b of 3 values give six calls in the order (a0,b0), (a1,b0),
        /// (a0,b1), (a1,b1), (a0,b2), (a1,b2).
        /// </summary>
        public object range_eval(Function f, object args)
        {
            f.AssertFullApp(1);
            if (args == null)
                return f.Call(args);

            args v = new args(args);
            if (v.nrngs == 0) 
                return f.Call(args);

            Lorrevex.MatVal res = Lorrevex.MatVal.reserve(v.jsize);
            v.Init();
            do {
                res.PushRaw(f.Call(v.arg));
            } while (v.Incr());
            // When args is an array, argv is that same array, so Restore returns the range objects
            // to the caller's array.
            v.Restore();

            return res;
        }

        /// <summary>
        /// Argument state for range_eval. argv holds the arguments with ranges replaced by their
        /// current elements, and jsize is the product of all range sizes. singleton records that a
        /// lone non-array argument was wrapped, so arg hands f the bare value again.
        /// </summary>
        private struct args
        {
            public object[] argv;
            public arg_desc[] rngs;
            public int nrngs;
            public int jsize;
            public bool singleton;
            public args(object v)
            {
                argv = v as object[];
                if (argv == null) {
                    singleton = true;
                    argv = new object[] { v };
                } else {
                    singleton = false;
                }
                int arg_size = argv.Length;
                jsize = 1;
                rngs = null;
                nrngs = 0;
                for (int i = 0; i < arg_size; i++) {
                    Lorrevex.RngVal rng_val = argv[i] as Lorrevex.RngVal;
                    if (rng_val != null) {
                        if (nrngs == 0) {
                            rngs = new arg_desc[arg_size - i];
                        }
                        rngs[nrngs].m_rng = rng_val;
                        rngs[nrngs].m_pos = i;
                        rngs[nrngs].m_idx = 0;
                        rngs[nrngs].rsize = rng_val.Rsize;
                        jsize *= rng_val.Rsize;
                        nrngs++;
                    }
                }
            }
            public object arg
            {
                get {
                    return singleton ? argv[0] : argv;
                }
            }
            /// <summary>
            /// Odometer step: advances the first range, and a range that passes its end goes back
            /// to element 0 and carries into the next. Returns false once every range has wrapped,
            /// which leaves all of them at element 0.
            /// </summary>
            public bool Incr()
            {
                int i = 0;
                do {
                    if (++rngs[i].m_idx < rngs[i].rsize) {
                        rngs[i].FetchInto(argv, rngs[i].m_idx);
                        return true;
                    } else {
                        rngs[i].m_idx = 0;
                        rngs[i].FetchInto(argv, 0);
                        i++;
                    }
                } while (i < nrngs);
                return false;
            }
            /// <summary>
            /// m_idx is already 0 from the constructor; this only writes each range's first element
            /// into argv.
            /// </summary>
            public void Init()
            {
                for (int i = 0; i < nrngs; i++) {
                    rngs[i].FetchInto(argv, 0);
                }
            }
            public void Restore()
            {
                for (int i = 0; i < nrngs; i++) {
                    rngs[i].Restore(argv);
                }
            }
        }        
        #endregion
    }
}
