/*
 * Samples a function-defined curve over an automatically chosen domain and marks poles so that the
 * plotted line can be broken at them. Process installs a lazy point enumerator and hands the trace
 * to the engine. On its first advance the enumerator builds the domain from defaults and user
 * limits, trims automatic bounds to where both lambdas evaluate, and then yields evaluated pairs
 * at even linear or log10 steps. AddPoint lets the base class record each point first and then
 * checks the last four points for a jump, writing Util.MARKER into a coordinate to mark a break.
 * The delta field set during enumeration is also the probe spacing for the verification helpers,
 * so those helpers depend on enumeration having started.
 */
using Lorrevex;
using Mpl.Run;
using System;
using System.Collections.Generic;

namespace Efi
{
    /****************************************
     * Name: QuickPlot, Sing, Test, QuickTrace
     * Desc: Quickplot stuff
     ***************************************/
    class QuickTrace : Trace
    {
        #region Constants
        public static readonly int QUICK_PLOT_POINTS = 0X3E9;
        /// <summary>
        /// SAMPLE_POINTS is how many extra samples HasSingularity places between the two middle
        /// points of a window, and SAMPLE_DEPTH is the recursion depth it starts from.
        /// </summary>
        const int SAMPLE_POINTS = 4;
        const int SAMPLE_DEPTH = 3; 
        #endregion

        #region Constructor
        public QuickTrace (Trace.Spec spec, Dim xDim, Dim yDim, bool parametric) :
          base (spec, xDim, yDim)
        {
            // The cast with as leaves name null when spec.reserved is not a string.
            name = spec.reserved as string;
            // PointEnumerator divides the domain by Size - 1, so exactly Size points are produced,
            // the first at xLow and the last at xHigh.
            Size = QUICK_PLOT_POINTS;
            this.parametric = parametric;
        }
        #endregion

        #region Methods

        public override void Process (Engine engine, int currentTrace)
        {
            // PointEnumerator is an iterator, so nothing in it runs here; the domain, delta and
            // the category check all happen when the engine first advances enumerator.
            enumerator = PointEnumerator (engine);
            engine.ProcessTrace (this, currentTrace);
        }

        #region Properties
        /// <summary>
        /// This is the sampling step, in log10 units on a log x axis. It stays 0 until enumeration
        /// starts.
        /// </summary>
        private double delta;
        readonly bool parametric;
        readonly string name;
        public string Name { get { return name; } }

        private bool IsParametric { get { return parametric; } }
        #endregion

        #region Private
        private bool IsValidAt (double t)
        {
            // Failed evaluations come back as NEG_MARKER, which IsBad rejects along with NaN and
            // infinities.
            if (Util.IsBad (Util.Evaluate (lambdaX, t), false))
                return false;
            else if (Util.IsBad (Util.Evaluate (lambdaY, t), false))
                return false;
            return true;
        }

        private int GetFirstValidX (double start, double inc, out double t)
        {
            // The scan covers Size samples from start in steps of inc, and a negative inc scans
            // downward. When no sample is valid it returns -1 with t = 0.
            for (int i = 0; i < Size; i++)
            {
                t = start + i * inc;
                if (IsValidAt (t)) { return i; }
            }

            t = 0.0;
            return -1;
        }

        private void AdjustDomain (AxisOptions axis, ref double xLow, ref double xHigh)
        {
            double newX;
            // There are at most two passes, and each recomputes dX from the current bounds, so the
            // second pass scans the narrowed range more finely. A bound counts as adjusted even
            // when the first valid sample is the bound itself, so a fully valid range still gets a
            // second pass.
            for (int j = 0; j < 2; ++j)
            {
                double dX = (xHigh - xLow) / (Size - 1);
                bool llAdjusted = false;
                // The lower bound moves only if the first valid sample lies below xHigh - dX,
                // which keeps at least one step between the bounds.
                if (axis.isLLAuto () && GetFirstValidX (xLow, dX, out newX) >= 0 && newX < xHigh - dX)
                {
                    //we found a computable limit pressed in between the xLow and xHigh domain => replace the lower limit
                    xLow = newX;
                    llAdjusted = true;
                }

                bool ulAdjusted = false;
                // Scanning down from xHigh, the found value must stay at least dX above the lower
                // bound, which the step above may already have raised.
                if (axis.isULAuto () && GetFirstValidX (xHigh, -dX, out newX) >= 0 && newX >= xLow + dX)
                {
                    xHigh = newX;
                    ulAdjusted = true;
                }

                if (!llAdjusted && !ulAdjusted)
                {
                    break;
                }
            }
        }

