using System;
using System.Collections.Generic;
using System.Linq;
using Lorrevex;
using Mpl.Run;

namespace DOE
{
    /// <summary>
    /// Taguchi orthogonal array. Regular arrays have p^b runs (p = 2, 3 or 5): their columns are
    /// the linear combinations mod p of b base columns, (p^b - 1)/(p - 1) of them. Two-level arrays
    /// of 12, 20, 24, ... runs are the Plackett-Burman designs. A mixed array of two-level and
    /// k-level factors is the product of a 2^a array and a k^b array (2^a * k^b runs); four-level
    /// factors take two columns of the 2^a array and their product. Two-level factors are coded
    /// -1/+1, others 0..k-1, as Permutations codes them. Column 0 of the raw matrix holds the
    /// block (all runs in block 1), as DoeBase reads it.
    /// </summary>
    public class Taguchi : DoeBase
    {
        int m_n2;       // two-level factors
        int m_nk;       // k-level factors
        int m_k;

        /// <summary>
        /// nfacts factors at the level count that the run count gives: 2 for 4, 8, 12, 16 ... runs,
        /// 3 for 9, 27, 81 runs, 5 for 25, 125 runs.
        /// </summary>
        public Taguchi(int nfacts, int nruns)
        {
            m_nfacts = nfacts;
            m_nruns = nruns;
            int k = regular_base(nruns);
            if (k == 0 && nruns % 4 == 0 && nruns >= 8 && nruns <= 48)
                k = 2;      // Plackett-Burman
            if (k == 0)
                AppException.Raise("invalid number of runs", 2);
            if (k == 2) { m_n2 = nfacts; m_k = 2; }
            else { m_nk = nfacts; m_k = k; }
            if (nfacts > ncolumns(nruns, k))
                AppException.Raise("too many factors for the number of runs", 1);
        }

        /// <summary>
        /// n2 two-level factors and nk factors of k levels in nruns runs, e.g. (1, 4, 3, 18).
        /// </summary>
        public Taguchi(int n2, int nk, int k, int nruns)
        {
            m_n2 = n2; m_nk = nk; m_k = k;
            m_nfacts = n2 + nk;
            m_nruns = nruns;
            if (k < 3 || k > 5)
                AppException.Raise("levels must be 3, 4 or 5", 3);
            int a, b;
            if (!split(nruns, k, out a, out b))
                AppException.Raise("invalid number of runs", 4);
            bool fits = k == 4 ? n2 + 3 * nk <= (1 << a) - 1
                               : n2 <= (1 << a) - 1 && nk <= (ipow(k, b) - 1) / (k - 1);
            if (!fits)
                AppException.Raise("too many factors for the number of runs", 1);
        }

        static int ipow(int p, int k)
        {
            int r = 1;
            for (int i = 0; i < k; i++) r *= p;
            return r;
        }

        /// <summary>
        /// nruns = 2^a * k^b (b = 0 for k = 4, whose factors come from the 2^a part).
        /// </summary>
        static bool split(int nruns, int k, out int a, out int b)
        {
            a = b = 0;
            while (nruns % 2 == 0) { nruns /= 2; a++; }
            while (k != 4 && nruns % k == 0) { nruns /= k; b++; }
            return nruns == 1;
        }

        /// <summary>
        /// 2, 3 or 5 when nruns is a power (at least the square) of it, else 0.
        /// </summary>
        static int regular_base(int nruns)
        {
            foreach (int p in new int[] { 2, 3, 5 })
            {
                int k = 0, n = nruns;
                while (n > 1 && n % p == 0) { n /= p; k++; }
                if (n == 1 && k >= 2) return p;
            }
            return 0;
        }

        static int ncolumns(int nruns, int k)
        {
            return (nruns - 1) / (k - 1);
        }

