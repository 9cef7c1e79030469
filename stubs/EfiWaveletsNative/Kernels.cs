// Stand-in for the native half of the Efi.Wavelets library (its C++ wavelet kernels are not in the
// tree and no served package has them): the Daubechies filters and the periodic discrete wavelet
// transform and its inverse. Only what Efi.Wavelets calls.
using System;
using System.Numerics;
using MathNet.Numerics;

namespace EfiWaveletsNative
{
    public static class Kernels
    {
        /// <summary>
        /// The Daubechies low-pass filter of n coefficients (n even, n/2 vanishing moments), summing
        /// to sqrt(2): the minimum-phase factor of the half-band polynomial, found from the roots of
        /// P(y) = sum over k &lt; p of C(p-1+k, k) y^k with y = (2 - z - 1/z)/4 (MathNet finds them).
        /// </summary>
        public static double[] Daubechies(int n)
        {
            int p = n / 2;
            double[] py = new double[p];
            for (int k = 0; k < p; k++) py[k] = SpecialFunctions.Binomial(p - 1 + k, k);
            Complex[] h = { Complex.One };
            for (int k = 0; k < p; k++) h = Times(h, Complex.One);
            if (p > 1)
                foreach (Complex y in new Polynomial(py).Roots())
                {
                    // z + 1/z = 2 - 4y: of the two roots, the one inside the unit circle.
                    Complex b = 2 - 4 * y, s = Complex.Sqrt(b * b - 4);
                    Complex z = (b + s) / 2;
                    if (z.Magnitude > 1) z = (b - s) / 2;
                    h = Times(h, -z);
                }
            double sum = 0;
            foreach (Complex c in h) sum += c.Real;
            double[] r = new double[n];
            for (int k = 0; k < n; k++) r[k] = h[n - 1 - k].Real * Math.Sqrt(2) / sum;
            return r;
        }

        /// <summary>Multiplies the polynomial c (ascending powers) by (z + a).</summary>
        static Complex[] Times(Complex[] c, Complex a)
        {
            Complex[] r = new Complex[c.Length + 1];
            for (int i = 0; i < c.Length; i++) { r[i] += a * c[i]; r[i + 1] += c[i]; }
            return r;
        }

        /// <summary>The high-pass filter of the same length: g[k] = (-1)^k h[n-1-k].</summary>
        static double[] HighPass(double[] h)
        {
            double[] g = new double[h.Length];
            for (int k = 0; k < h.Length; k++) g[k] = (k % 2 == 0 ? 1 : -1) * h[h.Length - 1 - k];
            return g;
        }

        /// <summary>
        /// Periodic discrete wavelet transform of x to the given number of levels: the result holds
        /// the smooth coefficients of the last level, then the details of that level, then of each
        /// earlier level, the first level's in the second half. x's length must be a multiple of 2^levels.
        /// </summary>
        public static double[] Dwt(double[] x, int levels, double[] h)
        {
            double[] g = HighPass(h), w = (double[])x.Clone();
            for (int n = x.Length, l = 0; l < levels; l++, n /= 2)
            {
                double[] t = new double[n];
                for (int i = 0; i < n / 2; i++)
                    for (int k = 0; k < h.Length; k++)
                    {
                        double v = w[(2 * i + k) % n];
                        t[i] += h[k] * v;
                        t[n / 2 + i] += g[k] * v;
                    }
                Array.Copy(t, w, n);
            }
            return w;
        }

        /// <summary>The inverse of Dwt with the same levels and filter.</summary>
        public static double[] Idwt(double[] w, int levels, double[] h)
        {
            double[] g = HighPass(h), x = (double[])w.Clone();
            for (int l = levels - 1; l >= 0; l--)
            {
                int n = w.Length >> l;
                double[] t = new double[n];
                for (int i = 0; i < n / 2; i++)
                    for (int k = 0; k < h.Length; k++)
                        t[(2 * i + k) % n] += h[k] * x[i] + g[k] * x[n / 2 + i];
                Array.Copy(t, x, n);
            }
            return x;
        }
    }
}
