using Lorrevex;
using Mpl.Run;
using System;

namespace Efi
{
    /****************************************
     * Name: Calculus
     * Desc: numeric calculus on worksheet
     *       functions
     ***************************************/
    public static class Calculus
    {
        const int NTAB = 10;          // rows of the extrapolation table
        const double CON = 1.4;       // step reduction per row
        const double CON2 = CON * CON;
        const double SAFE = 2.0;      // stop once the error grows by this factor

        /// <summary>
        /// Derivative of order n (0 to 5) of the one-argument function f at x. The n-th central
        /// difference with step h is extrapolated to h = 0 (Ridders' method): the step shrinks by
        /// CON per row and each column removes the next even power of h. The result has f's unit
        /// over x's unit to the n-th power.
        /// </summary>
        public static object NthDerivative (Function f, object n, object x)
        {
            int order = ((DimVal)n).asInt (2);
            if (order < 0 || order > 5)
                AppException.Raise ("order must be between 0 and 5", 2);
            NumVal x0 = x as NumVal;
            if (x0 == null || x0.Imag != 0.0)
                AppException.Raise ("must be real scalar", 3);
            if (order == 0)
                return f.Call (x);

            Dim xdim = x0.m_dim;
            double xv = x0.Real;
            Dim fdim = null;

            // Binomial weights of the n-th central difference at x + (n/2 - i) h.
            double[] w = new double[order + 1];
            w[0] = 1.0;
            for (int i = 1; i <= order; i++)
                w[i] = -w[i - 1] * (order - i + 1) / i;

            double h = 0.1 * Math.Max (Math.Abs (xv), 1.0) * order;
            double[,] re = new double[NTAB, NTAB];
            double[,] im = new double[NTAB, NTAB];
            double best_re = double.NaN, best_im = 0.0, err = double.MaxValue;
            for (int i = 0; i < NTAB; i++, h /= CON)
            {
                double sr = 0.0, si = 0.0;
                for (int k = 0; k <= order; k++)
                {
                    NumVal y = f.Call (new NumVal (xv + (order / 2.0 - k) * h, 0.0, xdim)) as NumVal;
                    if (y == null)
                        AppException.Raise ("must be scalar");
                    fdim = Dim.Eq (fdim, y.m_dim);
                    sr += w[k] * y.Real;
                    si += w[k] * y.Imag;
                }
                re[0, i] = sr / Math.Pow (h, order);
                im[0, i] = si / Math.Pow (h, order);
                double fac = CON2;
                for (int j = 1; j <= i; j++, fac *= CON2)
                {
                    re[j, i] = (re[j - 1, i] * fac - re[j - 1, i - 1]) / (fac - 1.0);
                    im[j, i] = (im[j - 1, i] * fac - im[j - 1, i - 1]) / (fac - 1.0);
                    double errt = Math.Max (Math.Abs (re[j, i] - re[j - 1, i]), Math.Abs (re[j, i] - re[j - 1, i - 1]))
                                + Math.Max (Math.Abs (im[j, i] - im[j - 1, i]), Math.Abs (im[j, i] - im[j - 1, i - 1]));
                    if (errt <= err)
                    {
                        err = errt;
                        best_re = re[j, i];
                        best_im = im[j, i];
                    }
                }
                // A higher order row that is worse than the last one by SAFE means rounding
                // errors have taken over.
                if (i > 0 && Math.Abs (re[i, i] - re[i - 1, i - 1]) + Math.Abs (im[i, i] - im[i - 1, i - 1]) >= SAFE * err)
                    break;
            }
            return new NumVal (best_re, best_im, Dim.Div (fdim, Dim.Pwr (xdim, order)));
        }