        /// <summary>
        /// Columns of the regular p^b array as coefficient vectors over the b base columns: every
        /// nonzero vector whose first nonzero coefficient is 1, base columns first.
        /// </summary>
        static List<int[]> columns(int p, int b)
        {
            List<int[]> cols = new List<int[]>();
            int n = ipow(p, b);
            for (int top = 0; top < b; top++)
            {
                for (int v = 0; v < n; v++)
                {
                    int[] coef = new int[b];
                    int x = v;
                    for (int i = 0; i < b; i++) { coef[i] = x % p; x /= p; }
                    int first = Array.FindIndex(coef, e => e != 0);
                    int last = Array.FindLastIndex(coef, e => e != 0);
                    if (last != top || coef[first] != 1) continue;
                    cols.Add(coef);
                }
            }
            return cols;
        }

        /// <summary>
        /// Level (0..p-1) of column coef at run r of the p^b array; the first base column changes
        /// slowest.
        /// </summary>
        static int level(int[] coef, int p, int r)
        {
            int s = 0;
            for (int i = coef.Length - 1; i >= 0; i--) { s += coef[i] * (r % p); r /= p; }
            return s % p;
        }

        internal override double[,] getDesignMatrix()
        {
            double[,] D = new double[m_nruns, m_nfacts + 1];
            for (int r = 0; r < m_nruns; r++)
                D[r, 0] = 1;

            if (m_k == 2 && regular_base(m_nruns) != 2)
            {
                // Plackett-Burman: its first nfacts columns, already -1/+1.
                double[,] pb = new PlackettBurman(m_nruns).getDesignMatrix();
                for (int r = 0; r < m_nruns; r++)
                    for (int f = 0; f < m_nfacts; f++)
                        D[r, f + 1] = pb[r, f];
                return D;
            }

            int a, b;
            if (m_k == 2) { a = 0; while ((1 << a) < m_nruns) a++; b = 0; }
            else split(m_nruns, m_k, out a, out b);
            // Run r is the pair (r / nk, r % nk) of runs of the 2^a and k^b arrays.
            int nkruns = m_k == 4 ? 1 : ipow(m_k, b);
            List<int[]> c2 = columns(2, a);
            bool[] used = new bool[c2.Count];
            int fc = 1;
            if (m_k == 4)
            {
                // A four-level factor takes two unused columns and their product (the column
                // whose coefficients are their sum mod 2), levels 2*x + y.
                for (int n = 0; n < m_nk; n++, fc++)
                {
                    int i, j = 0, k = -1;
                    for (i = 0; i < c2.Count && k < 0; i++)
                    {
                        if (used[i]) continue;
                        for (j = i + 1; j < c2.Count; j++)
                        {
                            if (used[j]) continue;
                            int[] sum = new int[a];
                            for (int t = 0; t < a; t++) sum[t] = (c2[i][t] + c2[j][t]) % 2;
                            k = c2.FindIndex(col => col.SequenceEqual(sum));
                            if (k >= 0 && !used[k]) break;
                            k = -1;
                        }
                        if (k >= 0) break;
                    }
                    if (k < 0)
                        AppException.Raise("too many factors for the number of runs", 1);
                    used[i] = used[j] = used[k] = true;
                    for (int r = 0; r < m_nruns; r++)
                        D[r, fc] = 2 * level(c2[i], 2, r) + level(c2[j], 2, r);
                }
            }
            int c = 0;
            for (int n = 0; n < m_n2; n++, fc++)
            {
                while (used[c]) c++;
                used[c] = true;
                for (int r = 0; r < m_nruns; r++)
                    D[r, fc] = level(c2[c], 2, r / nkruns) == 0 ? -1 : 1;
            }
            if (m_k != 4)
            {
                List<int[]> ck = columns(m_k, b);
                for (int n = 0; n < m_nk; n++, fc++)
                    for (int r = 0; r < m_nruns; r++)
                        D[r, fc] = level(ck[n], m_k, r % nkruns);
            }
            return D;
        }
    }
}
