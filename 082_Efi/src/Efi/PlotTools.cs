using Lorrevex;
using Mpl.Run;
using System;
using System.Collections.Generic;

namespace Efi
{
    /****************************************
     * Name: PlotTools
     * Desc: thinning of plot data (ReduceData)
     ***************************************/
    class PlotTools
    {
        /// <summary>
        /// Drops each point that lies closer than percent % of the data range to the last point
        /// kept, distances measured with x and y each scaled by its own range. The first and the
        /// last point stay. xs and ys are replaced by the kept points; the result is {xs, ys}.
        /// </summary>
        public object EliminateNearPoints (ref MatVal xs, ref MatVal ys, double percent)
        {
            double sx, sy;
            int n = Check (xs, ys, out sx, out sy);
            double tol = percent / 100.0;
            List<int> keep = new List<int> ();
            for (int i = 0; i < n; i++)
            {
                if (i == 0 || i == n - 1 || Distance (xs, ys, keep[keep.Count - 1], i, sx, sy) >= tol)
                    keep.Add (i);
            }
            return Result (ref xs, ref ys, keep);
        }

        /// <summary>
        /// Drops each point that lies closer than percent % of the data range to the line from
        /// the last point kept to the point after it, but at most ncollinear points in a row, so
        /// that a long straight run keeps every (ncollinear+1)-th point. The first and the last
        /// point stay; the result is {xs, ys}.
        /// </summary>
        public object EliminateCollinearPoints (ref MatVal xs, ref MatVal ys, double percent, uint ncollinear)
        {
            double sx, sy;
            int n = Check (xs, ys, out sx, out sy);
            double tol = percent / 100.0;
            List<int> keep = new List<int> ();
            uint dropped = 0;
            for (int i = 0; i < n; i++)
            {
                if (i > 0 && i < n - 1 && dropped < ncollinear && LineDistance (xs, ys, keep[keep.Count - 1], i, i + 1, sx, sy) < tol)
                {
                    dropped++;
                    continue;
                }
                keep.Add (i);
                dropped = 0;
            }
            return Result (ref xs, ref ys, keep);
        }

        static int Check (MatVal xs, MatVal ys, out double sx, out double sy)
        {
            if (xs == null || !xs.IsRealVector)
                AppException.Raise ("must be real vector", 1);
            if (ys == null || !ys.IsRealVector)
                AppException.Raise ("must be real vector", 2);
            if (xs.Rows != ys.Rows)
                AppException.Raise ("vectors must have the same length", 2);
            sx = Range (xs);
            sy = Range (ys);
            return xs.Rows;
        }

        /// <summary>
        /// max - min of the finite entries; 1 when they are all equal, so that the axis does not
        /// scale.
        /// </summary>
        static double Range (MatVal v)
        {
            double lo = double.MaxValue, hi = double.MinValue;
            for (int i = 0; i < v.Rows; i++)
            {
                double d = v.get_real (i);
                if (Util.IsFinite (d))
                {
                    lo = Math.Min (lo, d);
                    hi = Math.Max (hi, d);
                }
            }
            return hi > lo ? hi - lo : 1.0;
        }

        static double Distance (MatVal xs, MatVal ys, int a, int b, double sx, double sy)
        {
            double dx = (xs.get_real (b) - xs.get_real (a)) / sx;
            double dy = (ys.get_real (b) - ys.get_real (a)) / sy;
            return Math.Sqrt (dx * dx + dy * dy);
        }

        /// <summary>
        /// Scaled distance of point p from the line through a and b (from a when a and b
        /// coincide).
        /// </summary>
        static double LineDistance (MatVal xs, MatVal ys, int a, int p, int b, double sx, double sy)
        {
            double ax = xs.get_real (a) / sx, ay = ys.get_real (a) / sy;
            double bx = xs.get_real (b) / sx - ax, by = ys.get_real (b) / sy - ay;
            double px = xs.get_real (p) / sx - ax, py = ys.get_real (p) / sy - ay;
            double len = Math.Sqrt (bx * bx + by * by);
            if (len == 0.0)
                return Math.Sqrt (px * px + py * py);
            return Math.Abs (bx * py - by * px) / len;
        }

        static object Result (ref MatVal xs, ref MatVal ys, List<int> keep)
        {
            MatVal x = new MatVal (keep.Count);
            MatVal y = new MatVal (keep.Count);
            for (int i = 0; i < keep.Count; i++)
            {
                x.m_rarr[i] = xs.get_real (keep[i]);
                y.m_rarr[i] = ys.get_real (keep[i]);
            }
            x.m_dim = xs.m_dim;
            y.m_dim = ys.m_dim;
            xs = x;
            ys = y;
            return MatVal.Pair (xs, ys);
        }
    }
}
