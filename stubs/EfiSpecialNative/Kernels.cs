// Stand-in for the native half of the Efi.Special library (its C++ kernels are not in the tree and no
// served package has them): orthogonal polynomials and the hypergeometric series that Efi.Special's
// Module1 hands real arguments to. Only the members Module1 calls.
using System;

namespace EfiSpecialNative
{
    public static class Kernels
    {
        /// <summary>Hermite polynomial H_n(x): H0 = 1, H1 = 2x, H(k+1) = 2x Hk - 2k H(k-1).</summary>
        public static double Hermite(int n, double x)
        {
            double p0 = 1, p1 = 2 * x;
            if (n == 0) return p0;
            for (int k = 1; k < n; k++) { double p2 = 2 * x * p1 - 2 * k * p0; p0 = p1; p1 = p2; }
            return p1;
        }

        /// <summary>Laguerre polynomial L_n(x): (k+1) L(k+1) = (2k+1-x) Lk - k L(k-1).</summary>
        public static double Laguerre(int n, double x)
        {
            double p0 = 1, p1 = 1 - x;
            if (n == 0) return p0;
            for (int k = 1; k < n; k++) { double p2 = ((2 * k + 1 - x) * p1 - k * p0) / (k + 1); p0 = p1; p1 = p2; }
            return p1;
        }

        /// <summary>Legendre polynomial P_n(x): (k+1) P(k+1) = (2k+1) x Pk - k P(k-1).</summary>
        public static double Legendre(int n, double x)
        {
            double p0 = 1, p1 = x;
            if (n == 0) return p0;
            for (int k = 1; k < n; k++) { double p2 = ((2 * k + 1) * x * p1 - k * p0) / (k + 1); p0 = p1; p1 = p2; }
            return p1;
        }

        /// <summary>Chebyshev polynomial of the first kind T_n(x) (second kind U_n(x) when second is true).</summary>
        public static double Chebyshev(int n, double x, bool second)
        {
            double p0 = 1, p1 = second ? 2 * x : x;
            if (n == 0) return p0;
            for (int k = 1; k < n; k++) { double p2 = 2 * x * p1 - p0; p0 = p1; p1 = p2; }
            return p1;
        }

        /// <summary>Jacobi polynomial P_n^(a,b)(x) by its three-term recurrence.</summary>
        public static double Jacobi(int n, double a, double b, double x)
        {
            double p0 = 1, p1 = 0.5 * (a - b + (a + b + 2) * x);
            if (n == 0) return p0;
            for (int k = 2; k <= n; k++)
            {
                double c = 2 * k + a + b;
                double a1 = 2 * k * (k + a + b) * (c - 2);
                double a2 = (c - 1) * (a * a - b * b);
                double a3 = (c - 2) * (c - 1) * c;
                double a4 = 2 * (k + a - 1) * (k + b - 1) * c;
                double p2 = ((a2 + a3 * x) * p1 - a4 * p0) / a1;
                p0 = p1; p1 = p2;
            }
            return p1;
        }

        /// <summary>Gauss hypergeometric series 2F1(a, b; c; x) for |x| &lt; 1 (NaN where the series
        /// does not converge).</summary>
        public static double Hypergeometric2F1(double a, double b, double c, double x)
        {
            if (Math.Abs(x) >= 1) return double.NaN;
            return Series(new[] { a, b }, c, x);
        }

        /// <summary>Kummer's confluent hypergeometric series 1F1(a; b; x).</summary>
        public static double Hypergeometric1F1(double a, double b, double x)
        {
            return Series(new[] { a }, b, x);
        }

        static double Series(double[] up, double down, double x)
        {
            double sum = 1, term = 1;
            for (int k = 0; k < 100000; k++)
            {
                double f = x / ((down + k) * (k + 1));
                foreach (double u in up) f *= u + k;
                term *= f;
                sum += term;
                if (term == 0 || Math.Abs(term) <= 1e-16 * Math.Abs(sum)) break;
            }
            return sum;
        }
    }
}