        // Gauss-Kronrod 7-15 nodes (0 and the positive half) and weights.
        static readonly double[] XK = { 0.0, 0.207784955007898467600689403773245, 0.405845151377397166906606412076961,
            0.586087235467691130294144845693013, 0.741531185599394439863864773280788, 0.864864423359769072789712788640926,
            0.949107912342758524526189684047851, 0.991455371120812639206854697526329 };
        static readonly double[] WK = { 0.209482141084727828012999174891714, 0.204432940075298892414161999234649,
            0.190350578064785409913256402421014, 0.169004726639267902826583426598550, 0.140653259715525918745189590510238,
            0.104790010322250183839876322541518, 0.063092092629978553290700663189204, 0.022935322010529224963732008058970 };
        static readonly double[] WG = { 0.417959183673469387755102040816327, 0.381830050505118944950369775488975,
            0.279705391489276667901467771423780, 0.129484966168869693270611432679082 };

        /// <summary>
        /// The definite integral of the one-argument function f from a to b, to the tolerance tol
        /// (the worksheet's TOL, relative to the integral), by adaptive Gauss-Kronrod quadrature;
        /// method 0 is the automatic choice, the one the calculus module passes. The result has f's
        /// unit times the unit of the limits.
        /// </summary>
        public static object Integrate (object tol, Function f, object a, object b, int method)
        {
            NumVal lo = a as NumVal, hi = b as NumVal;
            if (lo == null || lo.Imag != 0.0)
                AppException.Raise ("must be real scalar", 3);
            if (hi == null || hi.Imag != 0.0)
                AppException.Raise ("must be real scalar", 4);
            Dim xdim = Dim.Eq (lo.m_dim, hi.m_dim, 4);
            double eps = Math.Max (Util.ToDouble (tol, 1), 1e-15);
            Dim fdim = null;
            Func<double, double[]> F = t =>
            {
                NumVal y = f.Call (new NumVal (t, 0.0, xdim)) as NumVal;
                if (y == null)
                    AppException.Raise ("must be scalar", 2);
                fdim = Dim.Eq (fdim, y.m_dim);
                return new[] { y.Real, y.Imag };
            };

            // Intervals still to refine, each with its estimate and error; the worst is split in
            // two until the summed error is within eps of the integral.
            var parts = new System.Collections.Generic.List<double[]> { Kronrod (F, lo.Real, hi.Real) };
            for (int n = 0; ; n++)
            {
                double re = 0.0, im = 0.0, err = 0.0;
                int worst = 0;
                for (int i = 0; i < parts.Count; i++)
                {
                    re += parts[i][2];
                    im += parts[i][3];
                    err += parts[i][4];
                    if (parts[i][4] > parts[worst][4])
                        worst = i;
                }
                if (err <= eps * Math.Max (Math.Sqrt (re * re + im * im), eps))
                    return new NumVal (re, im, Dim.Mult (fdim, xdim));
                if (n == 1000 || double.IsNaN (err))
                    AppException.Raise ("did not converge");
                double[] w = parts[worst];
                double mid = 0.5 * (w[0] + w[1]);
                parts[worst] = Kronrod (F, w[0], mid);
                parts.Add (Kronrod (F, mid, w[1]));
            }
        }

        // [from, to, real, imaginary, error estimate] of the 15-point Kronrod rule on [a, b].
        static double[] Kronrod (Func<double, double[]> f, double a, double b)
        {
            double c = 0.5 * (a + b), h = 0.5 * (b - a);
            double[] y = f (c);
            double kr = WK[0] * y[0], ki = WK[0] * y[1], gr = WG[0] * y[0], gi = WG[0] * y[1];
            for (int i = 1; i < XK.Length; i++)
            {
                double[] y1 = f (c - h * XK[i]), y2 = f (c + h * XK[i]);
                kr += WK[i] * (y1[0] + y2[0]);
                ki += WK[i] * (y1[1] + y2[1]);
                // The Gauss nodes are the Kronrod nodes of even index.
                if (i % 2 == 0)
                {
                    gr += WG[i / 2] * (y1[0] + y2[0]);
                    gi += WG[i / 2] * (y1[1] + y2[1]);
                }
            }
            return new[] { a, b, kr * h, ki * h, Math.Abs (h) * (Math.Abs (kr - gr) + Math.Abs (ki - gi)) };
        }
    }
}
