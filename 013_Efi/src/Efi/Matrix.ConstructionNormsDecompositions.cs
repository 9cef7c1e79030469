// The other half of Efi.Matrix: the worksheet matrix functions that the function table
// (111_McdDynamicEfi) and the generated modules bind and matrix++.cs does not hold. Written from
// their callers; decompositions are handed on to Math.NET Numerics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    public partial struct Matrix
    {
        // ---- construction

        public static object identity(object n)
        {
            int k = Count(n, 1);
            return Module1.ToMatVal(Matrix<double>.Build.DenseIdentity(k), Dim.identity);
        }

        /// <summary>
        /// The m x n matrix whose element (i, j) is f(i, j), i and j counted from 0.
        /// </summary>
        public static object matrix(object m, object n, object f)
        {
            int rows = Count(m, 1), cols = Count(n, 2);
            Function fn = f as Function;
            if (fn == null)
                AppException.Raise("must be function", 3);
            MatVal ret = new MatVal(rows, cols);
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    ret.SetAt(i, j, fn.Call_2<object, object, object>(new NumVal(i, 0.0, Dim.identity), new NumVal(j, 0.0, Dim.identity)));
            return ret;
        }

        /// <summary>
        /// The vector of a range's values; a vector stays as it is.
        /// </summary>
        public static object vec0(object a)
        {
            RngVal r = a as RngVal;
            if (r != null)
                return new MatVal(r);
            MatVal m = a as MatVal;
            if (m == null || !m.IsVector)
                AppException.Raise("must be range", 1);
            return m;
        }

        /// <summary>
        /// A square matrix with the vector v on its diagonal.
        /// </summary>
        public static object diag(object v)
        {
            MatVal m = Vector(v, 1);
            MatVal ret = new MatVal(m.Rows, m.Rows);
            ret.m_dim = Module1.UnitOf(m);
            for (int i = 0; i < m.Rows; i++)
                ret.SetAt(i, i, m.GetAt(i, 0));
            return ret;
        }

        // ---- shape and elements

        public static object length(object v)
        {
            return new NumVal(Vector(v, 1).Rows, 0.0, Dim.identity);
        }

        // The index of the last element of v.
        public static object last(int o, object v)
        {
            return new NumVal(Vector(v, 1).Rows - 1 + o, 0.0, Dim.identity);
        }

        /// <summary>
        /// Rows ir..jr and columns ic..jc of A (origin o); a first index above the second takes
        /// the rows or columns in reverse order.
        /// </summary>
        public static object submatrix(int o, object A, object ir, object jr, object ic, object jc)
        {
            MatVal m = Module1.ha(A, 1);
            int r0 = Index(ir, o, m.Rows, 2), r1 = Index(jr, o, m.Rows, 3);
            int c0 = Index(ic, o, m.Cols, 4), c1 = Index(jc, o, m.Cols, 5);
            int dr = r1 >= r0 ? 1 : -1, dc = c1 >= c0 ? 1 : -1;
            MatVal ret = new MatVal(Math.Abs(r1 - r0) + 1, Math.Abs(c1 - c0) + 1);
            ret.m_dim = m.m_dim;
            for (int i = 0; i < ret.Rows; i++)
                for (int j = 0; j < ret.Cols; j++)
                    ret.SetAt(i, j, m.GetAt(r0 + i * dr, c0 + j * dc));
            return ret;
        }

        /// <summary>
        /// The elements of a vector in reverse order, or the rows of a matrix.
        /// </summary>
        public static object reverse(object a)
        {
            MatVal m = Module1.ha(a, 1);
            return Permute(m, Enumerable.Range(0, m.Rows).Reverse().ToArray(), true);
        }

        public static object sort(object v)
        {
            MatVal m = Vector(v, 1);
            return Permute(m, SortOrder(m, Enumerable.Range(0, m.Rows).Select(i => new[] { i, 0 }), 1), true);
        }

        // The rows of A, ordered by column j.
        public static object csort(int o, object A, object j)
        {
            MatVal m = Module1.ha(A, 1);
            int c = Index(j, o, m.Cols, 2);
            return Permute(m, SortOrder(m, Enumerable.Range(0, m.Rows).Select(i => new[] { i, c }), 1), true);
        }

        // The columns of A, ordered by row i.
        public static object rsort(int o, object A, object i)
        {
            MatVal m = Module1.ha(A, 1);
            int r = Index(i, o, m.Rows, 2);
            return Permute(m, SortOrder(m, Enumerable.Range(0, m.Cols).Select(k => new[] { r, k }), 1), false);
        }

        // ---- extremes and integers

        public static object max(object[] args)
        {
            return Extreme(args, 1);
        }

        public static object min(object[] args)
        {
            return Extreme(args, -1);
        }

        public static object gcd(object[] args)
        {
            long g = 0;
            foreach (long k in Integers(args))
                g = Gcd(g, k);
            return new NumVal(g, 0.0, Dim.identity);
        }

        public static object lcm(object[] args)
        {
            long l = 1;
            foreach (long k in Integers(args))
                l = k == 0 || l == 0 ? 0 : l / Gcd(l, k) * k;
            return new NumVal(l, 0.0, Dim.identity);
        }

        // ---- square matrices

        // The trace.
        public static object tr(object a)
        {
            MatVal m = Square(a, 1);
            return Module1.ToNumVal(Module1.Dense(m, 1).Trace(), Module1.UnitOf(m));
        }

        // The magnitude of a vector.
        public static object norm_f(object v)
        {
            MatVal m = Vector(v, 1);
            return new NumVal(Module1.Dense(m, 1).Column(0).L2Norm(), 0.0, Module1.UnitOf(m));
        }

        public static object norm1(object a)
        {
            MatVal m = Square(a, 1);
            return new NumVal(Module1.Dense(m, 1).L1Norm(), 0.0, Module1.UnitOf(m));
        }

        public static object norm2(object a)
        {
            MatVal m = Square(a, 1);
            return new NumVal(Module1.Dense(m, 1).L2Norm(), 0.0, Module1.UnitOf(m));
        }

        public static object norme(object a)
        {
            MatVal m = Square(a, 1);
            return new NumVal(Module1.Dense(m, 1).FrobeniusNorm(), 0.0, Module1.UnitOf(m));
        }

        public static object normi(object a)
        {
            MatVal m = Square(a, 1);
            return new NumVal(Module1.Dense(m, 1).InfinityNorm(), 0.0, Module1.UnitOf(m));
        }

        // Condition numbers: the norm of M times the norm of its inverse.
        public static object cond1(object a)
        {
            return Condition(a, x => x.L1Norm());
        }

        public static object conde(object a)
        {
            return Condition(a, x => x.FrobeniusNorm());
        }

        public static object condi(object a)
        {
            return Condition(a, x => x.InfinityNorm());
        }

        public static object cond2(object a)
        {
            MatVal m = Square(a, 1);
            Vector<Complex> s = Module1.Dense(m, 1).Svd(false).S;
            double smin = s.Count == 0 ? 0.0 : s[s.Count - 1].Real;
            if (smin == 0.0)
                AppException.Raise("singular matrix", 1);
            return new NumVal(s[0].Real / smin, 0.0, Dim.identity);
        }

        /// <summary>
        /// The unit-length eigenvector of M for the eigenvalue z (the closest one M has).
        /// </summary>
        public static object eigenvec(object a, object z)
        {
            MatVal m = Square(a, 1);
            NumVal n = z as NumVal;
            if (n == null)
                AppException.Raise("must be scalar", 2);
            Dim.Eq(Module1.UnitOf(m), n.m_dim, 2);
            Evd<Complex> evd = Module1.Dense(m, 1).Evd();
            Complex target = new Complex(n.Data.rp, n.Data.ip);
            int best = 0;
            for (int k = 1; k < evd.EigenValues.Count; k++)
                if (Complex.Abs(evd.EigenValues[k] - target) < Complex.Abs(evd.EigenValues[best] - target))
                    best = k;
            Vector<Complex> v = evd.EigenVectors.Column(best);
            v = v.Divide(v.L2Norm());
            return Module1.ToMatVal(v.ToColumnMatrix(), Dim.identity);
        }

        // ---- decompositions of real matrices

        /// <summary>
        /// P, L and U side by side (n x 3n): P M = L U, L unit lower triangular.
        /// </summary>
        public static object lu(object a)
        {
            MatVal m = Square(a, 1);
            LU<Complex> f = Module1.Dense(m, 1).LU();
            int n = m.Rows;
            Matrix<Complex> l = f.L, u = f.U;
            Matrix<Complex> p = Matrix<Complex>.Build.DenseIdentity(n);
            p.PermuteRows(f.P);
            return augment(new object[] { Module1.ToMatVal(p.Transpose(), Dim.identity), Module1.ToMatVal(l, Dim.identity), Module1.ToMatVal(u, Module1.UnitOf(m)) });
        }

        /// <summary>
        /// Q and R side by side: M = Q R, Q orthonormal (m x m), R upper triangular (m x n).
        /// </summary>
        public static object qr(object a)
        {
            MatVal m = Module1.ha(a, 1);
            QR<double> f = Module1.DenseReal(m, 1).QR(QRMethod.Full);
            return augment(new object[] { Module1.ToMatVal(f.Q, Dim.identity), Module1.ToMatVal(f.R, Module1.UnitOf(m)) });
        }

        /// <summary>
        /// L with L L^T = M, read from the upper triangle of M.
        /// </summary>
        public static object cholesky(object a)
        {
            MatVal m = Square(a, 1);
            Matrix<double> x = Module1.DenseReal(m, 1);
            Matrix<double> s = x.UpperTriangle() + x.StrictlyUpperTriangle().Transpose();
            Cholesky<double> f = null;
            try { f = s.Cholesky(); }
            catch (ArgumentException) { AppException.Raise("must be positive definite", 1); }
            return Module1.ToMatVal(f.Factor, Dim.Pwr(Module1.UnitOf(m), 0.5));
        }

        /// <summary>
        /// U stacked on V (m >= n): M = U diag(s) V^T, U m x n, V n x n.
        /// </summary>
        public static object svd(object a)
        {
            MatVal m = Module1.ha(a, 1);
            if (m.Rows < m.Cols)
                AppException.Raise("must have at least as many rows as columns", 1);
            Svd<double> f = Module1.DenseReal(m, 1).Svd(true);
            Matrix<double> u = f.U.SubMatrix(0, m.Rows, 0, m.Cols);
            return stack(new object[] { Module1.ToMatVal(u, Dim.identity), Module1.ToMatVal(f.VT.Transpose(), Dim.identity) });
        }

        public static object rank(object a)
        {
            MatVal m = Module1.ha(a, 1);
            return new NumVal(Module1.DenseReal(m, 1).Rank(), 0.0, Dim.identity);
        }

        /// <summary>
        /// The left inverse L (L M = I) of an m x n matrix, m >= n: singular values up to t times
        /// the largest count as zero.
        /// </summary>
        public static object geninv(double t, object a)
        {
            MatVal m = Module1.ha(a, 1);
            if (m.Rows < m.Cols)
                AppException.Raise("must have at least as many rows as columns", 1);
            Svd<double> f = Module1.DenseReal(m, 1).Svd(true);
            double cut = f.S.Count == 0 ? 0.0 : t * f.S[0];
            Matrix<double> sinv = Matrix<double>.Build.Dense(m.Cols, m.Rows);
            for (int k = 0; k < f.S.Count; k++)
                if (f.S[k] > cut)
                    sinv[k, k] = 1.0 / f.S[k];
            return Module1.ToMatVal(f.VT.Transpose() * sinv * f.U.Transpose(), Dim.Div(Dim.identity, Module1.UnitOf(m)));
        }

        /// <summary>
        /// The reduced row echelon form (each pivot 1, the rest of its column 0).
        /// </summary>
        public static object rref(object a)
        {
            MatVal m = Module1.ha(a, 1);
            Matrix<double> x = Module1.DenseReal(m, 1);
            double tol = 1e-12 * Math.Max(1.0, x.InfinityNorm());
            int row = 0;
            for (int c = 0; c < x.ColumnCount && row < x.RowCount; c++)
            {
                int p = row;
                for (int i = row + 1; i < x.RowCount; i++)
                    if (Math.Abs(x[i, c]) > Math.Abs(x[p, c]))
                        p = i;
                if (Math.Abs(x[p, c]) <= tol)
                {
                    for (int i = row; i < x.RowCount; i++)
                        x[i, c] = 0.0;
                    continue;
                }
                Vector<double> pr = x.Row(p);
                x.SetRow(p, x.Row(row));
                x.SetRow(row, pr / pr[c]);
                for (int i = 0; i < x.RowCount; i++)
                    if (i != row)
                        x.SetRow(i, x.Row(i) - x[i, c] * x.Row(row));
                row++;
            }
            return Module1.ToMatVal(x, Dim.identity);
        }

        // ---- helpers

        static int Count(object n, uint param)
        {
            DimVal d = n as DimVal;
            if (d == null)
                AppException.Raise("must be positive integer", param);
            int k = d.asDimlessInt(param);
            if (k <= 0)
                AppException.Raise("must be positive integer", param);
            return k;
        }

        static int Index(object v, int o, int n, uint param)
        {
            DimVal d = v as DimVal;
            if (d == null)
                AppException.Raise("must be integer", param);
            int i = d.asInt(param) - o;
            if (i < 0 || i >= n)
                AppException.Raise("index out of range", param);
            return i;
        }

        static MatVal Vector(object v, uint param)
        {
            MatVal m = v as MatVal;
            if (m == null || !m.IsVector)
                AppException.Raise("must be vector", param);
            return m;
        }

        static MatVal Square(object a, uint param)
        {
            MatVal m = Module1.ha(a, param);
            if (m.Rows != m.Cols)
                AppException.Raise("must be square", param);
            return m;
        }

        static object Condition(object a, Func<Matrix<Complex>, double> norm)
        {
            MatVal m = Square(a, 1);
            Matrix<Complex> x = Module1.Dense(m, 1);
            Matrix<Complex> y = Module1.Dense(Module1.Inv(m), 1);
            return new NumVal(norm(x) * norm(y), 0.0, Dim.identity);
        }

        // The order that puts the real values in the given cells in ascending order (stable).
        static int[] SortOrder(MatVal m, IEnumerable<int[]> cells, uint param)
        {
            var keys = cells.Select(c => m.GetAt(c[0], c[1]) as NumVal).ToArray();
            Dim d = null;
            foreach (NumVal k in keys)
            {
                if (k == null || k.Data.ip != 0.0)
                    AppException.Raise("must be real", param);
                d = Dim.Eq(d, k.m_dim, param);
            }
            return Enumerable.Range(0, keys.Length).OrderBy(k => keys[k].Data.rp).ToArray();
        }

        // The rows (or the columns) of m in the given order.
        static MatVal Permute(MatVal m, int[] order, bool rows)
        {
            MatVal ret = new MatVal(m.Rows, m.Cols);
            ret.m_dim = m.m_dim;
            for (int i = 0; i < m.Rows; i++)
                for (int j = 0; j < m.Cols; j++)
                    ret.SetAt(i, j, rows ? m.GetAt(order[i], j) : m.GetAt(i, order[j]));
            return ret;
        }

        // The largest (sign 1) or smallest (sign -1) of all the scalars and matrix elements;
        // complex values give the extreme real part plus i times the extreme imaginary part.
        static object Extreme(object[] args, int sign)
        {
            bool any = false, complex = false;
            double re = 0.0, im = 0.0;
            Dim d = null;
            for (int k = 0; k < args.Length; k++)
            {
                IEnumerable<object> elems;
                MatVal m = args[k] as MatVal;
                if (m != null)
                {
                    if (!m.IsUniformScalar)
                        AppException.Raise("must be scalar matrix", (uint)(k + 1));
                    elems = Enumerable.Range(0, m.Rows * m.Cols).Select(i => m.GetAt(i % m.Rows, i / m.Rows));
                }
                else if (args[k] is NumVal)
                    elems = new[] { args[k] };
                else
                {
                    AppException.Raise("must be a scalar or a matrix", (uint)(k + 1));
                    return null;
                }
                foreach (NumVal n in elems)
                {
                    d = Dim.Eq(d, n.m_dim, (uint)(k + 1));
                    complex |= n.Data.ip != 0.0;
                    if (!any || sign * n.Data.rp > sign * re)
                        re = n.Data.rp;
                    if (!any || sign * n.Data.ip > sign * im)
                        im = n.Data.ip;
                    any = true;
                }
            }
            if (!any)
                AppException.Raise("must be a scalar or a matrix", 1);
            return new NumVal(re, complex ? im : 0.0, Dim.FixDimension(d));
        }

        static IEnumerable<long> Integers(object[] args)
        {
            List<long> ks = new List<long>();
            for (int k = 0; k < args.Length; k++)
            {
                MatVal m = args[k] as MatVal;
                IEnumerable<object> elems = m != null
                    ? Enumerable.Range(0, m.Rows * m.Cols).Select(i => m.GetAt(i % m.Rows, i / m.Rows))
                    : new[] { args[k] };
                foreach (object e in elems)
                {
                    NumVal n = e as NumVal;
                    if (n == null || n.Data.ip != 0.0 || !Dim.Id_b(n.m_dim) || n.Data.rp != Math.Floor(n.Data.rp) || Math.Abs(n.Data.rp) > 1e15)
                        AppException.Raise("must be integer", (uint)(k + 1));
                    ks.Add((long)Math.Abs(n.Data.rp));
                }
            }
            if (ks.Count == 0)
                AppException.Raise("must be integer", 1);
            return ks;
        }

        static long Gcd(long a, long b)
        {
            while (b != 0)
            {
                long t = a % b;
                a = b;
                b = t;
            }
            return a;
        }
    }
}