        void CalculateDomain (Engine plot, out double xLow, out double xHigh)
        {
            bool isPolar = plot.options.isPolar ();
            // The defaults are -10..10 linear, 1..10 log, 0..2π polar and 0.1..2π polar log; the
            // log minimums stay positive so that Math.Log10 in PointEnumerator is defined.
            double minXlimit;
            if (plot.X.isLog ())
            {
                minXlimit = isPolar ? 0.1 : 1.0;
            }
            else
            {
                minXlimit = isPolar ? 0.0 : -10.0;
            }
            double maxXlimit = isPolar ? 2.0 * Math.PI : 10.0;


            //initialize with default values
            double lower = minXlimit;
            double upper = maxXlimit;

            //overwrite with user settings is available
            if (plot.X.ll != Util.MARKER)
            {
                lower = plot.X.ll;
            }
            if (plot.X.ul != Util.MARKER)
            {
                upper = plot.X.ul;
            }

            xLow = lower;
            xHigh = upper;

            // Polar and parametric plots widen the user range to cover the default span and
            // reorder swapped limits. For example, polar with ll = 5 and ul = 2 gives xLow =
            // min(0, 2) = 0 and xHigh = max(5, 2π) ≈ 6.28.
            if (isPolar || IsParametric)
            {
                if (lower > upper)
                {
                    xLow = Math.Min (minXlimit, upper);
                    xHigh = Math.Max (lower, maxXlimit);
                }
                else
                {
                    xLow = Math.Min (minXlimit, lower);
                    xHigh = Math.Max (upper, maxXlimit);
                }
            }
            // Trimming runs after the widening, so automatic bounds can still shrink the widened
            // range.
            AdjustDomain (plot.X, ref xLow, ref xHigh);
        }

        private IEnumerator<Pair<object>> PointEnumerator (Engine plot)
        {
            if (plot.X.isCategory () || plot.Y.isCategory ())
            {
                AppException.Raise ("invalid category plot");
            }

            double xLow, xHigh;
            CalculateDomain (plot, out xLow, out xHigh);

            double xLowLog = 0.0, xHighLog = 0.0;
            // On a log axis the samples are even in log10 space; for example 1..100 with Size 3
            // gives 1, 10 and 100.
            if (plot.X.isLog ())
            {
                xLowLog = Math.Log10 (xLow);
                xHighLog = Math.Log10 (xHigh);
                this.delta = (xHighLog - xLowLog) / (Size - 1);
            }
            else
            {
                this.delta = (xHigh - xLow) / (Size - 1);
            }

            NumVal val = new NumVal ();
            for (int i = 0; i < Size; ++i)
            {
                if (plot.X.isLog ())
                {
                    val.Data.rp = Math.Pow (10, xLowLog + i * delta);
                }
                else
                {
                    // Each sample is computed from xLow + i * delta instead of by repeated
                    // addition, and Round snaps values within delta/2 of an integer onto it, so a
                    // point such as 0 in -10..10 comes out exactly.
                    val.Data.rp = Util.Round (xLow + i * delta, delta);
                }

                // A lambda that throws gives VAL_NEG_MARKER, so a failing sample is still yielded
                // and does not end the sequence.
                object x = Util.Evaluate (lambdaX, val);
                object y = Util.Evaluate (lambdaY, val);
                yield return new Pair<object> (x, y);
            }
        }
        #endregion

        public override bool AddPoint (double x, double y, AxisOptions X, AxisOptions Y)
        {
            //delegate to super method first to gather statistics, preset individual stats and
            //also handle plot exceptions
            bool retVal = base.AddPoint (x, y, X, Y);

            // current is the last entry of Points, and the checks below read or rewrite it after
            // the base call.
            int current = Points.Count - 1;
            bool invalid = Util.IsBad (x, false) || Util.IsBad (y, false);
            double lastXsing = 0.0, lastYsing = 0.0;
            if (invalid)
            {
                // A failed point may sit right beside a pole. If resampling lambdaY around the
                // stored x confirms a jump, the entry keeps its x and gets MARKER as y; otherwise
                // the same check is tried with the axes swapped.
                if (VerifySingularityY (Points [current].x))
                {
                    Points [current] = new Pair<double> (Points [current].x, Util.MARKER);
                    return retVal;
                }
                else if (VerifySingularityX (Points [current].y))
                {
                    Points [current] = new Pair<double> (Util.MARKER, Points [current].y);
                    return retVal;
                }
            }
            else
            {
                // For a valid point the last four points are tested. On a detected jump, a
                // (lastXsing, MARKER) pair is inserted at index current - 1, ahead of the previous
                // point, and the new point stays last.
                if (HasSingularityY (Points, current, ref lastXsing))
                {
                    Pair<double> p = new Pair<double> (lastXsing, Util.MARKER);
                    Points.Insert (current - 1, p);
                    return retVal;
                }
                else if (HasSingularityX (Points, current, ref lastYsing))
                {
                    Pair<double> p = new Pair<double> (Util.MARKER, lastYsing);
                    Points.Insert (current - 1, p);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Tests a four-point window p0..p3 for a jump between p1 and p2 and refines the result
        /// recursively; xsing receives the estimated x of the jump.
        /// </summary>
        private static bool HasSingularity (ArraySegment<Pair<double>> points, Function lambda, int depth, ref double xsing)
        {
            // The first estimate is the midpoint of p1 and p2. Depth 0 accepts at once, so the
            // pattern itself is only checked at depths SAMPLE_DEPTH down to 1.
            xsing = (points.Array[points.Offset + 1].x + points.Array[points.Offset + 2].x) / 2.0;
            if (depth == 0)
                return true;

            // f'(sing-2) == 0, f'(sing-1) != 0, => sing near a point
            double leftDeriv = points.Array[points.Offset + 1].y - points.Array[points.Offset].y;
            double midDeriv = points.Array[points.Offset + 2].y - points.Array[points.Offset + 1].y;
            double rightDeriv = points.Array[points.Offset + 3].y - points.Array[points.Offset + 2].y;

            // The outer slopes must be nonzero and share a sign, and the middle slope must be
            // nonzero and opposite. SameSign counts zero as matching anything, which is why zeros
            // are checked explicitly. tan around π/2 fits: rising, a large drop, then rising
            // again.
            if (rightDeriv == 0.0 || midDeriv == 0.0 || leftDeriv == 0.0 ||
                !Util.SameSign (rightDeriv, leftDeriv) || Util.SameSign (rightDeriv, midDeriv))
                return false;

            // xx1 and xx2 come from Calculus.NthDerivative, called with vals (holding 2) at the x
            // of p2 and of p1. If either call throws, the window counts as a singularity.
            NumVal vals = new NumVal (2);
            // f''(sing-2) >= 0, => sing near a point, or inflection
            try
            {
                double xx1 = Util.ToDouble (Calculus.NthDerivative (lambda, vals, new NumVal (points.Array[points.Offset + 2].x)));
                double xx2 = Util.ToDouble (Calculus.NthDerivative (lambda, vals, new NumVal (points.Array[points.Offset + 1].x)));
                // f'' == 0 two points in a row then its an inflection
                if (Util.SameSign (xx1, xx2))
                    return false;

                // either an inflection or will become one
                if (!Util.SameSign (leftDeriv, xx2) || Util.SameSign (rightDeriv, xx1))
                    return false;
            }
            catch (Exception)
            {
                return true;
            }

            // The gap from p1 to p2 is cut into samp + 1 = 5 steps. tmp then holds p0, p1, four
            // new samples, p2 and p3, eight points in all.
            int samp = SAMPLE_POINTS;
            double delta = (points.Array [points.Offset + 2].x - points.Array [points.Offset + 1].x) / (samp + 1);
            int newsamp = samp + 4;
            Pair<double> [] tmp = new Pair<double> [newsamp];
            tmp [0] = points.Array [points.Offset];
            tmp [1] = points.Array [points.Offset + 1];
            double tx;
            double ty;
            for (int j = 2; j < samp + 2; ++j)
            {
                tx = xsing = tmp [j - 1].x + delta;
                ty = Util.Evaluate (lambda, tx);
                if (ty == Util.MARKER)
                    return true;

                // From j = 3 on, each new sample closes a window tmp[j-3..j] that is tested one
                // level deeper; at j = 2 there is no full window yet.
                tmp [j] = new Pair<double> (tx, ty);
                // try with the four sample point
                if (j > 2 && HasSingularity (new ArraySegment<Pair<double>> (tmp, j - 3, 4), lambda, depth - 1, ref xsing))
                    return true;
            }

            //test end point, third point of the last 4
            tmp [newsamp - 2] = points.Array [points.Offset + 2];
            // The last two windows, tmp[3..6] and tmp[4..7], reach the original p2 and p3.
            if (HasSingularity (new ArraySegment<Pair<double>> (tmp, newsamp - 5, 4), lambda, depth - 1, ref xsing))
                return true;

            //test forth point
            tmp [newsamp - 1] = points.Array [points.Offset + 3];
            if (HasSingularity (new ArraySegment<Pair<double>> (tmp, newsamp - 4, 4), lambda, depth - 1, ref xsing))
                return true;

            return false;
        }

        public bool HasSingularityY (List<Pair<double>> trace, int i, ref double xsing)
        {
            // This needs four points ending at i, none with |y| equal to MARKER, so a window never
            // spans a break marked earlier. The points are copied into an array because
            // ArraySegment wraps an array.
            if (i < 3 || Math.Abs (trace [i].y) == Util.MARKER || Math.Abs (trace [i - 1].y) == Util.MARKER || Math.Abs (trace [i - 2].y) == Util.MARKER || Math.Abs (trace [i - 3].y) == Util.MARKER)
                return false;

            //wrap around the array on top of dynamic memory
            Pair<double> [] tmp = new Pair<double> []{
                new Pair<double> (trace [i - 3].x, trace [i - 3].y),
                new Pair<double> (trace [i - 2].x, trace [i - 2].y),
                new Pair<double> (trace [i - 1].x, trace [i - 1].y),
                new Pair<double> (trace [i].x, trace [i].y)
            };
            return HasSingularity (new ArraySegment<Pair<double>> (tmp), lambdaY, SAMPLE_DEPTH, ref xsing);
        }

        public bool HasSingularityX (List<Pair<double>> trace, int i, ref double ysing)
        {
            // This is the same test with each pair swapped, so x is treated as the value and
            // lambdaX is resampled using y values as arguments.
            if (i < 3 || Math.Abs (trace [i].x) == Util.MARKER || Math.Abs (trace [i - 1].x) == Util.MARKER || Math.Abs (trace [i - 2].x) == Util.MARKER || Math.Abs (trace [i - 3].x) == Util.MARKER)
                return false;

            //wrap around the array on top of dynamic memory
            Pair<double> [] tmp = new Pair<double> [] {
                new Pair<double> (trace [i - 3].y, trace [i - 3].x),
                new Pair<double> (trace [i - 2].y, trace [i - 2].x),
                new Pair<double> (trace [i - 1].y, trace [i - 1].x),
                new Pair<double> (trace [i].y, trace [i].x)
            };
            return HasSingularity (new ArraySegment<Pair<double>> (tmp), lambdaX, SAMPLE_DEPTH, ref ysing);
        }

        public bool VerifySingularityY (double x)
        {
            // lambdaY is probed at x ± delta/2 and x ± delta using the stored delta, which is only
            // meaningful once PointEnumerator has run. Any failed evaluation (NEG_MARKER) means
            // the jump is not confirmed; otherwise the four probes go through HasSingularityY with
            // i = 3.
            Pair<double> [] pts = new Pair<double> [4] {
                new Pair<double> (x - delta, Util.MARKER),
                new Pair<double> (x - delta * 0.5, Util.MARKER),
                new Pair<double> (x + delta * 0.5, Util.MARKER),
                new Pair<double> (x + delta, Util.MARKER)
            };

            if ((pts [0].y = Util.Evaluate (lambdaY, pts [0].x)) == Util.NEG_MARKER)
                return false;
            else if ((pts [1].y = Util.Evaluate (lambdaY, pts [1].x)) == Util.NEG_MARKER)
                return false;
            else if ((pts [2].y = Util.Evaluate (lambdaY, pts [2].x)) == Util.NEG_MARKER)
                return false;
            else if ((pts [3].y = Util.Evaluate (lambdaY, pts [3].x)) == Util.NEG_MARKER)
                return false;

            double xsing = Util.MARKER;
            return HasSingularityY (new List<Pair<double>> (pts), 3, ref xsing);
        }

        public bool VerifySingularityX (double y)
        {
            // This mirrors VerifySingularityY, probing lambdaX around y and checking through
            // HasSingularityX.
            Pair<double> [] pts = new Pair<double>[4] {
                new Pair<double> (Util.MARKER, y - delta),
                new Pair<double> (Util.MARKER, y - delta * 0.5),
                new Pair<double> (Util.MARKER, y + delta * 0.5),
                new Pair<double> (Util.MARKER, y + delta)
            };

            if ((pts [0].x = Util.Evaluate (lambdaX, pts [0].y)) == Util.NEG_MARKER)
                return false;
            else if ((pts [1].x = Util.Evaluate (lambdaX, pts [1].y)) == Util.NEG_MARKER)
                return false;
            else if ((pts [2].x = Util.Evaluate (lambdaX, pts [2].y)) == Util.NEG_MARKER)
                return false;
            else if ((pts [3].x = Util.Evaluate (lambdaX, pts [3].y)) == Util.NEG_MARKER)
                return false;

            double ysing = Util.MARKER;
            return HasSingularityX (new List<Pair<double>> (pts), 3, ref ysing);
        }
        #endregion
    }
}
